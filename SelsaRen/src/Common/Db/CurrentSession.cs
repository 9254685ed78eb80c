/*
 * Holds the server, database and credentials of a session and builds a SqlClient connection string
 * from them each time ConnectionString is read. Clone copies the five settings from any
 * IDatabaseInfo.
 */
using System.Data.SqlClient;

namespace SelsaRen.Common.Db
{
    /// <summary>The connection settings of a session.</summary>
    public class CurrentSession : IDatabaseInfo
    {
        public CurrentSession()
        {
        }

        public CurrentSession(string serverName, string databaseName, bool trustedConnection, string login, string password)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            TrustedConnection = trustedConnection;
            Login = login;
            Password = password;
        }

        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public bool TrustedConnection { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                // A null server becomes an empty Data Source rather than leaving the builder's
                // default in place.
                builder.DataSource = ServerName ?? string.Empty;
                // Without a database name no Initial Catalog is written, so the login's default
                // database is used.
                if (!string.IsNullOrEmpty(DatabaseName))
                    builder.InitialCatalog = DatabaseName;
                builder.IntegratedSecurity = TrustedConnection;
                // With a trusted connection no user or password is written, even if Login and
                // Password are set. Null credentials become empty strings.
                if (!TrustedConnection)
                {
                    builder.UserID = Login ?? string.Empty;
                    builder.Password = Password ?? string.Empty;
                }
                return builder.ConnectionString;
            }
        }

        /// <summary>Copies the settings of another session.</summary>
        public void Clone(IDatabaseInfo source)
        {
            // Only the stored settings are copied; ConnectionString is derived from them, so it
            // follows automatically.
            ServerName = source.ServerName;
            DatabaseName = source.DatabaseName;
            TrustedConnection = source.TrustedConnection;
            Login = source.Login;
            Password = source.Password;
        }
    }
}
