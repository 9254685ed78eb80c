// Stands in for SQL Server: starts the stand-in server as a program.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    internal static class Program
    {
        /// <summary>SqlServerStandIn.exe &lt;name&gt; &lt;port&gt;: serves the catalog ENFORCE_SQLSERVER_DIR/&lt;name&gt;.sql on 127.0.0.1,&lt;port&gt;.</summary>
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: SqlServerStandIn.exe <name> <port>   (catalog: $" + Catalog.FolderVariable + "/<name>.sql)");
                return 1;
            }
            StandInServer server = StandInServer.Start(args[0], int.Parse(args[1]));
            Console.WriteLine("SQL Server stand-in " + server.Name + " listening on 127.0.0.1," + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
