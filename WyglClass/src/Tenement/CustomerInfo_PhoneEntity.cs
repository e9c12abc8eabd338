using System;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 确认客户-电话确认 实体
    /// </summary>
    public class CustomerInfo_PhoneEntity
    {
        /// <summary>客户名称</summary>
        public string CustomerName { get; set; }
        /// <summary>手机号</summary>
        public string MobilePhone { get; set; }
        /// <summary>证件号码</summary>
        public string IDNumber { get; set; }
        /// <summary>性别（0 女，1 男）</summary>
        public string Gender { get; set; }
        /// <summary>性别名称</summary>
        public string GenderName { get; set; }
        /// <summary>联系人</summary>
        public string LinkMan { get; set; }
        /// <summary>紧急电话</summary>
        public string HurryPhone { get; set; }
        /// <summary>审核记录ID</summary>
        public long CustomerAuditID { get; set; }
        /// <summary>审核状态</summary>
        public int AuditState { get; set; }
        /// <summary>审核状态名称</summary>
        public string AuditStateName { get; set; }
        /// <summary>审核人</summary>
        public string AuditerName { get; set; }
        /// <summary>审核日期</summary>
        public DateTime AuditDate { get; set; }
    }
}
