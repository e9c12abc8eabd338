/*
 * Holds one area row of a satisfaction report: a household count, a dissatisfied count and a
 * stored score, keyed by the level TypeID and by SubjectID. The read-only properties derive
 * display values from those fields on each read, so they stay current after any setter call.
 * UniqueID, ParentUniqueID and hasChildren let the rows be shown as a tree, and the caller fills
 * in ParentUniqueID.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 按楼座维度计算满意度
    /// </summary>
    public class ServiceSatisfactionByHouse : NSEntityBase
    {
        /// <summary>
        /// 类型ID
        /// 1：小区;2：楼宇;3：单元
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
        /// 住户数
        /// </summary>
        private Int64 __Number; public Int64 Number
        { get { return __Number; } set { __Number = value; } }


        /// <summary>
        /// 不满意住户数
        /// </summary>
        private Int64 __Number2; public Int64 Number2
        { get { return __Number2; } set { __Number2 = value; } }


        /// <summary>
        /// 满意度
        /// </summary>
        private decimal __Mark; public decimal Mark
        { get { return __Mark; } set { __Mark = value; } }

        /// <summary>
        /// 满意度
        /// </summary>
        public decimal MarkCent
        {
            // Math.Round on a decimal rounds midpoints to even, so a Mark of 85.125 reads as
            // 85.12.
            get
            {
                return Math.Round(Mark, 2);
            }
        }

        /// <summary>
        /// 不满意住户占比
        /// </summary>
        public decimal NumberCent
        {
            get
            {
                // A zero household count returns 0 instead of dividing by zero. Otherwise the
                // literal 100.00 makes the division double, so 1 of 3 gives 33.33 and 3 of 8 gives
                // 37.5.
                if (Number == 0)
                {
                    return 0.00M;
                }
                else
                    return Math.Round(PublicFuction.CNullToDec(Number2 * 100.00 / Number), 2);
            }
        }

        public string UniqueID
        {
            get
            {
                // Joins the level and the area ID, so TypeID 2 with SubjectID 15 gives "2_15".
                return this.TypeID.ToString()+"_"+this.SubjectID.ToString();
            }
        }

        public bool hasChildren
        {
            get
            {
                // Only levels 2 and 3 can expand, and the row named 合计 never does. Level 1 and any
                // other value return false.
                return (this.TypeID == 3 || this.TypeID == 2) && "合计" != this.SubjectName;
            }
        }


        private String __ParentUniqueID; public String ParentUniqueID
        { get { return __ParentUniqueID; } set { __ParentUniqueID = value;} }
    }
}
