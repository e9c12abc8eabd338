/*
 * Wraps one EStepAction row, which is an action defined on a step of a workflow definition, and
 * works out from its ActionFlag what running that action does to a flow. An instance is built
 * empty, from an entity already in hand, or by looking up the row that matches flow, step, action
 * and jump step through the runtime factory. Flag is parsed from ActionFlag, and the Is*
 * properties, AftStepStatus and AftStep all branch on it. save inserts when the ID is not
 * positive, first giving the row the next action number within its flow and step, and updates
 * otherwise. Once both sides are stored, equality and hashing follow the database ID.
 */
using System;
using System.Web;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Entities;
using BelleRia.Entities.Workflow;
namespace BelleRia.Business.Workflow
{
    /// <summary>
    /// work flow 组织结构的业务逻辑类
    /// </summary>
    public class Action
    {
        /// <summary>
        /// The single wrapped entity. Every property reads it and save writes it, so changes made
        /// through Info are stored on the next save.
        /// </summary>
        private EStepAction info = null;//数据库访问类，用于数据持久化，和数据库联系

        /// <summary>
        /// public type constructor
        /// </summary>
        public Action()
        {
            info = new EStepAction();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="flowId">流程ID号</param>
        /// <param name="stepId">流程环节ID号</param>
        /// <param name="actionId">动作ID号</param>
        /// <param name="jumpStep">跳转步骤</param>
        public Action(long flowId, long stepId, long actionId, long jumpStep)
        {
            String strCondition = "flowId = " + flowId + " and stepId=" + stepId +
                " and ActionId= " + actionId + " and jumpStep=" + jumpStep;

            // The factory returns the matching row as EStepAction, or null when no row matches.
            info = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EStepAction), strCondition) as EStepAction;

            // No stored row was found, so only FlowID and StepID are copied into a fresh entity.
            // The ActionId and JumpStep arguments are not copied, and ID is not positive, so a
            // later save inserts it with a newly numbered ActionID.
            if (info == null)
            {
                info = new EStepAction();
                info.FlowID = flowId;
                info.StepID = stepId;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="actionInfo">动作持久对象</param>
        public Action(EStepAction actionInfo)
        {
            // A null argument is replaced by an empty entity, so this constructor never leaves
            // info null.
            info = actionInfo == null ? new EStepAction() : actionInfo;
        }

        /// <summary>
        /// 持久对象
        /// </summary>
        public EStepAction Info
        {
            get { return info; }
        }

        /// <summary>
        /// 是否已经持久化
        /// </summary>
        public bool IsPersistent
        {
            // Stored rows carry a positive ID. An ID of 0 or less means the action is new, which
            // makes save insert it and makes Equals fall back to reference identity.
            get { return info.ID > 0; }
        }

        /// <summary>
        /// 动作类型
        /// </summary>
        public ActionFlagType Flag
        {
            get
            {
                // Defaults to 0 when info is null. ActionFlag is converted through its string
                // form, so text that is not a whole number within short range makes short.Parse
                // throw.
                int flag = 0;
                if (info != null)
                    flag = short.Parse(info.ActionFlag.ToString());
                return (ActionFlagType)flag;
            }
        }

        /// <summary>
        /// 是否状态变更，流程不跳转
        /// </summary>
        public bool IsChangeStatus
        {
            get { return this.Flag == ActionFlagType.ChangeStatus; }
        }

        /// <summary>
        /// 是否重复，回复上一平级步骤
        /// </summary>
        public bool IsRepeat
        {
            get { return this.Flag == ActionFlagType.Repeat; }
        }
        /// <summary>
        /// 是否结束流程
        /// </summary>
        public bool IsFinishFlow
        {
            get { return this.Flag == ActionFlagType.FinishFlow; }
        }

        /// <summary>
        /// 是否继续流程
        /// </summary>
        public bool IsGoForward
        {
            // Two flag values both count as moving forward, so AftStepStatus and AftStep treat
            // them the same way.
            get { return this.Flag == ActionFlagType.GoForward || this.Flag == ActionFlagType.GoForwardNoBack; }
        }

        /// <summary>
        /// 是否串行
        /// </summary>
        public bool IsSerial
        {
            // Serial means Relationship holds the character '0'. isCollateral and CanBegin in
            // Activity compare the same field with '1' and '0'.
            get { return info.Relationship.Equals('0'); }
        }



        /// <summary>
        /// 执行动作流程的运转状态
        /// </summary>
        public OperatorStatusType AftStepStatus
        {
            get
            {
                // For a status-change action, JumpStep holds a status code rather than a step ID,
                // and it is cast through short to OperatorStatusType. Forward and finish-flow
                // actions both end the current activity as Finish, and any other flag yields
                // Unknown.
                if (this.IsChangeStatus)
                {
                    return (OperatorStatusType)(short)info.JumpStep;
                }
                else if (this.IsGoForward)
                {
                    return OperatorStatusType.Finish;
                }
                else if (this.IsRepeat)
                {
                    return OperatorStatusType.Repeat;
                }
                else if (this.IsFinishFlow)
                {
                    return OperatorStatusType.Finish;
                }
                else
                    return OperatorStatusType.Unknown;
            }
        }

        /// <summary>
        /// 执行动作后流程的当前步骤
        /// </summary>
        public FlowStep AftStep
        {
            get
            {
                // Stays null unless the action moves forward, which gives the step numbered
                // JumpStep in the same flow, or repeats, which gives the flow's begin step only
                // when the flow row exists.
                FlowStep aftStep = null;
                if (this.IsGoForward)
                {
                    aftStep = new FlowStep(info.FlowID, info.JumpStep);
                }
                else if (this.IsRepeat)
                {
                    Flow flow = new Flow(info.FlowID);
                    if (flow.IsPersistent)
                    {
                        aftStep = flow.BeginStep;
                    }
                }
                return aftStep;
            }
        }

        /// <summary>
        /// 动作的流程当前步骤
        /// </summary>
        public FlowStep CurrStep
        {
            get { return new FlowStep(info.FlowID, info.StepID); }
        }

        /// <summary>
        /// Loads the row holding the largest actionId for this flow and step. When no row exists,
        /// isnull makes the subquery yield 0, which matches no row, so the method returns 0 and the
        /// first action gets 1. For example, with stored actions 1, 2 and 5 it returns 5.
        /// </summary>
        private long getMaxId()
        {
            String strCondition = "flowId=" + info.FlowID + " and stepId=" + info.StepID +
            " and actionId in (select isnull(max(actionId),0) as actionId from wf_stepAction where flowid=" + info.FlowID + " and stepid=" + info.StepID + ")";

            EStepAction entity = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EStepAction), strCondition) as EStepAction;

            if (entity != null)
            {
                return entity.ActionID;
            }
            else return 0;
        }

        /// <summary>
        /// 动作增加或更新
        /// </summary>
        public void save()
        {
            if(IsPersistent)
                BelleRia.Business.Runtime.GetFactory().Update(info);
            else
			{
                // A new action gets the highest existing ActionID in its flow and step plus one.
                // With 5 as the highest, the inserted row gets 6.
                info.ActionID = getMaxId() + 1;
                BelleRia.Business.Runtime.GetFactory().Insert(info);
            }
                
        }

        /// <summary>
        /// 与另一个对象相等性比较
        /// </summary>
        public override bool Equals(object obj)
        {
            // When both actions are stored, they compare by ID, so separate wrappers around the
            // same row are equal. If either one is unsaved, only the same reference counts as
            // equal.
            if (obj is Action)
            {
                Action target = obj as Action;
                if (target.IsPersistent && this.IsPersistent)
                {
                    return base.Equals(obj) || this.Info.ID == target.Info.ID;
                }
                else
                {
                    return base.Equals(obj);
                }
            }
            return false;
        }

        /// <summary>
        /// Stored actions hash by database ID; actions not yet stored keep reference identity.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.IsPersistent)
                return info.ID.GetHashCode();
            return base.GetHashCode();
        }
    }
}
