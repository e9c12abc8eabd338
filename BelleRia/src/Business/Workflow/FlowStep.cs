/*
 * Wraps one step-definition entity and walks the flow graph from it: upstream and downstream steps
 * come from wf_stepAction rows that link step ids, and handlers come from step-user rows. Each
 * navigation property runs a fresh query through a new entity factory and wraps each result in its
 * own FlowStep or StepUser.
 */
using System;
using System.Collections;
using BelleRia.Entities.Workflow;

namespace BelleRia.Business.Workflow
{
    // -----------------------------------------------------
    // 文件名：FlowStep.cs
    // 功能描述：流程环节定义业务层
    //-----------------------------------------------------
    /// <summary>
    /// 流程环节
    /// </summary>
    public class FlowStep
    {
        private EFlowStep info;

        /// <summary>
        /// 按流程和环节编号读取环节定义
        /// </summary>
        public FlowStep(long flowId, long stepId)
        {
            // With no match, a new EFlowStep holds only FlowID and StepID, so the object still
            // names the step.
            info = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EFlowStep), "flowId=" + flowId + " and stepId=" + stepId) as EFlowStep;
            if (info == null)
            {
                info = new EFlowStep();
                info.FlowID = flowId;
                info.StepID = stepId;
            }
        }

        public FlowStep(EFlowStep stepInfo)
        {
            // A null entity becomes an empty EFlowStep, so Info is never null.
            info = stepInfo == null ? new EFlowStep() : stepInfo;
        }

        /// <summary>
        /// 持久对象
        /// </summary>
        public EFlowStep Info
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
        /// 是否结束环节
        /// </summary>
        public bool IsEnd
        {
            get { return info.StepFlag == (short)StepStepFlag.End; }
        }

        /// <summary>
        /// 上游环节：有动作跳转到本环节的环节
        /// </summary>
        public FlowStep[] PreSteps
        {
            get
            {
                // Only action flags 2 and 3 (GoForward, GoForwardNoBack) link steps; flag 1 is
                // left out because its JumpStep holds a status value, not a step id.
                return Steps("flowId=" + info.FlowID + " and stepId in (select stepId from wf_stepAction where flowId=" + info.FlowID +
                    " and jumpStep=" + info.StepID + " and actionFlag in (2,3))");
            }
        }

        /// <summary>
        /// 下游环节：本环节的动作跳转到的环节
        /// </summary>
        public FlowStep[] AftSteps
        {
            get
            {
                // Mirror of PreSteps: the steps that this step's forward actions jump to.
                return Steps("flowId=" + info.FlowID + " and stepId in (select jumpStep from wf_stepAction where flowId=" + info.FlowID +
                    " and stepId=" + info.StepID + " and actionFlag in (2,3))");
            }
        }

        /// <summary>
        /// 环节处理人
        /// </summary>
        public StepUser[] Users
        {
            get
            {
                // Only rows with userType 0 are returned as handlers.
                ArrayList list = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(EStepUser),
                    "flowId=" + info.FlowID + " and stepId=" + info.StepID + " and userType=0", "userId");
                StepUser[] users = new StepUser[list.Count];
                for (int i = 0; i < list.Count; i++)
                    users[i] = new StepUser(list[i] as EStepUser);
                return users;
            }
        }

        /// <summary>
        /// Shared by PreSteps and AftSteps; an empty result gives an empty array, not null.
        /// </summary>
        private static FlowStep[] Steps(string condition)
        {
            ArrayList list = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(EFlowStep), condition, "stepId");
            FlowStep[] steps = new FlowStep[list.Count];
            for (int i = 0; i < list.Count; i++)
                steps[i] = new FlowStep(list[i] as EFlowStep);
            return steps;
        }
    }
}
