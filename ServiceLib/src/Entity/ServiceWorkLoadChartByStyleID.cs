using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 类型工作量折线图数据源
    /// </summary>
    public class ServiceWorkLoadChartByStyleID: NSEntityBase
    {
        /// <summary>
        /// 类型ID
        /// </summary>
        private Int32 __StyleID; public Int32 StyleID
        { get { return __StyleID; } set { __StyleID = value; } }


        /// <summary>
        /// 类型名称
        /// </summary>
        private String __StyleName; public String StyleName
        { get { return __StyleName; } set { __StyleName = value; } }



        /// <summary>
        /// 时间段
        /// </summary>
        private Int64 __PeriodNumber; public Int64 PeriodNumber
        { get { return __PeriodNumber; } set { __PeriodNumber = value; } }


        /// <summary>
        /// 上个时间段
        /// </summary>
        private Int64 __LastPeriodNumber; public Int64 LastPeriodNumber
        { get { return __LastPeriodNumber; } set { __LastPeriodNumber = value; } }


        /// <summary>
        /// 上个同期
        /// </summary>
        private Int64 __LastestPeriodNumber; public Int64 LastestPeriodNumber
        { get { return __LastestPeriodNumber; } set { __LastestPeriodNumber = value; } }


    }
}
