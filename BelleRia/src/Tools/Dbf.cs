/*
 * Writes DBF files through integer handles kept in a shared, lock-guarded dictionary. Each handle
 * holds the open stream, the field list, one reusable record buffer and a running record count.
 * Defining fields writes the whole header with a placeholder count. Records are then built in the
 * buffer and appended one by one, and closing writes the end marker and patches the real count
 * into the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BelleRia.Tools
{
    /// <summary>
    /// dBase(DBF)文件写入：Dbf_CreateMe 取得句柄，Dbf_CreateFile 按字段定义建文件，
    /// 每条记录先 Dbf_ClearRecBuf、再逐字段 Dbf_ReplRecField、最后 Dbf_AppendRec，写完 Dbf_Close、Dbf_DeleteMe
    /// </summary>
    public static class Dbf
    {
        /// <summary>
        /// 字段定义；len_info 低字节为长度，高字节为小数位（即 小数位*256+长度）；字段名为空的一项表示字段结束
        /// </summary>
        public class Field_REC
        {
            public string field_name;
            public char field_type;
            /// <summary>
            /// Filled in by Dbf_CreateFile, so any value the caller sets is overwritten.
            /// </summary>
            public int field_offset;
            /// <summary>
            /// Written as two little-endian bytes, so the length and decimal count land in their
            /// own bytes; for example, 2 decimals and length 10 is 2*256+10 = 522.
            /// </summary>
            public short len_info;
            public string dummy;
            public string filler;
        }

        private class DbfFile
        {
            public FileStream Stream;
            public List<Field_REC> Fields = new List<Field_REC>();
            /// <summary>
            /// One record's bytes: a leading deletion-flag byte, then every field back to back; the
            /// same buffer is reused for every record.
            /// </summary>
            public byte[] Record;
            /// <summary>
            /// Counted by Dbf_AppendRec and written into the header only by Dbf_Close.
            /// </summary>
            public int RecordCount;
        }

        private static readonly Dictionary<int, DbfFile> files = new Dictionary<int, DbfFile>();
        private static int lastId;

        private static Encoding TextEncoding
        {
            get
            {
                // Field text is encoded with code page 936, falling back to the system default
                // encoding if that page cannot be loaded.
                try { return Encoding.GetEncoding(936); }
                catch (Exception) { return Encoding.Default; }
            }
        }

        public static int Dbf_CreateMe()
        {
            lock (files)
            {
                // Ids start at 1 and only grow, so a deleted handle's id is never handed out
                // again.
                int id = ++lastId;
                files[id] = new DbfFile();
                return id;
            }
        }

        public static bool Dbf_CreateFile(int id, string fileName, Field_REC[] fields)
        {
            DbfFile dbf = Get(id);
            if (dbf == null) return false;
            // Offset 1 skips the deletion-flag byte; with lengths 10 and 8, the fields sit at 1
            // and 11 and each record is 19 bytes.
            int offset = 1;
            foreach (Field_REC f in fields)
            {
                // The first null or unnamed entry ends the list, and any entries after it are
                // ignored.
                if (f == null || string.IsNullOrEmpty(f.field_name)) break;
                f.field_offset = offset;
                offset += f.len_info & 0xFF;
                dbf.Fields.Add(f);
            }
            if (dbf.Fields.Count == 0) return false;
            // A 32-byte file header, 32 bytes per field and one terminator byte; three fields give
            // 129.
            short headerLength = (short)(32 + 32 * dbf.Fields.Count + 1);
            dbf.Record = new byte[offset];
            // FileMode.Create replaces any existing file of that name.
            dbf.Stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter w = new BinaryWriter(dbf.Stream);
            DateTime now = DateTime.Now;
            w.Write((byte)0x03);
            w.Write((byte)(now.Year - 1900));
            w.Write((byte)now.Month);
            w.Write((byte)now.Day);
            // Four-byte record count placeholder, overwritten by Dbf_Close.
            w.Write(0);
            w.Write(headerLength);
            w.Write((short)offset);
            w.Write(new byte[20]);
            foreach (Field_REC f in dbf.Fields)
            {
                byte[] name = new byte[11];
                byte[] n = Encoding.ASCII.GetBytes(f.field_name);
                // Names are ASCII and cut to 10 bytes, so at least one zero byte remains in the
                // 11-byte slot.
                Array.Copy(n, name, Math.Min(10, n.Length));
                w.Write(name);
                w.Write((byte)f.field_type);
                w.Write(f.field_offset);
                w.Write(f.len_info);
                // 11+1+4+2+14 makes each field descriptor exactly 32 bytes.
                w.Write(new byte[14]);
            }
            w.Write((byte)0x0D);
            w.Flush();
            // Starts the buffer blank so the first record carries no leftover bytes.
            Dbf_ClearRecBuf(id);
            return true;
        }

        public static void Dbf_ClearRecBuf(int id)
        {
            DbfFile dbf = Get(id);
            if (dbf == null || dbf.Record == null) return;
            // Every byte, including the flag byte, becomes a space, which marks the record as not
            // deleted.
            for (int i = 0; i < dbf.Record.Length; i++) dbf.Record[i] = (byte)' ';
        }

        /// <summary>
        /// 给当前记录的字段赋值：数值型右对齐，其余左对齐，超长截断
        /// </summary>
        public static void Dbf_ReplRecField(int id, string value, string fieldName)
        {
            DbfFile dbf = Get(id);
            if (dbf == null || dbf.Record == null) return;
            // The field lookup ignores case; an unknown handle or field name makes the call do
            // nothing.
            Field_REC f = dbf.Fields.Find(x => string.Equals(x.field_name, fieldName, StringComparison.OrdinalIgnoreCase));
            if (f == null) return;
            int length = f.len_info & 0xFF;
            byte[] data = TextEncoding.GetBytes(value ?? "");
            int count = Math.Min(length, data.Length);
            // Numeric types right-align: length 8 and value "123" give count 3 and start 5. A
            // longer value keeps only its first length bytes.
            int start = f.field_type == 'N' || f.field_type == 'F' ? length - count : 0;
            // The whole field is blanked first, so a shorter value leaves no trace of the previous
            // one.
            for (int i = 0; i < length; i++) dbf.Record[f.field_offset + i] = (byte)' ';
            Array.Copy(data, 0, dbf.Record, f.field_offset + start, count);
        }

        public static void Dbf_AppendRec(int id)
        {
            DbfFile dbf = Get(id);
            if (dbf == null || dbf.Stream == null) return;
            // Appends after the last record; the buffer is not cleared afterwards, so values carry
            // into the next record unless Dbf_ClearRecBuf is called.
            dbf.Stream.Seek(0, SeekOrigin.End);
            dbf.Stream.Write(dbf.Record, 0, dbf.Record.Length);
            dbf.RecordCount++;
        }

        public static void Dbf_Close(int id)
        {
            DbfFile dbf = Get(id);
            if (dbf == null || dbf.Stream == null) return;
            dbf.Stream.Seek(0, SeekOrigin.End);
            // The end-of-file marker follows the records; then the real count overwrites the
            // placeholder at offset 4.
            dbf.Stream.WriteByte(0x1A);
            dbf.Stream.Seek(4, SeekOrigin.Begin);
            dbf.Stream.Write(BitConverter.GetBytes(dbf.RecordCount), 0, 4);
            dbf.Stream.Close();
            // Nulling the stream makes later append or close calls on this handle do nothing.
            dbf.Stream = null;
        }

        public static void Dbf_DeleteMe(int id)
        {
            lock (files)
            {
                // Only removes the handle; the stream is closed by Dbf_Close alone.
                files.Remove(id);
            }
        }

        private static DbfFile Get(int id)
        {
            lock (files)
            {
                DbfFile dbf;
                return files.TryGetValue(id, out dbf) ? dbf : null;
            }
        }
    }
}
