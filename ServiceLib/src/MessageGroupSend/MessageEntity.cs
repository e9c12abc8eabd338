using System;
using BelleRia.Base;

namespace ServiceLib.MessageGroupSend
{
    /// <summary>
    /// 短信群发（CRM_MessageGroup）实体：页面提交的保存对象
    /// </summary>
    [Serializable]
    public class MessageEntity : NSEntityBase
    {
        /// <summary>
        /// 群发类型（"4" 为分期类短信，保存后还要同步明细）
        /// </summary>
        public string MessageGroupKind { get; set; }

        /// <summary>
        /// 群发类别（对应菜单ID）
        /// </summary>
        public string MessageGroupType { get; set; }

        /// <summary>
        /// 审批流程层级（FlowLayerID）
        /// </summary>
        public int WorkFlowType { get; set; }

        /// <summary>
        /// 短信模板
        /// </summary>
        public long TemplateID { get; set; }

        /// <summary>
        /// 短信内容
        /// </summary>
        public string MessageContent { get; set; }

        /// <summary>
        /// 定时发送时间
        /// </summary>
        public DateTime? MessageGroupSendTime { get; set; }

        /// <summary>
        /// 收费科目（逗号分隔）
        /// </summary>
        public string ChargeSubject { get; set; }

        /// <summary>
        /// 房屋（逗号分隔的ID）
        /// </summary>
        public string HouseID { get; set; }

        /// <summary>
        /// 群发条件（页面组好的查询条件串）
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 客户类型（逗号分隔）
        /// </summary>
        public string CustomerType { get; set; }

        /// <summary>
        /// 客户标签（逗号分隔）
        /// </summary>
        public string CustomerTag { get; set; }

        /// <summary>
        /// 车位费日期（开始、结束）
        /// </summary>
        public DateTime? ParkChargeDateBegin { get; set; }
        public DateTime? ParkChargeDateEnd { get; set; }

        /// <summary>
        /// 套餐类型（逗号分隔）
        /// </summary>
        public string PackageKind { get; set; }

        /// <summary>
        /// 应收日期（开始、结束）
        /// </summary>
        public DateTime? ShouldChargeDateBegin { get; set; }
        public DateTime? ShouldChargeDateEnd { get; set; }

        /// <summary>
        /// 计费日期（开始、结束）
        /// </summary>
        public DateTime? CalcBeginDate { get; set; }
        public DateTime? CalcEndDate { get; set; }

        /// <summary>
        /// 费用金额（开始、结束）
        /// </summary>
        public decimal? ChargeSumBegin { get; set; }
        public decimal? ChargeSumEnd { get; set; }

        /// <summary>
        /// 是否含滞纳金
        /// </summary>
        public string IsIncludeDelaySum { get; set; }

        /// <summary>
        /// 是否重复群发控制
        /// </summary>
        public string IsRepeatControl { get; set; }
    }
}
