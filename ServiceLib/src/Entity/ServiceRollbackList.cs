using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 退单工单列表的一行（ServicesRollbackList 页）
    /// </summary>
    [Serializable]
    public class ServiceRollbackList : NSEntityBase
    {
        /// <summary>
        /// 工单编号
        /// </summary>
        public string ServiceID { get; set; }

        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 管理处名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 房屋ID
        /// </summary>
        public long CustomerRoomID { get; set; }

        /// <summary>
        /// 房屋名称
        /// </summary>
        public string CustomerRoomName { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 服务类型ID
        /// </summary>
        public long ServiceTypeID { get; set; }

        /// <summary>
        /// 服务类型名称
        /// </summary>
        public string ServiceTypeName { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public int Sources { get; set; }

        /// <summary>
        /// 来源名称
        /// </summary>
        public string SourcesName { get; set; }

        /// <summary>
        /// 是否费用减免
        /// </summary>
        public int IsChargePay { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 退单人
        /// </summary>
        public string BackUserName { get; set; }

        /// <summary>
        /// 退单时间
        /// </summary>
        public DateTime? BackDate { get; set; }

        /// <summary>
        /// 退单原因
        /// </summary>
        public string BackReason { get; set; }

    }
}
