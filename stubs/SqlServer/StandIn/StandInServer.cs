// Stands in for SQL Server: a TDS server on a loopback port, enough for System.Data.SqlClient, over the catalog of <name>.sql.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// A SQL Server stand-in: it accepts logins (SQL or integrated), keeps SET options and the database per connection, and
    /// runs SET &lt;option&gt; ON|OFF, USE, SELECT DB_NAME(), @@SERVERNAME and @@VERSION, in batches or through sp_executesql.
    /// Anything else gets error 50000, which says the stand-in cannot run the statement.
    /// </summary>
    public sealed class StandInServer
    {
        /// <summary>The error number of a statement the stand-in cannot run.</summary>
        public const int CannotRunError = 50000;

        internal const string Version = "Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) (SQL Server stand-in)";

        private readonly TcpListener listener;
        private readonly Server catalog;

        private StandInServer(string name, int port)
        {
            Name = name;
            catalog = new Server(name, Environment.GetEnvironmentVariable(Catalog.FolderVariable));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The server's name (@@SERVERNAME); its catalog is &lt;name&gt;.sql in ENFORCE_SQLSERVER_DIR.</summary>
        public string Name { get; private set; }

        /// <summary>The port it listens on; clients connect to "127.0.0.1,&lt;port&gt;".</summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>Reads the catalog and listens on 127.0.0.1 (port 0: a free port).</summary>
        public static StandInServer Start(string name, int port)
        {
            StandInServer server = new StandInServer(name, port);
            server.listener.Start();
            new Thread(server.Accept) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => new Session(this, client).Run()) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
                // Stopped.
            }
        }

        internal bool HasDatabase(string name)
        {
            return catalog.Databases.Contains(name);
        }

        /// <summary>One client connection: TDS messages in, token streams out.</summary>
        private sealed class Session
        {
            private const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, Login7 = 16, PreLogin = 18;

            /// <summary>SQL_Latin1_General_CP1_CI_AS, as TDS sends a collation.</summary>
            private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

            private readonly StandInServer server;
            private readonly TcpClient client;
            private readonly NetworkStream stream;
            private readonly HashSet<string> options = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            private MemoryStream output = new MemoryStream();
            private int packetSize = 4096;
            private string loginDatabase = "master";
            private string database;

            public Session(StandInServer server, TcpClient client)
            {
                this.server = server;
                this.client = client;
                stream = client.GetStream();
            }

            public void Run()
            {
                try
                {
                    byte type;
                    byte status;
                    byte[] message;
                    while (Read(out type, out status, out message))
                    {
                        // Only the SET options and the database are reset when a request asks for
                        // a connection reset, while SQL Server resets the whole session state.
                        if ((status & 0x18) != 0)
                        {
                            options.Clear();
                            database = loginDatabase;
                        }
                        switch (type)
                        {
                            case PreLogin: WritePreLogin(); break;
                            case Login7: Login(message); break;
                            case SqlBatch: Execute(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), 0xFD); break;
                            case Rpc: Call(message); break;
                            case Attention: Done(0xFD, 0x20, 0); break;
                            default: Error(CannotRunError, 16, "The SQL Server stand-in cannot run TDS requests of type " + type + "."); Done(0xFD, 2, 0); break;
                        }
                        Send();
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
                finally
                {
                    client.Close();
                }
            }

            /// <summary>Reads a message: the packets up to the one marked end of message.</summary>
            private bool Read(out byte type, out byte status, out byte[] message)
            {
                MemoryStream data = new MemoryStream();
                byte[] header = new byte[8];
                type = status = 0;
                do
                {
                    if (!ReadExactly(header, 8))
                    {
                        message = null;
                        return false;
                    }
                    type = header[0];
                    status |= header[1];
                    byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!ReadExactly(payload, payload.Length))
                    {
                        message = null;
                        return false;
                    }
                    data.Write(payload, 0, payload.Length);
                }
                while ((header[1] & 1) == 0);
                message = data.ToArray();
                return true;
            }

            private bool ReadExactly(byte[] buffer, int count)
            {
                for (int read = 0, n; read < count; read += n)
                {
                    n = stream.Read(buffer, read, count - read);
                    if (n == 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>Sends the reply written so far, in packets of the negotiated size.</summary>
            private void Send()
            {
                byte[] data = output.ToArray();
                output = new MemoryStream();
                int offset = 0;
                do
                {
                    int length = Math.Min(packetSize - 8, data.Length - offset);
                    bool last = offset + length == data.Length;
                    byte[] header = { Reply, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 };
                    stream.Write(header, 0, 8);
                    stream.Write(data, offset, length);
                    offset += length;
                }
                while (offset < data.Length);
            }

            private void Byte(int value)
            {
                output.WriteByte((byte)value);
            }

            private void Bytes(byte[] value)
            {
                output.Write(value, 0, value.Length);
            }

            private void UShort(int value)
            {
                Bytes(BitConverter.GetBytes((ushort)value));
            }

            private void Int(int value)
            {
                Bytes(BitConverter.GetBytes(value));
            }

            /// <summary>A string with a one-byte (B_VARCHAR) or two-byte (US_VARCHAR) length in characters.</summary>
            private void String(string value, bool shortLength)
            {
                if (shortLength)
                {
                    UShort(value.Length);
                }
                else
                {
                    Byte(value.Length);
                }
                Bytes(Encoding.Unicode.GetBytes(value));
            }

            /// <summary>Writes a token with a two-byte length: the token's body is written by the action.</summary>
            private void Token(byte token, Action body)
            {
                MemoryStream outer = output;
                output = new MemoryStream();
                body();
                byte[] data = output.ToArray();
                output = outer;
                Byte(token);
                UShort(data.Length);
                Bytes(data);
            }

            /// <summary>PRELOGIN reply: version 15.0, no encryption.</summary>
            private void WritePreLogin()
            {
                byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
                int offset = values.Length * 5 + 1;
                for (int i = 0; i < values.Length; i++)
                {
                    Bytes(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length });
                    offset += values[i].Length;
                }
                Byte(0xFF);
                foreach (byte[] value in values)
                {
                    Bytes(value);
                }
            }

            private static string LoginField(byte[] message, int position)
            {
                int offset = BitConverter.ToUInt16(message, position);
                return Encoding.Unicode.GetString(message, offset, BitConverter.ToUInt16(message, position + 2) * 2);
            }

            /// <summary>LOGIN7: any login is accepted; the database asked for must exist.</summary>
            private void Login(byte[] message)
            {
                packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(message, 8)));
                string requested = LoginField(message, 68);
                loginDatabase = requested.Length == 0 ? "master" : requested;
                if (!server.HasDatabase(loginDatabase))
                {
                    Error(4060, 11, "Cannot open database \"" + loginDatabase + "\" requested by the login. The login failed.");
                    Done(0xFD, 2, 0);
                    return;
                }
                database = loginDatabase;
                EnvChange(1, database, "master");
                Token(0xE3, () => { Byte(7); Byte(5); Bytes(Collation); Byte(0); });
                Token(0xAD, () => { Byte(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); String("Microsoft SQL Server", false); Bytes(new byte[] { 15, 0, 0x07, 0xD0 }); });
                EnvChange(4, packetSize.ToString(), "4096");
                Done(0xFD, 0, 0);
            }

            private void EnvChange(int type, string value, string oldValue)
            {
                Token(0xE3, () => { Byte(type); String(value, false); String(oldValue, false); });
            }

            private void Error(int number, int severity, string text)
            {
                Token((byte)(severity > 10 ? 0xAA : 0xAB), () => { Int(number); Byte(1); Byte(severity); String(text, true); String(server.Name, false); String("", false); Int(1); });
            }

            private void Done(byte token, int status, long count)
            {
                Byte(token);
                UShort(status);
                UShort(0);
                Bytes(BitConverter.GetBytes(count));
            }

            private static int HeadersLength(byte[] message)
            {
                return message.Length < 4 ? 0 : BitConverter.ToInt32(message, 0);
            }

            /// <summary>An RPC: sp_executesql runs its statement (its parameters are not needed by what the stand-in runs).</summary>
            private void Call(byte[] message)
            {
                int position = HeadersLength(message);
                int nameLength = BitConverter.ToUInt16(message, position);
                bool executeSql = nameLength == 0xFFFF ? BitConverter.ToUInt16(message, position + 2) == 10
                    : string.Equals(Encoding.Unicode.GetString(message, position + 2, nameLength * 2), "sp_executesql", StringComparison.OrdinalIgnoreCase);
                position += (nameLength == 0xFFFF ? 4 : 2 + nameLength * 2) + 2;
                position += 1 + message[position] * 2 + 1;
                byte type = message[position];
                if (!executeSql || (type != 0xE7 && type != 0x63))
                {
                    Error(CannotRunError, 16, "The SQL Server stand-in cannot run this procedure call.");
                }
                else
                {
                    bool plp = type == 0xE7 && BitConverter.ToUInt16(message, position + 1) == 0xFFFF;
                    StringBuilder text = new StringBuilder();
                    if (type == 0x63)
                    {
                        position += 10;
                        text.Append(Encoding.Unicode.GetString(message, position + 4, BitConverter.ToInt32(message, position)));
                    }
                    else if (plp)
                    {
                        for (position += 16; BitConverter.ToInt32(message, position) > 0; position += 4 + BitConverter.ToInt32(message, position))
                        {
                            text.Append(Encoding.Unicode.GetString(message, position + 4, BitConverter.ToInt32(message, position)));
                        }
                    }
                    else
                    {
                        position += 8;
                        text.Append(Encoding.Unicode.GetString(message, position + 2, BitConverter.ToUInt16(message, position)));
                    }
                    Execute(text.ToString(), 0xFF);
                }
                Byte(0x79);
                Int(0);
                Done(0xFE, 0, 0);
            }

            /// <summary>Runs a batch statement by statement; each one ends with a DONE token.</summary>
            private void Execute(string batch, byte doneToken)
            {
                IList<ParseError> errors;
                TSqlFragment parsed = new TSql150Parser(!options.Contains("QUOTED_IDENTIFIER_OFF")).Parse(new StringReader(batch), out errors);
                if (errors.Count > 0)
                {
                    // Only the first parse error is sent, always as error 102 with the parser's
                    // own text, whereas SQL Server can report other error numbers and several
                    // errors for one batch.
                    Error(102, 15, errors[0].Message);
                    Done(doneToken, 2, 0);
                    return;
                }
                List<TSqlStatement> statements = ((TSqlScript)parsed).Batches.SelectMany(b => b.Statements).ToList();
                for (int i = 0; i < statements.Count; i++)
                {
                    int more = i < statements.Count - 1 ? 1 : 0;
                    long count = -1;
                    try
                    {
                        count = Run(statements[i]);
                        Done(doneToken, more | (count >= 0 ? 0x10 : 0), Math.Max(count, 0));
                    }
                    catch (StatementException ex)
                    {
                        Error(ex.Number, 16, ex.Message);
                        Done(doneToken, more | 2, 0);
                    }
                }
                if (statements.Count == 0)
                {
                    Done(doneToken, 0, 0);
                }
            }

            /// <summary>Runs a statement; returns its row count, or -1 for none.</summary>
            private long Run(TSqlStatement statement)
            {
                SetOnOffStatement set = statement as SetOnOffStatement;
                if (set is PredicateSetStatement || set is SetStatisticsStatement)
                {
                    string flags = set is PredicateSetStatement ? ((PredicateSetStatement)set).Options.ToString() : ((SetStatisticsStatement)set).Options.ToString();
                    foreach (string name in flags.Split(',').Select(n => (set is SetStatisticsStatement ? "Statistics" : "") + n.Trim()))
                    {
                        if (set.IsOn)
                        {
                            options.Add(name);
                        }
                        else
                        {
                            options.Remove(name);
                        }
                    }
                    if (flags.Contains("QuotedIdentifier"))
                    {
                        options.Remove("QUOTED_IDENTIFIER_OFF");
                        if (!set.IsOn)
                        {
                            options.Add("QUOTED_IDENTIFIER_OFF");
                        }
                    }
                    return -1;
                }
                // With a SHOWPLAN option on, every statement but SET fails here, where SQL Server
                // returns the plan instead of running the statement.
                if (options.Contains("ShowPlanXml") || options.Contains("ShowPlanAll") || options.Contains("ShowPlanText"))
                {
                    throw CannotRun(statement);
                }
                if (statement is UseStatement)
                {
                    string name = ((UseStatement)statement).DatabaseName.Value;
                    if (!server.HasDatabase(name))
                    {
                        throw new StatementException(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
                    }
                    EnvChange(1, name, database);
                    database = name;
                    Error(5701, 0, "Changed database context to '" + name + "'.");
                    return -1;
                }
                SelectStatement select = statement as SelectStatement;
                QuerySpecification query = select == null ? null : select.QueryExpression as QuerySpecification;
                if (query == null || select.Into != null || query.FromClause != null || query.WhereClause != null)
                {
                    throw CannotRun(statement);
                }
                List<string> names = new List<string>();
                List<string> values = new List<string>();
                foreach (SelectElement element in query.SelectElements)
                {
                    SelectScalarExpression scalar = element as SelectScalarExpression;
                    FunctionCall function = scalar == null ? null : scalar.Expression as FunctionCall;
                    GlobalVariableExpression variable = scalar == null ? null : scalar.Expression as GlobalVariableExpression;
                    // Only DB_NAME() with no argument, @@SERVERNAME and @@VERSION give a value,
                    // and they come back as text columns, whereas SQL Server runs any scalar
                    // expression.
                    string value = function != null && function.CallTarget == null && function.Parameters.Count == 0 && function.FunctionName.Value.Equals("DB_NAME", StringComparison.OrdinalIgnoreCase) ? database
                        : variable != null && variable.Name.Equals("@@SERVERNAME", StringComparison.OrdinalIgnoreCase) ? server.Name
                        : variable != null && variable.Name.Equals("@@VERSION", StringComparison.OrdinalIgnoreCase) ? Version : null;
                    if (value == null)
                    {
                        throw CannotRun(statement);
                    }
                    names.Add(scalar.ColumnName == null ? "" : scalar.ColumnName.Value);
                    values.Add(value);
                }
                Byte(0x81);
                UShort(names.Count);
                foreach (string name in names)
                {
                    Int(0);
                    UShort(1);
                    Byte(0xE7);
                    UShort(600);
                    Bytes(Collation);
                    String(name, false);
                }
                if (options.Contains("FmtOnly"))
                {
                    return 0;
                }
                Byte(0xD1);
                foreach (string value in values)
                {
                    UShort(value.Length * 2);
                    Bytes(Encoding.Unicode.GetBytes(value));
                }
                return 1;
            }

            private static StatementException CannotRun(TSqlStatement statement)
            {
                return new StatementException(CannotRunError, "The SQL Server stand-in cannot run this statement (it runs SET, USE, SELECT DB_NAME(), @@SERVERNAME and @@VERSION): line " + statement.StartLine + ".");
            }
        }

        /// <summary>A statement that ends in a SQL error.</summary>
        private sealed class StatementException : Exception
        {
            public StatementException(int number, string message) : base(message)
            {
                Number = number;
            }

            public int Number { get; private set; }
        }
    }
}
