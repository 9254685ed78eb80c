// Stands in for SQL Server's catalog: a server's objects are read from the T-SQL script <name>.sql (parsed with ScriptDom).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Index = Microsoft.SqlServer.Management.Smo.Index;
using SmoView = Microsoft.SqlServer.Management.Smo.View;
using SmoDataType = Microsoft.SqlServer.Management.Smo.DataType;
using Broker = Microsoft.SqlServer.Management.Smo.Broker;

namespace SqlServerStandIn
{
    /// <summary>
    /// Reads a server's catalog from its script: CREATE DATABASE and USE pick the database, the CREATE statements build
    /// its objects (SMO's), SET ANSI_NULLS / QUOTED_IDENTIFIER are kept as the objects' settings. master and tempdb always exist.
    /// </summary>
    internal sealed class Catalog
    {
        /// <summary>The environment variable that names the folder of the servers' scripts.</summary>
        public const string FolderVariable = "ENFORCE_SQLSERVER_DIR";

        /// <summary>Size, precision and scale of the fixed-size system types (SMO's values).</summary>
        private static readonly Dictionary<string, int[]> FixedTypes = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "bigint", new[] { 8, 19, 0 } }, { "int", new[] { 4, 10, 0 } }, { "smallint", new[] { 2, 5, 0 } },
            { "tinyint", new[] { 1, 3, 0 } }, { "bit", new[] { 1, 1, 0 } }, { "money", new[] { 8, 19, 4 } },
            { "smallmoney", new[] { 4, 10, 4 } }, { "float", new[] { 8, 53, 0 } }, { "real", new[] { 4, 24, 0 } },
            { "datetime", new[] { 8, 23, 3 } }, { "smalldatetime", new[] { 4, 16, 0 } }, { "date", new[] { 3, 10, 0 } },
            { "time", new[] { 5, 16, 7 } }, { "datetime2", new[] { 8, 27, 7 } }, { "datetimeoffset", new[] { 10, 34, 7 } },
            { "decimal", new[] { 17, 18, 0 } }, { "numeric", new[] { 17, 18, 0 } }, { "uniqueidentifier", new[] { 16, 0, 0 } },
            { "timestamp", new[] { 8, 0, 0 } }, { "sql_variant", new[] { 8016, 0, 0 } }, { "sysname", new[] { 128, 0, 0 } },
            { "text", new[] { 2147483647, 0, 0 } }, { "ntext", new[] { 1073741823, 0, 0 } }, { "image", new[] { 2147483647, 0, 0 } },
            { "xml", new[] { -1, 0, 0 } }, { "hierarchyid", new[] { 892, 0, 0 } }, { "geometry", new[] { -1, 0, 0 } },
            { "geography", new[] { -1, 0, 0 } },
        };

        private readonly Server server;
        private readonly string script;
        private readonly DateTime created;
        private Database database;
        private bool ansiNulls = true;
        private bool quotedIdentifier = true;
        private int nextId = 1000;

        private Catalog(Server server, string script, DateTime created)
        {
            this.server = server;
            this.script = script;
            this.created = created;
        }

        /// <summary>Fills the server with the catalog of the script &lt;name&gt;.sql in the folder (or of no script).</summary>
        public static void Read(Server server, string name, string folder)
        {
            string path = Path.Combine(folder ?? ".", name + ".sql");
            string text = File.Exists(path) ? File.ReadAllText(path) : "";
            // Every object read from one script gets the same creation time: the script file's
            // last write time, or the current time when there is no script. SQL Server instead
            // stamps each object with the moment it was created.
            Catalog catalog = new Catalog(server, text, File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.Now);
            catalog.AddSystemObjects();
            catalog.database = server.Databases["master"];
            IList<ParseError> errors;
            TSqlScript parsed = (TSqlScript)new TSql150Parser(true).Parse(new StringReader(text), out errors);
            if (errors.Count > 0)
            {
                throw new InvalidDataException(path + "(" + errors[0].Line + "): " + errors[0].Message);
            }
            foreach (TSqlStatement statement in parsed.Batches.SelectMany(b => b.Statements))
            {
                catalog.Add(statement);
            }
        }

        private T New<T>(T item, TSqlFragment statement) where T : SqlSmoObject
        {
            item.created = created;
            item.ddl = statement == null ? null : Text(statement);
            NamedSmoObject named = item as NamedSmoObject;
            if (named != null && named.ID == 0)
            {
                named.ID = nextId++;
            }
            return item;
        }

        private string Text(TSqlFragment fragment)
        {
            return script.Substring(fragment.StartOffset, fragment.FragmentLength);
        }

        private void AddSystemObjects()
        {
            server.Logins.Add(New(new Login { Name = "sa", ID = 1, LoginType = LoginType.SqlLogin, IsSystemObject = true }, null));
            string[] roles = { "public", "sysadmin", "securityadmin", "serveradmin", "setupadmin", "processadmin", "diskadmin", "dbcreator", "bulkadmin" };
            for (int i = 0; i < roles.Length; i++)
            {
                server.Roles.Add(New(new ServerRole { Name = roles[i], ID = i + 2, IsFixedRole = true }, null));
            }
            // Only master and tempdb exist from the start, and a real instance also has model and
            // msdb. User databases still get the IDs SQL Server gives them: the first CREATE
            // DATABASE gets 5 (a count of 2 plus 3). But model and msdb cannot be found by name
            // here.
            AddDatabase("master", 1, null).IsSystemObject = true;
            AddDatabase("tempdb", 2, null).IsSystemObject = true;
        }

        private Database AddDatabase(string name, int id, TSqlFragment statement)
        {
            // Each database gets this fixed collation unless CREATE DATABASE gives COLLATE. SQL
            // Server would use the instance's default collation instead.
            Database db = New(new Database { Name = name, ID = id, Owner = "sa", Collation = "SQL_Latin1_General_CP1_CI_AS" }, statement);
            server.Databases.Add(db);
            FileGroup primary = New(new FileGroup { Name = "PRIMARY", ID = 1, IsDefault = true }, null);
            db.FileGroups.Add(primary);
            // The data and log file names and IDs are fixed, built from the database name under
            // one folder. The ON and LOG ON file specifications of CREATE DATABASE are ignored
            // here, whereas SQL Server creates the files they name.
            primary.Files.Add(New(new DataFile { Name = name, ID = 1, IsPrimaryFile = true, FileName = "/var/opt/mssql/data/" + name + ".mdf" }, null));
            db.LogFiles.Add(New(new LogFile { Name = name + "_log", ID = 2, FileName = "/var/opt/mssql/data/" + name + "_log.ldf" }, null));
            string[] principals = { "dbo", "guest", "INFORMATION_SCHEMA", "sys" };
            for (int i = 0; i < principals.Length; i++)
            {
                db.Users.Add(New(new User { Name = principals[i], ID = i + 1, IsSystemObject = true, Login = i == 0 ? "sa" : null, DefaultSchema = "dbo", HasDBAccess = i == 0, UserType = i == 0 ? UserType.SqlLogin : UserType.NoLogin }, null));
                db.Schemas.Add(New(new Schema { Name = principals[i], ID = i + 1, Owner = principals[i], IsSystemObject = true }, null));
            }
            db.Roles.Add(New(new DatabaseRole { Name = "public", Owner = "dbo" }, null));
            db.Roles["public"].ID = 0;
            string[] roles = { "db_owner", "db_accessadmin", "db_securityadmin", "db_ddladmin", "db_backupoperator", "db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter" };
            for (int i = 0; i < roles.Length; i++)
            {
                db.Roles.Add(New(new DatabaseRole { Name = roles[i], ID = 16384 + i, Owner = "dbo", IsFixedRole = true }, null));
                db.Schemas.Add(New(new Schema { Name = roles[i], ID = 16384 + i, Owner = roles[i], IsSystemObject = true }, null));
            }
            db.Roles["db_owner"].members.Add("dbo");
            return db;
        }

        private void Add(TSqlStatement statement)
        {
            if (statement is CreateDatabaseStatement)
            {
                CreateDatabaseStatement s = (CreateDatabaseStatement)statement;
                Database db = AddDatabase(s.DatabaseName.Value, server.Databases.Count + 3, s);
                if (s.Collation != null)
                {
                    db.Collation = s.Collation.Value;
                }
            }
            else if (statement is UseStatement)
            {
                string name = ((UseStatement)statement).DatabaseName.Value;
                database = server.Databases[name] ?? throw new InvalidDataException("Database '" + name + "' does not exist (USE, line " + statement.StartLine + ").");
            }
            else if (statement is PredicateSetStatement)
            {
                PredicateSetStatement s = (PredicateSetStatement)statement;
                ansiNulls = (s.Options & SetOptions.AnsiNulls) != 0 ? s.IsOn : ansiNulls;
                quotedIdentifier = (s.Options & SetOptions.QuotedIdentifier) != 0 ? s.IsOn : quotedIdentifier;
            }
            else if (statement is CreateTableStatement)
            {
                CreateTableStatement s = (CreateTableStatement)statement;
                Table table = New(new Table(), s);
                Name(table, s.SchemaObjectName);
                table.AnsiNullsStatus = ansiNulls;
                table.QuotedIdentifierStatus = quotedIdentifier;
                FileGroupOrPartitionScheme on = s.OnFileGroupOrPartitionScheme;
                if (on != null)
                {
                    table.FileGroup = on.Name.Value;
                }
                database.Tables.Add(table);
                AddDefinition(table, s.Definition);
            }
            else if (statement is AlterTableAddTableElementStatement)
            {
                AlterTableAddTableElementStatement s = (AlterTableAddTableElementStatement)statement;
                AddDefinition(FindTable(s.SchemaObjectName), s.Definition);
            }
            else if (statement is CreateIndexStatement)
            {
                CreateIndexStatement s = (CreateIndexStatement)statement;
                TableViewTableTypeBase owner = (TableViewTableTypeBase)FindTable(s.OnName) ?? FindView(s.OnName);
                Index index = New(new Index { Name = s.Name.Value, IsUnique = s.Unique, IsClustered = s.Clustered == true }, s);
                if (s.FilterPredicate != null)
                {
                    index.FilterDefinition = "(" + Text(s.FilterPredicate) + ")";
                }
                AddIndex(owner, index, s.Columns, s.IncludeColumns);
            }
            else if (statement is CreateStatisticsStatement)
            {
                CreateStatisticsStatement s = (CreateStatisticsStatement)statement;
                Statistic statistic = New(new Statistic { Name = s.Name.Value }, s);
                FindTable(s.OnName).Statistics.Add(statistic);
                foreach (ColumnReferenceExpression column in s.Columns)
                {
                    statistic.StatisticColumns.Add(new StatisticColumn { Name = ColumnName(column) });
                }
            }
            else if (statement is ViewStatementBody)
            {
                ViewStatementBody s = (ViewStatementBody)statement;
                SmoView view = New(new SmoView(), s);
                Name(view, s.SchemaObjectName);
                view.AnsiNullsStatus = ansiNulls;
                view.QuotedIdentifierStatus = quotedIdentifier;
                view.IsSchemaBound = s.ViewOptions.Any(o => o.OptionKind == ViewOptionKind.SchemaBinding);
                view.IsEncrypted = s.ViewOptions.Any(o => o.OptionKind == ViewOptionKind.Encryption);
                view.ReturnsViewMetadata = s.ViewOptions.Any(o => o.OptionKind == ViewOptionKind.ViewMetadata);
                view.HasColumnSpecification = s.Columns.Count > 0;
                SplitText(s, s.SelectStatement, (h, b) => { view.TextHeader = h; view.TextBody = b; });
                database.Views.Add(view);
                AddSelectColumns(view.Columns, s.SelectStatement.QueryExpression, s.Columns);
            }
            else if (statement is ProcedureStatementBody)
            {
                ProcedureStatementBody s = (ProcedureStatementBody)statement;
                StoredProcedure procedure = New(new StoredProcedure(), s);
                Name(procedure, s.ProcedureReference.Name);
                procedure.AnsiNullsStatus = ansiNulls;
                procedure.QuotedIdentifierStatus = quotedIdentifier;
                procedure.IsEncrypted = s.Options.Any(o => o.OptionKind == ProcedureOptionKind.Encryption);
                procedure.Recompile = s.Options.Any(o => o.OptionKind == ProcedureOptionKind.Recompile);
                SplitText(s, s.StatementList, (h, b) => { procedure.TextHeader = h; procedure.TextBody = b; });
                Clr(s.MethodSpecifier, (a, c, m) => { procedure.ImplementationType = ImplementationType.SqlClr; procedure.AssemblyName = a; procedure.ClassName = c; procedure.MethodName = m; });
                database.StoredProcedures.Add(procedure);
                foreach (ProcedureParameter p in s.Parameters)
                {
                    StoredProcedureParameter parameter = New(new StoredProcedureParameter { IsOutputParameter = p.Modifier == ParameterModifier.Output }, null);
                    AddParameter(parameter, p, procedure.Parameters.Count);
                    procedure.Parameters.Add(parameter);
                }
            }
            else if (statement is FunctionStatementBody)
            {
                AddFunction((FunctionStatementBody)statement);
            }
            else if (statement is TriggerStatementBody)
            {
                AddTrigger((TriggerStatementBody)statement);
            }
            else if (statement is CreateSchemaStatement)
            {
                CreateSchemaStatement s = (CreateSchemaStatement)statement;
                database.Schemas.Add(New(new Schema { Name = s.Name.Value, Owner = s.Owner == null ? "dbo" : s.Owner.Value }, s));
                if (s.StatementList != null)
                {
                    foreach (TSqlStatement element in s.StatementList.Statements)
                    {
                        Add(element);
                    }
                }
            }
            else if (statement is CreateUserStatement)
            {
                CreateUserStatement s = (CreateUserStatement)statement;
                User user = New(new User { Name = s.Name.Value, DefaultSchema = "dbo", HasDBAccess = true }, s);
                UserLoginOption login = s.UserLoginOption;
                user.Login = login == null ? s.Name.Value : login.UserLoginOptionType == UserLoginOptionType.Login ? login.Identifier.Value : null;
                user.UserType = login == null || login.UserLoginOptionType == UserLoginOptionType.Login ? UserType.SqlLogin
                    : login.UserLoginOptionType == UserLoginOptionType.Certificate ? UserType.Certificate
                    : login.UserLoginOptionType == UserLoginOptionType.AsymmetricKey ? UserType.AsymmetricKey : UserType.NoLogin;
                foreach (IdentifierPrincipalOption option in s.UserOptions.OfType<IdentifierPrincipalOption>().Where(o => o.OptionKind == PrincipalOptionKind.DefaultSchema))
                {
                    user.DefaultSchema = option.Identifier.Value;
                }
                database.Users.Add(user);
            }
            else if (statement is CreateServerRoleStatement)
            {
                CreateServerRoleStatement s = (CreateServerRoleStatement)statement;
                server.Roles.Add(New(new ServerRole { Name = s.Name.Value, Owner = s.Owner == null ? "sa" : s.Owner.Value }, s));
            }
            else if (statement is CreateRoleStatement)
            {
                CreateRoleStatement s = (CreateRoleStatement)statement;
                database.Roles.Add(New(new DatabaseRole { Name = s.Name.Value, Owner = s.Owner == null ? "dbo" : s.Owner.Value }, s));
            }
            else if (statement is SecurityStatement)
            {
                AddPermissions((SecurityStatement)statement);
            }
            else if (statement is AlterRoleStatement && !(statement is AlterServerRoleStatement) && ((AlterRoleStatement)statement).Action is AddMemberAlterRoleAction)
            {
                AlterRoleStatement s = (AlterRoleStatement)statement;
                database.Roles[s.Name.Value].members.Add(((AddMemberAlterRoleAction)s.Action).Member.Value);
            }
            else if (statement is CreateApplicationRoleStatement)
            {
                CreateApplicationRoleStatement s = (CreateApplicationRoleStatement)statement;
                ApplicationRoleOption schema = s.ApplicationRoleOptions.FirstOrDefault(o => o.OptionKind == ApplicationRoleOptionKind.DefaultSchema);
                database.ApplicationRoles.Add(New(new ApplicationRole { Name = s.Name.Value, DefaultSchema = schema == null ? "dbo" : schema.Value.Value }, s));
            }
            else if (statement is CreateLoginStatement)
            {
                AddLogin((CreateLoginStatement)statement);
            }
            else if (statement is CreateTypeUddtStatement)
            {
                CreateTypeUddtStatement s = (CreateTypeUddtStatement)statement;
                SmoDataType type = Type(s.DataType);
                UserDefinedDataType uddt = New(new UserDefinedDataType { SystemType = type.Name, Length = type.MaximumLength, MaxLength = (short)type.MaximumLength, NumericPrecision = type.NumericPrecision, NumericScale = type.NumericScale, Nullable = s.NullableConstraint == null || s.NullableConstraint.Nullable, VariableLength = type.Name.StartsWith("var") || type.Name.StartsWith("nvar") }, s);
                uddt.AllowIdentity = FixedTypes.ContainsKey(type.Name) && type.NumericScale == 0 && type.NumericPrecision > 1;
                Name(uddt, s.Name);
                database.UserDefinedDataTypes.Add(uddt);
            }
            else if (statement is CreateTypeTableStatement)
            {
                CreateTypeTableStatement s = (CreateTypeTableStatement)statement;
                UserDefinedTableType type = New(new UserDefinedTableType(), s);
                Name(type, s.Name);
                database.UserDefinedTableTypes.Add(type);
                AddDefinition(type, s.Definition);
            }
            else if (statement is CreateSynonymStatement)
            {
                CreateSynonymStatement s = (CreateSynonymStatement)statement;
                SchemaObjectName target = s.ForName;
                Synonym synonym = New(new Synonym { BaseServer = Value(target.ServerIdentifier), BaseDatabase = Value(target.DatabaseIdentifier), BaseSchema = Value(target.SchemaIdentifier), BaseObject = target.BaseIdentifier.Value }, s);
                Name(synonym, s.Name);
                synonym.BaseType = target.DatabaseIdentifier != null || target.ServerIdentifier != null ? SynonymBaseType.None
                    : FindTable(target) != null ? SynonymBaseType.Table : FindView(target) != null ? SynonymBaseType.View
                    : database.StoredProcedures.Find(target.BaseIdentifier.Value, Value(target.SchemaIdentifier) ?? "dbo") != null ? SynonymBaseType.SqlStoredProcedure : SynonymBaseType.None;
                database.Synonyms.Add(synonym);
            }
            else if (statement is CreateDefaultStatement)
            {
                CreateDefaultStatement s = (CreateDefaultStatement)statement;
                Default item = New(new Default(), s);
                Name(item, s.Name);
                SplitText(s, s.Expression, (h, b) => { item.TextHeader = h; item.TextBody = b; });
                database.Defaults.Add(item);
            }
            else if (statement is CreateRuleStatement)
            {
                CreateRuleStatement s = (CreateRuleStatement)statement;
                Rule item = New(new Rule(), s);
                Name(item, s.Name);
                SplitText(s, s.Expression, (h, b) => { item.TextHeader = h; item.TextBody = b; });
                database.Rules.Add(item);
            }
            else if (statement is ExecuteStatement)
            {
                AddProcedureCall((ExecuteStatement)statement);
            }
            else if (!AddStorageObject(statement) && !AddSecurityObject(statement))
            {
                // Any statement not matched above goes to AddBrokerObject, and there it has no
                // effect unless it creates a broker object. This covers DROP, INSERT and the ALTER
                // forms other than ALTER TABLE ADD and ALTER ROLE ADD MEMBER. SQL Server would
                // apply such statements, so an object the script later drops or alters stays here
                // as first created.
                AddBrokerObject(statement);
            }
        }

        /// <summary>Partition functions and schemes, full-text catalogs, stoplists and indexes, assemblies and CLR types.</summary>
        private bool AddStorageObject(TSqlStatement statement)
        {
            if (statement is CreatePartitionFunctionStatement)
            {
                CreatePartitionFunctionStatement s = (CreatePartitionFunctionStatement)statement;
                PartitionFunction function = New(new PartitionFunction { Name = s.Name.Value, RangeType = s.Range == PartitionFunctionRange.Right ? RangeType.Right : RangeType.Left }, s);
                function.RangeValues = s.BoundaryValues.Select(v => v is IntegerLiteral ? (object)int.Parse(((Literal)v).Value) : v is NumericLiteral ? decimal.Parse(((Literal)v).Value, System.Globalization.CultureInfo.InvariantCulture) : v is Literal ? ((Literal)v).Value : Text(v)).ToArray();
                SmoDataType type = Type(s.ParameterType.DataType);
                function.PartitionFunctionParameters.Add(New(new PartitionFunctionParameter { Name = type.Name, ID = 1, Length = type.MaximumLength, NumericPrecision = type.NumericPrecision, NumericScale = type.NumericScale, Collation = Value(s.ParameterType.Collation) }, null));
                database.PartitionFunctions.Add(function);
            }
            else if (statement is CreatePartitionSchemeStatement)
            {
                CreatePartitionSchemeStatement s = (CreatePartitionSchemeStatement)statement;
                PartitionScheme scheme = New(new PartitionScheme { Name = s.Name.Value, PartitionFunction = s.PartitionFunction.Value }, s);
                scheme.fileGroups.AddRange(s.FileGroups.Select(f => f.Identifier != null ? f.Identifier.Value : f.Value));
                database.PartitionSchemes.Add(scheme);
            }
            else if (statement is CreateFullTextCatalogStatement)
            {
                CreateFullTextCatalogStatement s = (CreateFullTextCatalogStatement)statement;
                database.FullTextCatalogs.Add(New(new FullTextCatalog { Name = s.Name.Value, FileGroup = Value(s.FileGroup), IsDefault = s.IsDefault, Owner = Value(s.Owner) ?? "dbo", IsAccentSensitive = !s.Options.OfType<OnOffFullTextCatalogOption>().Any(o => o.OptionState == OptionState.Off) }, s));
            }
            else if (statement is CreateFullTextStopListStatement)
            {
                CreateFullTextStopListStatement s = (CreateFullTextStopListStatement)statement;
                database.FullTextStopLists.Add(New(new FullTextStopList { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo" }, s));
            }
            else if (statement is CreateFullTextIndexStatement)
            {
                CreateFullTextIndexStatement s = (CreateFullTextIndexStatement)statement;
                TableViewBase owner = (TableViewBase)FindTable(s.OnName) ?? FindView(s.OnName);
                FullTextCatalog catalog = database.FullTextCatalogs.FirstOrDefault(c => c.IsDefault);
                FullTextIndex index = New(new FullTextIndex { parent = owner, UniqueIndexName = s.KeyIndexName.Value, CatalogName = s.CatalogAndFileGroup != null && s.CatalogAndFileGroup.CatalogName != null ? s.CatalogAndFileGroup.CatalogName.Value : catalog == null ? null : catalog.Name }, s);
                index.FilegroupName = s.CatalogAndFileGroup == null ? "PRIMARY" : Value(s.CatalogAndFileGroup.FileGroupName) ?? "PRIMARY";
                foreach (Microsoft.SqlServer.TransactSql.ScriptDom.FullTextIndexColumn c in s.FullTextIndexColumns)
                {
                    index.IndexedColumns.Add(New(new Microsoft.SqlServer.Management.Smo.FullTextIndexColumn { Name = c.Name.Value, TypeColumnName = Value(c.TypeColumn), Language = c.LanguageTerm == null ? null : c.LanguageTerm.Value }, null));
                    owner.Columns[c.Name.Value].IsFullTextIndexed = true;
                }
                owner.FullTextIndex = index;
            }
            else if (statement is CreateAssemblyStatement)
            {
                CreateAssemblyStatement s = (CreateAssemblyStatement)statement;
                PermissionSetAssemblyOption permissions = s.Options.OfType<PermissionSetAssemblyOption>().FirstOrDefault();
                SqlAssembly assembly = New(new SqlAssembly { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo" }, s);
                assembly.AssemblySecurityLevel = permissions == null || permissions.PermissionSetOption == PermissionSetOption.Safe ? AssemblySecurityLevel.Safe
                    : permissions.PermissionSetOption == PermissionSetOption.ExternalAccess ? AssemblySecurityLevel.External : AssemblySecurityLevel.Unrestricted;
                assembly.SqlAssemblyFiles.Add(New(new SqlAssemblyFile { Name = s.Parameters.OfType<StringLiteral>().Select(l => l.Value).FirstOrDefault() ?? s.Name.Value, ID = 1 }, null));
                database.Assemblies.Add(assembly);
            }
            else if (statement is CreateXmlSchemaCollectionStatement)
            {
                CreateXmlSchemaCollectionStatement s = (CreateXmlSchemaCollectionStatement)statement;
                XmlSchemaCollection item = New(new XmlSchemaCollection(), s);
                Name(item, s.Name);
                StringLiteral literal = s.Expression as StringLiteral;
                item.Text = literal == null ? Text(s.Expression) : literal.Value;
                database.XmlSchemaCollections.Add(item);
            }
            else if (statement is CreateTypeUdtStatement)
            {
                CreateTypeUdtStatement s = (CreateTypeUdtStatement)statement;
                UserDefinedType type = New(new UserDefinedType { AssemblyName = s.AssemblyName.Name.Value, ClassName = Value(s.AssemblyName.ClassName) }, s);
                Name(type, s.Name);
                database.UserDefinedTypes.Add(type);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>Certificates, keys and credentials.</summary>
        private bool AddSecurityObject(TSqlStatement statement)
        {
            if (statement is CreateCertificateStatement)
            {
                CreateCertificateStatement s = (CreateCertificateStatement)statement;
                Certificate certificate = New(new Certificate { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo", ActiveForServiceBrokerDialog = s.ActiveForBeginDialog != OptionState.Off, StartDate = created.Date }, s);
                foreach (CertificateOption option in s.CertificateOptions)
                {
                    if (option.Kind == CertificateOptionKinds.Subject)
                    {
                        certificate.Subject = certificate.Issuer = option.Value.Value;
                    }
                    else if (option.Kind == CertificateOptionKinds.StartDate)
                    {
                        certificate.StartDate = Date(option.Value.Value);
                    }
                    else
                    {
                        certificate.ExpirationDate = Date(option.Value.Value);
                    }
                }
                if (certificate.ExpirationDate == DateTime.MinValue)
                {
                    certificate.ExpirationDate = certificate.StartDate.AddYears(1);
                }
                certificate.PrivateKeyEncryptionType = s.EncryptionPassword != null ? PrivateKeyEncryptionType.Password : PrivateKeyEncryptionType.MasterKey;
                database.Certificates.Add(certificate);
            }
            else if (statement is CreateSymmetricKeyStatement)
            {
                CreateSymmetricKeyStatement s = (CreateSymmetricKeyStatement)statement;
                AlgorithmKeyOption algorithm = s.KeyOptions.OfType<AlgorithmKeyOption>().FirstOrDefault();
                SymmetricKeyEncryptionAlgorithm value;
                // The key gets a new random GUID on every read of the script, so two reads give
                // different values. SQL Server keeps the GUID it stored when the key was created.
                SymmetricKey key = New(new SymmetricKey { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo", KeyGuid = Guid.NewGuid(), ProviderName = Value(s.Provider) }, s);
                key.EncryptionAlgorithm = algorithm != null && Enum.TryParse(algorithm.Algorithm.ToString(), out value) ? value : SymmetricKeyEncryptionAlgorithm.CryptographicProviderDefined;
                string name = key.EncryptionAlgorithm.ToString();
                key.KeyLength = name.StartsWith("Aes") ? int.Parse(name.Substring(3)) : name.StartsWith("Des") ? 64 : name.StartsWith("TripleDes") ? 192 : 128;
                database.SymmetricKeys.Add(key);
            }
            else if (statement is CreateAsymmetricKeyStatement)
            {
                CreateAsymmetricKeyStatement s = (CreateAsymmetricKeyStatement)statement;
                AsymmetricKeyEncryptionAlgorithm value;
                AsymmetricKey key = New(new AsymmetricKey { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo", PrivateKeyEncryptionType = s.Password != null ? PrivateKeyEncryptionType.Password : PrivateKeyEncryptionType.MasterKey }, s);
                key.KeyEncryptionAlgorithm = Enum.TryParse(s.EncryptionAlgorithm.ToString(), out value) ? value : AsymmetricKeyEncryptionAlgorithm.CryptographicProviderDefined;
                key.KeyLength = key.KeyEncryptionAlgorithm.ToString().StartsWith("Rsa") ? int.Parse(key.KeyEncryptionAlgorithm.ToString().Substring(3)) : 0;
                database.AsymmetricKeys.Add(key);
            }
            else if (statement is CreateCredentialStatement)
            {
                CreateCredentialStatement s = (CreateCredentialStatement)statement;
                server.Credentials.Add(New(new Credential { Name = s.Name.Value, Identity = s.Identity.Value, ProviderName = Value(s.CryptographicProviderName), MappedClassType = s.CryptographicProviderName == null ? MappedClassType.None : MappedClassType.CryptographicProvider }, s));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>A date as T-SQL writes one: yyyymmdd, or ISO.</summary>
        private static DateTime Date(string value)
        {
            DateTime date;
            return DateTime.TryParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date)
                ? date : DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Service Broker message types, contracts, queues, services and routes.</summary>
        private void AddBrokerObject(TSqlStatement statement)
        {
            Broker.ServiceBroker broker = database.ServiceBroker;
            if (statement is CreateMessageTypeStatement)
            {
                CreateMessageTypeStatement s = (CreateMessageTypeStatement)statement;
                Broker.MessageType type = New(new Broker.MessageType { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo" }, s);
                type.MessageTypeValidation = s.ValidationMethod == MessageValidationMethod.Empty ? Broker.MessageTypeValidation.Empty : s.ValidationMethod == MessageValidationMethod.WellFormedXml ? Broker.MessageTypeValidation.Xml
                    : s.ValidationMethod == MessageValidationMethod.ValidXml ? Broker.MessageTypeValidation.XmlSchemaCollection : Broker.MessageTypeValidation.None;
                if (s.XmlSchemaCollectionName != null)
                {
                    type.ValidationXmlSchemaCollection = s.XmlSchemaCollectionName.BaseIdentifier.Value;
                    type.ValidationXmlSchemaCollectionSchema = Value(s.XmlSchemaCollectionName.SchemaIdentifier) ?? "dbo";
                }
                broker.MessageTypes.Add(type);
            }
            else if (statement is CreateContractStatement)
            {
                CreateContractStatement s = (CreateContractStatement)statement;
                Broker.ServiceContract contract = New(new Broker.ServiceContract { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo" }, s);
                foreach (ContractMessage message in s.Messages)
                {
                    contract.MessageTypeMappings.Add(new Broker.MessageTypeMapping { Name = message.Name.Value, MessageSource = message.SentBy == MessageSender.Initiator ? Broker.MessageSource.Initiator : message.SentBy == MessageSender.Target ? Broker.MessageSource.Target : Broker.MessageSource.InitiatorAndTarget });
                }
                broker.ServiceContracts.Add(contract);
            }
            else if (statement is CreateQueueStatement)
            {
                CreateQueueStatement s = (CreateQueueStatement)statement;
                Broker.ServiceQueue queue = New(new Broker.ServiceQueue(), s);
                Name(queue, s.Name);
                broker.Queues.Add(queue);
            }
            else if (statement is CreateServiceStatement)
            {
                CreateServiceStatement s = (CreateServiceStatement)statement;
                Broker.BrokerService service = New(new Broker.BrokerService { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo", QueueName = s.QueueName.BaseIdentifier.Value, QueueSchema = Value(s.QueueName.SchemaIdentifier) ?? "dbo" }, s);
                foreach (Microsoft.SqlServer.TransactSql.ScriptDom.ServiceContract contract in s.ServiceContracts)
                {
                    service.ServiceContractMappings.Add(new Broker.ServiceContractMapping { Name = contract.Name.Value });
                }
                broker.Services.Add(service);
            }
            else if (statement is CreateRouteStatement)
            {
                CreateRouteStatement s = (CreateRouteStatement)statement;
                Broker.ServiceRoute route = New(new Broker.ServiceRoute { Name = s.Name.Value, Owner = Value(s.Owner) ?? "dbo" }, s);
                foreach (RouteOption option in s.RouteOptions)
                {
                    string value = option.Literal.Value;
                    switch (option.OptionKind)
                    {
                        case RouteOptionKind.Address: route.Address = value; break;
                        case RouteOptionKind.BrokerInstance: route.BrokerInstance = value; break;
                        case RouteOptionKind.MirrorAddress: route.MirrorAddress = value; break;
                        case RouteOptionKind.ServiceName: route.RemoteService = value; break;
                    }
                }
                broker.Routes.Add(route);
            }
        }

        private static string Value(Identifier identifier)
        {
            return identifier == null ? null : identifier.Value;
        }

        private static void Name(ScriptSchemaObjectBase item, SchemaObjectName name)
        {
            item.Name = name.BaseIdentifier.Value;
            item.Schema = Value(name.SchemaIdentifier) ?? "dbo";
        }

        private Table FindTable(SchemaObjectName name)
        {
            return database.Tables.Find(name.BaseIdentifier.Value, Value(name.SchemaIdentifier) ?? "dbo");
        }

        private SmoView FindView(SchemaObjectName name)
        {
            return database.Views.Find(name.BaseIdentifier.Value, Value(name.SchemaIdentifier) ?? "dbo");
        }

        private static string ColumnName(ColumnReferenceExpression column)
        {
            return column.MultiPartIdentifier.Identifiers.Last().Value;
        }

        /// <summary>Splits a module's text, as written, into header (to its body) and body.</summary>
        private void SplitText(TSqlFragment module, TSqlFragment body, Action<string, string> set)
        {
            string text = Text(module);
            int start = body == null ? text.Length : body.StartOffset - module.StartOffset;
            set(text.Substring(0, start), text.Substring(start));
        }

        /// <summary>A CLR module's EXTERNAL NAME assembly.class.method.</summary>
        private static void Clr(MethodSpecifier method, Action<string, string, string> set)
        {
            if (method != null)
            {
                set(method.AssemblyName.Value, method.ClassName.Value, method.MethodName.Value);
            }
        }

        /// <summary>A type as the script declares it, with SMO's length, precision and scale.</summary>
        private SmoDataType Type(DataTypeReference reference)
        {
            SmoDataType type = new SmoDataType { Name = reference.Name.BaseIdentifier.Value.ToLowerInvariant(), Schema = Value(reference.Name.SchemaIdentifier) };
            SqlDataTypeReference sql = reference as SqlDataTypeReference;
            XmlDataTypeReference xml = reference as XmlDataTypeReference;
            List<Literal> parameters = sql == null ? new List<Literal>() : sql.Parameters.ToList();
            bool max = parameters.Count > 0 && parameters[0] is MaxLiteral;
            SqlDataType sqlDataType;
            if (type.Name == "rowversion")
            {
                type.Name = "timestamp";
            }
            int[] fixedSize;
            if (FixedTypes.TryGetValue(type.Name, out fixedSize))
            {
                type.MaximumLength = fixedSize[0];
                type.NumericPrecision = fixedSize[1];
                type.NumericScale = fixedSize[2];
            }
            if (xml != null)
            {
                type.SqlDataType = SqlDataType.Xml;
                if (xml.XmlSchemaCollection != null)
                {
                    type.Name = xml.XmlSchemaCollection.BaseIdentifier.Value;
                    type.Schema = Value(xml.XmlSchemaCollection.SchemaIdentifier) ?? "dbo";
                    type.XmlDocumentConstraint = xml.XmlDataTypeOption == XmlDataTypeOption.Document ? XmlDocumentConstraint.Document : XmlDocumentConstraint.Content;
                }
            }
            else if (type.Name == "sql_variant")
            {
                type.SqlDataType = SqlDataType.Variant;
            }
            else if (Enum.TryParse(type.Name + (max ? "max" : ""), true, out sqlDataType))
            {
                type.SqlDataType = sqlDataType;
                if (fixedSize == null)
                {
                    type.MaximumLength = max ? -1 : parameters.Count > 0 ? int.Parse(parameters[0].Value) : 1;
                }
                else if (parameters.Count > 0)
                {
                    int value = int.Parse(parameters[0].Value);
                    if (type.Name.StartsWith("decimal") || type.Name == "numeric" || type.Name == "float")
                    {
                        type.NumericPrecision = value;
                        type.NumericScale = parameters.Count > 1 ? int.Parse(parameters[1].Value) : 0;
                    }
                    else
                    {
                        type.NumericScale = value;
                    }
                }
            }
            else if (database.UserDefinedTableTypes.Find(type.Name, type.Schema ?? "dbo") != null)
            {
                type.SqlDataType = SqlDataType.UserDefinedTableType;
                type.Schema = type.Schema ?? "dbo";
            }
            else
            {
                UserDefinedDataType uddt = database.UserDefinedDataTypes.Find(type.Name, type.Schema ?? "dbo");
                type.SqlDataType = uddt == null ? SqlDataType.UserDefinedType : SqlDataType.UserDefinedDataType;
                type.Schema = type.Schema ?? "dbo";
                if (uddt != null)
                {
                    type.Name = uddt.Name;
                    type.MaximumLength = uddt.Length;
                    type.NumericPrecision = uddt.NumericPrecision;
                    type.NumericScale = uddt.NumericScale;
                }
            }
            return type;
        }

        /// <summary>The type of an expression, as far as its form shows it (a column's, a CAST's, a literal's); sql_variant otherwise.</summary>
        private SmoDataType ExpressionType(ScalarExpression expression, Func<string, Column> columns)
        {
            while (expression is ParenthesisExpression)
            {
                expression = ((ParenthesisExpression)expression).Expression;
            }
            ColumnReferenceExpression reference = expression as ColumnReferenceExpression;
            Column column = reference == null || reference.MultiPartIdentifier == null ? null : columns(ColumnName(reference));
            StringLiteral text = expression as StringLiteral;
            if (column != null && column.DataType != null)
            {
                return column.DataType;
            }
            if (expression is CastCall || expression is ConvertCall)
            {
                return Type(expression is CastCall ? ((CastCall)expression).DataType : ((ConvertCall)expression).DataType);
            }
            if (expression is BinaryExpression)
            {
                // An operator expression takes the type of its left operand only. For example, an
                // int column times a decimal literal is typed int here, where SQL Server applies
                // data type precedence and gives decimal.
                return ExpressionType(((BinaryExpression)expression).FirstExpression, columns);
            }
            // Any expression not covered above, such as a function call or a CASE, is typed
            // sql_variant here. SQL Server derives its real result type instead.
            SmoDataType type = expression is IntegerLiteral ? new SmoDataType(SqlDataType.Int) : expression is NumericLiteral ? new SmoDataType(SqlDataType.Numeric)
                : text != null ? new SmoDataType(text.IsNational ? SqlDataType.NVarChar : SqlDataType.VarChar) { MaximumLength = Math.Max(1, text.Value.Length) }
                : new SmoDataType(SqlDataType.Variant) { Name = "sql_variant" };
            int[] size;
            if (FixedTypes.TryGetValue(type.Name, out size))
            {
                type.MaximumLength = size[0];
                type.NumericPrecision = size[1];
                type.NumericScale = size[2];
            }
            return type;
        }

        /// <summary>Adds a table definition's columns and constraints (CREATE TABLE, ALTER TABLE ADD, CREATE TYPE AS TABLE).</summary>
        private void AddDefinition(TableViewTableTypeBase owner, TableDefinition definition)
        {
            foreach (ColumnDefinition c in definition.ColumnDefinitions)
            {
                Column column = New(new Column { Name = c.ColumnIdentifier.Value, ID = owner.Columns.Count + 1, Nullable = true, IsPersisted = c.IsPersisted, RowGuidCol = c.IsRowGuidCol }, null);
                if (c.DataType != null)
                {
                    column.DataType = Type(c.DataType);
                    UserDefinedDataType uddt = database.UserDefinedDataTypes.Find(column.DataType.Name, column.DataType.Schema ?? "");
                    column.Nullable = column.DataType.Name != "timestamp" && (uddt == null || uddt.Nullable);
                    string system = uddt == null ? column.DataType.Name : uddt.SystemType;
                    column.Collation = c.Collation != null ? c.Collation.Value : system.Contains("char") || system.EndsWith("text") ? database.Collation : "";
                }
                if (c.ComputedColumnExpression != null)
                {
                    column.Computed = true;
                    // The computed column's text is kept as written, wrapped in one pair of
                    // parentheses. SQL Server stores a normalized form, with bracketed names and
                    // literals in their own parentheses.
                    column.ComputedText = "(" + Text(c.ComputedColumnExpression) + ")";
                    column.DataType = ExpressionType(c.ComputedColumnExpression, name => owner.Columns[name]);
                }
                if (c.IdentityOptions != null)
                {
                    column.Identity = true;
                    column.Nullable = false;
                    column.IdentitySeedAsDecimal = c.IdentityOptions.IdentitySeed == null ? 1 : decimal.Parse(Text(c.IdentityOptions.IdentitySeed));
                    column.IdentityIncrementAsDecimal = c.IdentityOptions.IdentityIncrement == null ? 1 : decimal.Parse(Text(c.IdentityOptions.IdentityIncrement));
                    column.IdentitySeed = (long)column.IdentitySeedAsDecimal;
                    column.IdentityIncrement = (long)column.IdentityIncrementAsDecimal;
                    column.NotForReplication = c.IdentityOptions.IsIdentityNotForReplication;
                }
                if (c.StorageOptions != null)
                {
                    column.IsSparse = c.StorageOptions.SparseOption == SparseColumnOption.Sparse;
                    column.IsColumnSet = c.StorageOptions.SparseOption == SparseColumnOption.ColumnSetForAllSparseColumns;
                }
                owner.Columns.Add(column);
                if (c.DefaultConstraint != null)
                {
                    AddConstraint(owner, c.DefaultConstraint, column);
                }
                foreach (ConstraintDefinition constraint in c.Constraints)
                {
                    AddConstraint(owner, constraint, column);
                }
                if (c.Index != null)
                {
                    AddIndexDefinition(owner, c.Index, new[] { column.Name });
                }
            }
            foreach (ConstraintDefinition constraint in definition.TableConstraints)
            {
                AddConstraint(owner, constraint, null);
            }
            foreach (IndexDefinition index in definition.Indexes)
            {
                AddIndexDefinition(owner, index, null);
            }
        }

        private void AddIndexDefinition(TableViewTableTypeBase owner, IndexDefinition definition, string[] columns)
        {
            Index index = New(new Index { Name = definition.Name.Value, IsUnique = definition.Unique, IsClustered = definition.IndexType != null && definition.IndexType.IndexTypeKind == IndexTypeKind.Clustered }, definition);
            if (definition.FilterPredicate != null)
            {
                index.FilterDefinition = "(" + Text(definition.FilterPredicate) + ")";
            }
            AddIndex(owner, index, definition.Columns.Count > 0 ? definition.Columns : columns.Select(n => new ColumnWithSortOrder { Column = Reference(n) }).ToList(), definition.IncludeColumns);
        }

        private static ColumnReferenceExpression Reference(string column)
        {
            MultiPartIdentifier identifier = new MultiPartIdentifier();
            identifier.Identifiers.Add(new Identifier { Value = column });
            return new ColumnReferenceExpression { MultiPartIdentifier = identifier };
        }

        /// <summary>Adds an index with its key and included columns; a clustered index has ID 1, and each index brings its statistics.</summary>
        private void AddIndex(TableViewTableTypeBase owner, Index index, IList<ColumnWithSortOrder> keys, IList<ColumnReferenceExpression> included)
        {
            // The first nonclustered index after a clustered one gets ID 3 here (an index count of
            // 1 plus 2), where SQL Server gives it 2. A clustered index always gets 1, whatever
            // order the indexes come in.
            index.ID = index.IsClustered ? 1 : owner.Indexes.Count + 2;
            index.FileGroup = owner is Table ? ((Table)owner).FileGroup : "PRIMARY";
            owner.Indexes.Add(index);
            foreach (ColumnWithSortOrder key in keys)
            {
                index.IndexedColumns.Add(new IndexedColumn { Name = ColumnName(key.Column), ID = index.IndexedColumns.Count + 1, Descending = key.SortOrder == SortOrder.Descending });
            }
            foreach (ColumnReferenceExpression column in included ?? new List<ColumnReferenceExpression>())
            {
                index.IndexedColumns.Add(new IndexedColumn { Name = ColumnName(column), ID = index.IndexedColumns.Count + 1, IsIncluded = true });
            }
            index.IsIndexOnComputed = index.IndexedColumns.Any(c => owner.Columns[c.Name] != null && owner.Columns[c.Name].Computed);
            TableViewBase statisticsOwner = owner as TableViewBase;
            if (statisticsOwner != null)
            {
                Statistic statistic = New(new Statistic { Name = index.Name, ID = index.ID, IsFromIndexCreation = true, FileGroup = index.FileGroup, FilterDefinition = index.FilterDefinition }, null);
                statisticsOwner.Statistics.Add(statistic);
                foreach (IndexedColumn column in index.IndexedColumns.Where(c => !c.IsIncluded))
                {
                    statistic.StatisticColumns.Add(new StatisticColumn { Name = column.Name });
                }
            }
        }

        /// <summary>A system name as SQL Server makes one: prefix, table, column, and a number.</summary>
        private string SystemName(string prefix, TableViewTableTypeBase owner, Column column)
        {
            string id = nextId.ToString("X8");
            return prefix + "__" + Left(owner.Name, 8) + "__" + (column == null ? id + id : Left(column.Name, 5) + "__" + id);
        }

        private static string Left(string text, int length)
        {
            return text.Length > length ? text.Substring(0, length) : text;
        }

        private void AddConstraint(TableViewTableTypeBase owner, ConstraintDefinition constraint, Column column)
        {
            string name = Value(constraint.ConstraintIdentifier);
            Table table = owner as Table;
            if (constraint is NullableConstraintDefinition)
            {
                column.Nullable = ((NullableConstraintDefinition)constraint).Nullable;
            }
            else if (constraint is DefaultConstraintDefinition)
            {
                DefaultConstraintDefinition d = (DefaultConstraintDefinition)constraint;
                column = column ?? owner.Columns[d.Column.Value];
                column.DefaultConstraint = New(new DefaultConstraint { Name = name ?? SystemName("DF", owner, column), IsSystemNamed = name == null, Text = DefaultText(d.Expression) }, d);
                column.DefaultConstraint.parent = column;
            }
            else if (constraint is CheckConstraintDefinition)
            {
                CheckConstraintDefinition c = (CheckConstraintDefinition)constraint;
                // The check condition is kept exactly as written inside one pair of parentheses.
                // SQL Server stores a normalized definition, for example with names in brackets
                // and numbers in their own parentheses.
                Check check = New(new Check { Name = name ?? SystemName("CK", owner, column), IsSystemNamed = name == null, Text = "(" + Text(c.CheckCondition) + ")", NotForReplication = c.NotForReplication }, c);
                (table != null ? table.Checks : ((UserDefinedTableType)owner).Checks).Add(check);
            }
            else if (constraint is UniqueConstraintDefinition)
            {
                UniqueConstraintDefinition u = (UniqueConstraintDefinition)constraint;
                bool clustered = u.Clustered ?? (u.IsPrimaryKey && !owner.Indexes.Any(i => i.IsClustered));
                Index index = New(new Index { Name = name ?? SystemName(u.IsPrimaryKey ? "PK" : "UQ", owner, null), IsSystemNamed = name == null, IsUnique = true, IsClustered = clustered, IndexKeyType = u.IsPrimaryKey ? IndexKeyType.DriPrimaryKey : IndexKeyType.DriUniqueKey }, u);
                AddIndex(owner, index, u.Columns.Count > 0 ? u.Columns : new[] { new ColumnWithSortOrder { Column = Reference(column.Name) } }, null);
                foreach (IndexedColumn key in index.IndexedColumns)
                {
                    Column keyColumn = owner.Columns[key.Name];
                    keyColumn.InPrimaryKey |= u.IsPrimaryKey;
                    keyColumn.Nullable &= !u.IsPrimaryKey;
                }
            }
            else if (constraint is ForeignKeyConstraintDefinition)
            {
                ForeignKeyConstraintDefinition f = (ForeignKeyConstraintDefinition)constraint;
                ForeignKey key = New(new ForeignKey { Name = name ?? SystemName("FK", owner, column), IsSystemNamed = name == null, ReferencedTable = f.ReferenceTableName.BaseIdentifier.Value, ReferencedTableSchema = Value(f.ReferenceTableName.SchemaIdentifier) ?? "dbo", DeleteAction = Action(f.DeleteAction), UpdateAction = Action(f.UpdateAction), NotForReplication = f.NotForReplication }, f);
                table.ForeignKeys.Add(key);
                List<string> columns = f.Columns.Count > 0 ? f.Columns.Select(c => c.Value).ToList() : new List<string> { column.Name };
                Table referenced = FindTable(f.ReferenceTableName);
                Index referencedKey = referenced == null ? null : referenced.Indexes.FirstOrDefault(i => f.ReferencedTableColumns.Count == 0 ? i.IndexKeyType == IndexKeyType.DriPrimaryKey
                    : i.IsUnique && i.IndexedColumns.Select(c => c.Name).SequenceEqual(f.ReferencedTableColumns.Select(c => c.Value), StringComparer.OrdinalIgnoreCase));
                key.ReferencedKey = referencedKey == null ? null : referencedKey.Name;
                for (int i = 0; i < columns.Count; i++)
                {
                    string referencedColumn = f.ReferencedTableColumns.Count > i ? f.ReferencedTableColumns[i].Value : referencedKey == null ? null : referencedKey.IndexedColumns[i].Name;
                    key.Columns.Add(new ForeignKeyColumn { Name = columns[i], ID = i + 1, ReferencedColumn = referencedColumn });
                    table.Columns[columns[i]].IsForeignKey = true;
                }
            }
        }

        /// <summary>A default as SQL Server keeps it: in parentheses, a number in two.</summary>
        private string DefaultText(ScalarExpression expression)
        {
            while (expression is ParenthesisExpression)
            {
                expression = ((ParenthesisExpression)expression).Expression;
            }
            return expression is IntegerLiteral || expression is NumericLiteral ? "((" + Text(expression) + "))" : "(" + Text(expression) + ")";
        }

        private static ForeignKeyAction Action(DeleteUpdateAction action)
        {
            return action == DeleteUpdateAction.Cascade ? ForeignKeyAction.Cascade : action == DeleteUpdateAction.SetNull ? ForeignKeyAction.SetNull
                : action == DeleteUpdateAction.SetDefault ? ForeignKeyAction.SetDefault : ForeignKeyAction.NoAction;
        }

        private void AddParameter(Parameter parameter, ProcedureParameter p, int position)
        {
            parameter.Name = p.VariableName.Value;
            parameter.ID = position + 1;
            parameter.DataType = Type(p.DataType);
            parameter.DefaultValue = p.Value == null ? "" : Text(p.Value);
            parameter.IsReadOnly = p.Modifier == ParameterModifier.ReadOnly;
        }

        private void AddFunction(FunctionStatementBody s)
        {
            UserDefinedFunction function = New(new UserDefinedFunction(), s);
            Name(function, s.Name);
            function.AnsiNullsStatus = ansiNulls;
            function.QuotedIdentifierStatus = quotedIdentifier;
            function.IsSchemaBound = s.Options.Any(o => o.OptionKind == FunctionOptionKind.SchemaBinding);
            function.IsEncrypted = s.Options.Any(o => o.OptionKind == FunctionOptionKind.Encryption);
            function.ReturnsNullOnNullInput = s.Options.Any(o => o.OptionKind == FunctionOptionKind.ReturnsNullOnNullInput);
            database.UserDefinedFunctions.Add(function);
            foreach (ProcedureParameter p in s.Parameters)
            {
                UserDefinedFunctionParameter parameter = New(new UserDefinedFunctionParameter(), null);
                AddParameter(parameter, p, function.Parameters.Count);
                function.Parameters.Add(parameter);
            }
            TSqlFragment body = s.StatementList;
            if (s.ReturnType is ScalarFunctionReturnType)
            {
                function.FunctionType = UserDefinedFunctionType.Scalar;
                function.DataType = Type(((ScalarFunctionReturnType)s.ReturnType).DataType);
            }
            else if (s.ReturnType is SelectFunctionReturnType)
            {
                function.FunctionType = UserDefinedFunctionType.Inline;
                SelectStatement select = ((SelectFunctionReturnType)s.ReturnType).SelectStatement;
                AddSelectColumns(function.Columns, select.QueryExpression, new List<Identifier>());
                body = select;
            }
            else if (s.ReturnType is TableValuedFunctionReturnType)
            {
                function.FunctionType = UserDefinedFunctionType.Table;
                DeclareTableVariableBody table = ((TableValuedFunctionReturnType)s.ReturnType).DeclareTableVariableBody;
                function.TableVariableName = table.VariableName.Value;
                foreach (ColumnDefinition c in table.Definition.ColumnDefinitions)
                {
                    Column column = New(new Column { Name = c.ColumnIdentifier.Value, ID = function.Columns.Count + 1, Nullable = !c.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable) }, null);
                    column.DataType = c.DataType == null ? null : Type(c.DataType);
                    function.Columns.Add(column);
                }
            }
            SplitText(s, body, (h, b) => { function.TextHeader = h; function.TextBody = b; });
            Clr(s.MethodSpecifier, (a, c, m) => { function.ImplementationType = ImplementationType.SqlClr; function.AssemblyName = a; function.ClassName = c; function.MethodName = m; });
        }

        /// <summary>Adds the columns a query returns (a view's or inline function's): names, and the types of the columns they name.</summary>
        private void AddSelectColumns(ColumnCollection columns, QueryExpression query, IList<Identifier> names)
        {
            while (!(query is QuerySpecification))
            {
                query = query is BinaryQueryExpression ? ((BinaryQueryExpression)query).FirstQueryExpression : ((QueryParenthesisExpression)query).QueryExpression;
            }
            QuerySpecification specification = (QuerySpecification)query;
            Dictionary<string, TableViewTableTypeBase> sources = new Dictionary<string, TableViewTableTypeBase>(StringComparer.OrdinalIgnoreCase);
            if (specification.FromClause != null)
            {
                AddSources(sources, specification.FromClause.TableReferences);
            }
            foreach (SelectElement element in specification.SelectElements)
            {
                List<Column> found = new List<Column>();
                SelectStarExpression star = element as SelectStarExpression;
                SelectScalarExpression scalar = element as SelectScalarExpression;
                if (star != null)
                {
                    string qualifier = star.Qualifier == null ? null : star.Qualifier.Identifiers.Last().Value;
                    found.AddRange(sources.Where(s => qualifier == null ? s.Key == s.Value.Name : string.Equals(s.Key, qualifier, StringComparison.OrdinalIgnoreCase)).SelectMany(s => s.Value.Columns));
                }
                else if (scalar != null)
                {
                    ColumnReferenceExpression reference = scalar.Expression as ColumnReferenceExpression;
                    Column source = null;
                    if (reference != null && reference.MultiPartIdentifier != null)
                    {
                        IList<Identifier> parts = reference.MultiPartIdentifier.Identifiers;
                        source = sources.Where(s => parts.Count == 1 || string.Equals(s.Key, parts[parts.Count - 2].Value, StringComparison.OrdinalIgnoreCase))
                            .Select(s => s.Value.Columns[parts.Last().Value]).FirstOrDefault(c => c != null);
                    }
                    string name = scalar.ColumnName != null ? scalar.ColumnName.Value : reference != null ? ColumnName(reference) : "";
                    Func<string, Column> lookup = n => sources.Values.Select(v => v.Columns[n]).FirstOrDefault(c => c != null);
                    found.Add(new Column { Name = name, Nullable = source == null || source.Nullable, DataType = source != null ? source.DataType : ExpressionType(scalar.Expression, lookup), Collation = source == null ? null : source.Collation });
                }
                foreach (Column source in found)
                {
                    Column column = New(new Column { Name = names.Count > columns.Count ? names[columns.Count].Value : source.Name, ID = columns.Count + 1, DataType = source.DataType, Nullable = source.Nullable, Collation = source.Collation }, null);
                    columns.Add(column);
                }
            }
        }

        private void AddSources(Dictionary<string, TableViewTableTypeBase> sources, IEnumerable<TableReference> references)
        {
            foreach (TableReference reference in references)
            {
                NamedTableReference named = reference as NamedTableReference;
                JoinTableReference join = reference as JoinTableReference;
                if (named != null)
                {
                    TableViewTableTypeBase source = (TableViewTableTypeBase)FindTable(named.SchemaObject) ?? FindView(named.SchemaObject);
                    if (source != null)
                    {
                        sources[named.Alias != null ? named.Alias.Value : source.Name] = source;
                    }
                }
                else if (join != null)
                {
                    AddSources(sources, new[] { join.FirstTableReference, join.SecondTableReference });
                }
            }
        }

        private void AddTrigger(TriggerStatementBody s)
        {
            TriggerScope scope = s.TriggerObject.TriggerScope;
            if (scope == TriggerScope.Normal)
            {
                Trigger trigger = New(new Trigger { Name = s.Name.BaseIdentifier.Value, InsteadOf = s.TriggerType == TriggerType.InsteadOf, NotForReplication = s.IsNotForReplication, AnsiNullsStatus = ansiNulls, QuotedIdentifierStatus = quotedIdentifier }, s);
                trigger.IsEncrypted = s.Options.Any(o => o.OptionKind == TriggerOptionKind.Encryption);
                trigger.Insert = s.TriggerActions.Any(a => a.TriggerActionType == TriggerActionType.Insert);
                trigger.Update = s.TriggerActions.Any(a => a.TriggerActionType == TriggerActionType.Update);
                trigger.Delete = s.TriggerActions.Any(a => a.TriggerActionType == TriggerActionType.Delete);
                SplitText(s, s.StatementList, (h, b) => { trigger.TextHeader = h; trigger.TextBody = b; });
                Clr(s.MethodSpecifier, (a, c, m) => { trigger.ImplementationType = ImplementationType.SqlClr; trigger.AssemblyName = a; trigger.ClassName = c; trigger.MethodName = m; });
                TableViewBase owner = (TableViewBase)FindTable(s.TriggerObject.Name) ?? FindView(s.TriggerObject.Name);
                owner.Triggers.Add(trigger);
            }
            else
            {
                DdlTriggerBase trigger = scope == TriggerScope.Database ? (DdlTriggerBase)new DatabaseDdlTrigger() : new ServerDdlTrigger();
                New(trigger, s).Name = s.Name.BaseIdentifier.Value;
                trigger.AnsiNullsStatus = ansiNulls;
                trigger.QuotedIdentifierStatus = quotedIdentifier;
                trigger.IsEncrypted = s.Options.Any(o => o.OptionKind == TriggerOptionKind.Encryption);
                SplitText(s, s.StatementList, (h, b) => { trigger.TextHeader = h; trigger.TextBody = b; });
                Clr(s.MethodSpecifier, (a, c, m) => { trigger.ImplementationType = ImplementationType.SqlClr; trigger.AssemblyName = a; trigger.ClassName = c; trigger.MethodName = m; });
                EventSetBase events = trigger is DatabaseDdlTrigger ? (EventSetBase)((DatabaseDdlTrigger)trigger).DdlTriggerEvents : ((ServerDdlTrigger)trigger).DdlTriggerEvents;
                events.events.AddRange(s.TriggerActions.Select(a => Text(a).ToUpperInvariant()));
                if (trigger is DatabaseDdlTrigger)
                {
                    database.Triggers.Add((DatabaseDdlTrigger)trigger);
                }
                else
                {
                    server.Triggers.Add((ServerDdlTrigger)trigger);
                }
            }
        }

        /// <summary>
        /// The system procedures that state catalog facts: sp_addextendedproperty, sp_bindefault, sp_bindrule, sp_addrolemember
        /// (parameters by position or by name).
        /// </summary>
        private void AddProcedureCall(ExecuteStatement s)
        {
            ExecutableProcedureReference procedure = s.ExecuteSpecification.ExecutableEntity as ExecutableProcedureReference;
            string name = procedure == null || procedure.ProcedureReference.ProcedureReference == null ? "" : procedure.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value.ToLowerInvariant();
            string[] names = name == "sp_addextendedproperty" ? new[] { "@name", "@value", "@level0type", "@level0name", "@level1type", "@level1name", "@level2type", "@level2name" }
                : name == "sp_bindefault" ? new[] { "@defname", "@objname" } : name == "sp_bindrule" ? new[] { "@rulename", "@objname" }
                : name == "sp_addrolemember" ? new[] { "@rolename", "@membername" } : null;
            if (names == null)
            {
                return;
            }
            string[] values = new string[names.Length];
            for (int i = 0; i < procedure.Parameters.Count; i++)
            {
                ExecuteParameter parameter = procedure.Parameters[i];
                Literal literal = parameter.ParameterValue as Literal;
                values[parameter.Variable == null ? i : Array.FindIndex(names, n => n.Equals(parameter.Variable.Name, StringComparison.OrdinalIgnoreCase))] = literal == null || literal is NullLiteral ? null : literal.Value;
            }
            if (name == "sp_addrolemember")
            {
                database.Roles[values[0]].members.Add(values[1]);
            }
            else if (name != "sp_addextendedproperty")
            {
                Bind(name == "sp_bindefault", values[0], values[1]);
            }
            else
            {
                AddExtendedProperty(s, values);
            }
        }

        /// <summary>Binds a default or rule ([schema.]name) to a column (table.column, schema.table.column) or an alias type.</summary>
        private void Bind(bool isDefault, string boundName, string objectName)
        {
            string[] bound = boundName.Replace("[", "").Replace("]", "").Split('.');
            string[] parts = objectName.Replace("[", "").Replace("]", "").Split('.');
            string schema = bound.Length > 1 ? bound[0] : "dbo";
            Table table = parts.Length > 1 ? database.Tables.Find(parts[parts.Length - 2], parts.Length > 2 ? parts[0] : "dbo") : null;
            Column column = table == null ? null : table.Columns[parts.Last()];
            UserDefinedDataType type = table == null ? database.UserDefinedDataTypes.Find(parts.Last(), parts.Length > 1 ? parts[0] : "dbo") : null;
            if (isDefault && column != null)
            {
                column.Default = bound.Last();
                column.DefaultSchema = schema;
            }
            else if (column != null)
            {
                column.Rule = bound.Last();
                column.RuleSchema = schema;
            }
            else if (isDefault)
            {
                type.Default = bound.Last();
                type.DefaultSchema = schema;
            }
            else
            {
                type.Rule = bound.Last();
                type.RuleSchema = schema;
            }
        }

        /// <summary>EXEC sp_addextendedproperty name, value, level0type, level0name, level1type, level1name, level2type, level2name.</summary>
        private void AddExtendedProperty(ExecuteStatement s, string[] values)
        {
            string[] levels = values.Skip(2).Select(v => v == null ? null : v.ToUpperInvariant()).ToArray();
            ScriptNameObjectBase target = database;
            if (levels[0] == "SCHEMA" && levels[2] != null)
            {
                target = new IEnumerable<ScriptSchemaObjectBase>[] { database.Tables, database.Views, database.StoredProcedures, database.UserDefinedFunctions, database.Synonyms, database.UserDefinedDataTypes, database.UserDefinedTableTypes }
                    .SelectMany(c => c).FirstOrDefault(o => o.Name.Equals(values[5], StringComparison.OrdinalIgnoreCase) && o.Schema.Equals(values[3], StringComparison.OrdinalIgnoreCase));
                TableViewTableTypeBase owner = target as TableViewTableTypeBase;
                if (levels[4] == "COLUMN")
                {
                    target = owner != null ? owner.Columns[values[7]] : ((UserDefinedFunction)target).Columns[values[7]];
                }
                else if (levels[4] == "PARAMETER")
                {
                    target = target is StoredProcedure ? (ScriptNameObjectBase)((StoredProcedure)target).Parameters[values[7]] : ((UserDefinedFunction)target).Parameters[values[7]];
                }
                else if (levels[4] != null)
                {
                    Table table = target as Table;
                    target = owner.Indexes[values[7]] ?? (table == null ? null : (ScriptNameObjectBase)table.Checks[values[7]] ?? table.ForeignKeys[values[7]] ?? (ScriptNameObjectBase)table.Triggers[values[7]]
                        ?? table.Columns.Select(c => c.DefaultConstraint).FirstOrDefault(d => d != null && d.Name.Equals(values[7], StringComparison.OrdinalIgnoreCase)));
                }
            }
            else if (levels[0] != null)
            {
                target = levels[0] == "SCHEMA" ? (ScriptNameObjectBase)database.Schemas[values[3]] : levels[0] == "USER" ? database.Users[values[3]] : (ScriptNameObjectBase)database.Triggers[values[3]];
            }
            target.ExtendedProperties.Add(New(new ExtendedProperty { Name = values[0], Value = values[1] }, s));
        }

        /// <summary>GRANT, DENY and REVOKE of permissions on the server, the database, or an object (or its columns).</summary>
        private void AddPermissions(SecurityStatement s)
        {
            PermissionState state = s is DenyStatement ? PermissionState.Deny : s is RevokeStatement ? PermissionState.Revoke
                : ((GrantStatement)s).WithGrantOption ? PermissionState.GrantWithGrant : PermissionState.Grant;
            SecurityTargetObject target = s.SecurityTargetObject;
            ScriptSchemaObjectBase item = null;
            if (target != null && target.ObjectName != null && (target.ObjectKind == SecurityObjectKind.NotSpecified || target.ObjectKind == SecurityObjectKind.Object))
            {
                IList<Identifier> parts = target.ObjectName.MultiPartIdentifier.Identifiers;
                string schema = parts.Count > 1 ? parts[parts.Count - 2].Value : "dbo";
                item = new IEnumerable<ScriptSchemaObjectBase>[] { database.Tables, database.Views, database.StoredProcedures, database.UserDefinedFunctions, database.Synonyms }
                    .SelectMany(c => c).FirstOrDefault(o => o.Name.Equals(parts.Last().Value, StringComparison.OrdinalIgnoreCase) && o.Schema.Equals(schema, StringComparison.OrdinalIgnoreCase));
            }
            foreach (SecurityPrincipal principal in s.Principals)
            {
                string grantee = principal.Identifier == null ? "public" : principal.Identifier.Value;
                foreach (Permission permission in s.Permissions)
                {
                    string name = string.Concat(permission.Identifiers.Select(i => i.Value.Substring(0, 1).ToUpperInvariant() + i.Value.Substring(1).ToLowerInvariant()));
                    IList<Identifier> columns = permission.Columns.Count > 0 ? permission.Columns : target == null ? new List<Identifier>() : target.Columns;
                    foreach (string column in columns.Count == 0 ? new string[] { null } : columns.Select(c => c.Value))
                    {
                        bool onServer = target == null && typeof(DatabasePermissionSet).GetProperty(name) == null;
                        PermissionInfo info = item != null ? new ObjectPermissionInfo { PermissionType = Permissions<ObjectPermissionSet>(name), ObjectID = item.ID, ObjectName = item.Name, ObjectSchema = item.Schema, ColumnName = column }
                            : target != null ? null : onServer ? new ServerPermissionInfo { PermissionType = Permissions<ServerPermissionSet>(name) } : (PermissionInfo)new DatabasePermissionInfo { PermissionType = Permissions<DatabasePermissionSet>(name) };
                        if (info == null || info.GetType().GetProperty("PermissionType").GetValue(info, null) == null)
                        {
                            continue;
                        }
                        info.key = name + "|" + info.ObjectID + "|" + column + "|" + grantee.ToUpperInvariant();
                        info.Grantee = grantee;
                        info.GranteeType = onServer ? (server.Roles.Contains(grantee) ? Microsoft.SqlServer.Management.Smo.PrincipalType.ServerRole : Microsoft.SqlServer.Management.Smo.PrincipalType.Login)
                            : database.Roles.Contains(grantee) ? Microsoft.SqlServer.Management.Smo.PrincipalType.DatabaseRole
                            : database.ApplicationRoles.Contains(grantee) ? Microsoft.SqlServer.Management.Smo.PrincipalType.ApplicationRole : Microsoft.SqlServer.Management.Smo.PrincipalType.User;
                        // The grantor is always sa for server permissions and dbo for all others,
                        // whoever the script's GRANT runs as. SQL Server records the principal
                        // that actually granted the permission.
                        info.Grantor = onServer ? "sa" : "dbo";
                        info.GrantorType = onServer ? Microsoft.SqlServer.Management.Smo.PrincipalType.Login : Microsoft.SqlServer.Management.Smo.PrincipalType.User;
                        info.PermissionState = state;
                        if (onServer)
                        {
                            server.permissions.RemoveAll(p => p.key == info.key);
                            if (state != PermissionState.Revoke)
                            {
                                server.permissions.Add((ServerPermissionInfo)info);
                            }
                        }
                        else
                        {
                            database.permissions.RemoveAll(p => p.key == info.key);
                            if (state != PermissionState.Revoke)
                            {
                                database.permissions.Add(info);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>A permission set holding the one permission of that name (SELECT, VIEW DEFINITION, ...), or null if the set has none such.</summary>
        private static T Permissions<T>(string name) where T : class, new()
        {
            System.Reflection.PropertyInfo flag = typeof(T).GetProperty(name);
            T set = flag == null ? null : new T();
            if (set != null)
            {
                flag.SetValue(set, true, null);
            }
            return set;
        }

        private void AddLogin(CreateLoginStatement s)
        {
            Login login = New(new Login { Name = s.Name.Value, LoginType = s.Source is WindowsCreateLoginSource ? LoginType.WindowsUser : s.Source is CertificateCreateLoginSource ? LoginType.Certificate : s.Source is AsymmetricKeyCreateLoginSource ? LoginType.AsymmetricKey : LoginType.SqlLogin }, s);
            PasswordCreateLoginSource password = s.Source as PasswordCreateLoginSource;
            WindowsCreateLoginSource windows = s.Source as WindowsCreateLoginSource;
            IEnumerable<PrincipalOption> options = password != null ? password.Options : windows != null ? windows.Options : new PrincipalOption[0];
            login.PasswordPolicyEnforced = password != null;
            foreach (PrincipalOption option in options)
            {
                IdentifierPrincipalOption identifier = option as IdentifierPrincipalOption;
                OnOffPrincipalOption onOff = option as OnOffPrincipalOption;
                if (option.OptionKind == PrincipalOptionKind.DefaultDatabase)
                {
                    login.DefaultDatabase = identifier.Identifier.Value;
                }
                else if (option.OptionKind == PrincipalOptionKind.DefaultLanguage)
                {
                    login.Language = identifier != null ? identifier.Identifier.Value : Text(((LiteralPrincipalOption)option).Value);
                }
                else if (option.OptionKind == PrincipalOptionKind.CheckPolicy)
                {
                    login.PasswordPolicyEnforced = onOff.OptionState == OptionState.On;
                }
                else if (option.OptionKind == PrincipalOptionKind.CheckExpiration)
                {
                    login.PasswordExpirationEnabled = onOff.OptionState == OptionState.On;
                }
            }
            server.Logins.Add(login);
        }
    }
}
