// Stand-in for SQL Server (a TDS 7.4 subset): reading request values and writing response tokens
// (COLMETADATA, ROW, DONE*, ERROR, ENVCHANGE, LOGINACK) in the types that .NET's SqlClient reads.
using System.Globalization;
using System.Numerics;
using System.Text;
using MySqlConnector;

// Reads a request message (little-endian).
class Rd(byte[] b)
{
    public int Pos;
    public int Length => b.Length;
    public byte U8() => b[Pos++];
    public int U16() { Pos += 2; return BitConverter.ToUInt16(b, Pos - 2); }
    public uint U32() { Pos += 4; return BitConverter.ToUInt32(b, Pos - 4); }
    public byte[] Bytes(int n) { Pos += n; return b[(Pos - n)..Pos]; }
    public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));
    public void SkipHeaders() => Pos += (int)BitConverter.ToUInt32(b, Pos); // ALL_HEADERS: its total length first

    static readonly DateTime Base1900 = new(1900, 1, 1);
    static readonly Encoding Ansi = Encoding.GetEncoding(1252);

    // One parameter value with its TYPE_INFO, as a MySqlConnector argument (DBNull for NULL).
    public object Value()
    {
        byte t = U8();
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: // INTN, BITN, FLTN, MONEYN, DATETIMEN
            {
                U8(); int n = U8();
                if (n == 0) return DBNull.Value;
                var v = Bytes(n);
                return t switch
                {
                    0x26 => n switch { 1 => v[0], 2 => BitConverter.ToInt16(v), 4 => BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) },
                    0x68 => v[0] != 0,
                    0x6D => n == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v),
                    0x6E => n == 4 ? BitConverter.ToInt32(v) / 10000m : ((long)BitConverter.ToInt32(v) << 32 | BitConverter.ToUInt32(v, 4)) / 10000m,
                    _ => n == 4 ? Base1900.AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v, 2))
                                : Base1900.AddDays(BitConverter.ToInt32(v)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0)),
                };
            }
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN: sign byte, then the magnitude little-endian
            {
                U8(); U8(); int scale = U8(), n = U8();
                if (n == 0) return DBNull.Value;
                bool negative = U8() == 0;
                string s = new BigInteger(Bytes(n - 1), isUnsigned: true).ToString().PadLeft(scale + 1, '0');
                var d = decimal.Parse(scale > 0 ? s.Insert(s.Length - scale, ".") : s, CultureInfo.InvariantCulture);
                return negative ? -d : d;
            }
            case 0x28: // DATEN: days since 0001-01-01 in 3 bytes
            {
                if (U8() == 0) return DBNull.Value;
                var v = Bytes(3);
                return DateTime.MinValue.AddDays(v[0] | v[1] << 8 | v[2] << 16);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // NVARCHAR, NCHAR, VARCHAR, CHAR, VARBINARY, BINARY
            {
                int max = U16();
                if (t != 0xA5 && t != 0xAD) Bytes(5); // collation
                byte[] v;
                if (max == 0xFFFF) v = Plp();
                else { int n = U16(); v = n == 0xFFFF ? null : Bytes(n); }
                if (v == null) return DBNull.Value;
                return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(v) : t == 0xA7 || t == 0xAF ? Ansi.GetString(v) : v;
            }
            // Any parameter type outside this list throws, although SQL Server accepts it.
            default: throw new NotSupportedException($"TDS parameter type 0x{t:X2}");
        }
    }

    // PLP: total length (all ones for NULL), chunks of uint length + data, a zero-length chunk at the end.
    byte[] Plp()
    {
        Pos += 8;
        if (BitConverter.ToUInt64(b, Pos - 8) == ulong.MaxValue) return null;
        var m = new MemoryStream();
        for (uint n; (n = U32()) != 0;) m.Write(Bytes((int)n));
        return m.ToArray();
    }
}

// A result column as the TDS types it goes out in.
record Col(string Name, byte Type, int Size, byte Precision, byte Scale)
{
    public static Col[] Of(MySqlDataReader rd) => rd.GetColumnSchema().Select(c =>
    {
        var f = c.DataType;
        string name = c.ColumnName.Length > 128 ? c.ColumnName[..128] : c.ColumnName;
        if (f == typeof(bool) || c.DataTypeName == "BIT" && c.ColumnSize == 1) return new Col(name, 0x68, 1, 0, 0);
        if (f == typeof(sbyte) || f == typeof(byte)) return new Col(name, 0x26, 1, 0, 0);
        if (f == typeof(short)) return new Col(name, 0x26, 2, 0, 0);
        if (f == typeof(int) || f == typeof(ushort)) return new Col(name, 0x26, 4, 0, 0);
        if (f == typeof(long) || f == typeof(uint) || f == typeof(ulong)) return new Col(name, 0x26, 8, 0, 0);
        if (f == typeof(double)) return new Col(name, 0x6D, 8, 0, 0);
        if (f == typeof(float)) return new Col(name, 0x6D, 4, 0, 0);
        if (f == typeof(DateTime)) return new Col(name, 0x6F, 8, 0, 0);
        if (f == typeof(decimal))
        {
            // a scale small enough that the values fit the 96 bits of .NET's decimal, which the caller reads them into
            int p = c.NumericPrecision ?? 38, s = c.NumericScale ?? 0;
            s = Math.Min(s, Math.Max(28 - (p - s), 18));
            return new Col(name, 0x6A, 17, (byte)Math.Clamp(p, Math.Max(s, 1), 38), (byte)s);
        }
        int size = c.ColumnSize ?? int.MaxValue;
        if (f == typeof(byte[])) return new Col(name, 0xA5, size > 0 && size <= 8000 ? size : 0xFFFF, 0, 0);
        return new Col(name, 0xE7, size > 0 && size <= 4000 ? size * 2 : 0xFFFF, 0, 0); // text, and anything else as its text
    }).ToArray();
}

// Writes response tokens (little-endian).
class Tw
{
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly DateTime Base1900 = new(1900, 1, 1);
    readonly MemoryStream m = new();

    public byte[] ToArray() => m.ToArray();
    public void U8(byte v) => m.WriteByte(v);
    public void Bytes(byte[] v) => m.Write(v);
    public void U16(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // A token with a ushort length before its body.
    public void Token(byte type, Action<Tw> body)
    {
        var t = new Tw(); body(t);
        var b = t.ToArray();
        U8(type); U16(b.Length); Bytes(b);
    }

    public void EnvChange(byte type, Action<Tw> values) => Token(0xE3, t => { t.U8(type); values(t); });

    public void Done(byte token, int status, int curCmd, long rows)
    {
        U8(token); U16(status); U16(curCmd); Bytes(BitConverter.GetBytes(rows));
    }

    public void Error(int number, byte severity, string message, string proc) => Token(0xAA, t =>
    {
        t.I32(number); t.U8(1); t.U8(severity);
        // State is always 1, the server name is always "MariaDB" and the line number is always 1,
        // where SQL Server sends the real values.
        t.UsVarChar(message); t.BVarChar("MariaDB"); t.BVarChar(proc); t.I32(1);
    });

    public void ColMetadata(Col[] cols)
    {
        U8(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            I32(0); U16(0x0009); // user type; flags: nullable, updatability unknown
            U8(c.Type);
            if (c.Type == 0xE7 || c.Type == 0xA5) { U16(c.Size); if (c.Type == 0xE7) Bytes(Collation); }
            else { U8((byte)c.Size); if (c.Type == 0x6A) { U8(c.Precision); U8(c.Scale); } }
            BVarChar(c.Name);
        }
    }

    // One value of a ROW in its column's type; NULL as the type's null.
    public void Value(Col c, object v)
    {
        if (v is DateTime d && d < new DateTime(1753, 1, 1)) v = DBNull.Value; // outside SQL Server's datetime
        if (c.Type == 0xE7 || c.Type == 0xA5)
        {
            byte[] b = v is DBNull ? null : v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            if (c.Size != 0xFFFF) { U16(b == null ? 0xFFFF : b.Length); if (b != null) Bytes(b); return; }
            if (b == null) { Bytes(BitConverter.GetBytes(ulong.MaxValue)); return; }
            Bytes(BitConverter.GetBytes((ulong)b.Length));
            if (b.Length > 0) { I32(b.Length); Bytes(b); }
            I32(0);
            return;
        }
        if (v is DBNull) { U8(0); return; }
        U8((byte)c.Size);
        switch (c.Type)
        {
            case 0x68: U8((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
            case 0x26:
                long n = v is ulong u ? unchecked((long)u) : Convert.ToInt64(v);
                Bytes(BitConverter.GetBytes(n)[..c.Size]); break;
            case 0x6D: Bytes(c.Size == 4 ? BitConverter.GetBytes(Convert.ToSingle(v)) : BitConverter.GetBytes(Convert.ToDouble(v))); break;
            case 0x6F:
                long t300 = (long)Math.Round(((DateTime)v - Base1900).Ticks * 3 / 100000.0); // 1/300 s since 1900-01-01
                long days = (long)Math.Floor(t300 / 25920000.0);
                I32((int)days); I32((int)(t300 - days * 25920000)); break;
            case 0x6A:
                var dec = Math.Round((decimal)v, c.Scale);
                int[] bits = decimal.GetBits(dec);
                var mag = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                mag *= BigInteger.Pow(10, c.Scale - ((bits[3] >> 16) & 0xFF));
                var mb = new byte[16];
                mag.ToByteArray(isUnsigned: true).CopyTo(mb, 0);
                U8((byte)(dec < 0 ? 0 : 1)); Bytes(mb); break;
        }
    }
}
