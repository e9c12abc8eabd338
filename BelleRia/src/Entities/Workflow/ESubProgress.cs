using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 流程环节实例（WF_SubProgress 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_SubProgress")]
    public class ESubProgress
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField("ID")]
        public long ID { get; set; }

        /// <summary>
        /// 环节实例编号
        /// </summary>
        [DataField("SubProgressID")]
        public long SubProgressID { get; set; }

        /// <summary>
        /// 流程实例编号
        /// </summary>
        [DataField("ProgressID")]
        public long ProgressID { get; set; }

        /// <summary>
        /// 流程编号
        /// </summary>
        [DataField("FlowID")]
        public long FlowID { get; set; }

        /// <summary>
        /// 环节编号
        /// </summary>
        [DataField("StepID")]
        public long StepID { get; set; }

        /// <summary>
        /// 处理人
        /// </summary>
        [DataField("UserID")]
        public long UserID { get; set; }

        /// <summary>
        /// 处理状态（OperatorStatusType）
        /// </summary>
        [DataField("OperatorStatus")]
        public short OperatorStatus { get; set; }

        /// <summary>
        /// 处理意见
        /// </summary>
        [DataField("Advice")]
        public string Advice { get; set; }

        /// <summary>
        /// 提醒消息ID
        /// </summary>
        [DataField("MessageID")]
        public long MessageID { get; set; }

        /// <summary>
        /// 催办人
        /// </summary>
        [DataField("WakeUserID")]
        public string WakeUserID { get; set; }

        /// <summary>
        /// 催办次数
        /// </summary>
        [DataField("WakeCount")]
        public int WakeCount { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [DataField("StartDate")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 处理时间
        /// </summary>
        [DataField("DealDate")]
        public DateTime DealDate { get; set; }

        /// <summary>
        /// 标志（1：已阅）
        /// </summary>
        [DataField("Flag")]
        public short Flag { get; set; }
    }
}
