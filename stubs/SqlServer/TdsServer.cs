// A stand-in for SQL Server, not SQL Server itself. It listens on loopback and speaks the part of
// TDS 7.4 that System.Data.SqlClient uses here: PRELOGIN without encryption, LOGIN7 with one SQL
// login, SQL batches and attention. Its databases and tables live in memory, and it runs the
// statements that BrireNor and its schema script send, one at a time, split at ';'.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStub
{
    public class TdsServer
    {
        const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        readonly string login, password;
        /// <summary>Database name to table name to row count; table names as SQL Server's default collation compares them.</summary>
        readonly Dictionary<string, Dictionary<string, int>> databases = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
        TcpListener listener;

        public TdsServer(string schemaPath, string login, string password)
        {
            this.login = login;
            this.password = password;
            databases["master"] = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var session = new Session { Database = "master" };
            using (var discard = new BinaryWriter(new MemoryStream(), Encoding.Unicode))
                foreach (string statement in Statements(File.ReadAllText(schemaPath)))
                    Execute(session, statement, discard, 0);
        }

        /// <summary>Listens on loopback at the port (0 takes a free one) and returns the port.</summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SqlServer.exe <schema.sql> <login> <password> [port]");
                Environment.Exit(2);
            }
            int port = new TdsServer(args[0], args[1], args[2]).Start(args.Length > 3 ? int.Parse(args[3]) : 1433);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1,{0}", port);
            Thread.Sleep(Timeout.Infinite);
        }

        class Session
        {
            public string Database;
        }

        class SqlError : Exception
        {
            public readonly int Number;
            public readonly byte Class;
            public SqlError(int number, byte severity, string message) : base(message)
            {
                Number = number;
                Class = severity;
            }
        }

        void Serve(TcpClient client)
        {
            var session = new Session();
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        bool open = true;
                        if (type == 0x12)
                            PreLogin(w);
                        else if (type == 0x10)
                            open = Login(session, message, w);
                        else if (type == 0x01)
                            RunBatch(session, message, w);
                        else if (type == 0x06)
                            Done(w, DoneAttention, 0);
                        else
                            return;
                        Send(stream, ((MemoryStream)w.BaseStream).ToArray());
                        if (!open)
                            return;
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            var payload = new MemoryStream();
            var header = new byte[8];
            do
            {
                if (!ReadFully(stream, header))
                {
                    type = 0;
                    return null;
                }
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, body))
                    return null;
                payload.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            return payload.ToArray();
        }

        static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        /// <summary>Sends a tabular result in packets of the 4096 bytes that every client takes.</summary>
        static void Send(Stream stream, byte[] data)
        {
            // Packets are always 4096 bytes here and no packet-size ENVCHANGE is sent, whereas SQL
            // Server uses the packet size the client asked for in LOGIN7 and confirms it.
            byte id = 1;
            int offset = 0;
            do
            {
                int n = Math.Min(4096 - 8, data.Length - offset);
                bool last = offset + n == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 }, 0, 8);
                stream.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
        }

        static void PreLogin(BinaryWriter w)
        {
            // Options VERSION, ENCRYPTION and the terminator; offsets count from the payload's start.
            w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF });
            w.Write(new byte[] { 16, 0, 0, 0, 0, 0 });
            // The answer is ENCRYPT_NOT_SUP whatever the client's PRELOGIN asks for, whereas SQL
            // Server negotiates encryption and can go on to TLS.
            w.Write((byte)0x02); // ENCRYPT_NOT_SUP
        }

        bool Login(Session session, byte[] m, BinaryWriter w)
        {
            string user = LoginField(m, 40);
            int offset = BitConverter.ToUInt16(m, 44), length = BitConverter.ToUInt16(m, 46) * 2;
            var scrambled = new byte[length];
            for (int i = 0; i < length; i++)
            {
                int b = m[offset + i] ^ 0xA5;
                scrambled[i] = (byte)(b << 4 | b >> 4);
            }
            string database = LoginField(m, 68);
            if (database.Length == 0)
                database = "master";

            if (user != login || Encoding.Unicode.GetString(scrambled) != password)
                return Fail(w, new SqlError(18456, 14, string.Format("Login failed for user '{0}'.", user)));
            lock (databases)
                if (!databases.ContainsKey(database))
                    return Fail(w, new SqlError(4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database)));

            session.Database = database;
            // Only the database change is reported at login, whereas SQL Server also sends
            // language, collation and packet-size changes.
            EnvChange(w, 1, database, "master");
            Token(w, 0xAD, t =>
            {
                t.Write((byte)1);
                t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                BVarChar(t, "SQL Server stand-in");
                t.Write(new byte[] { 16, 0, 0, 0 });
            });
            Done(w, 0, 0);
            return true;
        }

        static string LoginField(byte[] m, int at)
        {
            return Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
        }

        static bool Fail(BinaryWriter w, SqlError error)
        {
            Error(w, error);
            Done(w, DoneError, 0);
            return false;
        }

        void RunBatch(Session session, byte[] m, BinaryWriter w)
        {
            int headers = BitConverter.ToInt32(m, 0);
            List<string> statements = Statements(Encoding.Unicode.GetString(m, headers, m.Length - headers)).ToList();
            try
            {
                for (int i = 0; i < statements.Count; i++)
                    Execute(session, statements[i], w, i < statements.Count - 1 ? DoneMore : (byte)0);
                if (statements.Count == 0)
                    Done(w, 0, 0);
            }
            catch (SqlError error)
            {
                // Like SQL Server, an error ends the batch: what ran before it stays.
                Fail(w, error);
            }
        }

        static IEnumerable<string> Statements(string sql)
        {
            return Regex.Replace(sql, "--[^\n]*", "").Split(';').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        void Execute(Session session, string sql, BinaryWriter w, byte more)
        {
            const RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            Match m;
            lock (databases)
            {
                // Only the whole-statement shapes below are known, and any other statement raises
                // error 102 where SQL Server would run it. sys.databases lists only master and the
                // databases created here, without tempdb, model and msdb.
                if (Regex.IsMatch(sql, @"^SELECT\s+@@SERVERNAME$", options))
                    Result(w, "", true, new object[] { Environment.MachineName }, more);
                else if ((m = Regex.Match(sql, @"^INSERT\s+INTO\s+(\S+)\s+DEFAULT\s+VALUES$", options)).Success)
                {
                    Table(session, m)[Name(m)]++;
                    Done(w, (byte)(DoneCount | more), 1);
                }
                else if ((m = Regex.Match(sql, @"^SELECT\s+COUNT\s*\(\s*\*\s*\)\s+FROM\s+(\S+)$", options)).Success)
                    Result(w, "", false, new object[] { Table(session, m)[Name(m)] }, more);
                else if (Regex.IsMatch(sql, @"^SELECT\s+name\s+FROM\s+sys\.databases$", options))
                    Result(w, "name", true, databases.Keys.ToArray(), more);
                else if ((m = Regex.Match(sql, @"^CREATE\s+DATABASE\s+(\S+)$", options)).Success)
                {
                    if (databases.ContainsKey(Name(m)))
                        throw new SqlError(1801, 16, string.Format("Database '{0}' already exists. Choose a different database name.", Name(m)));
                    databases[Name(m)] = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    Done(w, more, 0);
                }
                else if ((m = Regex.Match(sql, @"^USE\s+(\S+)$", options)).Success)
                {
                    if (!databases.ContainsKey(Name(m)))
                        throw new SqlError(911, 16, string.Format("Database '{0}' does not exist. Make sure that the name is entered correctly.", Name(m)));
                    EnvChange(w, 1, Name(m), session.Database);
                    session.Database = Name(m);
                    Done(w, more, 0);
                }
                else if ((m = Regex.Match(sql, @"^CREATE\s+TABLE\s+(\S+)\s*\(.*\)$", options)).Success)
                {
                    if (databases[session.Database].ContainsKey(Name(m)))
                        throw new SqlError(2714, 16, string.Format("There is already an object named '{0}' in the database.", Name(m)));
                    databases[session.Database][Name(m)] = 0;
                    Done(w, more, 0);
                }
                else
                    throw new SqlError(102, 15, string.Format("Incorrect syntax near '{0}'.", sql.Split()[0]));
            }
        }

        static string Name(Match m)
        {
            return m.Groups[1].Value.Trim('[', ']');
        }

        Dictionary<string, int> Table(Session session, Match m)
        {
            Dictionary<string, int> tables = databases[session.Database];
            if (!tables.ContainsKey(Name(m)))
                throw new SqlError(208, 16, string.Format("Invalid object name '{0}'.", Name(m)));
            return tables;
        }

        /// <summary>A result set of one column, nvarchar(128) or int, then its DONE.</summary>
        static void Result(BinaryWriter w, string column, bool text, object[] rows, byte more)
        {
            w.Write((byte)0x81);
            w.Write((ushort)1);
            w.Write(0u);
            w.Write((ushort)0);
            if (text)
            {
                w.Write((byte)0xE7);
                w.Write((ushort)256);
                w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); // SQL_Latin1_General_CP1_CI_AS
            }
            else
                w.Write((byte)0x38);
            BVarChar(w, column);
            foreach (object row in rows)
            {
                w.Write((byte)0xD1);
                if (text)
                {
                    w.Write((ushort)(((string)row).Length * 2));
                    w.Write(Encoding.Unicode.GetBytes((string)row));
                }
                else
                    w.Write((int)row);
            }
            Done(w, (byte)(DoneCount | more), rows.Length);
        }

        static void Done(BinaryWriter w, byte status, long rows)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)0);
            w.Write(rows);
        }

        static void Error(BinaryWriter w, SqlError error)
        {
            Token(w, 0xAA, t =>
            {
                t.Write(error.Number);
                t.Write((byte)1);
                t.Write(error.Class);
                t.Write((ushort)error.Message.Length);
                t.Write(Encoding.Unicode.GetBytes(error.Message));
                BVarChar(t, Environment.MachineName);
                BVarChar(t, "");
                // State and line number are always 1 here, whereas SQL Server reports the error's
                // own state and its line within the batch.
                t.Write(1);
            });
        }

        static void EnvChange(BinaryWriter w, byte type, string value, string old)
        {
            Token(w, 0xE3, t =>
            {
                t.Write(type);
                BVarChar(t, value);
                BVarChar(t, old);
            });
        }

        /// <summary>A token whose body follows its two-byte length.</summary>
        static void Token(BinaryWriter w, byte type, Action<BinaryWriter> body)
        {
            var buffer = new MemoryStream();
            body(new BinaryWriter(buffer, Encoding.Unicode));
            w.Write(type);
            w.Write((ushort)buffer.Length);
            w.Write(buffer.ToArray());
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
