using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 资产调拨单
    /// </summary>
    public class AllocationAssets
    {
        /// <summary>调拨单ID（0 为新增）</summary>
        public long ID { get; set; }
        /// <summary>调拨原因</summary>
        public string AllocationReason { get; set; }
        /// <summary>调出部门ID</summary>
        public string OutDepartmentID { get; set; }
        /// <summary>调出保管部门ID</summary>
        public string OutStorageDepartmentID { get; set; }
        /// <summary>调出审批人ID</summary>
        public long OutAdminUserID { get; set; }
        /// <summary>调入部门ID</summary>
        public string InDepartmentID { get; set; }
        /// <summary>调入保管部门ID</summary>
        public string InStorageDepartmentID { get; set; }
        /// <summary>调入审批人ID</summary>
        public long InAdminUserID { get; set; }
        /// <summary>是否跨利润中心</summary>
        public int IsCrossProfits { get; set; }
        /// <summary>调拨类型</summary>
        public int AllocationType { get; set; }
        /// <summary>调拨日期</summary>
        public DateTime StartDate { get; set; }
        /// <summary>附件ID</summary>
        public long FileID { get; set; }
    }
}
