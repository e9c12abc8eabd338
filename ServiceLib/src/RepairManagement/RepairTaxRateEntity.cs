using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维保修税率实体（按管理处）
    /// </summary>
    [Serializable]
    public partial class RepairTaxRateEntity : NSEntityBase
    {
        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 管理处名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 综合费率
        /// </summary>
        public decimal SumRate { get; set; }

        /// <summary>
        /// 利润率
        /// </summary>
        public decimal ProfitRate { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 是否停用（1停用）
        /// </summary>
        public int IsClose { get; set; }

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

        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string UpdateUserName { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

    }
}
