// Stands in for SMO's Database and its principals, schemas and files, over the stand-in's catalog.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A database of the catalog script (CREATE DATABASE), or master and tempdb.</summary>
    public sealed partial class Database : ScriptNameObjectBase
    {
        internal Database()
        {
            DatabaseOptions = new DatabaseOptions { parent = this };
            Tables = new TableCollection(this);
            Views = new ViewCollection(this);
            StoredProcedures = new StoredProcedureCollection(this);
            UserDefinedFunctions = new UserDefinedFunctionCollection(this);
            Schemas = new SchemaCollection(this);
            Users = new UserCollection(this);
            Roles = new DatabaseRoleCollection(this);
            ApplicationRoles = new ApplicationRoleCollection(this);
            Synonyms = new SynonymCollection(this);
            Defaults = new DefaultCollection(this);
            Rules = new RuleCollection(this);
            UserDefinedDataTypes = new UserDefinedDataTypeCollection(this);
            UserDefinedTableTypes = new UserDefinedTableTypeCollection(this);
            XmlSchemaCollections = new XmlSchemaCollectionCollection(this);
            Triggers = new DatabaseDdlTriggerCollection(this);
            FileGroups = new FileGroupCollection(this);
            LogFiles = new LogFileCollection(this);
            Assemblies = new SqlAssemblyCollection(this);
            Certificates = new CertificateCollection(this);
            SymmetricKeys = new SymmetricKeyCollection(this);
            FullTextCatalogs = new FullTextCatalogCollection(this);
            FullTextStopLists = new FullTextStopListCollection(this);
            PartitionSchemes = new PartitionSchemeCollection(this);
            PartitionFunctions = new PartitionFunctionCollection(this);
            AsymmetricKeys = new AsymmetricKeyCollection(this);
            UserDefinedTypes = new UserDefinedTypeCollection(this);
            ServiceBroker = new Broker.ServiceBroker { parent = this };
            IsAccessible = true;
        }

        /// <summary>
        /// Read-only here, unlike SMO's Database, whose Parent can also be set to attach a new
        /// database to a server.
        /// </summary>
        public Server Parent
        {
            get { return (Server)parent; }
        }

        public bool IsAccessible { get; internal set; }

        public bool IsMirroringEnabled { get; internal set; }

        /// <summary>Whether the login is the database's owner (dbo): the stand-in's logins own every database.</summary>
        public bool DboLogin
        {
            // Fixed at true in this stub, unlike SMO, which asks the server whether the connected
            // login has owner rights in the database.
            get { return true; }
        }

        public string Owner { get; internal set; }

        /// <summary>
        /// Only code in this assembly can set it, unlike SMO, where a caller may set the collation
        /// of a database before creating it.
        /// </summary>
        public string Collation { get; internal set; }

        public DatabaseOptions DatabaseOptions { get; private set; }

        public TableCollection Tables { get; private set; }

        public ViewCollection Views { get; private set; }

        public StoredProcedureCollection StoredProcedures { get; private set; }

        public UserDefinedFunctionCollection UserDefinedFunctions { get; private set; }

        public SchemaCollection Schemas { get; private set; }

        public UserCollection Users { get; private set; }

        public DatabaseRoleCollection Roles { get; private set; }

        public ApplicationRoleCollection ApplicationRoles { get; private set; }

        public SynonymCollection Synonyms { get; private set; }

        public DefaultCollection Defaults { get; private set; }

        public RuleCollection Rules { get; private set; }

        public UserDefinedDataTypeCollection UserDefinedDataTypes { get; private set; }

        public UserDefinedTableTypeCollection UserDefinedTableTypes { get; private set; }

        public XmlSchemaCollectionCollection XmlSchemaCollections { get; private set; }

        public DatabaseDdlTriggerCollection Triggers { get; private set; }

        public FileGroupCollection FileGroups { get; private set; }

        public LogFileCollection LogFiles { get; private set; }

        public SqlAssemblyCollection Assemblies { get; private set; }

        public CertificateCollection Certificates { get; private set; }

        public SymmetricKeyCollection SymmetricKeys { get; private set; }

        public FullTextCatalogCollection FullTextCatalogs { get; private set; }

        public FullTextStopListCollection FullTextStopLists { get; private set; }

        public PartitionSchemeCollection PartitionSchemes { get; private set; }

        public PartitionFunctionCollection PartitionFunctions { get; private set; }

        public AsymmetricKeyCollection AsymmetricKeys { get; private set; }

        public UserDefinedTypeCollection UserDefinedTypes { get; private set; }

        public Broker.ServiceBroker ServiceBroker { get; private set; }

        /// <summary>The database's permissions and those on its objects, as the catalog script grants or denies them.</summary>
        internal readonly List<PermissionInfo> permissions = new List<PermissionInfo>();

        public DatabasePermissionInfo[] EnumDatabasePermissions()
        {
            return EnumDatabasePermissions(null);
        }

        /// <summary>
        /// Answers come only from the permissions list filled from the catalog script, where SMO
        /// queries the server each time it is called.
        /// </summary>
        public DatabasePermissionInfo[] EnumDatabasePermissions(string granteeName)
        {
            return PermissionInfo.Filter(permissions.OfType<DatabasePermissionInfo>(), granteeName, p => true);
        }
    }

    /// <summary>A database's options, as CREATE DATABASE leaves them.</summary>
    public sealed partial class DatabaseOptions : SqlSmoObject
    {
        public bool AnsiNullDefault { get; set; }
        public bool AnsiNullsEnabled { get; set; }
        public bool AnsiPaddingEnabled { get; set; }
        public bool AnsiWarningsEnabled { get; set; }
        public bool ArithmeticAbortEnabled { get; set; }
        public bool AutoClose { get; set; }
        public bool AutoCreateStatistics { get; set; } = true;
        public bool AutoShrink { get; set; }
        public bool AutoUpdateStatistics { get; set; } = true;
        public bool AutoUpdateStatisticsAsync { get; set; }
        public bool BrokerEnabled { get; set; }
        public bool CloseCursorsOnCommitEnabled { get; set; }
        public bool ConcatenateNullYieldsNull { get; set; }
        public bool DatabaseOwnershipChaining { get; set; }
        public bool DateCorrelationOptimization { get; set; }
        public bool IsParameterizationForced { get; set; }
        public bool LocalCursorsDefault { get; set; }
        public int MirroringRedoQueueMaxSize { get; internal set; }
        public int MirroringTimeout { get; set; }
        public bool NumericRoundAbortEnabled { get; set; }
        public PageVerify PageVerify { get; set; } = PageVerify.Checksum;
        public bool QuotedIdentifiersEnabled { get; set; }
        public bool ReadOnly { get; set; }
        public RecoveryModel RecoveryModel { get; set; } = RecoveryModel.Full;
        public bool RecursiveTriggersEnabled { get; set; }
        public SnapshotIsolationState SnapshotIsolationState { get; internal set; }
        public bool Trustworthy { get; set; }
        public DatabaseUserAccess UserAccess { get; set; }
    }

    /// <summary>A schema (CREATE SCHEMA, or one that every database has).</summary>
    public sealed partial class Schema : ScriptNameObjectBase
    {
        public Database Parent
        {
            get { return (Database)parent; }
        }

        public string Owner { get; set; }
    }

    /// <summary>A database user (CREATE USER, or dbo, guest, INFORMATION_SCHEMA and sys).</summary>
    public sealed partial class User : ScriptNameObjectBase
    {
        public Database Parent
        {
            get { return (Database)parent; }
        }

        public string Login { get; set; }

        public string DefaultSchema { get; set; }

        public UserType UserType { get; set; }

        public bool HasDBAccess { get; internal set; }
    }

    /// <summary>A database role (CREATE ROLE, or a fixed role), with its members.</summary>
    public sealed partial class DatabaseRole : ScriptNameObjectBase
    {
        internal readonly List<string> members = new List<string>();

        public Database Parent
        {
            get { return (Database)parent; }
        }

        public string Owner { get; set; }

        public bool IsFixedRole { get; internal set; }

        public System.Collections.Specialized.StringCollection EnumMembers()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            names.AddRange(members.ToArray());
            return names;
        }
    }

    /// <summary>An application role (CREATE APPLICATION ROLE).</summary>
    public sealed partial class ApplicationRole : ScriptNameObjectBase
    {
        public string DefaultSchema { get; set; }
    }

    /// <summary>A filegroup; every database has PRIMARY.</summary>
    public sealed partial class FileGroup : NamedSmoObject
    {
        internal FileGroup()
        {
            Files = new DataFileCollection(this);
        }

        public Database Parent
        {
            get { return (Database)parent; }
        }

        public DataFileCollection Files { get; private set; }

        public bool IsFileStream { get; set; }

        public bool IsDefault { get; set; }

        public bool ReadOnly { get; set; }

        public double Size { get; set; }
    }

    /// <summary>A data or log file of a database.</summary>
    public abstract partial class DatabaseFile : NamedSmoObject
    {
        public string FileName { get; set; }
        public double Growth { get; set; } = 65536;
        public FileGrowthType GrowthType { get; set; }
        public bool IsOffline { get; internal set; }
        public bool IsReadOnly { get; internal set; }
        public bool IsReadOnlyMedia { get; internal set; }
        public bool IsSparse { get; internal set; }
        public double MaxSize { get; set; } = -1;
        public double Size { get; set; } = 8192;
        public double UsedSpace { get; internal set; }
    }

    public sealed partial class DataFile : DatabaseFile
    {
        public double AvailableSpace { get; internal set; }

        public bool IsPrimaryFile { get; set; }
    }

    public sealed partial class LogFile : DatabaseFile
    {
    }

    public sealed partial class TableCollection : SchemaCollectionBase<Table, Database>
    {
        internal TableCollection(Database parent) : base(parent) { }
    }

    public sealed partial class ViewCollection : SchemaCollectionBase<View, Database>
    {
        internal ViewCollection(Database parent) : base(parent) { }
    }

    public sealed partial class StoredProcedureCollection : SchemaCollectionBase<StoredProcedure, Database>
    {
        internal StoredProcedureCollection(Database parent) : base(parent) { }
    }

    public sealed partial class UserDefinedFunctionCollection : SchemaCollectionBase<UserDefinedFunction, Database>
    {
        internal UserDefinedFunctionCollection(Database parent) : base(parent) { }
    }

    public sealed partial class SynonymCollection : SchemaCollectionBase<Synonym, Database>
    {
        internal SynonymCollection(Database parent) : base(parent) { }
    }

    public sealed partial class DefaultCollection : SchemaCollectionBase<Default, Database>
    {
        internal DefaultCollection(Database parent) : base(parent) { }
    }

    public sealed partial class RuleCollection : SchemaCollectionBase<Rule, Database>
    {
        internal RuleCollection(Database parent) : base(parent) { }
    }

    public sealed partial class UserDefinedDataTypeCollection : SchemaCollectionBase<UserDefinedDataType, Database>
    {
        internal UserDefinedDataTypeCollection(Database parent) : base(parent) { }
    }

    public sealed partial class UserDefinedTableTypeCollection : SchemaCollectionBase<UserDefinedTableType, Database>
    {
        internal UserDefinedTableTypeCollection(Database parent) : base(parent) { }
    }

    public sealed partial class XmlSchemaCollectionCollection : SchemaCollectionBase<XmlSchemaCollection, Database>
    {
        internal XmlSchemaCollectionCollection(Database parent) : base(parent) { }
    }

    public sealed partial class SchemaCollection : SimpleObjectCollectionBase<Schema, Database>
    {
        internal SchemaCollection(Database parent) : base(parent) { }
    }

    public sealed partial class UserCollection : SimpleObjectCollectionBase<User, Database>
    {
        internal UserCollection(Database parent) : base(parent) { }
    }

    public sealed partial class DatabaseRoleCollection : SimpleObjectCollectionBase<DatabaseRole, Database>
    {
        internal DatabaseRoleCollection(Database parent) : base(parent) { }
    }

    public sealed partial class ApplicationRoleCollection : SimpleObjectCollectionBase<ApplicationRole, Database>
    {
        internal ApplicationRoleCollection(Database parent) : base(parent) { }
    }

    public sealed partial class DatabaseDdlTriggerCollection : SimpleObjectCollectionBase<DatabaseDdlTrigger, Database>
    {
        internal DatabaseDdlTriggerCollection(Database parent) : base(parent) { }
    }

    public sealed partial class FileGroupCollection : SimpleObjectCollectionBase<FileGroup, Database>
    {
        internal FileGroupCollection(Database parent) : base(parent) { }
    }

    public sealed partial class LogFileCollection : SimpleObjectCollectionBase<LogFile, Database>
    {
        internal LogFileCollection(Database parent) : base(parent) { }
    }

    public sealed partial class DataFileCollection : SimpleObjectCollectionBase<DataFile, FileGroup>
    {
        internal DataFileCollection(FileGroup parent) : base(parent) { }
    }

    public sealed partial class SqlAssemblyCollection : SimpleObjectCollectionBase<SqlAssembly, Database>
    {
        internal SqlAssemblyCollection(Database parent) : base(parent) { }
    }

    public sealed partial class CertificateCollection : SimpleObjectCollectionBase<Certificate, Database>
    {
        internal CertificateCollection(Database parent) : base(parent) { }
    }

    public sealed partial class SymmetricKeyCollection : SimpleObjectCollectionBase<SymmetricKey, Database>
    {
        internal SymmetricKeyCollection(Database parent) : base(parent) { }
    }

    public sealed partial class FullTextCatalogCollection : SimpleObjectCollectionBase<FullTextCatalog, Database>
    {
        internal FullTextCatalogCollection(Database parent) : base(parent) { }
    }

    public sealed partial class FullTextStopListCollection : SimpleObjectCollectionBase<FullTextStopList, Database>
    {
        internal FullTextStopListCollection(Database parent) : base(parent) { }
    }

    public sealed partial class PartitionFunctionCollection : SimpleObjectCollectionBase<PartitionFunction, Database>
    {
        internal PartitionFunctionCollection(Database parent) : base(parent) { }
    }

    public sealed partial class AsymmetricKeyCollection : SimpleObjectCollectionBase<AsymmetricKey, Database>
    {
        internal AsymmetricKeyCollection(Database parent) : base(parent) { }
    }

    public sealed partial class UserDefinedTypeCollection : SchemaCollectionBase<UserDefinedType, Database>
    {
        internal UserDefinedTypeCollection(Database parent) : base(parent) { }
    }

    public sealed partial class PartitionSchemeCollection : SimpleObjectCollectionBase<PartitionScheme, Database>
    {
        internal PartitionSchemeCollection(Database parent) : base(parent) { }
    }
}
