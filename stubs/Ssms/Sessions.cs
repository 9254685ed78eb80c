// Stands in for the IDE extensibility framework's connection objects: the IDE's own session of a
// node or query window (here its connection string), the session and node handed to the add-in,
// and a database name read from the server.
using System.Data.SqlClient;
using SelsaRen.Common.Db;

namespace SelsaRen.Common.Extensibility
{
    /// <summary>The connection of an IDE session, as the add-in's CurrentSession.</summary>
    public class EFCurrentSession
    {
        /// <param name="hostSession">The IDE's session: its connection string.</param>
        public EFCurrentSession(object hostSession)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder((string)hostSession);
            Session = new CurrentSession(builder.DataSource, builder.InitialCatalog, builder.IntegratedSecurity, builder.UserID, builder.Password);
        }

        public CurrentSession Session { get; private set; }
    }

    /// <summary>A connection of the IDE with the IDE's own object for it.</summary>
    public class Session
    {
        public Session(CurrentSession currentSession, object hostSession)
        {
            CurrentSession = currentSession;
            HostSession = hostSession;
        }

        public CurrentSession CurrentSession { get; private set; }

        public object HostSession { get; private set; }
    }

    /// <summary>A named node of Object Explorer with its connection.</summary>
    public class SqlNode
    {
        public SqlNode(string name, Session session)
        {
            Name = name;
            Session = session;
        }

        public string Name { get; private set; }

        public Session Session { get; private set; }
    }

    /// <summary>A database of a server: its name and compatibility level.</summary>
    public class DBName
    {
        public DBName(string name, byte compatibilityLevel)
        {
            Name = name;
            CompatibilityLevel = compatibilityLevel;
        }

        public string Name { get; private set; }

        public byte CompatibilityLevel { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
