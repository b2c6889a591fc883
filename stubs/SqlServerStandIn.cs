// Stand-in for SQL Server, which can't be had on these machines: a small TDS listener on 127.0.0.1
// that takes the service's T-SQL from Mono's SqlClient, turns the T-SQL spellings the service uses
// into SQLite's and runs it on SQLite files. Any login is taken. It is not SQL Server (see README).
// Usage: SqlServerStandIn <port> <data folder> [SQL files run when the database file is new]
namespace SqlServerStandIn
{
    using Microsoft.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public static class Program
    {
        private static readonly byte[] COLLATION = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly object gate = new object();
        private static readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static SqliteConnection db;
        private static string folder;
        private static string[] scripts;

        public static void Main(string[] args)
        {
            folder = args[1];
            scripts = args[2..];
            Directory.CreateDirectory(folder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                // All connections share one SQLite connection under the gate lock, so batches run
                // one at a time, unlike SQL Server, which runs sessions concurrently.
                new Thread(() => SERVE(client)) { IsBackground = true }.Start();
            }
        }

        private static void SERVE(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    for (byte[] msg; (msg = READ_MESSAGE(stream, out byte type)) != null;)
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply);
                        switch (type)
                        {
                            case 0x12: // PRELOGIN: version, no encryption, no MARS
                                w.Write(new byte[] { 0, 0, 16, 0, 6, 1, 0, 22, 0, 1, 4, 0, 23, 0, 1, 0xFF, 15, 0, 7, 0xD0, 0, 0, 2, 0 });
                                break;
                            case 0x10: // LOGIN7
                                OPEN(Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), 2 * BitConverter.ToUInt16(msg, 70)));
                                w.Write((byte)0xE3);
                                w.Write((ushort)8);
                                w.Write((byte)7);
                                w.Write((byte)5);
                                w.Write(COLLATION);
                                w.Write((byte)0);
                                w.Write((byte)0xAD);
                                w.Write((ushort)(1 + 4 + 1 + 2 * "SQLite".Length + 4));
                                w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                                B_VARCHAR(w, "SQLite");
                                w.Write(new byte[] { 15, 0, 7, 0xD0 });
                                DONE(w, 0, 0, 0);
                                break;
                            case 0x01: // SQL BATCH
                                int headers = BitConverter.ToInt32(msg, 0);
                                RUN(w, Encoding.Unicode.GetString(msg, headers, msg.Length - headers), new List<SqliteParameter>());
                                break;
                            case 0x03: // RPC sp_executesql: statement, declarations, then the parameters
                                RPC(w, msg);
                                break;
                            case 0x06: // ATTENTION
                                // Attention is only acknowledged and nothing is cancelled, unlike
                                // SQL Server, which stops the running request.
                                DONE(w, 0x20, 0, 0);
                                break;
                        }
                        SEND(stream, reply.ToArray());
                    }
                }
                catch (Exception e) // a dropped or unreadable connection ends this connection alone
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        private static byte[] READ_MESSAGE(NetworkStream stream, out byte type)
        {
            MemoryStream msg = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                byte[] body = READ(stream, header, 8) ? new byte[(header[2] << 8 | header[3]) - 8] : null;
                if (body == null || !READ(stream, body, body.Length))
                {
                    type = 0;
                    return null;
                }
                msg.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            type = header[0];
            return msg.ToArray();
        }

        private static bool READ(NetworkStream stream, byte[] buffer, int count)
        {
            for (int n, done = 0; done < count; done += n)
            {
                if ((n = stream.Read(buffer, done, count - done)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static void SEND(NetworkStream stream, byte[] data)
        {
            int offset = 0;
            for (byte id = 1; ; id++)
            {
                int n = Math.Min(4088, data.Length - offset);
                bool last = offset + n == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id, 0 }, 0, 8);
                stream.Write(data, offset, n);
                offset += n;
                if (last)
                {
                    return;
                }
            }
        }

        private static void OPEN(string database)
        {
            lock (gate)
            {
                // The first login's database serves the whole process, and a later login naming
                // another database still gets it, unlike SQL Server, where each login opens its
                // own database.
                if (db != null)
                {
                    return;
                }
                string file = Path.Combine(folder, database + ".db");
                bool fresh = !File.Exists(file);
                db = new SqliteConnection("Data Source=" + file);
                db.Open();
                foreach (string script in fresh ? scripts : new string[0])
                {
                    foreach (string batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        using (SqliteCommand cmd = new SqliteCommand(TRANSLATE(batch), db))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        private static void RPC(BinaryWriter w, byte[] msg)
        {
            int pos = BitConverter.ToInt32(msg, 0);
            ushort proc = BitConverter.ToUInt16(msg, pos);
            // The procedure name or id is skipped unchecked, so every RPC runs as sp_executesql
            // and its declarations are dropped, unlike SQL Server, which runs the procedure named.
            pos += (proc == 0xFFFF ? 4 : 2 + 2 * proc) + 2;
            string sql = null;
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            for (int index = 0; pos < msg.Length; index++)
            {
                string name = Encoding.Unicode.GetString(msg, pos + 1, 2 * msg[pos]);
                pos += 2 + 2 * msg[pos];
                object value = VALUE(msg, ref pos);
                if (index == 0)
                {
                    sql = (string)value;
                }
                else if (index > 1)
                {
                    parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
                }
            }
            RUN(w, sql, parameters);
        }

        private static object VALUE(byte[] msg, ref int pos)
        {
            byte type = msg[pos++];
            if (type == 0xE7) // NVARCHAR, max length FF FF as PLP
            {
                int max = BitConverter.ToUInt16(msg, pos);
                pos += 7;
                if (max != 0xFFFF)
                {
                    int length = BitConverter.ToUInt16(msg, pos);
                    pos += 2;
                    if (length == 0xFFFF)
                    {
                        return null;
                    }
                    pos += length;
                    return Encoding.Unicode.GetString(msg, pos - length, length);
                }
                bool isNull = BitConverter.ToUInt64(msg, pos) == ulong.MaxValue;
                pos += 8;
                MemoryStream text = new MemoryStream();
                for (int n; !isNull && (n = BitConverter.ToInt32(msg, pos)) != 0; pos += n)
                {
                    pos += 4;
                    text.Write(msg, pos, n);
                }
                pos += isNull ? 0 : 4;
                return isNull ? null : Encoding.Unicode.GetString(text.ToArray());
            }
            if (type == 0x6C || type == 0x6A) // NUMERIC, DECIMAL
            {
                byte scale = msg[pos + 2];
                int size = msg[pos + 3];
                pos += 4 + size;
                if (size == 0)
                {
                    return null;
                }
                byte[] magnitude = new byte[16];
                Array.Copy(msg, pos - size + 1, magnitude, 0, size - 1);
                return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), msg[pos - size] == 0, scale);
            }
            if (type == 0x26) // INTN
            {
                int size = msg[pos + 1];
                pos += 2 + size;
                byte[] number = new byte[8];
                Array.Copy(msg, pos - size, number, 0, size);
                return size == 0 ? null : (object)(size == 8 ? BitConverter.ToInt64(number, 0) : size == 4 ? BitConverter.ToInt32(number, 0) : size == 2 ? BitConverter.ToInt16(number, 0) : number[0]);
            }
            // Only NVARCHAR, NUMERIC/DECIMAL and INTN parameters are read, and any other type ends
            // the connection through the catch in SERVE, unlike SQL Server, which takes types such
            // as datetime, bit and float.
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }

        private static string TRANSLATE(string sql)
        {
            RegexOptions i = RegexOptions.IgnoreCase;
            sql = Regex.Replace(sql, @"\b(\w+)\.dbo\.", m => ATTACH(m.Groups[1].Value) + ".");
            sql = Regex.Replace(sql, @"\bdbo\.", "", i);
            sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", i);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", i);
            sql = Regex.Replace(sql, @"\bIDENT_CURRENT\s*\(\s*'(\w+)'\s*\)", "(SELECT seq FROM sqlite_sequence WHERE name = '$1' COLLATE NOCASE)", i);
            sql = Regex.Replace(sql, @"\bconvert\s*\(\s*varchar\s*(\(\s*\d+\s*\))?\s*,\s*([^,()]+?)\s*,\s*(23|103)\s*\)", m => "strftime('" + (m.Groups[3].Value == "23" ? "%Y-%m-%d" : "%d/%m/%Y") + "', " + m.Groups[2].Value + ")", i);
            return Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER PRIMARY KEY AUTOINCREMENT", i);
        }

        private static string ATTACH(string database)
        {
            if (attached.Add(database))
            {
                using (SqliteCommand cmd = new SqliteCommand("ATTACH DATABASE @file AS [" + database + "]", db))
                {
                    cmd.Parameters.AddWithValue("@file", Path.Combine(folder, database + ".db"));
                    cmd.ExecuteNonQuery();
                }
            }
            return database;
        }

        private static void RUN(BinaryWriter w, string sql, List<SqliteParameter> parameters)
        {
            lock (gate)
            {
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(TRANSLATE(sql), db))
                    {
                        cmd.Parameters.AddRange(parameters);
                        using (SqliteDataReader r = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (r.FieldCount > 0)
                                {
                                    RESULT(w, r);
                                }
                            }
                            while (r.NextResult());
                            DONE(w, r.RecordsAffected < 0 ? 0 : 0x10, 0, Math.Max(r.RecordsAffected, 0));
                        }
                    }
                }
                catch (Exception e) when (e is SqliteException || e is InvalidOperationException)
                {
                    int server = 2 * "SQLite".Length, text = 2 * e.Message.Length;
                    w.Write((byte)0xAA);
                    w.Write((ushort)(4 + 1 + 1 + 2 + text + 1 + server + 1 + 4));
                    // Every SQLite failure is reported as error 50000 with SQLite's message,
                    // unlike SQL Server, which gives its own numbers (208 for a missing object),
                    // so code that tests SqlException.Number sees other values.
                    w.Write(50000);
                    w.Write((byte)1);
                    w.Write((byte)16);
                    w.Write((ushort)e.Message.Length);
                    w.Write(Encoding.Unicode.GetBytes(e.Message));
                    B_VARCHAR(w, "SQLite");
                    B_VARCHAR(w, "");
                    w.Write(1);
                    DONE(w, 0x02, 0, 0);
                }
            }
        }

        private static void RESULT(BinaryWriter w, SqliteDataReader r)
        {
            w.Write((byte)0x81);
            w.Write((ushort)r.FieldCount);
            for (int c = 0; c < r.FieldCount; c++)
            {
                // Every column is described as NVARCHAR and each value is sent as
                // invariant-culture text, so readers get strings for numbers and dates, unlike SQL
                // Server, which sends each column's own type.
                w.Write(0);
                w.Write((ushort)1);
                w.Write((byte)0xE7);
                w.Write((ushort)8000);
                w.Write(COLLATION);
                B_VARCHAR(w, r.GetName(c));
            }
            long rows = 0;
            for (; r.Read(); rows++)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < r.FieldCount; c++)
                {
                    string value = r.IsDBNull(c) ? null : Convert.ToString(r.GetValue(c), CultureInfo.InvariantCulture);
                    w.Write((ushort)(value == null ? 0xFFFF : 2 * value.Length));
                    w.Write(Encoding.Unicode.GetBytes(value ?? ""));
                }
            }
            DONE(w, 0x11, 0xC1, rows);
        }

        private static void B_VARCHAR(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void DONE(BinaryWriter w, int status, int command, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }
    }
}
