// Stands in for SMO's Server: the server-level objects of the stand-in's catalog, read once through the connection.
using System;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using SqlServerStandIn;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>
    /// A SQL Server. Made from a connection, it asks the server its name (SELECT @@SERVERNAME) on first use and reads the
    /// catalog script of that name (ENFORCE_SQLSERVER_DIR\&lt;name&gt;.sql).
    /// </summary>
    public sealed partial class Server : SqlSmoObject
    {
        private bool loaded;
        private Information information;
        private DatabaseCollection databases;
        private LoginCollection logins;
        private ServerRoleCollection roles;
        private CredentialCollection credentials;
        private EndpointCollection endpoints;
        private ServerDdlTriggerCollection triggers;
        private Settings settings;

        /// <summary>Where a new SQL Server on Linux keeps its files.</summary>
        private const string DataPath = "/var/opt/mssql/data";

        public Server() : this(new ServerConnection())
        {
        }

        public Server(string name) : this(new ServerConnection(name))
        {
        }

        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
        }

        /// <summary>A server filled from the catalog script of that name, without a connection (the TDS server's own).</summary>
        internal Server(string trueName, string catalogFolder)
        {
            // The version is fixed at 15.0.2000 here, where SMO's Server reports the version of
            // the instance it is connected to.
            Load(trueName, catalogFolder, new Version(15, 0, 2000));
        }

        public ServerConnection ConnectionContext { get; private set; }

        /// <summary>The name used to connect (the data source).</summary>
        public string Name
        {
            get { return ConnectionContext.ServerInstance; }
        }

        internal override string UrnKey
        {
            get { return "@Name='" + Name + "'"; }
        }

        public Information Information
        {
            get { return Loaded().information; }
        }

        public DatabaseCollection Databases
        {
            get { return Loaded().databases; }
        }

        public LoginCollection Logins
        {
            get { return Loaded().logins; }
        }

        public ServerRoleCollection Roles
        {
            get { return Loaded().roles; }
        }

        public CredentialCollection Credentials
        {
            get { return Loaded().credentials; }
        }

        public EndpointCollection Endpoints
        {
            get { return Loaded().endpoints; }
        }

        public ServerDdlTriggerCollection Triggers
        {
            get { return Loaded().triggers; }
        }

        public Settings Settings
        {
            get { return Loaded().settings; }
        }

        internal Server Loaded()
        {
            if (!loaded)
            {
                string trueName = ConnectionContext.TrueName;
                SqlConnection connection = ConnectionContext.SqlConnectionObject;
                // Every collection is filled from the catalog script named after the server, where
                // SMO queries the instance's catalog. If that read fails, loaded goes back to
                // false, so the next access loads again.
                Load(trueName, Environment.GetEnvironmentVariable(Catalog.FolderVariable), new Version(connection.ServerVersion));
            }
            return this;
        }

        private void Load(string trueName, string catalogFolder, Version version)
        {
            // The master data and log paths are fixed to the Linux default here, where SMO's
            // Information reads them from the instance.
            information = new Information { parent = this, Version = version, MasterDBPath = DataPath, MasterDBLogPath = DataPath };
            databases = new DatabaseCollection(this);
            logins = new LoginCollection(this);
            roles = new ServerRoleCollection(this);
            credentials = new CredentialCollection(this);
            endpoints = new EndpointCollection(this);
            triggers = new ServerDdlTriggerCollection(this);
            // The backup, default data and default log directories are fixed to that same path,
            // where SMO's Settings reads them from the instance's configuration.
            settings = new Settings { parent = this, BackupDirectory = DataPath, DefaultFile = DataPath, DefaultLog = DataPath };
            loaded = true;
            try
            {
                Catalog.Read(this, trueName, catalogFolder);
            }
            catch
            {
                loaded = false;
                throw;
            }
        }
    }

    /// <summary>The server's version and paths.</summary>
    public sealed partial class Information : SqlSmoObject
    {
        public Version Version { get; internal set; }

        public string MasterDBPath { get; internal set; }

        public string MasterDBLogPath { get; internal set; }
    }

    /// <summary>The server's settings, as a new server has them.</summary>
    public sealed partial class Settings : SqlSmoObject
    {
        public AuditLevel AuditLevel { get; set; } = AuditLevel.Failure;

        public string BackupDirectory { get; set; }

        public string DefaultFile { get; set; }

        public string DefaultLog { get; set; }

        public ServerLoginMode LoginMode { get; set; } = ServerLoginMode.Mixed;

        public string MailProfile { get; set; }

        public int NumberOfLogFiles { get; set; } = 6;

        public PerfMonMode PerfMonMode { get; set; } = PerfMonMode.None;

        public int TapeLoadWaitTime { get; set; } = -1;
    }

    public sealed partial class DatabaseCollection : SimpleObjectCollectionBase<Database, Server>
    {
        internal DatabaseCollection(Server parent) : base(parent)
        {
        }
    }

    public sealed partial class LoginCollection : SimpleObjectCollectionBase<Login, Server>
    {
        internal LoginCollection(Server parent) : base(parent)
        {
        }
    }

    public sealed partial class ServerRoleCollection : SimpleObjectCollectionBase<ServerRole, Server>
    {
        internal ServerRoleCollection(Server parent) : base(parent)
        {
        }
    }

    public sealed partial class CredentialCollection : SimpleObjectCollectionBase<Credential, Server>
    {
        internal CredentialCollection(Server parent) : base(parent)
        {
        }
    }

    public sealed partial class EndpointCollection : SimpleObjectCollectionBase<Endpoint, Server>
    {
        internal EndpointCollection(Server parent) : base(parent)
        {
        }
    }
}
