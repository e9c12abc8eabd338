using System;
using Grove.ORM;

namespace BelleRia.Entities.Workflow
{
    /// <summary>
    /// 流程定义（WF_Flow 行）
    /// </summary>
    [Serializable]
    [DataTable("WF_Flow")]
    public class EFlow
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
        /// 流程名称
        /// </summary>
        [DataField("FlowName")]
        public string FlowName { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [DataField("FlowCatalog")]
        public string FlowCatalog { get; set; }
    }
}
