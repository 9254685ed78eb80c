/*
 * Opens a SqlConnection from its own session settings and runs commands on that connection.
 */
using System.Data.SqlClient;

namespace SelsaRen.Common.Db
{
    /// <summary>A connection to the database that <see cref="DatabaseInfo"/> names.</summary>
    public class Database
    {
        private SqlConnection m_connection;

        public CurrentSession DatabaseInfo { get; } = new CurrentSession();

        public void Connect()
        {
            m_connection = new SqlConnection(DatabaseInfo.ConnectionString);
            m_connection.Open();
        }

        /// <summary>
        /// Connect must be called first, since the command uses m_connection. The reader keeps that
        /// connection busy until the caller disposes it.
        /// </summary>
        public SqlDataReader ExecuteReader(string commandText)
        {
            using (SqlCommand command = new SqlCommand(commandText, m_connection))
                return command.ExecuteReader();
        }

        public void CloseConnection()
        {
            // Does nothing if Connect was never called.
            m_connection?.Close();
        }
    }
}
