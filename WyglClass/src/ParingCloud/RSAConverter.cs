using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// 停车云接口RSA签名：私钥为Base64的PKCS#1或PKCS#8（也可为XML格式），内容按UTF-8以SHA1withRSA签名，返回Base64
    /// </summary>
    public static class RSAConverter
    {
        public static string Signature(string content, string privateKey)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                string key = (privateKey ?? "").Trim();
                if (key.StartsWith("<"))
                {
                    rsa.FromXmlString(key);
                }
                else
                {
                    key = key.Replace("-----BEGIN RSA PRIVATE KEY-----", "").Replace("-----END RSA PRIVATE KEY-----", "")
                        .Replace("-----BEGIN PRIVATE KEY-----", "").Replace("-----END PRIVATE KEY-----", "")
                        .Replace("\r", "").Replace("\n", "").Trim();
                    rsa.ImportParameters(ReadPrivateKey(Convert.FromBase64String(key)));
                }
                byte[] sign = rsa.SignData(Encoding.UTF8.GetBytes(content ?? ""), new SHA1CryptoServiceProvider());
                return Convert.ToBase64String(sign);
            }
        }

        // PKCS#8: SEQUENCE { INTEGER version, SEQUENCE algorithm, OCTET STRING pkcs1 }
        // PKCS#1: SEQUENCE { version, n, e, d, p, q, dp, dq, qinv }
        private static RSAParameters ReadPrivateKey(byte[] der)
        {
            MemoryStream ms = new MemoryStream(der);
            BinaryReader r = new BinaryReader(ms);
            ReadTag(r, 0x30);
            ReadInteger(r);
            if (der[ms.Position] == 0x30)
            {
                r.ReadBytes(ReadTag(r, 0x30));
                int len = ReadTag(r, 0x04);
                return ReadPrivateKey(r.ReadBytes(len));
            }
            RSAParameters p = new RSAParameters();
            p.Modulus = ReadInteger(r);
            p.Exponent = ReadInteger(r);
            p.D = Pad(ReadInteger(r), p.Modulus.Length);
            p.P = Pad(ReadInteger(r), p.Modulus.Length / 2);
            p.Q = Pad(ReadInteger(r), p.Modulus.Length / 2);
            p.DP = Pad(ReadInteger(r), p.Modulus.Length / 2);
            p.DQ = Pad(ReadInteger(r), p.Modulus.Length / 2);
            p.InverseQ = Pad(ReadInteger(r), p.Modulus.Length / 2);
            return p;
        }

        private static int ReadTag(BinaryReader r, byte tag)
        {
            byte t = r.ReadByte();
            if (t != tag) throw new CryptographicException("私钥格式错误");
            return ReadLength(r, r.ReadByte());
        }

        private static int ReadLength(BinaryReader r, byte first)
        {
            if (first < 0x80) return first;
            int len = 0;
            for (int i = 0; i < (first & 0x7F); i++) len = (len << 8) | r.ReadByte();
            return len;
        }

        private static byte[] ReadInteger(BinaryReader r)
        {
            byte[] v = r.ReadBytes(ReadTag(r, 0x02));
            int skip = 0;
            while (skip < v.Length - 1 && v[skip] == 0) skip++;
            byte[] result = new byte[v.Length - skip];
            Array.Copy(v, skip, result, 0, result.Length);
            return result;
        }

        private static byte[] Pad(byte[] v, int size)
        {
            if (v.Length >= size) return v;
            byte[] result = new byte[size];
            Array.Copy(v, 0, result, size - v.Length, v.Length);
            return result;
        }
    }
}
