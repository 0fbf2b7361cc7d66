// A stand-in for Microsoft SQL Server's TDS endpoint, for this project's tests and runs:
// TDS 7.4 packets, tokens and the data types that System.Data.SqlClient sends and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Reads whole TDS messages (reassembling packets) and writes messages split into packets.</summary>
    class PacketIO
    {
        readonly Stream s;
        public int PacketSize = 4096;
        byte packetId;
        public PacketIO(Stream s) { this.s = s; }

        void Fill(byte[] b, int n)
        {
            for (int o = 0; o < n;) { int r = s.Read(b, o, n - o); if (r <= 0) throw new EndOfStreamException(); o += r; }
        }

        /// <summary>Returns the message type, the status of its first packet and the payload; null at end of stream.</summary>
        public (byte type, byte status, byte[] data)? Read()
        {
            var ms = new MemoryStream(); var h = new byte[8]; byte type = 0, status0 = 0; bool first = true;
            while (true)
            {
                try { Fill(h, 8); } catch (EndOfStreamException) { if (first) return null; throw; }
                int len = h[2] << 8 | h[3];
                var b = new byte[len - 8]; Fill(b, b.Length); ms.Write(b, 0, b.Length);
                if (first) { type = h[0]; status0 = h[1]; first = false; }
                if ((h[1] & 1) != 0) return (type, status0, ms.ToArray());
            }
        }

        public void Write(byte type, byte[] data)
        {
            int max = PacketSize - 8, o = 0;
            var buf = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - o); bool last = o + n >= data.Length;
                buf.WriteByte(type); buf.WriteByte((byte)(last ? 1 : 0));
                buf.WriteByte((byte)((n + 8) >> 8)); buf.WriteByte((byte)(n + 8));
                // The SPID bytes of every packet header are a fixed value here, where SQL Server
                // writes the session's own id.
                buf.WriteByte(0); buf.WriteByte(0x33); buf.WriteByte(++packetId); buf.WriteByte(0);
                buf.Write(data, o, n); o += n;
            } while (o < data.Length);
            var all = buf.ToArray(); s.Write(all, 0, all.Length); s.Flush();
        }
    }

    /// <summary>Little-endian reader over a message payload.</summary>
    class TdsReader
    {
        public readonly byte[] B; public int P;
        public TdsReader(byte[] b, int p = 0) { B = b; P = p; }
        public bool More => P < B.Length;
        public byte U8() => B[P++];
        public ushort U16() { P += 2; return BitConverter.ToUInt16(B, P - 2); }
        public int I32() { P += 4; return BitConverter.ToInt32(B, P - 4); }
        public long I64() { P += 8; return BitConverter.ToInt64(B, P - 8); }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(B, P, r, 0, n); P += n; return r; }
        public string Ucs2(int chars) { var r = Encoding.Unicode.GetString(B, P, chars * 2); P += chars * 2; return r; }
        public string BVarChar() => Ucs2(U8());
        public string USVarChar() => Ucs2(U16());
        /// <summary>
        /// ALL_HEADERS is skipped unread, so a transaction descriptor or query notification sent in
        /// it has no effect here, unlike SQL Server, which acts on both.
        /// </summary>
        public void SkipAllHeaders() { int total = BitConverter.ToInt32(B, P); P += total; }
    }

    /// <summary>Little-endian writer of tokens.</summary>
    class TdsWriter
    {
        public readonly MemoryStream M = new MemoryStream();
        public void U8(int v) => M.WriteByte((byte)v);
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void I32(int v) => M.Write(BitConverter.GetBytes(v), 0, 4);
        public void I64(long v) => M.Write(BitConverter.GetBytes(v), 0, 8);
        public void Bytes(byte[] b) => M.Write(b, 0, b.Length);
        public void BVarChar(string s) { s ??= ""; U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public long Pos => M.Length;
        public byte[] ToArray() => M.ToArray();

        // token with a 2-byte length: the body is written by f
        public void Sized(int token, Action<TdsWriter> f)
        {
            var t = new TdsWriter(); f(t); U8(token); U16((int)t.M.Length); Bytes(t.ToArray());
        }
        public void EnvChange(int type, string nv, string ov) => Sized(0xE3, t => { t.U8(type); t.BVarChar(nv); t.BVarChar(ov); });
        public void EnvChangeBytes(int type, byte[] nv, byte[] ov) => Sized(0xE3, t =>
        {
            t.U8(type); t.U8(nv?.Length ?? 0); if (nv != null) t.Bytes(nv); t.U8(ov?.Length ?? 0); if (ov != null) t.Bytes(ov);
        });
        public void Message(bool error, int number, int cls, string msg, string proc = "", int line = 1) => Sized(error ? 0xAA : 0xAB, t =>
        {
            // The state byte and the server name are fixed in every ERROR and INFO token, where
            // SQL Server sends the real error state and its own instance name.
            t.I32(number); t.U8(1); t.U8(cls); t.USVarChar(msg); t.BVarChar("PRINENOR"); t.BVarChar(proc); t.I32(line);
        });

        public const int DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
        public const int MORE = 1, ERROR = 2, INXACT = 4, COUNT = 0x10, ATTN = 0x20;
        public long LastDone = -1;
        public void Done(int token, int status, int curCmd, long count)
        {
            LastDone = Pos; U8(token); U16(status); U16(curCmd); I64(count);
        }
        /// <summary>Clears the MORE bit of the last DONE token written, making it the final one.</summary>
        public void EndLastDone()
        {
            if (LastDone < 0) return;
            var buf = M.GetBuffer(); buf[LastDone + 1] &= unchecked((byte)~MORE);
        }
    }

    /// <summary>A column of a result set (or an output parameter) as sent to the client.</summary>
    class Col
    {
        public string Name; public byte Type; public int Len; public byte Prec, Scale; public bool Plp;
        public const byte INTN = 0x26, BITN = 0x68, FLTN = 0x6D, DECIMALN = 0x6A, DATETIMN = 0x6F, DATEN = 0x28, TIMEN = 0x29,
            DATETIME2N = 0x2A, GUID = 0x24, NVARCHAR = 0xE7, BIGVARBIN = 0xA5;
        // Chinese_PRC_CI_AS: LCID 2052, ignore case/kana/width, code page 936 for varchar
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        /// <summary>Picks the TDS type for a column from the .NET type of its values (and all values, for sizes).</summary>
        public static Col For(string name, Type t, string pgType, IEnumerable<object> values)
        {
            var c = new Col { Name = name };
            if (t == typeof(int)) { c.Type = INTN; c.Len = 4; }
            else if (t == typeof(short) || t == typeof(byte) || t == typeof(sbyte)) { c.Type = INTN; c.Len = 2; }
            else if (t == typeof(long) || t == typeof(uint) || t == typeof(ulong)) { c.Type = INTN; c.Len = 8; }
            else if (t == typeof(bool)) { c.Type = BITN; c.Len = 1; }
            else if (t == typeof(double)) { c.Type = FLTN; c.Len = 8; }
            else if (t == typeof(float)) { c.Type = FLTN; c.Len = 4; }
            else if (t == typeof(decimal))
            {
                c.Type = DECIMALN; c.Len = 17; c.Prec = 38;
                var m = System.Text.RegularExpressions.Regex.Match(pgType ?? "", @"\((\d+),\s*(\d+)\)");
                if (m.Success) { c.Prec = byte.Parse(m.Groups[1].Value); c.Scale = byte.Parse(m.Groups[2].Value); }
                else foreach (var v in values) if (v is decimal d) c.Scale = Math.Max(c.Scale, (byte)((decimal.GetBits(d)[3] >> 16) & 0xFF));
            }
            else if (t == typeof(DateTime) && pgType == "date") c.Type = DATEN;
            else if (t == typeof(DateTime) || t == typeof(DateTimeOffset))
            {
                c.Type = DATETIMN; c.Len = 8;
                foreach (var v in values)
                    if (v is DateTime d && (d.Year < 1753)) { c.Type = DATETIME2N; c.Scale = 7; break; }
            }
            else if (t == typeof(TimeSpan) && pgType != null && pgType.StartsWith("time")) { c.Type = TIMEN; c.Scale = 7; }
            else if (t == typeof(Guid)) { c.Type = GUID; c.Len = 16; }
            else if (t == typeof(byte[]))
            {
                c.Type = BIGVARBIN; c.Len = 8000;
                foreach (var v in values) if (v is byte[] b && b.Length > 8000) { c.Plp = true; break; }
            }
            else
            {
                c.Type = NVARCHAR; c.Len = 8000;
                foreach (var v in values) if (v != null && v != DBNull.Value && Str(v).Length > 4000) { c.Plp = true; break; }
            }
            return c;
        }

        public static string Str(object v) => v switch
        {
            string s => s,
            DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture),
            DateTimeOffset o => o.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", System.Globalization.CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            Array a => "{" + string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(a), Str)) + "}",
            _ => v.ToString()
        };

        public void WriteMeta(TdsWriter w)
        {
            // Every column gets user type 0 and the same flags, whatever its source, where SQL
            // Server sends each column's real nullability, identity and updateability.
            w.I32(0); w.U16(0x0009); // user type; flags: nullable, updateable unknown
            WriteTypeInfo(w);
            w.BVarChar(Name);
        }

        public void WriteTypeInfo(TdsWriter w)
        {
            w.U8(Type);
            switch (Type)
            {
                case INTN: case BITN: case FLTN: case DATETIMN: case GUID: w.U8(Len); break;
                case DECIMALN: w.U8(17); w.U8(Prec); w.U8(Scale); break;
                case TIMEN: case DATETIME2N: w.U8(Scale); break;
                case DATEN: break;
                case NVARCHAR: w.U16(Plp ? 0xFFFF : Len); w.Bytes(Collation); break;
                case BIGVARBIN: w.U16(Plp ? 0xFFFF : Len); break;
            }
        }

        public void WriteValue(TdsWriter w, object v)
        {
            if (v == null || v == DBNull.Value)
            {
                if (Plp) w.I64(-1);
                else if (Type == NVARCHAR || Type == BIGVARBIN) w.U16(0xFFFF);
                else w.U8(0);
                return;
            }
            switch (Type)
            {
                case INTN:
                    long l = Convert.ToInt64(v);
                    w.U8(Len); if (Len == 1) w.U8((int)l); else if (Len == 2) w.U16((int)l); else if (Len == 4) w.I32((int)l); else w.I64(l);
                    break;
                case BITN: w.U8(1); w.U8(Convert.ToBoolean(v) ? 1 : 0); break;
                case FLTN:
                    w.U8(Len);
                    if (Len == 4) w.Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); else w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v)));
                    break;
                case DECIMALN:
                    {
                        decimal d = Math.Round(Convert.ToDecimal(v), Math.Min((int)Scale, 28), MidpointRounding.AwayFromZero);
                        int[] bits = decimal.GetBits(d); int sc = (bits[3] >> 16) & 0xFF;
                        var mag = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                        mag *= BigInteger.Pow(10, Scale - sc);
                        var mb = mag.ToByteArray(); var data = new byte[16]; Buffer.BlockCopy(mb, 0, data, 0, Math.Min(16, mb.Length));
                        w.U8(17); w.U8(d < 0 ? 0 : 1); w.Bytes(data);
                        break;
                    }
                case DATETIMN:
                    {
                        var d = v is DateTimeOffset o ? o.LocalDateTime : (DateTime)v;
                        // A UTC value is converted to local time before encoding, while SQL Server
                        // stores and returns datetime values with no time-zone conversion.
                        if (d.Kind == DateTimeKind.Utc) d = d.ToLocalTime();
                        int days = (d.Date - Base1900).Days; long ticks = (long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                        if (ticks >= 300L * 86400) { days++; ticks = 0; }
                        w.U8(8); w.I32(days); w.I32((int)ticks);
                        break;
                    }
                case DATEN: w.U8(3); WriteDays(w, (DateTime)v); break;
                case TIMEN: w.U8(5); Write5(w, ((TimeSpan)v).Ticks); break;
                case DATETIME2N:
                    {
                        var d = v is DateTimeOffset o ? o.LocalDateTime : (DateTime)v;
                        w.U8(8); Write5(w, d.TimeOfDay.Ticks); WriteDays(w, d);
                        break;
                    }
                case GUID: w.U8(16); w.Bytes(v is Guid g ? g.ToByteArray() : Guid.Parse(Str(v)).ToByteArray()); break;
                default:
                    {
                        var b = Type == BIGVARBIN ? (byte[])v : Encoding.Unicode.GetBytes(Str(v));
                        if (!Plp) { w.U16(b.Length); w.Bytes(b); }
                        else { w.I64(b.Length); if (b.Length > 0) { w.I32(b.Length); w.Bytes(b); } w.I32(0); }
                        break;
                    }
            }
        }
        static void WriteDays(TdsWriter w, DateTime d) { int n = (d.Date - DateTime.MinValue).Days; w.U8(n); w.U8(n >> 8); w.U8(n >> 16); }
        static void Write5(TdsWriter w, long t) { for (int i = 0; i < 5; i++) w.U8((int)(t >> (8 * i))); }
    }

    /// <summary>A parameter of an RPC request: name, output flag, declared type and value.</summary>
    class Param
    {
        public string Name; public bool Output; public byte Type; public int Len; public byte Prec, Scale; public object Value;
        public string Text => Value == null ? null : Col.Str(Value is bool b ? (b ? 1 : 0) : Value is byte[] ba ? "\\x" + Convert.ToHexString(ba) : Value);

        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public static Param Read(TdsReader r)
        {
            var p = new Param { Name = r.BVarChar() };
            p.Output = (r.U8() & 1) != 0;
            p.Type = r.U8();
            int lcid = 0;
            switch (p.Type)
            {
                case 0x30: p.Value = r.U8(); p.Len = 1; p.Type = Col.INTN; return p;              // tinyint
                case 0x32: p.Value = r.U8() != 0; p.Type = Col.BITN; return p;                       // bit
                case 0x34: p.Value = (short)r.U16(); p.Len = 2; p.Type = Col.INTN; return p;        // smallint
                case 0x38: p.Value = r.I32(); p.Len = 4; p.Type = Col.INTN; return p;               // int
                case 0x7F: p.Value = r.I64(); p.Len = 8; p.Type = Col.INTN; return p;               // bigint
                case 0x3E: p.Value = BitConverter.ToDouble(r.Bytes(8)); p.Len = 8; p.Type = Col.FLTN; return p;
                case 0x3B: p.Value = BitConverter.ToSingle(r.Bytes(4)); p.Len = 4; p.Type = Col.FLTN; return p;
                case 0x3D: p.Value = DateTime8(r); p.Type = Col.DATETIMN; return p;
                case 0x1F: p.Type = Col.NVARCHAR; return p;
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: p.Len = r.U8(); break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F: p.Len = r.U8(); p.Prec = r.U8(); p.Scale = r.U8(); break;
                case 0x29: case 0x2A: case 0x2B: p.Scale = r.U8(); break;
                case 0x28: break;
                case 0xA5: case 0xAD: p.Len = r.U16(); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: p.Len = r.U16(); lcid = r.I32() & 0xFFFFF; r.U8(); break;
                case 0x23: case 0x63: p.Len = r.I32(); lcid = r.I32() & 0xFFFFF; r.U8(); break;
                case 0x22: p.Len = r.I32(); break;
                case 0xF1: if (r.U8() != 0) { r.BVarChar(); r.BVarChar(); r.USVarChar(); } p.Len = 0xFFFF; break;
                // Types outside this switch, such as sql_variant, UDT or table-valued parameters,
                // throw here, where SQL Server accepts them.
                default: throw new NotSupportedException("parameter type 0x" + p.Type.ToString("X2"));
            }
            byte t = p.Type;
            if (t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF || t == 0xA5 || t == 0xAD || t == 0x23 || t == 0x63 || t == 0x22 || t == 0xF1)
            {
                byte[] b;
                if (t == 0x23 || t == 0x63 || t == 0x22) { int n = r.I32(); b = n < 0 ? null : r.Bytes(n); }
                else if (p.Len == 0xFFFF) b = ReadPlp(r);
                else { int n = r.U16(); b = n == 0xFFFF ? null : r.Bytes(n); }
                bool uni = t == 0xE7 || t == 0xEF || t == 0x63 || t == 0xF1, bin = t == 0xA5 || t == 0xAD || t == 0x22;
                p.Value = b == null ? null : bin ? b : uni ? Encoding.Unicode.GetString(b) : CodePage(lcid).GetString(b);
                // After decoding, varchar, char, text and ntext parameters are all treated as
                // NVARCHAR, and binary, varbinary and image as BIGVARBIN. SQL Server keeps the
                // declared type.
                p.Type = bin ? Col.BIGVARBIN : Col.NVARCHAR;
                return p;
            }
            int len = r.U8();
            if (len == 0) { p.Value = null; Normalize(p); return p; }
            switch (t)
            {
                case 0x26: p.Value = len == 1 ? r.U8() : len == 2 ? (short)r.U16() : len == 4 ? r.I32() : (object)r.I64(); p.Len = len; break;
                case 0x68: p.Value = r.U8() != 0; break;
                case 0x6D: p.Value = len == 4 ? BitConverter.ToSingle(r.Bytes(4)) : (object)BitConverter.ToDouble(r.Bytes(8)); p.Len = len; break;
                case 0x6E:
                    // Money and smallmoney parameters become decimal(19,4), while SQL Server keeps
                    // them as money.
                    p.Value = len == 4 ? r.I32() / 10000m : ((long)r.I32() << 32 | (uint)r.I32()) / 10000m;
                    p.Type = Col.DECIMALN; p.Prec = 19; p.Scale = 4; return p;
                case 0x6F: p.Value = len == 4 ? Base1900.AddDays(r.U16()).AddMinutes(r.U16()) : DateTime8(r); break;
                case 0x24: p.Value = new Guid(r.Bytes(16)); break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F:
                    {
                        bool pos = r.U8() == 1; var m = new byte[16]; Buffer.BlockCopy(r.Bytes(len - 1), 0, m, 0, len - 1);
                        p.Value = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !pos, p.Scale);
                        break;
                    }
                case 0x28: p.Value = DateTime.MinValue.AddDays(r.U8() | r.U8() << 8 | r.U8() << 16); break;
                case 0x29: p.Value = new TimeSpan(Scaled(r, len, p.Scale)); break;
                case 0x2A: case 0x2B:
                    {
                        int tl = t == 0x2A ? len - 3 : len - 5; long ticks = Scaled(r, tl, p.Scale);
                        var d = DateTime.MinValue.AddDays(r.U8() | r.U8() << 8 | r.U8() << 16).AddTicks(ticks);
                        if (t == 0x2B) { short off = (short)r.U16(); p.Value = new DateTimeOffset(d.AddMinutes(off), TimeSpan.FromMinutes(off)); }
                        else p.Value = d;
                        break;
                    }
            }
            Normalize(p);
            return p;
        }

        static void Normalize(Param p)
        {
            p.Type = p.Type switch { 0x6C or 0x37 or 0x3F => Col.DECIMALN, 0x6E => Col.DECIMALN, 0x28 => Col.DATEN, 0x2A or 0x2B => Col.DATETIME2N, _ => p.Type };
            if (p.Type == Col.DECIMALN && p.Prec == 0) { p.Prec = 19; p.Scale = 4; }
        }

        static long Scaled(TdsReader r, int n, int scale)
        {
            long v = 0; for (int i = 0; i < n; i++) v |= (long)r.U8() << (8 * i);
            for (int i = scale; i < 7; i++) v *= 10;
            return v;
        }

        static DateTime DateTime8(TdsReader r)
        {
            int days = r.I32(); uint ticks = (uint)r.I32();
            return Base1900.AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0)));
        }

        static byte[] ReadPlp(TdsReader r)
        {
            long total = r.I64(); if (total == -1) return null;
            var ms = new MemoryStream();
            for (int n; (n = r.I32()) != 0;) ms.Write(r.Bytes(n), 0, n);
            return ms.ToArray();
        }

        /// <summary>The code page of a collation's LCID (varchar data), as SQL Server assigns them.</summary>
        public static Encoding CodePage(int lcid)
        {
            // Only the LCIDs listed below get the code page SQL Server assigns them. Every other
            // LCID falls back to 1252, including ones SQL Server maps elsewhere, such as
            // Lithuanian collations on code page 1257.
            int cp = (lcid & 0xFFFF) switch
            {
                0x0804 or 0x1004 => 936, 0x0404 or 0x0C04 or 0x1404 => 950, 0x0411 => 932, 0x0412 => 949,
                0x0419 or 0x0422 or 0x0423 or 0x0402 => 1251, 0x0408 => 1253, 0x041F => 1254, 0x040D => 1255, 0x0401 => 1256, 0x041E => 874,
                0x0405 or 0x0415 or 0x040E or 0x041A or 0x0418 or 0x041B or 0x0424 => 1250, _ => 1252
            };
            return Encoding.GetEncoding(cp);
        }

        /// <summary>The column that echoes this parameter's value back (RETURNVALUE of an output parameter).</summary>
        public Col AsCol(object v)
        {
            var c = new Col { Name = Name, Type = Type, Len = Len, Prec = Prec, Scale = Scale };
            if (c.Type == Col.INTN && c.Len == 0) c.Len = 4;
            if (c.Type == Col.BITN) c.Len = 1;
            if (c.Type == Col.FLTN && c.Len == 0) c.Len = 8;
            if (c.Type == Col.DATETIMN) c.Len = 8;
            if (c.Type == Col.GUID) c.Len = 16;
            if (c.Type == Col.DECIMALN) { c.Len = 17; if (c.Prec == 0) c.Prec = 38; }
            if (c.Type == Col.DATETIME2N && c.Scale == 0) c.Scale = 7;
            if (c.Type == Col.NVARCHAR || c.Type == Col.BIGVARBIN)
            {
                int bytes = v is byte[] b ? b.Length : v == null ? 0 : Col.Str(v).Length * 2;
                c.Plp = Len == 0xFFFF || bytes > 8000; c.Len = 8000;
            }
            return c;
        }
    }
}
