using System;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 资产领用申请单
    /// </summary>
    public class ApplyAssets
    {
        /// <summary>申请单ID（0 为新增）</summary>
        public long ID { get; set; }
        /// <summary>审批人ID</summary>
        public long AdminID { get; set; }
        /// <summary>申请说明</summary>
        public string ApplyDescription { get; set; }
        /// <summary>备注</summary>
        public string Remark { get; set; }
        /// <summary>申请人ID</summary>
        public long StartUserID { get; set; }
        /// <summary>申请部门ID</summary>
        public string DepartmentID { get; set; }
        /// <summary>申请日期</summary>
        public DateTime StartDate { get; set; }
        /// <summary>归还日期</summary>
        public DateTime ReturnDate { get; set; }
        /// <summary>附件ID</summary>
        public long FileID { get; set; }
    }
}
