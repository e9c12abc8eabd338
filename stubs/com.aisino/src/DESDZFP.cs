// Plain stand-in for com.aisino.DESDZFP, the e-invoice platform's request cipher: DES (CBC, PKCS7) with the key and IV of the appSettings "DESDZFPKey" (8 characters), as Base64.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace com.aisino
{
    public class DESDZFP
    {
        /// <summary>
        /// Encrypts the request text (UTF-8) and returns it as Base64.
        /// </summary>
        public string Encrypt(string text)
        {
            string key = ConfigurationManager.AppSettings["DESDZFPKey"];
            if (string.IsNullOrEmpty(key) || Encoding.ASCII.GetByteCount(key) != 8)
            {
                throw new InvalidOperationException("appSettings DESDZFPKey (8 characters) is not set");
            }
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (ICryptoTransform encryptor = des.CreateEncryptor(keyBytes, keyBytes))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
