using System;

namespace BelleRia.Base
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtend
    {
        /// <summary>
        /// 截成不超过 length 个字符的短串；null 为空串
        /// </summary>
        public static string ToShortString(string value, int length)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.Length > length ? value.Substring(0, length) : value;
        }

        /// <summary>
        /// 转成 SQL 字符串常量的内容（单引号加倍）
        /// </summary>
        public static string CStrToSqlStr(this string value)
        {
            return PublicFuction.CStrToSqlStr(value);
        }

        /// <summary>
        /// 字符串转日期（同 PublicFuction.CStrToDate）
        /// </summary>
        public static DateTime CStrToDate(this string value)
        {
            return PublicFuction.CStrToDate(value);
        }
    }
}
