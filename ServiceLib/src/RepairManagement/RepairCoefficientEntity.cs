using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维保修系数实体（按交房天数取系数）
    /// </summary>
    [Serializable]
    public partial class RepairCoefficientEntity : NSEntityBase
    {
        /// <summary>
        /// 距合同交房天数
        /// </summary>
        public int DaysFromContract { get; set; }

        /// <summary>
        /// 系数
        /// </summary>
        public decimal Coefficient { get; set; }

        /// <summary>
        /// 户数比例
        /// </summary>
        public decimal HouseCountRate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

    }
}
