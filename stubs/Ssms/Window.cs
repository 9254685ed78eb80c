// Stands in for the IDE extensibility framework's base of the add-in's windows.
using System;
using System.Data.SqlClient;

namespace SelsaRen.Common.Extensibility.Windows
{
    /// <summary>A window of an add-in.</summary>
    public class Window
    {
        /// <summary>Whether the session's server can be reached, and its version.</summary>
        protected Tuple<bool, string> getActiveServerVersion(EFCurrentSession session)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(session.Session.ConnectionString))
                {
                    connection.Open();
                    return Tuple.Create(true, connection.ServerVersion);
                }
            }
            catch (SqlException)
            {
                return Tuple.Create(false, (string)null);
            }
        }
    }
}
