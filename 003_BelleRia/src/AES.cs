using System;
using System.Security.Cryptography;
using System.Text;

namespace BelleRia
{
    /// <summary>
    ///  类名：AES.cs
    ///  功能：AES 加解密（PKCS7 填充，密文为 Base64）。Encrypt/Decrypt 用 ECB，EncodeAES 用给定向量的 CBC；密钥按 UTF-8 取字节
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string text, string key)
        {
            using (RijndaelManaged aes = Create(key, CipherMode.ECB, null))
                return Transform(aes.CreateEncryptor(), text);
        }

        public static string Decrypt(string base64, string key)
        {
            using (RijndaelManaged aes = Create(key, CipherMode.ECB, null))
            {
                byte[] data = Convert.FromBase64String(base64);
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        public static string EncodeAES(string text, string key, string iv)
        {
            using (RijndaelManaged aes = Create(key, CipherMode.CBC, iv))
                return Transform(aes.CreateEncryptor(), text);
        }

        private static RijndaelManaged Create(string key, CipherMode mode, string iv)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.Mode = mode;
            aes.Padding = PaddingMode.PKCS7;
            if (iv != null) aes.IV = Encoding.UTF8.GetBytes(iv);
            return aes;
        }

        private static string Transform(ICryptoTransform transform, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
