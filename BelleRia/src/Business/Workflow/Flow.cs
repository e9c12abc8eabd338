/*
 * Wraps one flow-definition entity loaded by flow number, falling back to an unsaved entity so
 * callers always get an object.
 */
using System;
using BelleRia.Entities.Workflow;

namespace BelleRia.Business.Workflow
{
    // -----------------------------------------------------
    // 文件名：Flow.cs
    // 功能描述：流程定义业务层
    //-----------------------------------------------------
    /// <summary>
    /// 流程定义
    /// </summary>
    public class Flow
    {
        private EFlow info;

        /// <summary>
        /// 按流程编号读取流程定义
        /// </summary>
        public Flow(long flowId)
        {
            // When no row matches, a new EFlow carries only FlowID; IsPersistent tells the two
            // cases apart by ID greater than 0.
            info = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EFlow), "flowId=" + flowId) as EFlow;
            if (info == null)
            {
                info = new EFlow();
                info.FlowID = flowId;
            }
        }

        /// <summary>
        /// 持久对象
        /// </summary>
        public EFlow Info
        {
            get { return info; }
        }

        /// <summary>
        /// 是否已经持久化
        /// </summary>
        public bool IsPersistent
        {
            get { return info.ID > 0; }
        }

        /// <summary>
        /// 流程的起始环节，没有时为 null
        /// </summary>
        public FlowStep BeginStep
        {
            get
            {
                // Each read queries again for the step with the Begin flag in this flow, and gives
                // null when none exists.
                EFlowStep step = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EFlowStep),
                    "flowId=" + info.FlowID + " and stepFlag=" + (short)StepStepFlag.Begin, "stepId") as EFlowStep;
                return step == null ? null : new FlowStep(step);
            }
        }
    }
}
