/*
 * DES encryption of UTF-8 text to an uppercase hex string and back. Both directions build the
 * provider in Create from the first eight characters of the key, which serve as both key and IV.
 * Text encrypted with one key only decrypts with the same key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：OADes.cs
    ///  功能：DES 加解密，密文为十六进制字符串（会话和令牌）。密钥取前8个字符，向量同密钥
    /// </summary>
    public class OADes
    {
        private const string DefaultKey = "BelleRia";

        public string EncryStrHex(string text)
        {
            return EncryStrHex(text, DefaultKey);
        }

        public string EncryStrHex(string text, string key)
        {
            using (DESCryptoServiceProvider des = Create(key))
            using (MemoryStream ms = new MemoryStream())
            {
                // The CryptoStream is disposed before ms.ToArray so the final padded block is
                // flushed. Reading earlier would miss the last block.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Null text is encrypted as "". With the provider's default block padding this
                    // still produces one 8-byte block, which is 16 hex characters.
                    byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    cs.Write(data, 0, data.Length);
                }
                StringBuilder hex = new StringBuilder();
                foreach (byte b in ms.ToArray())
                    hex.Append(b.ToString("X2"));
                return hex.ToString();
            }
        }

        public string DecryStrHex(string hex)
        {
            return DecryStrHex(hex, DefaultKey);
        }

        /// <summary>
        /// 解密；密文不是合法的十六进制或密钥不符时抛出异常
        /// </summary>
        public string DecryStrHex(string hex, string key)
        {
            // Each byte needs two hex characters, so an odd length cannot be valid. Non-hex
            // characters make Convert.ToByte throw.
            if (hex == null || hex.Length % 2 != 0)
                throw new FormatException("密文格式错误");
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            using (DESCryptoServiceProvider des = Create(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    cs.Write(data, 0, data.Length);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static DESCryptoServiceProvider Create(string key)
        {
            // Example: key "ab" becomes "ab000000", and a key longer than eight characters is cut
            // to its first eight. Null is treated as "".
            byte[] k = Encoding.ASCII.GetBytes((key ?? string.Empty).PadRight(8, '0').Substring(0, 8));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = k;
            des.IV = k;
            return des;
        }
    }
}
