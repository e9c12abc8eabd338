/*
 * Turns a date and a plan type into the range used to find a plan's period. The range starts at
 * begin, included, and stops before end.
 */
using System;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Service
{
    /// <summary>
    /// 计划期间：日计划为当日，周计划为周一起的一周，月计划为当月
    /// </summary>
    internal static class PlanPeriod
    {
        /// <param name="begin">期间开始（含）</param>
        /// <param name="end">期间结束（不含）</param>
        public static void Get(DateTime date, PlanType type, out DateTime begin, out DateTime end)
        {
            // The time of day is dropped first, so begin and end always fall on midnight.
            date = date.Date;
            switch (type)
            {
                case PlanType.周计划:
                    // DayOfWeek counts Sunday as 0, so (d+6)%7 gives the days since Monday.
                    // Examples: Monday 1 gives 0, Wednesday 3 gives 2, Sunday 0 gives 6, which
                    // makes Sunday the last day of its week.
                    begin = date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
                    end = begin.AddDays(7);
                    break;
                case PlanType.月计划:
                    // The month runs from its first day up to the first day of the next month;
                    // AddMonths carries December over into January of the next year.
                    begin = new DateTime(date.Year, date.Month, 1);
                    end = begin.AddMonths(1);
                    break;
                // Day plans and any other value cover a single day.
                default:
                    begin = date;
                    end = date.AddDays(1);
                    break;
            }
        }
    }
}
