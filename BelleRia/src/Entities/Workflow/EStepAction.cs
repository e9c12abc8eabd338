using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 环节动作（WF_StepAction 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_StepAction")]
    public class EStepAction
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
        /// 动作编号
        /// </summary>
        [DataField("ActionID")]
        public long ActionID { get; set; }

        /// <summary>
        /// 动作名称
        /// </summary>
        [DataField("ActionName")]
        public string ActionName { get; set; }

        /// <summary>
        /// 跳转环节（状态变更动作时为状态值）
        /// </summary>
        [DataField("JumpStep")]
        public long JumpStep { get; set; }

        /// <summary>
        /// 动作类型（ActionFlagType）
        /// </summary>
        [DataField("ActionFlag")]
        public char ActionFlag { get; set; }

        /// <summary>
        /// 与下游的关系：0 串行，1 并行
        /// </summary>
        [DataField("Relationship")]
        public char Relationship { get; set; }

        /// <summary>
        /// 动作分类
        /// </summary>
        [DataField("ActionType")]
        public int ActionType { get; set; }
    }
}
