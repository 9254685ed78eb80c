// Stands in for SMO's ConnectionInfo (Microsoft.SqlServer.Management.Common): the connection an SMO server works through.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    /// <summary>A connection to a SQL Server, over System.Data.SqlClient.</summary>
    public sealed partial class ServerConnection
    {
        private SqlConnection connection;
        private string trueName;

        public ServerConnection() : this("(local)")
        {
        }

        public ServerConnection(string serverInstance)
        {
            ServerInstance = serverInstance;
            LoginSecure = true;
        }

        public ServerConnection(string serverInstance, string userName, string password)
        {
            ServerInstance = serverInstance;
            Login = userName;
            Password = password;
        }

        public ServerConnection(SqlConnection sqlConnection)
        {
            connection = sqlConnection;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(sqlConnection.ConnectionString);
            ServerInstance = builder.DataSource;
            LoginSecure = builder.IntegratedSecurity;
            Login = builder.UserID;
            Password = builder.Password;
            DatabaseName = builder.InitialCatalog;
        }

        public string ServerInstance { get; set; }

        public bool LoginSecure { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public string DatabaseName { get; set; }

        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = ServerInstance, IntegratedSecurity = LoginSecure };
                if (!LoginSecure)
                {
                    builder.UserID = Login ?? "";
                    builder.Password = Password ?? "";
                }
                if (!string.IsNullOrEmpty(DatabaseName))
                {
                    builder.InitialCatalog = DatabaseName;
                }
                return connection != null ? connection.ConnectionString : builder.ConnectionString;
            }
        }

        /// <summary>The connection, opened when first asked for.</summary>
        public SqlConnection SqlConnectionObject
        {
            get
            {
                Connect();
                return connection;
            }
        }

        public bool IsOpen
        {
            get { return connection != null && connection.State == ConnectionState.Open; }
        }

        /// <summary>The server's own name (@@SERVERNAME).</summary>
        public string TrueName
        {
            get { return trueName ?? (trueName = (string)ExecuteScalar("SELECT @@SERVERNAME")); }
        }

        public void Connect()
        {
            if (connection == null)
            {
                connection = new SqlConnection(ConnectionString);
            }
            if (connection.State != ConnectionState.Open)
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    throw new ConnectionFailureException("Failed to connect to server " + ServerInstance + ".", ex);
                }
            }
        }

        public void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// The Execute methods here send the whole text as one command and let a SqlException
        /// through as it is, unlike SMO's ServerConnection, which splits the text into batches at
        /// its batch separator (GO by default) and wraps failures in ExecutionFailureException.
        /// </summary>
        public int ExecuteNonQuery(string sqlCommand)
        {
            using (SqlCommand command = new SqlCommand(sqlCommand, SqlConnectionObject))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sqlCommand)
        {
            using (SqlCommand command = new SqlCommand(sqlCommand, SqlConnectionObject))
            {
                return command.ExecuteScalar();
            }
        }

        public DataSet ExecuteWithResults(string sqlCommand)
        {
            DataSet dataSet = new DataSet();
            using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand, SqlConnectionObject))
            {
                adapter.Fill(dataSet);
            }
            return dataSet;
        }
    }

    /// <summary>The server could not be reached.</summary>
    public partial class ConnectionFailureException : Exception
    {
        public ConnectionFailureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>An argument that SMO refuses.</summary>
    public partial class InvalidArgumentException : Exception
    {
        public InvalidArgumentException() : base("Invalid argument.")
        {
        }
    }
}
