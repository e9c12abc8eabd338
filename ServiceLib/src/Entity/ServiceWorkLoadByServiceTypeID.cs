/*
 * Holds one service-type row of a workload report, with the same counts and the same derived
 * share, month-on-month change, direction and completion rate as the per-area workload record. It
 * is keyed by ServiceTypeID alone, and tree expansion depends on LayerID rather than on the type
 * ID. Each derived value is recomputed from the stored fields on every read.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 按服务类型统计工作量
    /// </summary>
    public class ServiceWorkLoadByServiceTypeID : NSEntityBase
    {
        /// <summary>
        /// 类型ID
        /// </summary>
        private Int32 __ServiceTypeID = 0; public Int32 ServiceTypeID
        { get { return __ServiceTypeID; } set { __ServiceTypeID = value; } }


        /// <summary>
        /// 类型名称
        /// </summary>
        private String __ServiceTypeName; public String ServiceTypeName
        { get { return __ServiceTypeName; } set { __ServiceTypeName = value; } }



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
        /// Only hasChildren reads this field, and there a value of 1 marks a row that can expand.
        /// </summary>
        private Int32 __LayerID; public Int32 LayerID
        { get { return __LayerID; } set { __LayerID = value;  } }

        /// <summary>
        /// 时间段工作量占比
        /// </summary>
        public decimal PeriodCent
        {
            get
            {
                // A zero total returns 0. Otherwise 5 of 40 gives 12.5, after double division and
                // two-place rounding.
                if (PeriodTotalNumber == 0)
                {
                    return 0.00M;
                }
                else
                    return Math.Round(PublicFuction.CNullToDec(PeriodNumber * 100.00 / PeriodTotalNumber), 2);
            }
        }

        /// <summary>
        /// 月环比
        /// </summary>
        public decimal MoM
        {
            get
            {
                // With 50 now and 40 before, the change is (50 - 40) * 100.00 / 40 = 25. A drop to
                // 30 gives -25, and a zero previous count returns 0.
                if (LastPeriodNumber == 0)
                {
                    return 0.00M;
                }
                else
                    return Math.Round(PublicFuction.CNullToDec((PeriodNumber - LastPeriodNumber) * 100.00 / LastPeriodNumber), 2);
            }
        }


        /// <summary>
        /// 变化方向
        /// </summary>
        public int Changes
        {
            get
            {
                // This code is computed apart from MoM, so a rise from zero gives 1 while MoM
                // shows 0; a fall gives 2 and no change gives 0.
                if (this.PeriodNumber > this.LastPeriodNumber)
                    return 1;
                if (this.PeriodNumber < this.LastPeriodNumber)
                    return 2;
                return 0;
            }
        }

        public string UniqueID
        {
            get
            {
                // This is the bare type ID, for example "120"; unlike the per-area record it
                // carries no level prefix.
                return this.ServiceTypeID.ToString();
            }
        }

        public bool hasChildren
        {
            get
            {
                // Only LayerID 1 expands; 0, which is the default, and any other value return
                // false.
                return (this.LayerID == 1) ? true : false;
            }
        }


        private String __ParentUniqueID; public String ParentUniqueID
        { get { return __ParentUniqueID; } set { __ParentUniqueID = value; } }


        /// <summary>
        /// 已完成工作量
        /// </summary>
        private Int64 __Finish; public Int64 Finish
        { get { return __Finish; } set { __Finish = value; } }


        /// <summary>
        /// 完成率
        /// </summary>
        public decimal FinishCent
        {
            get
            {
                // A zero current workload returns 0. Otherwise 18 finished of 24 gives 75.
                if (PeriodNumber == 0)
                {
                    return 0.00M;
                }
                else
                    return Math.Round(PublicFuction.CNullToDec(Finish * 100.00 / PeriodNumber), 2);
            }
        }
    }
}
