// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: the TDS
// byte layouts (MS-TDS): reading request fields, writing response tokens, and the data types
// (TYPE_INFO and values) of RPC parameters, result columns and output parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServer
{
    /// <summary>Little-endian cursor over a request message.</summary>
    public class TdsReader
    {
        readonly byte[] buf;
        public int Pos;

        public TdsReader(byte[] buf, int pos) { this.buf = buf; Pos = pos; }

        public static TdsReader SkipAllHeaders(byte[] msg)
        {
            // TDS 7.2+: ALL_HEADERS = TotalLength (DWORD, including itself) followed by the headers.
            int total = msg.Length >= 4 ? BitConverter.ToInt32(msg, 0) : 0;
            // The headers inside ALL_HEADERS, such as the transaction descriptor, are skipped
            // without being read, whereas SQL Server reads and checks them.
            return new TdsReader(msg, total >= 4 && total <= msg.Length ? total : 0);
        }

        public bool AtEnd { get { return Pos >= buf.Length; } }
        public byte PeekByte() { return buf[Pos]; }
        public byte Byte() { return buf[Pos++]; }
        public ushort UShort() { ushort v = BitConverter.ToUInt16(buf, Pos); Pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(buf, Pos); Pos += 4; return v; }
        public uint UInt() { uint v = BitConverter.ToUInt32(buf, Pos); Pos += 4; return v; }
        public ulong ULong() { ulong v = BitConverter.ToUInt64(buf, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { byte[] b = new byte[n]; Array.Copy(buf, Pos, b, 0, n); Pos += n; return b; }
        public string Ucs2(int chars) { string s = Encoding.Unicode.GetString(buf, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarchar() { return Ucs2(Byte()); }
        public string Rest() { return Ucs2((buf.Length - Pos) / 2); }
    }

    /// <summary>Builds a response: a sequence of tokens.</summary>
    public class TokenWriter
    {
        public const ushort DoneFinal = 0, DoneMore = 0x01, DoneError = 0x02, DoneInXact = 0x04, DoneCount = 0x10, DoneAttn = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
        /// <summary>
        /// Every string type and collation ENVCHANGE that has no collation of its own gets this one
        /// fixed collation, whereas SQL Server sends the collation configured for the server,
        /// database or column.
        /// </summary>
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };   // Chinese_PRC_CI_AS (LCID 0x0804)

        readonly MemoryStream ms = new MemoryStream();
        int lastDone = -1;

        public void B(byte v) { ms.WriteByte(v); }
        public void U16(int v) { ms.WriteByte((byte)v); ms.WriteByte((byte)(v >> 8)); }
        public void I32(int v) { Raw(BitConverter.GetBytes(v)); }
        public void I64(long v) { Raw(BitConverter.GetBytes(v)); }
        public void Raw(byte[] b) { ms.Write(b, 0, b.Length); }
        public void BVarchar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            B((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s));
        }
        public void UsVarchar(string s)
        {
            if (s.Length > 65535) s = s.Substring(0, 65535);
            U16(s.Length); Raw(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>The position to go back to with Truncate.</summary>
        public long Mark { get { return ms.Length; } }
        public void Truncate(long mark) { ms.SetLength(mark); ms.Position = mark; if (lastDone >= mark) lastDone = -1; }

        public void Done(ushort status, ushort curCmd, long rows) { DoneToken(0xFD, status, curCmd, rows); }
        public void DoneInProc(ushort status, ushort curCmd, long rows) { DoneToken(0xFF, status, curCmd, rows); }
        public void DoneProc(ushort status, ushort curCmd, long rows) { DoneToken(0xFE, status, curCmd, rows); }
        void DoneToken(byte token, ushort status, ushort curCmd, long rows)
        {
            B(token);
            lastDone = (int)ms.Position;
            U16(status); U16(curCmd); I64(rows);
        }

        /// <summary>Clears the MORE bit of the last DONE token written, ending the response.</summary>
        public void ClearLastMore()
        {
            if (lastDone < 0) return;
            byte[] b = ms.GetBuffer();
            b[lastDone] = (byte)(b[lastDone] & ~DoneMore);
        }

        public bool Empty { get { return ms.Length == 0; } }

        public void Error(int number, string message, byte cls) { Message(0xAA, number, message, cls); }
        public void Info(string message) { Message(0xAB, 0, message, 0); }
        void Message(byte token, int number, string message, byte cls)
        {
            var t = new TokenWriter();
            // In INFO and ERROR tokens the server name is always SqlServerStandIn, the procedure
            // name is empty, and state and line number are both fixed at 1, whereas SQL Server
            // sends its own name and the state, procedure and line that raised the message.
            t.I32(number); t.B(1); t.B(cls); t.UsVarchar(message ?? ""); t.BVarchar("SqlServerStandIn"); t.BVarchar(""); t.I32(1);
            byte[] body = t.ToArray();
            B(token); U16(body.Length); Raw(body);
        }

        public void EnvChangeString(byte type, string newValue, string oldValue)
        {
            var t = new TokenWriter();
            t.B(type); t.BVarchar(newValue); t.BVarchar(oldValue);
            EnvChange(t.ToArray());
        }

        public void EnvChangeCollation()
        {
            var t = new TokenWriter();
            t.B(7); t.B((byte)Collation.Length); t.Raw(Collation); t.B(0);
            EnvChange(t.ToArray());
        }

        /// <summary>ENVCHANGE 8 (begin), 9 (commit) or 10 (rollback) of transaction descriptor id.</summary>
        public void EnvChangeTransaction(byte type, long id)
        {
            var t = new TokenWriter();
            t.B(type);
            if (type == 8) { t.B(8); t.I64(id); t.B(0); }
            else { t.B(0); t.B(8); t.I64(id); }
            EnvChange(t.ToArray());
        }

        void EnvChange(byte[] body) { B(0xE3); U16(body.Length); Raw(body); }

        public void LoginAck()
        {
            var t = new TokenWriter();
            t.B(1);
            t.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 });   // TDS 7.4
            // LOGINACK always names Microsoft SQL Server with fixed TDS and program version bytes,
            // whatever the client requested, whereas SQL Server reports its real version and the
            // TDS version it agreed on.
            t.BVarchar("Microsoft SQL Server");
            t.Raw(new byte[] { 12, 0, 0x07, 0xD0 });
            byte[] body = t.ToArray();
            B(0xAD); U16(body.Length); Raw(body);
        }

        public void ColMetadata(IList<ResultColumn> cols)
        {
            B(0x81); U16(cols.Count);
            foreach (var c in cols)
            {
                // Every column gets user type 0 and the same flags whatever its source, whereas
                // SQL Server sets nullability, updatability and identity flags per column.
                I32(0); U16(0x0009);   // nullable, updateable
                c.Type.WriteTypeInfo(this);
                BVarchar(c.Name);
            }
        }

        public void Row(IList<ResultColumn> cols, object[] values)
        {
            B(0xD1);
            for (int i = 0; i < cols.Count; i++) cols[i].Type.WriteValue(this, values[i]);
        }

        public void ReturnStatus(int value) { B(0x79); I32(value); }

        public void ReturnValue(int ordinal, string name, TdsType type, object value)
        {
            B(0xAC); U16(ordinal); BVarchar(name); B(0x01); I32(0); U16(0x0001);
            type.WriteTypeInfo(this);
            type.WriteValue(this, value);
        }

        public byte[] ToArray() { return ms.ToArray(); }
    }

    public class ResultColumn
    {
        public string Name;
        public TdsType Type;
        public long Origin;     // a table's column it reads: table oid * 65536 + column number (smallint columns only)
    }

    /// <summary>A TDS data type (TYPE_INFO) with the reading and writing of its values.</summary>
    public class TdsType
    {
        public const byte GUID = 0x24, INTN = 0x26, DATEN = 0x28, TIMEN = 0x29, DATETIME2N = 0x2A, DATETIMEOFFSETN = 0x2B,
            BITN = 0x68, DECIMALN = 0x6A, NUMERICN = 0x6C, FLTN = 0x6D, MONEYN = 0x6E, DATETIMN = 0x6F,
            INT1 = 0x30, BIT = 0x32, INT2 = 0x34, INT4 = 0x38, DATETIM4 = 0x3A, FLT4 = 0x3B, MONEY = 0x3C, DATETIME = 0x3D,
            FLT8 = 0x3E, MONEY4 = 0x7A, INT8 = 0x7F, NULLTYPE = 0x1F,
            BIGVARBINARY = 0xA5, BIGVARCHAR = 0xA7, BIGBINARY = 0xAD, BIGCHAR = 0xAF, NVARCHAR = 0xE7, NCHAR = 0xEF,
            TEXT = 0x23, NTEXT = 0x63, IMAGE = 0x22, XML = 0xF1;

        public byte Type;
        public int MaxLen;        // bytes; 0xFFFF marks a MAX (PLP) type
        public byte Precision, Scale;
        public byte[] Collation;

        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public bool IsPlp { get { return MaxLen == 0xFFFF && (Type == NVARCHAR || Type == BIGVARCHAR || Type == BIGVARBINARY) || Type == XML; } }

        public static TdsType Int(int size) { return new TdsType { Type = INTN, MaxLen = size }; }
        public static TdsType NVarChar(bool max) { return new TdsType { Type = NVARCHAR, MaxLen = max ? 0xFFFF : 8000, Collation = TokenWriter.Collation }; }
        public static TdsType VarBinary(bool max) { return new TdsType { Type = BIGVARBINARY, MaxLen = max ? 0xFFFF : 8000 }; }
        public static TdsType Decimal(byte scale) { return new TdsType { Type = DECIMALN, MaxLen = 17, Precision = 38, Scale = scale }; }

        public static TdsType ReadTypeInfo(TdsReader r)
        {
            var t = new TdsType { Type = r.Byte() };
            switch (t.Type)
            {
                case INT1: t.MaxLen = 1; break;
                case BIT: t.MaxLen = 1; break;
                case INT2: t.MaxLen = 2; break;
                case INT4: case DATETIM4: case FLT4: case MONEY4: t.MaxLen = 4; break;
                case INT8: case MONEY: case DATETIME: case FLT8: t.MaxLen = 8; break;
                case NULLTYPE: t.MaxLen = 0; break;
                case GUID: case INTN: case BITN: case FLTN: case MONEYN: case DATETIMN: t.MaxLen = r.Byte(); break;
                case DECIMALN: case NUMERICN: t.MaxLen = r.Byte(); t.Precision = r.Byte(); t.Scale = r.Byte(); break;
                case DATEN: break;
                case TIMEN: case DATETIME2N: case DATETIMEOFFSETN: t.Scale = r.Byte(); break;
                case BIGVARBINARY: case BIGBINARY: t.MaxLen = r.UShort(); break;
                case BIGVARCHAR: case BIGCHAR: case NVARCHAR: case NCHAR: t.MaxLen = r.UShort(); t.Collation = r.Bytes(5); break;
                case TEXT: case NTEXT: t.MaxLen = r.Int(); t.Collation = r.Bytes(5); break;
                case IMAGE: t.MaxLen = r.Int(); break;
                // Any XML schema reference in the type info is read and then dropped, and XML is
                // always written with no schema, whereas SQL Server uses the schema collection for
                // typed XML.
                case XML: if (r.Byte() != 0) { r.BVarchar(); r.BVarchar(); r.Ucs2(r.UShort()); } break;
                // Types such as sql_variant, CLR user-defined types and table-valued parameters
                // throw here, whereas SQL Server accepts them.
                default: throw new NotSupportedException("TDS type 0x" + t.Type.ToString("X2") + " is not supported by the stand-in");
            }
            return t;
        }

        public void WriteTypeInfo(TokenWriter w)
        {
            w.B(Type);
            switch (Type)
            {
                case INT1: case BIT: case INT2: case INT4: case DATETIM4: case FLT4: case MONEY4: case INT8: case MONEY: case DATETIME: case FLT8: case NULLTYPE: break;
                case GUID: case INTN: case BITN: case FLTN: case MONEYN: case DATETIMN: w.B((byte)MaxLen); break;
                case DECIMALN: case NUMERICN: w.B((byte)MaxLen); w.B(Precision); w.B(Scale); break;
                case DATEN: break;
                case TIMEN: case DATETIME2N: case DATETIMEOFFSETN: w.B(Scale); break;
                case BIGVARBINARY: case BIGBINARY: w.U16(MaxLen); break;
                case BIGVARCHAR: case BIGCHAR: case NVARCHAR: case NCHAR: w.U16(MaxLen); w.Raw(Collation ?? TokenWriter.Collation); break;
                case TEXT: case NTEXT: w.I32(MaxLen); w.Raw(Collation ?? TokenWriter.Collation); break;
                case IMAGE: w.I32(MaxLen); break;
                case XML: w.B(0); break;
            }
        }

        Encoding CharEncoding()
        {
            if (Type == NVARCHAR || Type == NCHAR || Type == NTEXT || Type == XML) return Encoding.Unicode;
            int cp = 1252;
            if (Collation != null && Collation[4] == 0)
            {
                int lcid = (Collation[0] | (Collation[1] << 8) | (Collation[2] << 16)) & 0xFFFFF;
                try { cp = new CultureInfo(lcid).TextInfo.ANSICodePage; } catch (Exception) { }
            }
            try { return Encoding.GetEncoding(cp); } catch (Exception) { return Encoding.UTF8; }
        }

        // ---- values ----

        public object ReadValue(TdsReader r)
        {
            switch (Type)
            {
                case NULLTYPE: return DBNull.Value;
                case INT1: return (int)r.Byte();
                case BIT: return r.Byte() != 0;
                case INT2: return (int)(short)r.UShort();
                case INT4: return r.Int();
                case INT8: return (long)r.ULong();
                case FLT4: return (double)BitConverter.ToSingle(r.Bytes(4), 0);
                case FLT8: return BitConverter.ToDouble(r.Bytes(8), 0);
                case MONEY: return ReadMoney(r, 8);
                case MONEY4: return ReadMoney(r, 4);
                case DATETIME: return ReadDateTime(r, 8);
                case DATETIM4: return ReadDateTime(r, 4);
                case BIGVARBINARY: case BIGBINARY: case BIGVARCHAR: case BIGCHAR: case NVARCHAR: case NCHAR: case XML:
                    {
                        byte[] b;
                        if (IsPlp) b = ReadPlp(r);
                        else { int len = r.UShort(); b = len == 0xFFFF ? null : r.Bytes(len); }
                        if (b == null) return DBNull.Value;
                        if (Type == BIGVARBINARY || Type == BIGBINARY) return b;
                        return CharEncoding().GetString(b);
                    }
                case TEXT: case NTEXT: case IMAGE:
                    {
                        int len = r.Int();
                        if (len == -1) return DBNull.Value;
                        byte[] b = r.Bytes(len);
                        return Type == IMAGE ? (object)b : CharEncoding().GetString(b);
                    }
            }
            int n = r.Byte();
            if (n == 0) return DBNull.Value;
            switch (Type)
            {
                case INTN:
                    if (n == 1) return (int)r.Byte();
                    if (n == 2) return (int)(short)r.UShort();
                    if (n == 4) return r.Int();
                    return (long)r.ULong();
                case BITN: return r.Byte() != 0;
                case FLTN: return n == 4 ? (double)BitConverter.ToSingle(r.Bytes(4), 0) : BitConverter.ToDouble(r.Bytes(8), 0);
                case MONEYN: return ReadMoney(r, n);
                case DATETIMN: return ReadDateTime(r, n);
                case GUID: return new Guid(r.Bytes(16));
                case DECIMALN: case NUMERICN:
                    {
                        bool positive = r.Byte() == 1;
                        byte[] mag = r.Bytes(n - 1);
                        byte[] le = new byte[mag.Length + 1];
                        Array.Copy(mag, le, mag.Length);
                        BigInteger m = new BigInteger(le);
                        decimal d = (decimal)m;
                        for (int i = 0; i < Scale; i++) d /= 10m;
                        return positive ? d : -d;
                    }
                case DATEN: return new DateTime(1, 1, 1).AddDays(ReadUInt(r, 3));
                case TIMEN: return ReadTime(r, n);
                case DATETIME2N:
                    {
                        TimeSpan time = ReadTime(r, n - 3);
                        return new DateTime(1, 1, 1).AddDays(ReadUInt(r, 3)).Add(time);
                    }
                case DATETIMEOFFSETN:
                    {
                        TimeSpan time = ReadTime(r, n - 5);
                        DateTime utc = new DateTime(1, 1, 1).AddDays(ReadUInt(r, 3)).Add(time);
                        short offset = (short)r.UShort();
                        // The offset is added to the time and then dropped, giving a plain
                        // DateTime, whereas SQL Server keeps a datetimeoffset value together with
                        // its offset.
                        return utc.AddMinutes(offset);
                    }
            }
            throw new NotSupportedException("TDS type 0x" + Type.ToString("X2"));
        }

        static long ReadUInt(TdsReader r, int n)
        {
            long v = 0;
            for (int i = 0; i < n; i++) v |= (long)r.Byte() << (8 * i);
            return v;
        }

        TimeSpan ReadTime(TdsReader r, int n)
        {
            long v = ReadUInt(r, n);
            for (int i = Scale; i < 7; i++) v *= 10;
            return new TimeSpan(v);
        }

        static decimal ReadMoney(TdsReader r, int n)
        {
            long v;
            if (n == 4) v = r.Int();
            else { long hi = r.Int(); uint lo = r.UInt(); v = (hi << 32) | lo; }
            return v / 10000m;
        }

        static DateTime ReadDateTime(TdsReader r, int n)
        {
            if (n == 4)
            {
                int days = r.UShort(), minutes = r.UShort();
                return Base1900.AddDays(days).AddMinutes(minutes);
            }
            int d = r.Int();
            uint ticks = r.UInt();
            return Base1900.AddDays(d).AddTicks((long)Math.Round(ticks * 10000000.0 / 300.0));
        }

        static byte[] ReadPlp(TdsReader r)
        {
            ulong total = r.ULong();
            if (total == 0xFFFFFFFFFFFFFFFF) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int chunk = r.Int();
                if (chunk == 0) break;
                byte[] b = r.Bytes(chunk);
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        public void WriteValue(TokenWriter w, object value)
        {
            bool isNull = value == null || value is DBNull;
            switch (Type)
            {
                case NVARCHAR: case NCHAR: case BIGVARCHAR: case BIGCHAR: case BIGVARBINARY: case BIGBINARY: case XML:
                    {
                        byte[] b = isNull ? null : (Type == BIGVARBINARY || Type == BIGBINARY) ? ToBytes(value) : CharEncoding().GetBytes(ToText(value));
                        if (IsPlp)
                        {
                            if (b == null) { w.I64(-1); return; }
                            w.I64(b.Length);
                            if (b.Length > 0) { w.I32(b.Length); w.Raw(b); }
                            w.I32(0);
                            return;
                        }
                        if (b == null) { w.U16(0xFFFF); return; }
                        if (b.Length > MaxLen) Array.Resize(ref b, MaxLen);
                        w.U16(b.Length); w.Raw(b);
                        return;
                    }
                case TEXT: case NTEXT: case IMAGE:
                    {
                        if (isNull) { w.B(0); return; }
                        byte[] b = Type == IMAGE ? ToBytes(value) : CharEncoding().GetBytes(ToText(value));
                        // TEXT, NTEXT and IMAGE values carry a zero-filled 16-byte text pointer
                        // and 8-byte timestamp, whereas SQL Server sends a real pointer to the
                        // stored value.
                        w.B(16); w.Raw(new byte[16]); w.Raw(new byte[8]); w.I32(b.Length); w.Raw(b);
                        return;
                    }
            }
            bool fixedLen = Type == INT1 || Type == BIT || Type == INT2 || Type == INT4 || Type == INT8 || Type == FLT4 || Type == FLT8
                || Type == MONEY || Type == MONEY4 || Type == DATETIME || Type == DATETIM4;
            if (isNull)
            {
                if (fixedLen) throw new InvalidOperationException("NULL in a fixed-length type");
                w.B(0);
                return;
            }
            byte t = Type;
            int n = MaxLen;
            switch (t)
            {
                case INT1: t = INTN; n = 1; break;
                case BIT: t = BITN; n = 1; break;
                case INT2: t = INTN; n = 2; break;
                case INT4: t = INTN; n = 4; break;
                case INT8: t = INTN; n = 8; break;
                case FLT4: t = FLTN; n = 4; break;
                case FLT8: t = FLTN; n = 8; break;
                case MONEY: t = MONEYN; n = 8; break;
                case MONEY4: t = MONEYN; n = 4; break;
                case DATETIME: t = DATETIMN; n = 8; break;
                case DATETIM4: t = DATETIMN; n = 4; break;
            }
            var v = new TokenWriter();
            switch (t)
            {
                case INTN:
                    {
                        long l = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        if (n == 1) v.B((byte)l); else if (n == 2) v.U16((int)l); else if (n == 4) v.I32((int)l); else v.I64(l);
                        break;
                    }
                case BITN: v.B(ToBool(value) ? (byte)1 : (byte)0); break;
                case FLTN:
                    if (n == 4) v.Raw(BitConverter.GetBytes(Convert.ToSingle(value, CultureInfo.InvariantCulture)));
                    else v.Raw(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                    break;
                case MONEYN:
                    {
                        long m = (long)Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture) * 10000m);
                        if (n == 4) v.I32((int)m); else { v.I32((int)(m >> 32)); v.I32((int)(uint)m); }
                        break;
                    }
                case DATETIMN:
                    {
                        DateTime d = ToDateTime(value);
                        if (n == 4)
                        {
                            v.U16((d.Date - Base1900).Days);
                            v.U16((int)Math.Round(d.TimeOfDay.TotalMinutes));
                        }
                        else
                        {
                            int days = (d.Date - Base1900).Days;
                            long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / 10000000.0);
                            if (ticks >= 300L * 86400) { days++; ticks = 0; }
                            v.I32(days); v.I32((int)ticks);
                        }
                        break;
                    }
                case GUID: v.Raw((value is Guid ? (Guid)value : new Guid(ToText(value))).ToByteArray()); break;
                case DECIMALN: case NUMERICN:
                    {
                        decimal d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                        v.B(d < 0 ? (byte)0 : (byte)1);
                        BigInteger m = Scaled(Math.Abs(d), Scale);
                        byte[] le = m.ToByteArray();
                        byte[] mag = new byte[n - 1];
                        Array.Copy(le, mag, Math.Min(le.Length, mag.Length));
                        v.Raw(mag);
                        break;
                    }
                case DATEN: WriteUInt(v, (ToDateTime(value).Date - DateTime.MinValue).Days, 3); break;
                case TIMEN: WriteTime(v, ToTime(value)); break;
                case DATETIME2N:
                    {
                        DateTime d = ToDateTime(value);
                        WriteTime(v, d.TimeOfDay);
                        WriteUInt(v, (d.Date - DateTime.MinValue).Days, 3);
                        break;
                    }
                case DATETIMEOFFSETN:
                    {
                        DateTime d = ToDateTime(value);
                        WriteTime(v, d.TimeOfDay);
                        WriteUInt(v, (d.Date - DateTime.MinValue).Days, 3);
                        // The value's clock time is sent with a zero offset, so a DateTimeOffset's
                        // own offset is not kept, whereas SQL Server sends the UTC time and the
                        // stored offset.
                        v.U16(0);
                        break;
                    }
                default: throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
            }
            byte[] body = v.ToArray();
            if (!fixedLen) w.B((byte)body.Length);
            w.Raw(body);
        }

        static void WriteUInt(TokenWriter w, long v, int n) { for (int i = 0; i < n; i++) w.B((byte)(v >> (8 * i))); }

        void WriteTime(TokenWriter w, TimeSpan t)
        {
            long v = t.Ticks;
            for (int i = Scale; i < 7; i++) v /= 10;
            WriteUInt(w, v, Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5);
        }

        static BigInteger Scaled(decimal d, int scale)
        {
            int[] bits = decimal.GetBits(d);
            var m = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            int s = (bits[3] >> 16) & 0xFF;
            if (s < scale) m *= BigInteger.Pow(10, scale - s);
            else if (s > scale)
            {
                BigInteger div = BigInteger.Pow(10, s - scale);
                BigInteger rem;
                m = BigInteger.DivRem(m, div, out rem);
                if (rem * 2 >= div) m += 1;
            }
            return m;
        }

        public static string ToText(object v)
        {
            if (v is string) return (string)v;
            if (v is byte[]) return BitConverter.ToString((byte[])v).Replace("-", "");
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
            if (v is Array)
            {
                var parts = new List<string>();
                foreach (object o in (Array)v) parts.Add(o == null ? "NULL" : ToText(o));
                return "{" + string.Join(",", parts) + "}";
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static byte[] ToBytes(object v) { return v is byte[] ? (byte[])v : Encoding.UTF8.GetBytes(ToText(v)); }

        static bool ToBool(object v)
        {
            if (v is bool) return (bool)v;
            if (v is string) { string s = ((string)v).Trim().ToLowerInvariant(); return s == "1" || s == "true" || s == "t"; }
            return Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0;
        }

        static DateTime ToDateTime(object v)
        {
            if (v is DateTime) return (DateTime)v;
            if (v is DateTimeOffset) return ((DateTimeOffset)v).DateTime;
            return DateTime.Parse(ToText(v), CultureInfo.InvariantCulture);
        }

        static TimeSpan ToTime(object v)
        {
            if (v is TimeSpan) return (TimeSpan)v;
            if (v is DateTime) return ((DateTime)v).TimeOfDay;
            return TimeSpan.Parse(ToText(v), CultureInfo.InvariantCulture);
        }

        /// <summary>The result-column type for values of a .NET type read from PostgreSQL.</summary>
        public static TdsType ForColumn(Type t, IList<object[]> rows, int col, int pgScale)
        {
            if (t == typeof(int)) return Int(4);
            if (t == typeof(long) || t == typeof(uint)) return Int(8);
            if (t == typeof(short) || t == typeof(byte) || t == typeof(sbyte)) return Int(2);
            if (t == typeof(bool)) return new TdsType { Type = BITN, MaxLen = 1 };
            if (t == typeof(double)) return new TdsType { Type = FLTN, MaxLen = 8 };
            if (t == typeof(float)) return new TdsType { Type = FLTN, MaxLen = 4 };
            if (t == typeof(DateTime) || t == typeof(DateTimeOffset)) return new TdsType { Type = DATETIMN, MaxLen = 8 };
            if (t == typeof(Guid)) return new TdsType { Type = GUID, MaxLen = 16 };
            if (t == typeof(decimal))
            {
                int scale = pgScale;
                if (scale < 0)
                {
                    scale = 0;
                    foreach (var row in rows)
                        if (row[col] is decimal) scale = Math.Max(scale, (decimal.GetBits((decimal)row[col])[3] >> 16) & 0xFF);
                }
                // Decimal columns are always reported with precision 38, and the scale comes from
                // PostgreSQL or from the widest value seen, whereas SQL Server reports each
                // column's declared precision and scale.
                return Decimal((byte)Math.Min(scale, 28));
            }
            bool max = false;
            if (t == typeof(byte[]))
            {
                foreach (var row in rows) if (row[col] is byte[] && ((byte[])row[col]).Length > 8000) { max = true; break; }
                return VarBinary(max);
            }
            foreach (var row in rows)
                if (!(row[col] is DBNull) && ToText(row[col]).Length > 4000) { max = true; break; }
            return NVarChar(max);
        }
    }
}
