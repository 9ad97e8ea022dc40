// Stand-in for SQL Server (a TDS 7.4 subset): listens on 127.0.0.1 (port from the first argument, default 1433),
// answers PRELOGIN, LOGIN7, RPC (stored procedure by name), SQLBatch and ATTENTION as Mono's System.Data.SqlClient
// sends them, and hands every call on to MariaDB (MySqlConnector; MARIADB_HOST, MARIADB_PORT) with the login's
// user, password and database. Nothing is answered from here: every row, count and error comes from MariaDB.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

static class Program
{
    static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, MariaDB at {Session.MariaHost}:{Session.MariaPort}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }
}

// One client connection: reads TDS messages, answers each in turn.
class Session
{
    public static readonly string MariaHost = Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "127.0.0.1";
    public static readonly int MariaPort = int.Parse(Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3306");
    readonly Dictionary<string, string[]> ProcParams = new(StringComparer.OrdinalIgnoreCase); // per connection: a rebuilt database is read afresh
    const byte SelectCmd = 0xC1, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    readonly TcpClient client;
    readonly NetworkStream net;
    int packetSize = 4096;
    MySqlConnection db;

    public Session(TcpClient client) { this.client = client; client.NoDelay = true; net = client.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, reset, msg) = ReadMessage();
                if (msg == null) return;
                if (reset && db != null) db.ResetConnectionAsync().GetAwaiter().GetResult();
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: if (!Login(msg)) return; break;
                    case 0x03: Rpc(new Rd(msg)); break;
                    // The batch text goes to MariaDB as it is, with no T-SQL translation, so only
                    // SQL that MariaDB accepts will run.
                    case 0x01: var r = new Rd(msg); r.SkipHeaders(); Execute(r.Chars((msg.Length - r.Pos) / 2), null, "", false); break;
                    // An attention is only acknowledged. Each request is answered in full before
                    // the next message is read, so nothing is running that could be cancelled.
                    case 0x06: var t = new Tw(); t.Done(0xFD, DoneAttn, 0, 0); Send(t); break;
                    default: throw new NotSupportedException($"TDS packet type 0x{type:X2}");
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { db?.Dispose(); client.Dispose(); }
    }

    // A message may span several packets: read until the one whose status has EOM (0x01).
    (byte type, bool reset, byte[] msg) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0; bool reset = false, first = true;
        var head = new byte[8];
        while (true)
        {
            if (!ReadFull(head)) return (0, false, null);
            if (first) { type = head[0]; reset = (head[1] & 0x08) != 0; first = false; }
            var part = new byte[((head[2] << 8) | head[3]) - 8];
            if (!ReadFull(part)) return (0, false, null);
            body.Write(part);
            if ((head[1] & 0x01) != 0) return (type, reset, body.ToArray());
        }
    }

    bool ReadFull(byte[] b)
    {
        for (int n = 0, k; n < b.Length; n += k)
            if ((k = net.Read(b, n, b.Length - n)) == 0) return false;
        return true;
    }

    // Sends the tokens as packets of type 4 (tabular result), the last one flagged EOM.
    void Send(Tw t)
    {
        var data = t.ToArray();
        var all = new MemoryStream();
        int max = packetSize - 8, id = 1, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off), len = n + 8;
            var p = new byte[len];
            p[0] = 0x04; p[1] = (byte)(off + n >= data.Length ? 1 : 0); p[2] = (byte)(len >> 8); p[3] = (byte)len; p[6] = (byte)id++;
            Array.Copy(data, off, p, 8, n);
            all.Write(p);
            off += n;
        } while (off < data.Length);
        net.Write(all.ToArray());
    }

    // PRELOGIN answer: version, encryption not supported, instance OK, no MARS.
    void PreLogin()
    {
        byte[] opts = { 0, 1, 2, 4 }, vals = { 16, 0, 0, 0, 0, 0, 2, 0, 0 };
        int[] lens = { 6, 1, 1, 1 };
        var t = new Tw();
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++) { t.U8(opts[i]); t.U8((byte)(off >> 8)); t.U8((byte)off); t.U8(0); t.U8((byte)lens[i]); off += lens[i]; }
        t.U8(0xFF); t.Bytes(vals);
        Send(t);
    }

    bool Login(byte[] msg)
    {
        var r = new Rd(msg);
        string Field(int at) { r.Pos = at; int off = r.U16(), len = r.U16(); r.Pos = off; return r.Chars(len); }
        packetSize = Math.Clamp(BitConverter.ToInt32(msg, 8), 512, 32767);
        string user = Field(40), database = Field(68);
        r.Pos = 44; int pOff = r.U16(), pLen = r.U16();
        var pw = new byte[pLen * 2];
        for (int i = 0; i < pw.Length; i++) { int b = msg[pOff + i] ^ 0xA5; pw[i] = (byte)((b << 4 | b >> 4) & 0xFF); }
        var t = new Tw();
        try
        {
            db = new MySqlConnection(new MySqlConnectionStringBuilder
            {
                Server = MariaHost, Port = (uint)MariaPort, UserID = user, Password = Encoding.Unicode.GetString(pw),
                Database = database, ConvertZeroDateTime = true, AllowUserVariables = true,
            }.ConnectionString);
            db.Open();
        }
        catch (Exception e)
        {
            // Every login failure is reported as error 18456, with MariaDB's message as its text.
            t.Error(18456, 14, e.Message, "");
            t.Done(0xFD, DoneError, 0, 0);
            Send(t);
            return false;
        }
        t.EnvChange(1, t2 => { t2.BVarChar(database); t2.BVarChar(""); });
        t.EnvChange(7, t2 => { t2.U8(5); t2.Bytes(Tw.Collation); t2.U8(0); });
        t.Token(0xAD, t2 => { t2.U8(1); t2.Bytes(new byte[] { 0x74, 0, 0, 4 }); t2.BVarChar("Microsoft SQL Server"); t2.Bytes(new byte[] { 16, 0, 0, 0 }); });
        t.EnvChange(4, t2 => { t2.BVarChar(packetSize.ToString()); t2.BVarChar("4096"); });
        t.Done(0xFD, 0, 0, 0);
        Send(t);
        return true;
    }

    // RPC: ALL_HEADERS, procedure name, option flags, then named typed parameters until the end.
    void Rpc(Rd r)
    {
        r.SkipHeaders();
        int nameLen = r.U16();
        if (nameLen == 0xFFFF) { Execute(null, null, "", true, new NotSupportedException($"The stand-in takes procedures by name only (ProcID {r.U16()})")); return; }
        string proc = r.Chars(nameLen).Split('.')[^1].Trim('[', ']');
        var ps = new List<MySqlParameter>();
        try
        {
            r.U16();
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (r.Pos < r.Length)
            {
                string name = r.Chars(r.U8()).TrimStart('@');
                // The parameter's status flags are read and ignored, so output parameters get no
                // value back, unlike in SQL Server.
                r.U8();
                args[name] = r.Value();
            }
            foreach (var p in Declared(proc))
                ps.Add(new MySqlParameter("@p" + ps.Count, args.TryGetValue(p, out var v) ? v : DBNull.Value));
        }
        catch (Exception e) { Execute(null, null, proc, true, e); return; }
        Execute($"CALL `{proc.Replace("`", "``")}`({string.Join(", ", ps.Select(p => p.ParameterName))})", ps, proc, true);
    }

    // The procedure's declared parameter names in order (information_schema.PARAMETERS), cached per procedure and connection.
    string[] Declared(string proc)
    {
        string key = db.Database + "." + proc;
        if (ProcParams.TryGetValue(key, out var names)) return names;
        using var cmd = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() " +
            "AND SPECIFIC_NAME = @n AND ROUTINE_TYPE = 'PROCEDURE' AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION", db);
        cmd.Parameters.AddWithValue("@n", proc);
        var list = new List<string>();
        using (var rd = cmd.ExecuteReader()) while (rd.Read()) list.Add(rd.GetString(0));
        if (list.Count > 0) ProcParams[key] = list.ToArray();
        return list.ToArray();
    }

    // Runs SQL on MariaDB and answers its result sets, its affected-row count or its error.
    void Execute(string sql, List<MySqlParameter> ps, string proc, bool rpc, Exception error = null)
    {
        var t = new Tw();
        byte inner = rpc ? (byte)0xFF : (byte)0xFD;
        int affected = -1;
        if (error == null)
        {
            try
            {
                using var cmd = new MySqlCommand(sql, db);
                if (ps != null) cmd.Parameters.AddRange(ps.ToArray());
                using var rd = cmd.ExecuteReader();
                do
                {
                    if (rd.FieldCount == 0) continue;
                    var cols = Col.Of(rd);
                    t.ColMetadata(cols);
                    long rows = 0;
                    var values = new object[cols.Length];
                    for (; rd.Read(); rows++)
                    {
                        rd.GetValues(values);
                        t.U8(0xD1);
                        for (int i = 0; i < cols.Length; i++) t.Value(cols[i], values[i]);
                    }
                    t.Done(inner, DoneMore | DoneCount, SelectCmd, rows);
                } while (rd.NextResult());
                affected = rd.RecordsAffected;
            }
            catch (Exception e) { error = e; }
        }
        // Error numbers are MariaDB's own, or 50000 for any other exception, not SQL Server's
        // numbers.
        if (error != null) t.Error((error as MySqlException)?.Number ?? 50000, 16, error.Message, proc);
        else if (affected >= 0) t.Done(inner, DoneMore | DoneCount, 0xC3, affected);
        // The procedure's return status is always sent as 0, whatever the procedure returns.
        if (rpc) { t.U8(0x79); t.I32(0); }
        t.Done(rpc ? (byte)0xFE : (byte)0xFD, error == null ? 0 : DoneError, 0xE0, 0);
        Send(t);
    }
}
