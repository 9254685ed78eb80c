/*
 * Wraps one SMO database for the rule engine, answering simple properties straight from SMO and
 * giving each kind of child object as a collection built on the first read. Each collection gets
 * this database as its owner and is kept for later reads, so the catalog is read at most once per
 * kind. The Scripter, a Sql2005Database over the same SMO object, is also made on first use, and
 * rawScript keeps the script it produces. Setting Selected passes the change to Server.Databases.
 * Both Parent and ParentSqlObject give the Server, which places the database directly under it in
 * the hierarchy.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer.Broker;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// A database of the server. Its objects are read by the metadata library (Scripter) when a
	/// collection is first asked for; SMO gives the rest.
	/// </summary>
	public sealed class Database : SqlServerSubObject
	{
		/// <summary>
		/// SMO object behind every property read here, behind the permission list and behind the
		/// Scripter; it is set once in the constructor.
		/// </summary>
		private readonly Microsoft.SqlServer.Management.Smo.Database smoDatabase;
		/// <summary>
		/// Null until Scripter is first read.
		/// </summary>
		private Sql2005Database scripter;
		/// <summary>
		/// Changed only through the Selected setter, which also notifies the server's collection.
		/// </summary>
		private bool selected;
		/// <summary>
		/// Cache for rawScript; null until the first read.
		/// </summary>
		private string script;

		/// <summary>
		/// Each collection field below stays null until its property is first read, and then holds
		/// the one instance returned from then on.
		/// </summary>
		private ApplicationRoleCollection applicationRoles;
		private SqlAssemblyCollection assemblies;
		private AsymmetricKeyCollection asymmetricKeys;
		private CertificateCollection certificates;
		private DefaultCollection defaults;
		private EventNotificationCollection eventNotifications;
		private FileGroupCollection fileGroups;
		private FullTextCatalogCollection fullTextCatalogs;
		private FullTextStoplistCollection fullTextStoplists;
		private LogFileCollection logFiles;
		private DatabaseOptions databaseOptions;
		private PartitionFunctionCollection partitionFunctions;
		private PartitionSchemeCollection partitionSchemes;
		private DatabaseRoleCollection roles;
		private RuleCollection rules;
		private SchemaCollection schemas;
		private ServiceBroker serviceBroker;
		private StoredProcedureCollection storedProcedures;
		private SymmetricKeyCollection symmetricKeys;
		private SynonymCollection synonyms;
		private TableCollection tables;
		private DatabaseDdlTriggerCollection triggers;
		private UserDefinedDataTypeCollection userDefinedDataTypes;
		private UserDefinedFunctionCollection userDefinedFunctions;
		private UserDefinedTableTypeCollection userDefinedTableTypes;
		private UserCollection users;
		private ViewCollection views;
		private XmlSchemaCollectionCollection xmlSchemaCollections;

		/// <summary>
		/// The qualified name, and so the key in Server.Databases, is the bracketed name, e.g. [Sales].
		/// </summary>
		internal Database(Microsoft.SqlServer.Management.Smo.Database db, Server server) : base(server, db.Name)
		{
			// The base constructor has already taken the server and the SMO name; only the SMO
			// object is kept here.
			smoDatabase = db;
		}

		#region Internal members

		internal Microsoft.SqlServer.Management.Smo.Database SmoDatabase
		{
			get { return smoDatabase; }
		}

		/// <summary>
		/// The database's objects as the metadata library reads them; read once.
		/// </summary>
		internal Sql2005Database Scripter
		{
			// Built from smoDatabase on first read; rawScript goes through this property, so a
			// script request also creates it.
			get { return scripter ?? (scripter = new Sql2005Database(smoDatabase)); }
		}

		/// <summary>
		/// Uses QualifiedName rather than the plain name, so the collection key takes the same form
		/// as the one the constructor describes.
		/// </summary>
		internal override string Key
		{
			get { return QualifiedName; }
		}

		#endregion

		#region Public Properties

		public Server Parent
		{
			get { return Server; }
		}

		/// <summary>
		/// Whether rules run on this database.
		/// </summary>
		public bool Selected
		{
			get { return selected; }
			set
			{
				selected = value;
				// The field is set before the call, so anything that reads Selected during
				// UpdateSelected sees the new value. The call runs even when the value does not
				// change.
				Server.Databases.UpdateSelected();
			}
		}

		public bool IsSystemObject
		{
			get { return smoDatabase.IsSystemObject; }
		}

		public bool IsMirroringEnabled
		{
			get { return smoDatabase.IsMirroringEnabled; }
		}

		/// <summary>
		/// Whether the connected login is the database owner (dbo).
		/// </summary>
		public bool DboLogin
		{
			get { return smoDatabase.DboLogin; }
		}

		/// <summary>
		/// The T-SQL script that creates all of the database's objects, batches separated by GO.
		/// </summary>
		public string rawScript
		{
			get
			{
				// ScriptCreate fills the field through its out parameter. If it leaves null there,
				// the next read calls it again.
				if (script == null)
					Scripter.ScriptCreate(out script);
				return script;
			}
		}

		public ApplicationRoleCollection ApplicationRoles
		{
			// Same pattern for every collection below: the getter creates the collection with this
			// database as owner on the first read and keeps it in its field.
			get { return applicationRoles ?? (applicationRoles = new ApplicationRoleCollection(this)); }
		}

		public SqlAssemblyCollection Assemblies
		{
			get { return assemblies ?? (assemblies = new SqlAssemblyCollection(this)); }
		}

		public AsymmetricKeyCollection AsymmetricKeys
		{
			get { return asymmetricKeys ?? (asymmetricKeys = new AsymmetricKeyCollection(this)); }
		}

		public CertificateCollection Certificates
		{
			get { return certificates ?? (certificates = new CertificateCollection(this)); }
		}

		public DatabaseOptions DatabaseOptions
		{
			get { return databaseOptions ?? (databaseOptions = new DatabaseOptions(this)); }
		}

		public DefaultCollection Defaults
		{
			get { return defaults ?? (defaults = new DefaultCollection(this)); }
		}

		/// <summary>
		/// The database-level event notifications; those on queues are under ServiceBroker.Queues.
		/// </summary>
		public EventNotificationCollection EventNotifications
		{
			get { return eventNotifications ?? (eventNotifications = new EventNotificationCollection(this)); }
		}

		public FileGroupCollection FileGroups
		{
			get { return fileGroups ?? (fileGroups = new FileGroupCollection(this)); }
		}

		public FullTextCatalogCollection FullTextCatalogs
		{
			get { return fullTextCatalogs ?? (fullTextCatalogs = new FullTextCatalogCollection(this)); }
		}

		public FullTextStoplistCollection FullTextStoplists
		{
			get { return fullTextStoplists ?? (fullTextStoplists = new FullTextStoplistCollection(this)); }
		}

		public LogFileCollection LogFiles
		{
			get { return logFiles ?? (logFiles = new LogFileCollection(this)); }
		}

		public PartitionFunctionCollection PartitionFunctions
		{
			get { return partitionFunctions ?? (partitionFunctions = new PartitionFunctionCollection(this)); }
		}

		public PartitionSchemeCollection PartitionSchemes
		{
			get { return partitionSchemes ?? (partitionSchemes = new PartitionSchemeCollection(this)); }
		}

		public DatabaseRoleCollection Roles
		{
			get { return roles ?? (roles = new DatabaseRoleCollection(this, true)); }
		}

		public RuleCollection Rules
		{
			get { return rules ?? (rules = new RuleCollection(this)); }
		}

		public SchemaCollection Schemas
		{
			get { return schemas ?? (schemas = new SchemaCollection(this)); }
		}

		public ServiceBroker ServiceBroker
		{
			get { return serviceBroker ?? (serviceBroker = new ServiceBroker(this)); }
		}

		public StoredProcedureCollection StoredProcedures
		{
			get { return storedProcedures ?? (storedProcedures = new StoredProcedureCollection(this)); }
		}

		public SymmetricKeyCollection SymmetricKeys
		{
			get { return symmetricKeys ?? (symmetricKeys = new SymmetricKeyCollection(this)); }
		}

		public SynonymCollection Synonyms
		{
			get { return synonyms ?? (synonyms = new SynonymCollection(this)); }
		}

		public TableCollection Tables
		{
			get { return tables ?? (tables = new TableCollection(this, true)); }
		}

		/// <summary>
		/// The database's DDL triggers.
		/// </summary>
		public DatabaseDdlTriggerCollection Triggers
		{
			get { return triggers ?? (triggers = new DatabaseDdlTriggerCollection(this)); }
		}

		public UserDefinedDataTypeCollection UserDefinedDataTypes
		{
			get { return userDefinedDataTypes ?? (userDefinedDataTypes = new UserDefinedDataTypeCollection(this)); }
		}

		public UserDefinedFunctionCollection UserDefinedFunctions
		{
			get { return userDefinedFunctions ?? (userDefinedFunctions = new UserDefinedFunctionCollection(this)); }
		}

		public UserDefinedTableTypeCollection UserDefinedTableTypes
		{
			get { return userDefinedTableTypes ?? (userDefinedTableTypes = new UserDefinedTableTypeCollection(this)); }
		}

		public UserCollection Users
		{
			get { return users ?? (users = new UserCollection(this)); }
		}

		public ViewCollection Views
		{
			get { return views ?? (views = new ViewCollection(this)); }
		}

		public XmlSchemaCollectionCollection XmlSchemaCollections
		{
			get { return xmlSchemaCollections ?? (xmlSchemaCollections = new XmlSchemaCollectionCollection(this)); }
		}

		#endregion

		/// <summary>
		/// The permissions granted or denied on the database; a filter keeps those it shares a
		/// permission with.
		/// </summary>
		public DatabasePermissionInfo[] EnumDatabasePermissions(DatabasePermissionSet filter)
		{
			// Not cached: each call asks SMO for the permissions again and builds a new array
			// through CreateFromSmo with the given filter.
			return DatabasePermissionInfo.CreateFromSmo(smoDatabase.EnumDatabasePermissions(), filter);
		}

		#region Properties overridden from RuledObjectBase

		protected override RuledObjectBase ParentSqlObject
		{
			// Same object as Parent, so rules reach the server from a database by either route.
			get { return Server; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			// Identifies the object as a database for the rules that apply to this scope.
			get { return SqlObjectTypeScope.Database; }
		}

		#endregion
	}
}
