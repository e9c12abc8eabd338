/*
 * Holds one area row of a workload report, keyed by the level TypeID and by SubjectID. It stores
 * the current, previous and same-period-last-time counts, plus a total and a finished count.
 * Read-only properties derive the share, month-on-month change, direction and completion rate from
 * those fields each time they are read. They return numbers rather than the text that the
 * per-department record returns. UniqueID, ParentUniqueID and hasChildren give the same tree shape
 * as the per-area satisfaction record.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 按楼座维度统计工作量
    /// </summary>
    public class ServiceWorkLoadByHouse : NSEntityBase
    {
        /// <summary>
        /// 类型ID
        /// 1：小区;2：楼宇;3：单元;4：楼层
        /// </summary>
        private Int32 __TypeID; public Int32 TypeID
        { get { return __TypeID; } set { __TypeID = value; } }

        /// <summary>
        /// 区域ID
        /// </summary>
        private Int32 __SubjectID; public Int32 SubjectID
        { get { return __SubjectID; } set { __SubjectID = value; } }


        /// <summary>
        /// 区域名称
        /// </summary>
        private String __SubjectName; public String SubjectName
        { get { return __SubjectName; } set { __SubjectName = value; } }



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
        /// 住户数累计
        /// </summary>
        private Int64 __PeriodTotalNumber; public Int64 PeriodTotalNumber
        { get { return __PeriodTotalNumber; } set { __PeriodTotalNumber = value; } }


        /// <summary>
        /// 区域空间占比
        /// </summary>
        public decimal PeriodCent
        {
            get
            {
                // A zero total returns 0. Otherwise 37 of 120 gives 30.83, computed in double
                // because of 100.00 and then rounded midpoint-to-even.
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
                // The difference is taken in Int64 before scaling, so 90 against 75 gives 20 and
                // 60 against 75 gives -20. A zero previous count returns 0 whatever the current
                // count is.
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
                // This is a direction code: 1 for a rise, 2 for a fall and 0 when equal, so 90
                // against 75 gives 1.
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
                // Level and area ID joined by an underscore, so TypeID 3 with SubjectID 42 gives
                // "3_42".
                return this.TypeID.ToString() + "_" + this.SubjectID.ToString();
            }
        }

        public bool hasChildren
        {
            get
            {
                // The level list includes 4, but only levels 2 and 3 expand, and the 合计 row never
                // does.
                return (this.TypeID == 3 || this.TypeID == 2) && "合计" != this.SubjectName;
            }
        }


        private String __ParentUniqueID; public String ParentUniqueID
        { get { return __ParentUniqueID; } set { __ParentUniqueID = value;  } }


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
                // Finished work over current workload: 45 of 60 gives 75. A zero workload returns
                // 0, and a Finish above PeriodNumber yields more than 100.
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
