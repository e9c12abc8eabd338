/*
 * Computes MD5 digests of strings or bytes. Strings are encoded with the named charset, UTF-8 when
 * none is given, and hashed by Md5(byte[]); the string forms then print the digest as 32 lowercase
 * hex characters through WelvenexByteArrayUtil.ToHexString.
 */
using System.Text;
using System.Security.Cryptography;

namespace ServiceLib
{
    public class WelvenexMd5Util
    {
        // 计算MD5值,输出为十六进制字符串, 默认字符集为UTF-8
        public static string Md5(string s)
        {
            return Md5(s, "UTF-8");
        }

        // 计算MD5值,输出为十六进制字符串
        public static string Md5(string s, string charset)
        {
            return WelvenexByteArrayUtil.ToHexString(Md5ToBytes(s, charset));
        }

        // 计算MD5值,输出为若干字节, 默认字符集为UTF-8
        public static byte[] Md5ToBytes(string s)
        {
            return Md5ToBytes(s, "UTF-8");
        }

        // 计算MD5值,输出为若干字节
        public static byte[] Md5ToBytes(string s, string charset)
        {
            // Encoding.GetEncoding throws for a charset name it does not recognize.
            return Md5(Encoding.GetEncoding(charset).GetBytes(s));
        }

        // 计算MD5值,输出为若干字节
        public static byte[] Md5(byte[] data)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hashValue = md5.ComputeHash(data);
            // A new provider is created for every call, and Clear releases it once the hash is
            // taken.
            md5.Clear();
            return hashValue;
        }
    }
}
