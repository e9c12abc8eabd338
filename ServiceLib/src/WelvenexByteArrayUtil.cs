/*
 * Byte array helpers: an ordering comparison, and conversion to hexadecimal text. The overloads
 * without a case flag give lowercase, and the Prefix variants put 0x in front of the same text.
 * The MD5 helper uses ToHexString to print digests.
 */
using System;
using System.Linq;
using System.Text;

namespace ServiceLib
{
    public class WelvenexByteArrayUtil
    {
        // 比较两个字节数组的大小
        public static int Compare(byte[] array1, byte[] array2)
        {
            // Null sorts before any array, and two nulls are equal.
            if (array1 == null && array2 == null)
            {
                return 0;
            }
            else if (array1 == null && array2 != null)
            {
                return -1;
            }
            else if (array1 != null && array2 == null)
            {
                return 1;
            }
            else if (array1.Length < array2.Length)
            {
                // Length decides before content, so a shorter array is always the smaller one:
                // {0xFF} compared with {0x00, 0x00} gives -1.
                return -1;
            }
            else if (array1.Length > array2.Length)
            {
                return 1;
            }
            else
            {
                for (int i = 0; i < array1.Length; ++i)
                {
                    // Arrays of equal length are ordered by their first differing byte, compared
                    // as unsigned values; identical arrays give 0.
                    if (array1[i] != array2[i])
                    {
                        return array1[i].CompareTo(array2[i]);
                    }
                }
                return 0;
            }
        }

        // 字节数组转为16进制字符串
        public static string ToHexString(byte[] byteArray)
        {
            return ToHexString(byteArray, true);
        }

        // 字节数组转为16进制字符串
        public static string ToHexString(byte[] byteArray, bool lowerCase)
        {
            string sFormat = lowerCase ? "x2" : "X2";

            // The capacity is only a starting size; the result holds two characters per byte.
            StringBuilder strBuilder = new StringBuilder(byteArray.Length);
            for (int i = 0; i < byteArray.Length; ++i)
            {
                // x2 pads each byte to two digits, so {0x0A, 0xFF} becomes 0aff, or 0AFF when
                // lowerCase is false.
                strBuilder.Append(byteArray[i].ToString(sFormat));
            }

            return strBuilder.ToString();
        }

        // 字节数组转为16进制字符串
        public static string ToHexStringPrefix(byte[] byteArray)
        {
            return ToHexStringPrefix(byteArray, true);
        }

        // 字节数组转为16进制字符串
        public static string ToHexStringPrefix(byte[] byteArray, bool lowerCase)
        {
            // With the default lowercase flag, {0x0A, 0xFF} gives 0x0aff.
            return "0x" + ToHexString(byteArray, lowerCase);
        }
    } 
}
