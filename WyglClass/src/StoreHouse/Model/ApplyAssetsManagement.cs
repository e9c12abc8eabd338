using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 资产管理（处置）申请单
    /// </summary>
    public class ApplyAssetsManagement
    {
        /// <summary>申请单ID（0 为新增）</summary>
        public long ID { get; set; }
        /// <summary>审批人ID</summary>
        public long AdminUserID { get; set; }
        /// <summary>申请说明</summary>
        public string ApplyDescription { get; set; }
        /// <summary>申请人ID</summary>
        public long StartUserID { get; set; }
        /// <summary>处理方式</summary>
        public int ManagementWay { get; set; }
        /// <summary>申请部门ID</summary>
        public string DepartmentID { get; set; }
        /// <summary>申请日期</summary>
        public DateTime StartDate { get; set; }
        /// <summary>附件ID</summary>
        public long FileID { get; set; }
    }
}
