using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 按部门统计工作量
    /// </summary>
    public class ServiceWorkLoadByDepartment : NSEntityBase
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private Int32 __DepartmentID; public Int32 DepartmentID
        { get { return __DepartmentID; } set { __DepartmentID = value; } }


        /// <summary>
        /// 部门名称
        /// </summary>
        private String __DepartmentName; public String DepartmentName
        { get { return __DepartmentName; } set { __DepartmentName = value; } }



        /// <summary>
        /// 时间段工作量
        /// </summary>
        private Int64 __PeriodNumber; public Int64 PeriodNumber
        { get { return __PeriodNumber; } set { __PeriodNumber = value; } }


        /// <summary>
        /// 上个时间段工作量
        /// </summary>
        private Int64 __LastPeriodNumber; public Int64 LastPeriodNumber
        { get { return __LastPeriodNumber; } set { __LastPeriodNumber = value; } }


        /// <summary>
        /// 上个同期工作量
        /// </summary>
        private Int64 __LastestPeriodNumber; public Int64 LastestPeriodNumber
        { get { return __LastestPeriodNumber; } set { __LastestPeriodNumber = value; } }


        /// <summary>
        /// 时间段总工作量
        /// </summary>
        private Int64 __PeriodTotalNumber; public Int64 PeriodTotalNumber
        { get { return __PeriodTotalNumber; } set { __PeriodTotalNumber = value; } }


        /// <summary>
        /// 时间段工作量占比
        /// </summary>
        public String PeriodCent
        {
            // Unlike the other records this returns text with a "%" suffix. The decimal literal
            // 100m keeps the fraction until rounding to two decimals. For
            // example 37 of 120 gives "30.83%".
            get
            {
                if (PeriodTotalNumber == 0)
                    return "0%";
                return Math.Round(PublicFuction.CNullToDec(PeriodNumber * 100m / PeriodTotalNumber), 2).ToString()+"%";
            }
        }

        /// <summary>
        /// 月环比
        /// </summary>
        public String MoM
        {
            // The decimal literal 100m keeps the fraction here too. For example 90 against 75
            // gives "20%", and 80 against 75 gives "6.67%". A zero previous value returns "0%".
            get
            {
                if (LastPeriodNumber == 0)
                    return "0%";
                return Math.Round(PublicFuction.CNullToDec((PeriodNumber - LastPeriodNumber) * 100m / LastPeriodNumber),2).ToString()+"%";
            }
        }


        /// <summary>
        /// 变化方向
        /// </summary>
        public int Changes
        {
            // 1 means more than last period, 2 means less and 0 means equal.
            get
            {
                if (this.PeriodNumber > this.LastPeriodNumber)
                    return 1;
                if (this.PeriodNumber < this.LastPeriodNumber)
                    return 2;
                return 0;
            }
        }
    }
}
