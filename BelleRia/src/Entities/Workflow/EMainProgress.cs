using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 流程实例（WF_MainProgress 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_MainProgress")]
    public class EMainProgress
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField("ID")]
        public long ID { get; set; }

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
        /// 业务单据ID
        /// </summary>
        [DataField("BusinessID")]
        public long BusinessID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [DataField("Title")]
        public string Title { get; set; }

        /// <summary>
        /// 发起人
        /// </summary>
        [DataField("Writer")]
        public long Writer { get; set; }

        /// <summary>
        /// 限办天数
        /// </summary>
        [DataField("PassDays")]
        public int PassDays { get; set; }

        /// <summary>
        /// 流程状态（ProgressStatusType）
        /// </summary>
        [DataField("ProgressStatus")]
        public short ProgressStatus { get; set; }

        /// <summary>
        /// 当前环节
        /// </summary>
        [DataField("CurrentStep")]
        public long CurrentStep { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [DataField("BeginDate")]
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [DataField("EndDate")]
        public DateTime EndDate { get; set; }
    }
}
