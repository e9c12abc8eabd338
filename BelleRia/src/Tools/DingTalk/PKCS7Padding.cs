/*
 * Adds and strips PKCS7-style padding for a 32-byte block. getPaddingBytes produces the bytes to
 * append after a payload of a given length, and removePaddingBytes drops as many trailing bytes as
 * the last byte's value says.
 */
using System;
using System.Text;

namespace BelleRia.Tools.DingTalk
{
    /// <summary>
    /// PKCS7算法
    /// </summary>
    public class PKCS7Padding
    {
        private static readonly int BLOCK_SIZE = 32;

        /// <summary>
        /// 得到填充位填充后的字节数组
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public static byte[] getPaddingBytes(int count)
        {
            // 计算需要填充的位数
            int amountToPad = BLOCK_SIZE - (count % BLOCK_SIZE);
            // count % 32 lies in 0..31, so amountToPad is 1..32; count 20 gives 12, and count 64
            // gives a full block of 32.
            if (amountToPad == 0)
            {
                amountToPad = BLOCK_SIZE;
            }

            // 获得补位所用的字符
            char padChr = chr(amountToPad);
            string tmp = string.Empty;
            for (int index = 0; index < amountToPad; index++)
            {
                tmp += padChr;
            }

            // Every pad value 1..32 is below 0x80, so each char encodes as one UTF-8 byte and the
            // result has exactly amountToPad bytes, e.g. 12 bytes of 0x0C.
            return Encoding.UTF8.GetBytes(tmp);
        }

        /// <summary>
        /// 删除解密后明文的补位字符
        /// </summary>
        /// <param name="decrypted"></param>
        /// <returns></returns>
        public static byte[] removePaddingBytes(byte[] decrypted)
        {
            int pad = (int)decrypted[decrypted.Length - 1];
            // A last byte outside 1..32 is read as no padding, so the whole array is copied back;
            // an empty array throws when its last byte is indexed.
            if (pad < 1 || pad > BLOCK_SIZE)
            {
                pad = 0;
            }

            byte[] res = new byte[decrypted.Length - pad];
            Array.Copy(decrypted, res, decrypted.Length - pad);
            return res;
        }

        private static char chr(int a)
        {
            byte target = (byte)(a & 0xFF);
            return (char)target;
        }
    }
}
