using System.Collections.Generic;
using System.Data.SqlClient;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// Runs SQL text on an open connection.
    /// </summary>
    public static class ConnectionExtensions
    {
        public static void Execute(this SqlConnection connection, string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// The first cell of the result as a string, null when there is none.
        /// </summary>
        public static string ExecuteString(this SqlConnection connection, string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                object value = command.ExecuteScalar();
                return value == null || value is System.DBNull ? null : value.ToString();
            }
        }

        /// <summary>
        /// The first column of the result.
        /// </summary>
        public static List<T> ExecuteList<T>(this SqlConnection connection, string sql)
        {
            List<T> list = new List<T>();
            using (SqlCommand command = new SqlCommand(sql, connection))
            using (SqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    list.Add(reader.IsDBNull(0) ? default(T) : (T)reader.GetValue(0));
            return list;
        }
    }
}
