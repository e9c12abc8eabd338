using System;

namespace BelleRia.Base
{
    /// <summary>
    /// 物业管理项目（企业信用申报项目清单的一项），用于测算物业服务费
    /// </summary>
    [Serializable]
    public class ProjectEntity
    {
        /// <summary>建筑面积（万m2）</summary>
        public decimal BuildArea { get; set; }
        /// <summary>服务开始日期</summary>
        public DateTime ServStartDate { get; set; }
        /// <summary>物业费标准（元/m2/月）</summary>
        public decimal CostStandard { get; set; }
        /// <summary>收费方式：1 包干制、2 酬金制</summary>
        public int CostType { get; set; }
        /// <summary>物业费收缴率（%）</summary>
        public decimal CostPercent { get; set; }
        /// <summary>物业类型</summary>
        public int PropertyType { get; set; }
        /// <summary>实收物业服务费（万元），测算时填写</summary>
        public decimal CostPay { get; set; }
        /// <summary>未收物业服务费（万元），测算时填写</summary>
        public decimal CostNopay { get; set; }
        /// <summary>合同截止日期</summary>
        public DateTime ContractCloseDate { get; set; }
    }
}
