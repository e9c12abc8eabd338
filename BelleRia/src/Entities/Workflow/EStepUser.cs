using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 环节处理人（WF_StepUser 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_StepUser")]
    public class EStepUser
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
        /// 处理人
        /// </summary>
        [DataField("UserID")]
        public long UserID { get; set; }

        /// <summary>
        /// 处理人类型：0 用户，1 业务
        /// </summary>
        [DataField("UserType")]
        public short UserType { get; set; }
    }
}
