/*
 * Turns caller strings into SQL literal text for the query builders. Text doubles single quotes so
 * a value stays inside its quotes. Number passes through only plain decimal numbers and
 * substitutes NULL for anything else.
 */
using System.Globalization;

namespace BelleRia.Ado
{
    internal static class SqlLiteral
    {
        /// <summary>
        /// 转义单引号，使值保持在 SQL 字符串常量之内
        /// </summary>
        public static string Text(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数字原样返回，其他值返回 NULL
        /// </summary>
        public static string Number(string value)
        {
            decimal parsed;
            // Only a leading sign and a decimal point are allowed, read with the invariant
            // culture. For example, " 12.5 " returns "12.5", while "1,000", "1e3" or null give
            // NULL.
            if (value != null && decimal.TryParse(value.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsed))
            {
                return value.Trim();
            }
            return "NULL";
        }
    }
}
