using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 出入库单（SH_StoreHouseBill）的客户及服务信息（推送NC用）
    /// </summary>
    public class StoreHouseBillEntity
    {
        /// <summary>NC业务大类编码</summary>
        public string NCBusinessClassCode { get; set; }
        /// <summary>NC业务细类编码</summary>
        public string NCBusinessDetailCode { get; set; }
        /// <summary>NC服务大类编码</summary>
        public string NCServiceClassCode { get; set; }
        /// <summary>NC服务项目</summary>
        public string NCService { get; set; }
        /// <summary>NC服务项目编码</summary>
        public string NCServiceCode { get; set; }
        /// <summary>NC用途编码</summary>
        public string NCUsageCode { get; set; }
        /// <summary>发生部门名称</summary>
        public string CostDeparmetName { get; set; }
    }
}
