// Stand-in for SQL Server (not the real product): the TDS side. Accepts System.Data.SqlClient
// connections on 127.0.0.1 (PRELOGIN without encryption, LOGIN7, SQL batches, RPC requests,
// transaction-manager requests, attention) and hands the statements on to PostgreSQL through
// Session (one PostgreSQL connection per TDS connection).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServer
{
    public class TdsServer
    {
        readonly int port;
        readonly string pgConnectionString;

        public TdsServer(int port, string pgConnectionString)
        {
            this.port = port;
            this.pgConnectionString = pgConnectionString;
        }

        public void Run()
        {
            // Listens on the loopback address only, so only clients on the same machine can
            // connect; real SQL Server can also accept connections from other hosts.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                var t = new Thread(() => Serve(client)) { IsBackground = true };
                t.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                using (client)
                using (var conn = new TdsConnection(client.GetStream(), pgConnectionString))
                {
                    conn.Loop();
                }
            }
            catch (IOException) { }
            catch (Exception ex)
            {
                Console.Error.WriteLine("connection ended: " + ex);
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers them.</summary>
    public class TdsConnection : IDisposable
    {
        const byte PktSqlBatch = 0x01, PktRpc = 0x03, PktReply = 0x04, PktAttention = 0x06,
            PktTransaction = 0x0E, PktLogin7 = 0x10, PktPrelogin = 0x12;

        readonly Stream stream;
        readonly string pgConnectionString;
        int packetSize = 4096;
        byte packetId = 1;
        Session session;

        public TdsConnection(Stream stream, string pgConnectionString)
        {
            this.stream = stream;
            this.pgConnectionString = pgConnectionString;
        }

        public void Loop()
        {
            while (true)
            {
                byte type, status;
                byte[] msg = ReadMessage(out type, out status);
                if (msg == null) return;
                if ((status & 0x08) != 0 && session != null) session.Reset();   // RESETCONNECTION (pooled connection reused)
                switch (type)
                {
                    case PktPrelogin: Send(Prelogin()); break;
                    case PktLogin7: if (!Login(msg)) return; break;
                    case PktSqlBatch: Send(session.RunBatch(TdsReader.SkipAllHeaders(msg))); break;
                    case PktRpc: Send(session.RunRpc(TdsReader.SkipAllHeaders(msg))); break;
                    case PktTransaction: Send(session.RunTransactionRequest(TdsReader.SkipAllHeaders(msg))); break;
                    // Messages are read only after the previous one has been answered, so this
                    // DONE with the attention flag never interrupts a running batch; it only
                    // acknowledges. Real SQL Server cancels the request that is still executing.
                    case PktAttention:
                        var w = new TokenWriter();
                        w.Done(TokenWriter.DoneAttn, 0, 0);
                        Send(w.ToArray());
                        break;
                    default:
                        var e = new TokenWriter();
                        e.Error(0, "Unsupported TDS message type 0x" + type.ToString("X2"), 16);
                        e.Done(TokenWriter.DoneError, 0, 0);
                        Send(e.ToArray());
                        break;
                }
            }
        }

        byte[] Prelogin()
        {
            // Options: VERSION (6 bytes), ENCRYPTION (1: ENCRYPT_NOT_SUP), INSTOPT (1), THREADID (0), MARS (1)
            var ms = new MemoryStream();
            int dataStart = 5 * 5 + 1;
            // The encryption byte refuses TLS, so a client that demands encryption cannot connect,
            // whereas real SQL Server negotiates it here.
            byte[][] data = {
                new byte[] { 12, 0, 0x07, 0xD0, 0, 0 },   // 12.0.2000
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[0],
                new byte[] { 0 } };
            byte[] ids = { 0, 1, 2, 3, 4 };
            int off = dataStart;
            for (int i = 0; i < ids.Length; i++)
            {
                ms.WriteByte(ids[i]);
                ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off);
                ms.WriteByte((byte)(data[i].Length >> 8)); ms.WriteByte((byte)data[i].Length);
                off += data[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var d in data) ms.Write(d, 0, d.Length);
            return ms.ToArray();
        }

        bool Login(byte[] msg)
        {
            int requested = BitConverter.ToInt32(msg, 8);
            if (requested >= 512 && requested <= 32767) packetSize = requested;
            string user = LoginString(msg, 40, false);
            string password = LoginString(msg, 44, true);
            string database = LoginString(msg, 68, false);
            var w = new TokenWriter();
            try
            {
                session = new Session(pgConnectionString, user, password);
            }
            catch (Exception ex)
            {
                string reason = ex is PostgresException ? ((PostgresException)ex).MessageText : ex.Message;
                w.Error(18456, "Login failed for user '" + user + "'. " + reason, 14);
                w.Done(TokenWriter.DoneError, 0, 0);
                Send(w.ToArray());
                return false;
            }
            // The database named in LOGIN7 is only echoed back; Session never receives it. Real
            // SQL Server switches to that database and fails the login if it cannot be opened.
            w.EnvChangeString(1, string.IsNullOrEmpty(database) ? "master" : database, "master");
            w.EnvChangeCollation();
            w.EnvChangeString(4, packetSize.ToString(), "4096");
            w.LoginAck();
            w.Done(TokenWriter.DoneFinal, 0, 0);
            Send(w.ToArray());
            return true;
        }

        static string LoginString(byte[] msg, int pos, bool isPassword)
        {
            int off = BitConverter.ToUInt16(msg, pos), len = BitConverter.ToUInt16(msg, pos + 2);
            if (len == 0) return "";
            byte[] b = new byte[len * 2];
            Array.Copy(msg, off, b, 0, b.Length);
            if (isPassword)
                for (int i = 0; i < b.Length; i++)
                {
                    int x = b[i] ^ 0xA5;
                    b[i] = (byte)(((x & 0x0F) << 4) | ((x & 0xF0) >> 4));
                }
            return Encoding.Unicode.GetString(b);
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            var ms = new MemoryStream();
            type = 0; status = 0;
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadFully(header, 8)) return null;
                type = header[0];
                byte st = header[1];
                if (ms.Length == 0) status = st;
                int len = (header[2] << 8) | header[3];
                byte[] body = new byte[len - 8];
                if (!ReadFully(body, body.Length)) return null;
                ms.Write(body, 0, body.Length);
                if ((st & 0x01) != 0) return ms.ToArray();
            }
        }

        bool ReadFully(byte[] buf, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = stream.Read(buf, got, count - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        void Send(byte[] payload)
        {
            int max = packetSize - 8, pos = 0;
            do
            {
                int n = Math.Min(max, payload.Length - pos);
                bool last = pos + n >= payload.Length;
                byte[] pkt = new byte[n + 8];
                pkt[0] = PktReply;
                pkt[1] = (byte)(last ? 0x01 : 0x00);
                pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8);
                pkt[4] = 0; pkt[5] = 51;
                pkt[6] = packetId++;
                Array.Copy(payload, pos, pkt, 8, n);
                stream.Write(pkt, 0, pkt.Length);
                pos += n;
            } while (pos < payload.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            if (session != null) session.Dispose();
        }
    }
}
