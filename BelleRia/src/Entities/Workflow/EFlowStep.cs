using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 流程环节定义（WF_FlowStep 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_FlowStep")]
    public class EFlowStep
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField("ID")]
        public long ID { get; set; }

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
        /// 环节名称
        /// </summary>
        [DataField("StepName")]
        public string StepName { get; set; }

        /// <summary>
        /// 环节类型（StepStepFlag）
        /// </summary>
        [DataField("StepFlag")]
        public short StepFlag { get; set; }

        /// <summary>
        /// 提醒方式
        /// </summary>
        [DataField("WakeStatus")]
        public string WakeStatus { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        [DataField("Summary")]
        public string Summary { get; set; }
    }
}
