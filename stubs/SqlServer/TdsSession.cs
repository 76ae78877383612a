// Stand-in for SQL Server: one client connection speaking TDS 7.4 (PRELOGIN without TLS,
// LOGIN7, SQL batches, RPC to sp_executesql and to a procedure by name).
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public sealed class TdsSession
{
    private const int PacketSize = 4096;
    // Chinese_PRC_CI_AS: LCID 0x0804 with case, kana and width ignored; code page 936.
    private static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    private static readonly Encoding Gbk = Encoding.GetEncoding(936);

    private readonly TcpClient _client;
    private readonly NetworkStream _stream;
    private readonly Database _db;
    private readonly MemoryStream _out = new();

    public TdsSession(TcpClient client, Database db)
    {
        _client = client;
        _stream = client.GetStream();
        _db = db;
    }

    public void Run()
    {
        try
        {
            while (ReadMessage(out byte type, out byte[] msg))
            {
                switch (type)
                {
                    // The login request's contents are never read.
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(); break;
                    case 0x01: Batch(msg); break;
                    case 0x03: Rpc(msg); break;
                    case 0x06: Done(0xFD, 0x0020, 0, 0); break;
                    default: Done(0xFD, 0, 0, 0); break;
                }
                Flush();
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        finally { _client.Close(); }
    }

    private bool ReadMessage(out byte type, out byte[] msg)
    {
        var body = new MemoryStream();
        type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) { msg = null; return false; }
            type = header[0];
            var payload = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(payload)) { msg = null; return false; }
            body.Write(payload);
            if ((header[1] & 0x01) != 0) break;
        }
        msg = body.ToArray();
        return true;
    }

    private bool ReadExactly(byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = _stream.Read(buf, got, buf.Length - got);
            if (n == 0) return false;
            got += n;
        }
        return true;
    }

    private void Flush()
    {
        byte[] data = _out.ToArray();
        _out.SetLength(0);
        int pos = 0;
        byte id = 1;
        do
        {
            int len = Math.Min(PacketSize - 8, data.Length - pos);
            var packet = new byte[len + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(pos + len >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[5] = 51;
            packet[6] = id++;
            Array.Copy(data, pos, packet, 8, len);
            _stream.Write(packet);
            pos += len;
        } while (pos < data.Length);
    }

    // ---- writing tokens ----
    private void B(byte b) => _out.WriteByte(b);
    private void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    private void I32(int v) { U16(v & 0xFFFF); U16((v >> 16) & 0xFFFF); }
    private void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    private void BVarChar(string s) { B((byte)s.Length); _out.Write(Encoding.Unicode.GetBytes(s)); }
    private void USVarChar(string s) { U16(s.Length); _out.Write(Encoding.Unicode.GetBytes(s)); }

    private void Done(byte token, int status, int curCmd, long count)
    {
        B(token); U16(status); U16(curCmd); I64(count);
    }

    private void EnvChange(byte type, string newValue, string oldValue)
    {
        int len = 1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2;
        B(0xE3); U16(len); B(type); BVarChar(newValue); BVarChar(oldValue);
    }

    private void Error(string message)
    {
        const string server = "stand-in";
        int len = 4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4;
        // Every error goes out with the same fixed number, state and class and only the exception
        // text varies, whereas SQL Server sends the number of the actual error.
        B(0xAA); U16(len); I32(50000); B(1); B(16); USVarChar(message); BVarChar(server); BVarChar(""); I32(1);
    }

    private void PreLogin()
    {
        // Options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS.
        byte[][] values = { new byte[] { 10, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        // PRELOGIN always answers that encryption is not supported, so clients that require
        // encryption cannot connect, whereas SQL Server can negotiate TLS.
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            B((byte)i); B((byte)(offset >> 8)); B((byte)offset); B(0); B((byte)values[i].Length);
            offset += values[i].Length;
        }
        B(0xFF);
        foreach (byte[] v in values) _out.Write(v);
    }

    /// <summary>
    /// No user name or password is checked and the requested database is ignored; the session is
    /// always reported as in master, unlike SQL Server, which authenticates the login.
    /// </summary>
    private void Login()
    {
        EnvChange(1, "master", "");
        B(0xE3); U16(1 + 1 + 5 + 1); B(7); B(5); _out.Write(Collation); B(0);
        const string prog = "Microsoft SQL Server";
        B(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4); B(1);
        B(0x74); B(0x00); B(0x00); B(0x04);
        BVarChar(prog); B(10); B(0); B(0); B(0);
        EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
        Done(0xFD, 0, 0, 0);
    }

    // ---- requests ----
    private static int SkipAllHeaders(byte[] msg) => BinaryPrimitives.ReadInt32LittleEndian(msg);

    private void Batch(byte[] msg)
    {
        int pos = SkipAllHeaders(msg);
        string sql = Encoding.Unicode.GetString(msg, pos, msg.Length - pos);
        Run(sql, new List<SqliteParameter>(), false);
    }

    private void Rpc(byte[] msg)
    {
        int pos = SkipAllHeaders(msg);
        string name;
        ushort nameLen = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(pos));
        pos += 2;
        if (nameLen == 0xFFFF)
        {
            ushort procId = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(pos));
            pos += 2;
            // Only the sp_executesql id is recognised; any other numeric procedure id becomes a
            // name starting with # that ProcedureBody cannot find, where SQL Server runs its
            // built-in procedures.
            name = procId == 10 ? "sp_executesql" : "#" + procId;
        }
        else
        {
            name = Encoding.Unicode.GetString(msg, pos, nameLen * 2);
            pos += nameLen * 2;
        }
        pos += 2; // option flags
        var parameters = new List<SqliteParameter>();
        try
        {
            while (pos < msg.Length && msg[pos] != 0xFF && msg[pos] != 0x80)
            {
                int nlen = msg[pos++];
                string pname = Encoding.Unicode.GetString(msg, pos, nlen * 2);
                pos += nlen * 2 + 1; // name, status flags
                object value = ReadValue(msg, ref pos);
                parameters.Add(new SqliteParameter(pname, value ?? DBNull.Value));
            }
            string sql;
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                // Only the statement text is taken; the parameter-definition string is dropped
                // without being checked against the values sent, which SQL Server does check.
                sql = Convert.ToString(parameters[0].Value, CultureInfo.InvariantCulture);
                parameters.RemoveRange(0, Math.Min(2, parameters.Count));
            }
            else
            {
                sql = _db.ProcedureBody(name.Replace("dbo.", ""), parameters);
            }
            Run(sql, parameters, true);
        }
        catch (Exception e) when (e is InvalidOperationException || e is NotSupportedException)
        {
            Error(e.Message);
            Done(0xFE, 0x0002, 0, 0);
        }
    }

    private static object ReadValue(byte[] m, ref int pos)
    {
        byte type = m[pos++];
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E:
            {
                pos++; // max length
                int len = m[pos++];
                var data = m.AsSpan(pos, len);
                pos += len;
                if (len == 0) return null;
                if (type == 0x26 || type == 0x68)
                    return len switch { 1 => (long)data[0], 2 => (long)BinaryPrimitives.ReadInt16LittleEndian(data), 4 => (long)BinaryPrimitives.ReadInt32LittleEndian(data), _ => BinaryPrimitives.ReadInt64LittleEndian(data) };
                if (type == 0x6D)
                    return len == 4 ? (double)BinaryPrimitives.ReadSingleLittleEndian(data) : BinaryPrimitives.ReadDoubleLittleEndian(data);
                if (type == 0x6E)
                    return len == 4 ? BinaryPrimitives.ReadInt32LittleEndian(data) / 10000.0
                        : (((long)BinaryPrimitives.ReadInt32LittleEndian(data) << 32) | BinaryPrimitives.ReadUInt32LittleEndian(data[4..])) / 10000.0;
                DateTime t = len == 4
                    ? new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadUInt16LittleEndian(data)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(data[2..]))
                    : new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadInt32LittleEndian(data)).AddMilliseconds(Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(data[4..]) / 0.3));
                return t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                ushort max = BinaryPrimitives.ReadUInt16LittleEndian(m.AsSpan(pos));
                pos += 2 + 5; // max length, collation
                byte[] data;
                if (max == 0xFFFF)
                {
                    data = ReadPlp(m, ref pos);
                }
                else
                {
                    ushort len = BinaryPrimitives.ReadUInt16LittleEndian(m.AsSpan(pos));
                    pos += 2;
                    if (len == 0xFFFF) return null;
                    data = m.AsSpan(pos, len).ToArray();
                    pos += len;
                }
                if (data == null) return null;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Gbk.GetString(data);
            }
            case 0x63: case 0x23:
            {
                pos += 4 + 5; // max length, collation
                int len = BinaryPrimitives.ReadInt32LittleEndian(m.AsSpan(pos));
                pos += 4;
                if (len == -1) return null;
                string s = type == 0x63 ? Encoding.Unicode.GetString(m, pos, len) : Gbk.GetString(m, pos, len);
                pos += len;
                return s;
            }
            default:
                // Parameter types outside these cases are refused with an error, where SQL Server
                // accepts them.
                throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
        }
    }

    private static byte[] ReadPlp(byte[] m, ref int pos)
    {
        ulong total = BinaryPrimitives.ReadUInt64LittleEndian(m.AsSpan(pos));
        pos += 8;
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        while (true)
        {
            int chunk = BinaryPrimitives.ReadInt32LittleEndian(m.AsSpan(pos));
            pos += 4;
            if (chunk == 0) break;
            data.Write(m, pos, chunk);
            pos += chunk;
        }
        return data.ToArray();
    }

    private void Run(string sql, List<SqliteParameter> parameters, bool inProc)
    {
        var dones = new List<(int count, bool select)>();
        string error = null;
        try
        {
            _db.Execute(sql, parameters, rs => { FlushDones(dones, inProc); Write(rs); }, (count, select) => dones.Add((count, select)));
        }
        catch (Exception e) { error = e.Message; }
        if (error != null)
        {
            FlushDones(dones, inProc);
            Error(error);
            Done(inProc ? (byte)0xFE : (byte)0xFD, 0x0002, 0, 0);
            return;
        }
        if (inProc)
        {
            FlushDones(dones, true);
            B(0x79); I32(0);
            Done(0xFE, 0, 0, 0);
        }
        else if (dones.Count == 0)
        {
            Done(0xFD, 0, 0, 0);
        }
        else
        {
            var last = dones[^1];
            dones.RemoveAt(dones.Count - 1);
            FlushDones(dones, false);
            Done(0xFD, 0x0010, last.select ? 0xC1 : 0xC5, last.count);
        }
    }

    /// <summary>The statements done so far, each with its count and "more follows".</summary>
    private void FlushDones(List<(int count, bool select)> dones, bool inProc)
    {
        foreach (var (count, select) in dones)
            Done(inProc ? (byte)0xFF : (byte)0xFD, 0x0011, select ? 0xC1 : 0xC5, count);
        dones.Clear();
    }

    private void Write(ResultSet rs)
    {
        B(0x81); U16(rs.Names.Count);
        var wide = new bool[rs.Names.Count];
        for (int i = 0; i < rs.Names.Count; i++)
        {
            I32(0); U16(0x0001); // user type, flags: nullable
            // Result columns go out only as int, bigint, float, datetime or nvarchar, so a value
            // SQL Server would return as decimal, bit or varchar arrives as one of these.
            switch (rs.Kinds[i])
            {
                case ColumnKind.Int: B(0x26); B(4); break;
                case ColumnKind.BigInt: B(0x26); B(8); break;
                case ColumnKind.Float: B(0x6D); B(8); break;
                case ColumnKind.DateTime: B(0x6F); B(8); break;
                default:
                    wide[i] = rs.Rows.Any(r => r[i] is string s && s.Length > 4000);
                    B(0xE7); U16(wide[i] ? 0xFFFF : 8000); _out.Write(Collation);
                    break;
            }
            BVarChar(rs.Names[i].Length > 128 ? rs.Names[i][..128] : rs.Names[i]);
        }
        foreach (object[] row in rs.Rows)
        {
            B(0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(rs.Kinds[i], wide[i], row[i]);
        }
    }

    private void WriteValue(ColumnKind kind, bool wide, object v)
    {
        switch (kind)
        {
            case ColumnKind.Int:
                if (v == null) B(0); else { B(4); I32((int)(long)v); }
                break;
            case ColumnKind.BigInt:
                if (v == null) B(0); else { B(8); I64((long)v); }
                break;
            case ColumnKind.Float:
                if (v == null) B(0); else { B(8); I64(BitConverter.DoubleToInt64Bits((double)v)); }
                break;
            case ColumnKind.DateTime:
                if (v == null) { B(0); break; }
                var t = (DateTime)v;
                int days = (t.Date - new DateTime(1900, 1, 1)).Days;
                long ticks = Math.Min((long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3), 300L * 86400 - 1);
                B(8); I32(days); I32((int)ticks);
                break;
            default:
                byte[] bytes = v == null ? null : Encoding.Unicode.GetBytes((string)v);
                if (!wide)
                {
                    if (bytes == null) U16(0xFFFF); else { U16(bytes.Length); _out.Write(bytes); }
                }
                else if (bytes == null) I64(-1);
                else
                {
                    I64(bytes.Length);
                    if (bytes.Length > 0) { I32(bytes.Length); _out.Write(bytes); }
                    I32(0);
                }
                break;
        }
    }
}
