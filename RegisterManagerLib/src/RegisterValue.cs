/*
 * Turns date and number text from pages into SQL parameter values, using DBNull for text that does
 * not parse.
 */
using System;

namespace RegisterManagerLib
{
    /// <summary>
    /// 页面传入值的转换
    /// </summary>
    internal static class RegisterValue
    {
        /// <summary>
        /// 日期文本转为日期，空或不是日期时为 DBNull
        /// </summary>
        public static object Date(string value)
        {
            DateTime date;
            // TryParse follows the current culture; null makes it return false, which gives
            // DBNull.
            return DateTime.TryParse(value, out date) ? (object)date : DBNull.Value;
        }

        /// <summary>
        /// 数字文本转为数值，空或不是数字时为 DBNull
        /// </summary>
        public static object Number(string value)
        {
            decimal number;
            return decimal.TryParse(value, out number) ? (object)number : DBNull.Value;
        }
    }
}
