// Stands in for SMO's logins, roles, credentials, endpoints, keys, assemblies, full-text and partition objects and permissions.
using System;
using System.Collections.Generic;
using System.Data;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A login (CREATE LOGIN, or sa).</summary>
    public sealed partial class Login : ScriptNameObjectBase
    {
        public Server Parent
        {
            get { return (Server)parent; }
        }

        public LoginType LoginType { get; set; }
        public string DefaultDatabase { get; set; } = "master";
        public string Language { get; set; } = "us_english";
        public string LanguageAlias { get; internal set; } = "English";
        public string AsymmetricKey { get; set; }
        public string Certificate { get; set; }
        public string Credential { get; set; }
        public bool DenyWindowsLogin { get; set; }
        public bool HasAccess { get; internal set; } = true;
        public bool IsDisabled { get; internal set; }
        public bool IsLocked { get; internal set; }
        public bool IsPasswordExpired { get; internal set; }
        public bool MustChangePassword { get; internal set; }
        public bool PasswordExpirationEnabled { get; set; }
        public bool PasswordPolicyEnforced { get; set; } = true;
        public byte[] Sid { get; set; }

        /// <summary>
        /// This stub derives the value from LoginType alone. A SQL login gives NonNTLogin and every
        /// other type gives Grant, even when DenyWindowsLogin is set, so Deny and Undefined never
        /// come back. SMO reads the access type from the server.
        /// </summary>
        public WindowsLoginAccessType WindowsLoginAccessType
        {
            get { return LoginType == LoginType.SqlLogin ? WindowsLoginAccessType.NonNTLogin : WindowsLoginAccessType.Grant; }
        }

        /// <summary>The users that the databases map to this login.</summary>
        public DatabaseMapping[] EnumDatabaseMappings()
        {
            List<DatabaseMapping> mappings = new List<DatabaseMapping>();
            foreach (Database database in Parent.Databases)
            {
                foreach (User user in database.Users)
                {
                    // This stub ties a user to the login by name only: User.Login must equal this
                    // login's Name, ignoring case. SQL Server itself ties database users to logins
                    // by SID, so a user whose login was renamed, or one matched only by SID, is
                    // paired differently here.
                    if (string.Equals(user.Login, Name, StringComparison.OrdinalIgnoreCase))
                    {
                        mappings.Add(new DatabaseMapping(Name, database.Name, user.Name));
                    }
                }
            }
            return mappings.ToArray();
        }
    }

    /// <summary>A login's user in a database.</summary>
    public sealed partial class DatabaseMapping
    {
        public DatabaseMapping(string loginName, string dbName, string userName)
        {
            LoginName = loginName;
            DBName = dbName;
            UserName = userName;
        }

        public string LoginName { get; private set; }
        public string DBName { get; private set; }
        public string UserName { get; private set; }

        public override string ToString()
        {
            return LoginName + "-" + DBName + "-" + UserName;
        }
    }

    /// <summary>A server role (a fixed one, or CREATE SERVER ROLE).</summary>
    public sealed partial class ServerRole : ScriptNameObjectBase
    {
        public string Owner { get; set; } = "sa";
        public bool IsFixedRole { get; internal set; }
    }

    public sealed partial class Credential : ScriptNameObjectBase
    {
        public string Identity { get; set; }
        public string ProviderName { get; set; }
        public MappedClassType MappedClassType { get; set; }
    }

    public sealed partial class Endpoint : ScriptNameObjectBase
    {
        public EndpointState EndpointState { get; internal set; }
        public EndpointType EndpointType { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public bool IsAdminEndpoint { get; internal set; }
        public string Owner { get; set; }
    }

    public sealed partial class Certificate : ScriptNameObjectBase
    {
        public bool ActiveForServiceBrokerDialog { get; set; } = true;
        public DateTime ExpirationDate { get; set; }
        public DateTime StartDate { get; set; }
        public string Issuer { get; internal set; }
        public string Subject { get; set; }
        public string Serial { get; internal set; }
        public string Owner { get; set; }
        public PrivateKeyEncryptionType PrivateKeyEncryptionType { get; internal set; } = PrivateKeyEncryptionType.MasterKey;
        public byte[] Sid { get; internal set; }
        public byte[] Thumbprint { get; internal set; }
    }

    public sealed partial class SymmetricKey : ScriptNameObjectBase
    {
        public SymmetricKeyEncryptionAlgorithm EncryptionAlgorithm { get; internal set; }
        public Guid KeyGuid { get; internal set; }
        public int KeyLength { get; internal set; }
        public string Owner { get; set; }
        public bool IsOpen { get; internal set; }
        public string ProviderName { get; set; }
    }

    public sealed partial class SqlAssembly : ScriptNameObjectBase
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create an
        /// assembly object, whereas SMO's SqlAssembly has public constructors.
        /// </summary>
        internal SqlAssembly()
        {
            SqlAssemblyFiles = new SqlAssemblyFileCollection(this);
        }

        public SqlAssemblyFileCollection SqlAssemblyFiles { get; private set; }
        public bool IsVisible { get; set; } = true;
        public string Owner { get; set; }
        public AssemblySecurityLevel AssemblySecurityLevel { get; set; } = AssemblySecurityLevel.Safe;
        public string Culture { get; internal set; }
        public byte[] PublicKey { get; set; }
        public Version Version { get; internal set; }
    }

    public sealed partial class FullTextCatalog : ScriptNameObjectBase
    {
        public string FileGroup { get; set; }
        public bool IsAccentSensitive { get; set; }
        public bool IsDefault { get; set; }
        public string Owner { get; set; }
        public int ErrorLogSize { get; internal set; }
        public int FullTextIndexSize { get; internal set; }
        public bool HasFullTextIndexedTables { get; internal set; }
        public int ItemCount { get; internal set; }
        public TimeSpan PopulationCompletionAge { get; internal set; }
        public DateTime PopulationCompletionDate { get; internal set; }
        public CatalogPopulationStatus PopulationStatus { get; internal set; }
        public string RootPath { get; set; }
        public int UniqueKeyCount { get; internal set; }
    }

    public sealed partial class FullTextStopList : ScriptNameObjectBase
    {
        public string Owner { get; set; }

        internal readonly DataTable stopWords = new DataTable { Columns = { "stopword", "language" } };

        public DataTable EnumStopWords()
        {
            return stopWords.Copy();
        }
    }

    public sealed partial class FullTextIndex : SqlSmoObject
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create a
        /// full-text index, whereas SMO's FullTextIndex has public constructors.
        /// </summary>
        internal FullTextIndex()
        {
            IndexedColumns = new FullTextIndexColumnCollection(this);
        }

        public FullTextIndexColumnCollection IndexedColumns { get; private set; }
        public string CatalogName { get; set; }
        public string UniqueIndexName { get; set; }
        public string FilegroupName { get; set; }
        public bool IsEnabled { get; internal set; } = true;
        public ChangeTracking ChangeTracking { get; set; } = ChangeTracking.Automatic;
        public string StopListName { get; set; }
        public StopListOption StopListOption { get; set; } = StopListOption.System;
        public int DocumentsProcessed { get; internal set; }
        public int ItemCount { get; internal set; }
        public int NumberOfFailures { get; internal set; }
        public int PendingChanges { get; internal set; }
        public IndexPopulationStatus PopulationStatus { get; internal set; }
    }

    public sealed partial class FullTextIndexColumn : ScriptNameObjectBase
    {
        public string TypeColumnName { get; set; }
        public string Language { get; set; }
    }

    public sealed partial class PartitionScheme : ScriptNameObjectBase
    {
        internal readonly List<string> fileGroups = new List<string>();

        public string PartitionFunction { get; set; }

        public string NextUsedFileGroup { get; set; }

        /// <summary>
        /// Each read here builds a new StringCollection from the internal list. Adding file groups
        /// to the returned collection therefore leaves the scheme unchanged, and the next read
        /// won't show them. In SMO, the collection that FileGroups returns is the one the scheme
        /// keeps, and callers fill it with Add before creating the scheme.
        /// </summary>
        public System.Collections.Specialized.StringCollection FileGroups
        {
            get
            {
                System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
                names.AddRange(fileGroups.ToArray());
                return names;
            }
        }
    }

    /// <summary>A partition function (CREATE PARTITION FUNCTION): its parameter type and boundary values.</summary>
    public sealed partial class PartitionFunction : ScriptNameObjectBase
    {
        /// <summary>
        /// The constructor is internal in this stub, so code outside its assembly can't create a
        /// partition function, whereas SMO's PartitionFunction has public constructors.
        /// </summary>
        internal PartitionFunction()
        {
            PartitionFunctionParameters = new PartitionFunctionParameterCollection(this);
        }

        public PartitionFunctionParameterCollection PartitionFunctionParameters { get; private set; }
        public RangeType RangeType { get; set; }
        public object[] RangeValues { get; set; }

        public int NumberOfPartitions
        {
            get { return RangeValues.Length + 1; }
        }
    }

    public sealed partial class PartitionFunctionParameter : ScriptNameObjectBase
    {
        public string Collation { get; set; }
        public int Length { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
    }

    public sealed partial class PartitionFunctionParameterCollection : SimpleObjectCollectionBase<PartitionFunctionParameter, PartitionFunction>
    {
        internal PartitionFunctionParameterCollection(PartitionFunction parent) : base(parent) { }
    }

    public sealed partial class AsymmetricKey : ScriptNameObjectBase
    {
        public AsymmetricKeyEncryptionAlgorithm KeyEncryptionAlgorithm { get; internal set; }
        public int KeyLength { get; internal set; }
        public string Owner { get; set; }
        public PrivateKeyEncryptionType PrivateKeyEncryptionType { get; internal set; }
        public byte[] PublicKey { get; internal set; }
        public byte[] Sid { get; internal set; }
        public byte[] Thumbprint { get; internal set; }
    }

    /// <summary>A CLR type (CREATE TYPE ... EXTERNAL NAME).</summary>
    public sealed partial class UserDefinedType : ScriptSchemaObjectBase
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public int MaxLength { get; internal set; }
        public bool IsNullable { get; internal set; } = true;
    }

    public sealed partial class PartitionSchemeParameter : ScriptNameObjectBase
    {
    }

    /// <summary>A permission granted, denied or revoked.</summary>
    public partial class PermissionInfo
    {
        /// <summary>What a REVOKE matches: permission, object, column and grantee.</summary>
        internal string key;

        public string ColumnName { get; internal set; }
        public string Grantee { get; internal set; }
        public PrincipalType GranteeType { get; internal set; }
        public string Grantor { get; internal set; }
        public PrincipalType GrantorType { get; internal set; }
        public int ObjectID { get; internal set; }
        public string ObjectName { get; internal set; }
        public string ObjectSchema { get; internal set; }
        public PermissionState PermissionState { get; internal set; }

        public override string ToString()
        {
            return PermissionState + " " + Grantee;
        }

        /// <summary>The permissions of a grantee (all if null) that the filter keeps.</summary>
        internal static T[] Filter<T>(IEnumerable<T> permissions, string granteeName, Func<T, bool> filter) where T : PermissionInfo
        {
            List<T> result = new List<T>();
            foreach (T permission in permissions)
            {
                if ((granteeName == null || string.Equals(permission.Grantee, granteeName, StringComparison.OrdinalIgnoreCase)) && filter(permission))
                {
                    result.Add(permission);
                }
            }
            return result.ToArray();
        }
    }

    public partial class ServerPermissionInfo : PermissionInfo
    {
        public ServerPermissionSet PermissionType { get; internal set; }
    }

    public partial class DatabasePermissionInfo : PermissionInfo
    {
        public DatabasePermissionSet PermissionType { get; internal set; }
    }

    public partial class ObjectPermissionInfo : PermissionInfo
    {
        public ObjectPermissionSet PermissionType { get; internal set; }
    }

    /// <summary>A set of database permissions.</summary>
    public sealed partial class DatabasePermissionSet
    {
        public bool Alter { get; set; }
        public bool AlterAnyApplicationRole { get; set; }
        public bool AlterAnyAssembly { get; set; }
        public bool AlterAnyAsymmetricKey { get; set; }
        public bool AlterAnyCertificate { get; set; }
        public bool AlterAnyContract { get; set; }
        public bool AlterAnyDatabaseAudit { get; set; }
        public bool AlterAnyDatabaseDdlTrigger { get; set; }
        public bool AlterAnyDatabaseEventNotification { get; set; }
        public bool AlterAnyDataspace { get; set; }
        public bool AlterAnyFulltextCatalog { get; set; }
        public bool AlterAnyMessageType { get; set; }
        public bool AlterAnyRemoteServiceBinding { get; set; }
        public bool AlterAnyRole { get; set; }
        public bool AlterAnyRoute { get; set; }
        public bool AlterAnySchema { get; set; }
        public bool AlterAnyService { get; set; }
        public bool AlterAnySymmetricKey { get; set; }
        public bool AlterAnyUser { get; set; }
        public bool Authenticate { get; set; }
        public bool BackupDatabase { get; set; }
        public bool BackupLog { get; set; }
        public bool Checkpoint { get; set; }
        public bool Connect { get; set; }
        public bool ConnectReplication { get; set; }
        public bool Control { get; set; }
        public bool CreateAggregate { get; set; }
        public bool CreateAssembly { get; set; }
        public bool CreateAsymmetricKey { get; set; }
        public bool CreateCertificate { get; set; }
        public bool CreateContract { get; set; }
        public bool CreateDatabase { get; set; }
        public bool CreateDatabaseDdlEventNotification { get; set; }
        public bool CreateDefault { get; set; }
        public bool CreateFulltextCatalog { get; set; }
        public bool CreateFunction { get; set; }
        public bool CreateMessageType { get; set; }
        public bool CreateProcedure { get; set; }
        public bool CreateQueue { get; set; }
        public bool CreateRemoteServiceBinding { get; set; }
        public bool CreateRole { get; set; }
        public bool CreateRoute { get; set; }
        public bool CreateRule { get; set; }
        public bool CreateSchema { get; set; }
        public bool CreateService { get; set; }
        public bool CreateSymmetricKey { get; set; }
        public bool CreateSynonym { get; set; }
        public bool CreateTable { get; set; }
        public bool CreateType { get; set; }
        public bool CreateView { get; set; }
        public bool CreateXmlSchemaCollection { get; set; }
        public bool Delete { get; set; }
        public bool Execute { get; set; }
        public bool Insert { get; set; }
        public bool References { get; set; }
        public bool Select { get; set; }
        public bool Showplan { get; set; }
        public bool SubscribeQueryNotifications { get; set; }
        public bool TakeOwnership { get; set; }
        public bool Update { get; set; }
        public bool ViewDatabaseState { get; set; }
        public bool ViewDefinition { get; set; }
    }

    /// <summary>A set of permissions on an object.</summary>
    public sealed partial class ObjectPermissionSet
    {
        public bool Alter { get; set; }
        public bool Connect { get; set; }
        public bool Control { get; set; }
        public bool Delete { get; set; }
        public bool Execute { get; set; }
        public bool Impersonate { get; set; }
        public bool Insert { get; set; }
        public bool Receive { get; set; }
        public bool References { get; set; }
        public bool Select { get; set; }
        public bool Send { get; set; }
        public bool TakeOwnership { get; set; }
        public bool Update { get; set; }
        public bool ViewDefinition { get; set; }
        public bool ViewChangeTracking { get; set; }
    }

    /// <summary>A set of server permissions.</summary>
    public sealed partial class ServerPermissionSet
    {
        public bool AdministerBulkOperations { get; set; }
        public bool AlterAnyConnection { get; set; }
        public bool AlterAnyCredential { get; set; }
        public bool AlterAnyDatabase { get; set; }
        public bool AlterAnyEndpoint { get; set; }
        public bool AlterAnyEventNotification { get; set; }
        public bool AlterAnyLinkedServer { get; set; }
        public bool AlterAnyLogin { get; set; }
        public bool AlterResources { get; set; }
        public bool AlterServerState { get; set; }
        public bool AlterSettings { get; set; }
        public bool AlterTrace { get; set; }
        public bool AuthenticateServer { get; set; }
        public bool ConnectSql { get; set; }
        public bool ControlServer { get; set; }
        public bool CreateAnyDatabase { get; set; }
        public bool CreateDdlEventNotification { get; set; }
        public bool CreateEndpoint { get; set; }
        public bool CreateTraceEventNotification { get; set; }
        public bool ExternalAccessAssembly { get; set; }
        public bool Shutdown { get; set; }
        public bool UnsafeAssembly { get; set; }
        public bool ViewAnyDatabase { get; set; }
        public bool ViewAnyDefinition { get; set; }
        public bool ViewServerState { get; set; }
    }

    /// <summary>A server configuration option.</summary>
    public sealed partial class ConfigProperty
    {
        public int ConfigValue { get; set; }
        public bool IsAdvanced { get; internal set; }
        public bool IsDynamic { get; internal set; }
        public int Maximum { get; internal set; }
        public int Minimum { get; internal set; }
        public int RunValue { get; internal set; }
    }

    public sealed partial class SqlAssemblyFile : ScriptNameObjectBase
    {
    }

    public sealed partial class SqlAssemblyFileCollection : SimpleObjectCollectionBase<SqlAssemblyFile, SqlAssembly>
    {
        internal SqlAssemblyFileCollection(SqlAssembly parent) : base(parent) { }
    }

    public sealed partial class FullTextIndexColumnCollection : SimpleObjectCollectionBase<FullTextIndexColumn, FullTextIndex>
    {
        internal FullTextIndexColumnCollection(FullTextIndex parent) : base(parent) { }
    }

    public sealed partial class Server
    {
        /// <summary>The server permissions the catalog script grants or denies (GRANT ... TO login).</summary>
        internal readonly List<ServerPermissionInfo> permissions = new List<ServerPermissionInfo>();

        public ServerPermissionInfo[] EnumServerPermissions()
        {
            return EnumServerPermissions(null);
        }

        public ServerPermissionInfo[] EnumServerPermissions(string granteeName)
        {
            return PermissionInfo.Filter(Loaded().permissions, granteeName, p => true);
        }
    }
}
