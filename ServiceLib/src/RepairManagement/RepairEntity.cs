using System;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// 维保修单实体（SR_Repair）
    /// </summary>
    [Serializable]
    public partial class RepairEntity : NSEntityBase
    {
        public RepairEntity()
        {
            // 页面直接对文字字段调用 ToString()，所以文字字段都从空串开始
            Remark = "";
        }

        private string _servicesid = "";
        /// <summary>
        /// 维保修单号
        /// </summary>
        public string ServicesID { get { return _servicesid; } set { _servicesid = value ?? ""; } }

        /// <summary>
        /// 转出的服务单ID
        /// </summary>
        public long ServiceID { get; set; }

        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }

        private string _precinctname = "";
        /// <summary>
        /// 管理处名称
        /// </summary>
        public string PrecinctName { get { return _precinctname; } set { _precinctname = value ?? ""; } }

        /// <summary>
        /// 房屋ID
        /// </summary>
        public long CustomerRoomID { get; set; }

        private string _customerroomname = "";
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string CustomerRoomName { get { return _customerroomname; } set { _customerroomname = value ?? ""; } }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        private string _customername = "";
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get { return _customername; } set { _customername = value ?? ""; } }

        private string _contactname = "";
        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactName { get { return _contactname; } set { _contactname = value ?? ""; } }

        private string _contactphone = "";
        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactPhone { get { return _contactphone; } set { _contactphone = value ?? ""; } }

        /// <summary>
        /// 合同入伙日期
        /// </summary>
        public DateTime? ContractMoveInDate { get; set; }

        /// <summary>
        /// 通知入伙日期
        /// </summary>
        public DateTime? NoticeMoveInDate { get; set; }

        /// <summary>
        /// 交房日期
        /// </summary>
        public DateTime? DeliverDate { get; set; }

        /// <summary>
        /// 报修类别（1地产、0物业）
        /// </summary>
        public int ServiceKind { get; set; }

        /// <summary>
        /// 是否人为损坏
        /// </summary>
        public int IsBreak { get; set; }

        /// <summary>
        /// 是否补录
        /// </summary>
        public int MakeUpStatus { get; set; }

        /// <summary>
        /// 补录时间
        /// </summary>
        public DateTime? MakeUpDate { get; set; }

        /// <summary>
        /// 接待人
        /// </summary>
        public long ReceptionUserID { get; set; }

        private string _receptionusername = "";
        /// <summary>
        /// 接待人姓名
        /// </summary>
        public string ReceptionUserName { get { return _receptionusername; } set { _receptionusername = value ?? ""; } }

        /// <summary>
        /// 接待时间
        /// </summary>
        public DateTime? ReceptionDate { get; set; }

        /// <summary>
        /// 到场时间
        /// </summary>
        public DateTime? ArriveDate { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? AccomplishTime { get; set; }

        /// <summary>
        /// 回访时间
        /// </summary>
        public DateTime? BackDate { get; set; }

        private string _updateusername = "";
        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string UpdateUserName { get { return _updateusername; } set { _updateusername = value ?? ""; } }

        private string _servicestate = "";
        /// <summary>
        /// 服务单状态（3、4为已关闭）
        /// </summary>
        public string ServiceState { get { return _servicestate; } set { _servicestate = value ?? ""; } }

        /// <summary>
        /// 维保修单状态
        /// </summary>
        public int State { get; set; }

    }
}
