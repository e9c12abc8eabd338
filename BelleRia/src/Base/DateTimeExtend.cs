/*
 * Extension methods that format dates, clamp them to the SQL Server datetime range, describe them
 * relative to now, and find the end of a month.
 */
using System;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：DateTimeExtend.cs
    ///  功能：日期的格式化和 SQL Server 取值范围处理
    /// </summary>
    public static class DateTimeExtend
    {
        /// <summary>
        /// SQL Server datetime 的最小值
        /// </summary>
        public static readonly DateTime SqlMinDateTime = new DateTime(1753, 1, 1);

        /// <summary>
        /// yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string ToDateTimeString(this DateTime value)
        {
            return value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// yyyy-MM-dd
        /// </summary>
        public static string ToDateString(this DateTime value)
        {
            return value.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 早于 SQL Server 最小值的日期取最小值
        /// </summary>
        public static DateTime ToSqlDateTime(this DateTime value)
        {
            // Only the lower bound is clamped; later dates pass through unchanged.
            return value < SqlMinDateTime ? SqlMinDateTime : value;
        }

        public static string ToSqlDateTimeString(this DateTime value)
        {
            return ToDateTimeString(ToSqlDateTime(value));
        }

        public static string ToSqlDateString(this DateTime value)
        {
            return ToDateString(ToSqlDateTime(value));
        }

        /// <summary>
        /// 相对现在的友好显示：刚刚、N分钟前、N小时前、昨天 HH:mm，同年 MM-dd HH:mm，其余 yyyy-MM-dd
        /// </summary>
        public static string ToFriendlyString(this DateTime value)
        {
            // Checks run in order, so the first match wins. Example: at 00:10, a value of 23:30
            // the day before is 40 minutes old and reads "40分钟前", not "昨天".
            DateTime now = DateTime.Now;
            TimeSpan span = now - value;
            if (span.TotalSeconds >= 0 && span.TotalMinutes < 1) return "刚刚";
            if (span.TotalMinutes >= 1 && span.TotalHours < 1) return (int)span.TotalMinutes + "分钟前";
            // Example: now 10:00 and value 07:15 gives 2.75 hours, which truncates to "2小时前".
            if (span.TotalHours >= 1 && value.Date == now.Date) return (int)span.TotalHours + "小时前";
            if (value.Date == now.Date.AddDays(-1)) return "昨天 " + value.ToString("HH:mm");
            // A future value fails the first three checks because its span is negative, so it
            // falls through to the year or date form.
            if (value.Year == now.Year) return value.ToString("MM-dd HH:mm");
            return value.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 当月最后一天；withEndTime 为 true 时取 23:59:59
        /// </summary>
        public static DateTime LastDateOfMonth(this DateTime value, bool withEndTime)
        {
            // The first of the month plus one month minus one day. For February in a leap year
            // this gives the 29th. The time of the input value is dropped.
            DateTime last = new DateTime(value.Year, value.Month, 1).AddMonths(1).AddDays(-1);
            // Next midnight minus one second gives 23:59:59 of that last day.
            return withEndTime ? last.AddDays(1).AddSeconds(-1) : last;
        }
    }
}
