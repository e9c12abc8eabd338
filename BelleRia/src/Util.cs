/*
 * Static helpers for SQL paging text, DES string encryption with fixed key and IV constants, MD5
 * hex digests, a numeric text check and the client IP of the current web request. None of the
 * methods share state. Encode and Decode reverse each other through Base64 text.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace BelleRia
{
    /// <summary>
    /// 自定义公共类（实用类）
    /// </summary>
    public class Util
    {
        #region 私有常量
        private const string KEY_64 = "KEY_HERE";
        private const string IV_64 = "IV_HERE_";
        #endregion

        #region 构造函数
        public Util()
        {

        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 将一条sql语句转换为top sql语句（自动有倒排序功能）（表必须有一个唯一ID，用于区分）
        /// </summary>
        /// <param name="sql">To sql</param>
        /// <param name="pageNo">第几页</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="key">唯一ID</param>
        /// <param name="hasOrderBy">是否有order by</param>
        /// <returns></returns>
        public static string sqlToTop(string sql, int pageNo, int pageSize, string key, bool hasOrderBy)
        {
            // Positions are found in a lowercased copy but cut from the original, so the original
            // casing is kept. The first 7 characters are assumed to be "select ", and the appended
            // " and " needs a WHERE clause already in place. Traced for "select * from T where a=1
            // order by id", page 2, size 10, key id: the result is "select top 10 * from T where
            // a=1  and id not in(select top 20 id from  T where a=1 order by id)order by id".
            // pageNo counts the pages skipped, so page 0 gives "top 0" and nothing is excluded.
            string sqlTop = sql.ToLower();
            int l5 = sql.ToLower().IndexOf("from") + 4;

            if (hasOrderBy)
            {
                int l6 = sql.ToLower().IndexOf("order by");
                sqlTop = "select top " + pageSize + " " + sql.Substring(7, l6 - 7);
                sqlTop = sqlTop + " and " + key + " not in(select top " + pageNo * pageSize + " " + key + " from " + sql.Substring(l5, sql.Length - l5) + ")";
                sqlTop += sql.Substring(l6, sql.Length - l6);
            }
            else
            {
                sqlTop = "select top " + pageSize + " " + sql.Substring(7, sql.Length - 7);
                sqlTop = sqlTop + " and " + key + " not in(select top " + pageNo * pageSize + " " + key + " from " + sql.Substring(l5, sql.Length - l5) + ")";
            }

            return sqlTop;
        }

        /// <summary>
        /// 根据需要将一条sql语句转换为top sql语句（自动有倒排序功能）（表必须有一个唯一ID，用于区分）
        /// </summary>
        /// <param name="sql">To sql</param>
        /// <param name="pageNo">第几页</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="key">唯一ID</param>
        /// <param name="hasOrderBy">是否有order by</param>
        /// <param name="isDistinct">是否有distinct</param>
        /// <returns></returns>
        public static string sqlToTop(string sql, int pageNo, int pageSize, string key, bool hasOrderBy, bool isDistinct)
        {
            string sqlTop = sql.ToLower();
            int l5 = sql.ToLower().IndexOf("from") + 4;

            if (hasOrderBy)
            {
                int l6 = sql.ToLower().IndexOf("order by");
                // The cutting and paging work the same as in the first overload, but the text
                // written starts with "select distinct top".
                sqlTop = "select distinct top " + pageSize + " " + sql.Substring(7, l6 - 7);
                sqlTop = sqlTop + " and " + key + " not in(select top " + pageNo * pageSize + " " + key + " from " + sql.Substring(l5, sql.Length - l5) + ")";
                sqlTop += sql.Substring(l6, sql.Length - l6);
            }
            else
            {
                sqlTop = "select distinct top " + pageSize + " " + sql.Substring(7, sql.Length - 7);
                sqlTop = sqlTop + " and " + key + " not in(select top " + pageNo * pageSize + " " + key + " from " + sql.Substring(l5, sql.Length - l5) + ")";
            }

            return sqlTop;
        }

        /// <summary>
        /// 对字符串进行加密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Encode(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            MemoryStream mStream = new MemoryStream();
            // The key and IV are the ASCII bytes of the constants, and DES needs each to be 8
            // bytes.
            byte[] KEY = System.Text.Encoding.ASCII.GetBytes(KEY_64);
            byte[] IV = System.Text.Encoding.ASCII.GetBytes(IV_64);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            int i = des.KeySize;

            CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(KEY, IV), CryptoStreamMode.Write);

            // StreamWriter encodes the text as UTF-8, which matches the StreamReader in Decode.
            // The writer must be flushed into the CryptoStream before FlushFinalBlock writes the
            // padded last block, or the end of the text would be lost.
            StreamWriter sWriter = new StreamWriter(cStream);
            sWriter.Write(data);
            sWriter.Flush();
            cStream.FlushFinalBlock();
            sWriter.Flush();

            // GetBuffer can be longer than the data written, so only Length bytes are converted to
            // Base64.
            return Convert.ToBase64String(mStream.GetBuffer(), 0, (int)mStream.Length);
        }

        /// <summary>
        /// 对字符串进行解密
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decode(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            byte[] KEY = System.Text.Encoding.ASCII.GetBytes(KEY_64);
            byte[] IV = System.Text.Encoding.ASCII.GetBytes(IV_64);

            try
            {
                // Bad Base64, a wrong key or broken padding all end in the catch and return null.
                // Null or empty input returns the empty string before this point.
                Byte[] buffer = Convert.FromBase64String(data);

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                MemoryStream mStream = new MemoryStream(buffer);
                CryptoStream cStream = new CryptoStream(mStream, des.CreateDecryptor(KEY, IV), CryptoStreamMode.Read);

                StreamReader sReader = new StreamReader(cStream);
                return sReader.ReadToEnd();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// MD5 16位加密 加密后密码为大写 
        /// </summary>
        /// <param name="PassWord">要加密的字符串</param>
        /// <returns>MD5加密结果</returns>
        public static string MD5_16(string PassWord)
        {
            string md5 = "";
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            // ToString(hash, 4, 8) takes hash bytes 4 to 11, the middle 8 of the 16. That gives 16
            // uppercase hex digits once the dashes are removed. Encoding.Default depends on the
            // machine's code page, so non-ASCII input can hash differently from the UTF-8 variant.
            md5 = BitConverter.ToString(md5provider.ComputeHash(Encoding.Default.GetBytes(PassWord)), 4, 8).Replace("-", "");
            return md5;
        }

        /// <summary>
        /// MD5 32位加密 加密后密码为大写 
        /// </summary>
        /// <param name="PassWord">要加密的字符串</param>
        /// <returns>MD5加密结果</returns>
        public static string MD5_32(string PassWord)
        {
            string md5 = "";
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            // All 16 hash bytes give 32 uppercase hex digits.
            md5 = BitConverter.ToString(md5provider.ComputeHash(Encoding.Default.GetBytes(PassWord))).Replace("-", "");
            return md5;
        }

        /// <summary>
        /// MD5 32位加密,utf8编码 加密后密码为大写 
        /// </summary>
        /// <param name="PassWord">要加密的字符串</param>
        /// <returns>MD5加密结果</returns>
        public static string MD5_32_UTF8(string PassWord)
        {
            string md5 = "";
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            md5 = BitConverter.ToString(md5provider.ComputeHash(Encoding.UTF8.GetBytes(PassWord))).Replace("-", "");
            return md5;
        }

        /// <summary>
        /// 判断是否数值
        /// </summary>
        /// <param name="str">要检测的输入</param>
        /// <returns>true:数值 false:非数值</returns>
        public static Boolean IsNumeric(string str)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            int intAsciiCode;
            int dotNum = 0;
            // ASCII encoding turns each non-ASCII character into '?', which then fails the check.
            // Only the digits 0 to 9 and at most one '.' are accepted. So "12.5" is true, and "-1"
            // and "1.2.3" are false. The empty string and "." are both true, and null throws in
            // GetBytes.
            byte[] byteAsciiCode = asciiEncoding.GetBytes(str);

            foreach (byte byteElement in byteAsciiCode)
            {
                intAsciiCode = (int)byteElement;
                if (intAsciiCode < 48 || intAsciiCode > 57)
                {
                    if (intAsciiCode == 46)
                    {
                        dotNum++;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            if (dotNum > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取客户端IP地址
        /// </summary>
        /// <returns></returns>
        public static String GetCustomerIP()
        {
            string IP = "";
            string forwardedFor = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            // X-Forwarded-For is used only when a Via header is also present, and its whole text
            // is returned, which can be a comma-separated list. Otherwise REMOTE_ADDR is used.
            // Outside a web request HttpContext.Current is null and this throws.
            if (System.Web.HttpContext.Current.Request.ServerVariables["HTTP_VIA"] != null && forwardedFor != null)
            {
                IP = forwardedFor.ToString();
            }
            else
            {
                IP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
            }
            return IP;
        }
        #endregion
    }
}
