/*
 * Holds one service-type row of a satisfaction report, keyed only by ServiceTypeID. It has the
 * same derived score, dissatisfied share and tree fields as the per-area record. Each derived
 * value is computed on read from the stored fields.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 按服务类型计算满意度
    /// </summary>
    public class ServiceSatisfactionByServiceTypeID : NSEntityBase
    {
        private Int32 __ServiceTypeID = 0;
        public Int32 ServiceTypeID
        {
            get { return __ServiceTypeID; }
            set { __ServiceTypeID = value; }
        }

        private String __ServiceTypeName;
        public String ServiceTypeName
        {
            get { return __ServiceTypeName; }
            set { __ServiceTypeName = value; }
        }


        private Int64 __Number;
        public Int64 Number
        {
            get { return __Number; }
            set { __Number = value; }
        }


        private Int64 __Number2;
        public Int64 Number2
        {
            get { return __Number2; }
            set { __Number2 = value; }
        }


        private decimal __Mark;
        public decimal Mark
        {
            get { return __Mark; }
            set { __Mark = value; }
        }

        public decimal MarkCent
        {
            get
            {
                // Decimal Math.Round rounds midpoints to even, so a Mark of 90.005 reads as 90.00.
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
                // Zero households gives 0. Otherwise 2 dissatisfied of 6 gives 33.33, through
                // double division and two-place rounding.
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
                // This is the bare type ID, for example "9001", with no level prefix as in the
                // per-area record.
                return ServiceTypeID.ToString();
            }
        }

        public bool hasChildren
        {
            get
            {
                // Types above 9000 expand: 9001 gives true, while 9000 and below give false.
                return (ServiceTypeID > 9000) ? true : false;
            }
        }


        private String __ParentUniqueID; public String ParentUniqueID
        { get { return __ParentUniqueID; } set { __ParentUniqueID = value; } }
    }
}
