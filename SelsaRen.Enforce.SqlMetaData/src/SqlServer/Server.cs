using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// A connected SQL Server: the top of the object hierarchy rules run on. One instance per
    /// connection string, kept open for the session.
    /// </summary>
    public partial class Server : RuledObjectBase
    {
        private static readonly Dictionary<string, Server> servers = new Dictionary<string, Server>();

        private readonly SqlConnectionStringBuilder connectionInfo;
        private readonly SqlConnection connection;

        private Server(string connectionString) : base(null)
        {
            connectionInfo = new SqlConnectionStringBuilder(connectionString);
            connection = new SqlConnection(connectionString);
            connection.Open();
        }

        /// <summary>
        /// Connects to the server of the connection string, or gives the server already connected
        /// with it, and makes it the server of the run context (Enforce.Server).
        /// </summary>
        public static Server GetServer(string connectionString)
        {
            Server server;
            if (!servers.TryGetValue(connectionString, out server))
            {
                server = new Server(connectionString);
                servers.Add(connectionString, server);
            }
            SqlMetaData.Enforce.Server = server;
            return server;
        }

        #region Public Properties

        /// <summary>
        /// The server's name as connected to (the data source).
        /// </summary>
        public string Name
        {
            get { return connectionInfo.DataSource; }
        }

        /// <summary>
        /// The open connection of the session; scripts and rule conditions run SQL on it.
        /// </summary>
        public SqlConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Whether the connection uses Windows authentication.
        /// </summary>
        public bool LoginSecure
        {
            get { return connectionInfo.IntegratedSecurity; }
        }

        /// <summary>
        /// The login connected with.
        /// </summary>
        public string TrueLogin
        {
            get { return LoginSecure ? Environment.UserDomainName + "\\" + Environment.UserName : connectionInfo.UserID; }
        }

        public string Password
        {
            get { return connectionInfo.Password; }
        }

        #endregion

        #region Properties overridden from RuledObjectBase

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Server; }
        }

        protected override RuledObjectBase ParentSqlObject
        {
            get { return null; }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
