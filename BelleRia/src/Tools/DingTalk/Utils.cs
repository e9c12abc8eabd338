/*
 * Supplies random alphanumeric strings drawn from a cryptographic generator, and converts between
 * an int and four big-endian bytes, where int2Bytes and bytes2int undo each other.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BelleRia.Tools.DingTalk
{
    /// <summary>
    /// 工具类
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 随机生成指定位数的字符串
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string getRandomStr(int count)
        {
            string baseStr = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder sb = new StringBuilder();
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < count; i++)
                {
                    random.GetBytes(buffer);
                    // Four random bytes per character are reduced modulo 62 to index baseStr; a
                    // count of zero or less skips the loop and yields an empty string.
                    int number = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)baseStr.Length);
                    sb.Append(baseStr[number]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 将整型转化为4个字节，高位在前
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static byte[] int2Bytes(int count)
        {
            byte[] byteArr = new byte[4];
            // Example: 0x01020304 gives {1, 2, 3, 4}, and -1 gives four 0xFF bytes, which
            // bytes2int turns back into -1.
            byteArr[3] = (byte)(count & 0xff);
            byteArr[2] = (byte)(count >> 8 & 0xff);
            byteArr[1] = (byte)(count >> 16 & 0xff);
            byteArr[0] = (byte)(count >> 24 & 0xff);
            return byteArr;
        }

        /// <summary>
        /// byte数组转化为int
        /// </summary>
        /// <param name="byteArr"></param>
        /// <returns></returns>
        public static int bytes2int(byte[] byteArr)
        {
            int count = 0;
            // Only the first four bytes are read, most significant first; a shorter array throws
            // and any extra bytes are ignored.
            for (int i = 0; i < 4; i++)
            {
                count <<= 8;
                count |= byteArr[i] & 0xff;
            }

            return count;
        }

    }
}
