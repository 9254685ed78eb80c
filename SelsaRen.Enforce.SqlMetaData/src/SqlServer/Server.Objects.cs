using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// The server's objects, read through SMO over the session's connection.
    /// </summary>
    public partial class Server
    {
        private Smo.Server smoServer;
        private DatabaseCollection databases;
        private LoginCollection logins;
        private ServerRoleCollection roles;
        private CredentialCollection credentials;
        private EndpointCollection endpoints;
        private ServerDdlTriggerCollection triggers;
        private Settings settings;

        /// <summary>
        /// SMO has a connection of its own: the SET FMTONLY ON that rules leave on Connection would
        /// empty its catalog reads.
        /// </summary>
        internal Smo.Server SmoServer
        {
            get { return smoServer ?? (smoServer = new Smo.Server(new ServerConnection(new SqlConnection(connectionInfo.ConnectionString)))); }
        }

        /// <summary>
        /// The server's version, edition, collation...
        /// </summary>
        public Smo.Information Information
        {
            get { return SmoServer.Information; }
        }

        public bool IsSql2005OrGreater
        {
            get { return Information.Version.Major >= 9; }
        }

        public bool IsSql2008OrGreater
        {
            get { return Information.Version.Major >= 10; }
        }

        /// <summary>
        /// The databases whose properties can be read; keyed by the bracketed name, e.g. [Sales].
        /// </summary>
        public DatabaseCollection Databases
        {
            get { return databases ?? (databases = new DatabaseCollection(this, true)); }
        }

        public LoginCollection Logins
        {
            get { return logins ?? (logins = new LoginCollection(this)); }
        }

        public ServerRoleCollection Roles
        {
            get { return roles ?? (roles = new ServerRoleCollection(this)); }
        }

        public CredentialCollection Credentials
        {
            get { return credentials ?? (credentials = new CredentialCollection(this)); }
        }

        public EndpointCollection Endpoints
        {
            get { return endpoints ?? (endpoints = new EndpointCollection(this)); }
        }

        /// <summary>
        /// The server's DDL triggers.
        /// </summary>
        public ServerDdlTriggerCollection Triggers
        {
            get { return triggers ?? (triggers = new ServerDdlTriggerCollection(this)); }
        }

        public Settings Settings
        {
            get { return settings ?? (settings = new Settings(this)); }
        }

        /// <summary>
        /// The server-level permissions granted or denied.
        /// </summary>
        public ServerPermissionInfo[] EnumServerPermissions()
        {
            return ServerPermissionInfo.CreateFromSmo(SmoServer.EnumServerPermissions());
        }
    }
}
