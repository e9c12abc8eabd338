/*
 * Wraps one ESubProgress row, which is a single activity inside a running workflow instance (a
 * progress), and moves that instance from step to step. Activities find their neighbours through
 * the PreSteps and AftSteps of the current FlowStep, then query ESubProgress rows of the same
 * progress with a lower or higher SubProgressID. doAction(actionId, …) first removes some other
 * rows of the progress whose status is 1, 2 or 3. It then runs each EStepAction with that
 * ActionId, in jumpStep order, through doAction(Action, …), which stores the new status and, when
 * jugeSameStepStatus gives 1, inserts the next waiting activity. setMessage notifies the next
 * users by time message and/or SMS according to the step's WakeStatus, and save either inserts the
 * row with the next SubProgressID or updates it through a stored procedure.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Entities;
using BelleRia.Entities.Workflow;

namespace BelleRia.Business.Workflow
{
    /// <summary>
    /// work flow 组织结构的业务逻辑类
    /// </summary>
    [Serializable()]
    public class Activity
    {
        /// <summary>
        /// The single wrapped entity. Every property reads it, and save, setValue and read write
        /// it.
        /// </summary>
        private ESubProgress info = null;//数据库访问类，用于数据持久化，和数据库联系

        /// <summary>
        /// public type constructor
        /// </summary>
        public Activity()
        {
            info = new ESubProgress();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="progressId">流程表pk</param>
        /// <param name="subProgressId">活动表pk</param>
        public Activity(long progressId, long subProgressId)
		{
            // Looks the activity up by progress and SubProgressID. When no row exists, a fresh
            // entity takes ProgressID and FlowID from the progress, while StepID and SubProgressID
            // stay unset until the caller or save fills them.
            string strCondition = "progressId = " + progressId + " and subProgressId=" + subProgressId;
            info = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(ESubProgress), strCondition) as ESubProgress;
			
            if (info == null)
            {
                info = new ESubProgress();
                Progress PG = new Progress(progressId);
                info.ProgressID = PG.Info.ProgressID;
                info.FlowID = PG.Info.FlowID;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="activityInfo">活动持久对象</param>
        public Activity(ESubProgress activityInfo)
        {
            // A null argument is replaced by an empty entity, so this constructor never leaves
            // info null.
            if (activityInfo != null)
            {
                info = activityInfo;
            }
            else
            {
                info = new ESubProgress();
            }
        }

        /// <summary>
        /// 持久对象
        /// </summary>
        public ESubProgress Info
        {
            get { return info; }
        }

        /// <summary>
        /// 是否已经持久化
        /// </summary>
        public bool IsPersistent
        {
            // A positive ID means the row is stored. This decides whether save updates or inserts,
            // and whether doAction and undoAction do any work at all.
            get { return info.ID > 0; }
        }

        /// <summary>
        /// 活动状态
        /// </summary>
        public OperatorStatusType Status
        {
            get 
            {
                // Returns 0 when info is null. Otherwise OperatorStatus is cast through short to
                // the enum.
                int status = 0;
                if (info != null )
                    status = (short)info.OperatorStatus;
                return (OperatorStatusType)status;
            }
        }

        /// <summary>
        /// 活动状态是否为等待
        /// </summary>
        public bool IsBegin
        {
            get { return this.Status == OperatorStatusType.Wait; }
        }

        /// <summary>
        /// 活动状态是否完结
        /// </summary>
        public bool IsEnd
        {
            // Three statuses count as ended, while IsBegin is true only for Wait.
            get { return this.Status == OperatorStatusType.Stop || this.Status == OperatorStatusType.Finish || this.Status == OperatorStatusType.Repeat; }
        }

        /// <summary>
        /// 活动当前步骤
        /// </summary>
        public FlowStep CurrStep
        {
            get 
            {
                return new FlowStep(info.FlowID , info.StepID );
            }
        }

        /// <summary>
        /// 活动的流程实例结构
        /// </summary>
        public Progress CurrProgress
        {
            get 
            {
                return new Progress(info.ProgressID);
            }
        }
        
        /// <summary>
        /// 活动的上游结构
        /// </summary>
        public Activity[] PreActivity
        {
            get
            {
                ArrayList activitys = new ArrayList();

                FlowStep[] steps;
                // For each step that precedes the current one, this fetches an earlier activity of
                // the same progress at that step. The descending order puts the nearest lower
                // SubProgressID first, so with this activity at 7 and rows 3 and 5 at a
                // predecessor step, it picks 5. Steps with no such activity are skipped.
                steps = this.CurrStep.PreSteps;                

                if (steps != null && steps.Length > 0)
                {
                    for (int i = 0; i < steps.Length; i++)
                    {
                        FlowStep step = steps[i];
                        
                        string strCondition = "progressId=" + info.ProgressID + " and subProgressId<" + info.SubProgressID +
                            " and flowId=" + step.Info.FlowID + " and stepId=" + step.Info.StepID;

                        string strOrder = "progressId,subProgressId DESC";

                        ESubProgress entity =
                        BelleRia.Business.Runtime.GetFactory().GetObject(typeof(ESubProgress), strCondition, strOrder) as ESubProgress;

                        if (entity != null)
                        { 
                            activitys.Add(new Activity(entity));
                        }

                    }

                    // The list itself is never null. The property returns null, not an empty
                    // array, when there are no predecessor steps or none of them has an earlier
                    // activity.
                    if (activitys != null && activitys.Count > 0)
                    {
                        return (Activity[])activitys.ToArray(typeof(Activity));
                    }
                }
                return null;
                
            }
        }

        /// <summary>
        /// 活动的下游结构
        /// </summary>
        public Activity[] AftActivity
        {
            get
            {
                ArrayList activitys = new ArrayList();

                FlowStep[] steps;
                // Unlike PreActivity, each successor step produces an entry. A step with no later
                // activity gets an unsaved placeholder, so the array can mix stored and new
                // activities.
                steps = this.CurrStep.AftSteps;

                if (steps != null && steps.Length > 0)
                {
                    for (int i = 0; i < steps.Length; i++)
                    {
                        FlowStep step = steps[i];
                        string strCondition = "progressId=" + info.ProgressID + " and subProgressId>" + info.SubProgressID +
                            " and flowId=" + step.Info.FlowID + " and stepId=" + step.Info.StepID;

                        string strOrder = "progressId,subProgressId";

                        ESubProgress entity =
                        BelleRia.Business.Runtime.GetFactory().GetObject(typeof(ESubProgress), strCondition, strOrder) as Entities.Workflow.ESubProgress;

                        if (entity != null)
                        {
                            activitys.Add(new Activity(entity));
                        }
                        else //还不存在下游活动
                        {
                            // This placeholder is only built in memory, with status Wait and
                            // StartDate set to now. Nothing here inserts it.
                            entity = new ESubProgress();
                            entity.ProgressID = this.info.ProgressID;
                            entity.FlowID = step.Info.FlowID;
                            entity.StepID = step.Info.StepID;

                            entity.StartDate = System.DateTime.Now;
                            entity.OperatorStatus = (short)OperatorStatusType.Wait;

                            activitys.Add(new Activity(entity));
                        }
                    }

                    if (activitys != null && activitys.Count > 0)
                    {
                        return (Activity[])activitys.ToArray(typeof(Activity));
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 是否可以启动
        /// </summary>
        public bool CanBegin
        {
            get
            {
                // An activity that is still waiting may start at once. The activities doAction
                // creates are given Wait status before CanBegin is asked, so for them this branch
                // returns true and their save runs.
                if (this.IsBegin)
                {
                    return true;
                }
                else
                {
                    bool result = true;
                    Activity[] activities = this.PreActivity;
                    for (int i = 0; activities != null && i < activities.Length; i++)
                    {
                        Activity activity = activities[i];

                        string strCondition;

						// When a predecessor sits on an end step, that step must have an action
						// row with actionFlag 4. When it sits elsewhere and is not finished, there
						// must be an action from its step that jumps to this step with actionFlag
						// 2 or 3 and Relationship '0'. A finished predecessor on a step that is
						// not an end step leaves result as the previous predecessor set it, or
						// true if it is the first.
						if (activity.CurrStep.IsEnd)
						{
							strCondition = "flowId=" + activity.Info.FlowID + " and stepId=" + activity.Info.StepID +
                        " and actionFlag =" + 4;

							EStepAction validateStep = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EStepAction), strCondition) as EStepAction;

							result = validateStep != null;
						}
						else 
						{
							if (activity.Status != OperatorStatusType.Finish)
							{
								strCondition = "flowId=" + activity.Info.FlowID + " and stepId=" + activity.Info.StepID +
								" and jumpStep=" + info.StepID + " and actionFlag in(" + 2 + "," + 3 + ")";
								EStepAction validateStep = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(EStepAction), strCondition) as EStepAction;

								result = validateStep != null && validateStep.Relationship == '0';
							}
						}
                        
                        // The first predecessor that fails stops the check and gives false.
                        if (!result)
                            return result;
                    }
                    return result;
                }
            }                
        }

        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="action">动作</param>
        /// <param name="information">动作相关信息</param>
        /// <returns>成功标志</returns>
        public bool doAction(Action action, EInformation information, int catalog)
        {
            // The activity and the action must both be stored, and the action must belong to this
            // activity's flow and step. Otherwise false is returned and nothing is written.
            if (this.IsPersistent && action != null && action.IsPersistent)
            {
                if (info.FlowID == action.Info.FlowID && info.StepID == action.Info.StepID)
                        {
                            bool result = true;               
                            // The new status and the information fields are saved first. If that
                            // save throws, result is false and no follow-up activity is created.
                            result = setValue(action.AftStepStatus ,information);

                            // catalog holds the value from jugeSameStepStatus. Only 1 creates a
                            // follow-up activity; any other value just leaves the status saved
                            // above.
                            if (catalog == 1)
                            {
                                // Status is read back from info after setValue, so it equals
                                // action.AftStepStatus. For a forward action that status is
                                // Finish, so this branch runs whenever the save succeeded.
                                if (result && action.IsGoForward && Status == OperatorStatusType.Finish)
                                {
                                    ESubProgress entity = new ESubProgress();

                                    entity.ProgressID = info.ProgressID;
                                    entity.FlowID = info.FlowID;
                                    // The new activity sits at the action's JumpStep within the
                                    // same progress and flow. Its SubProgressID is assigned by
                                    // save as the current highest plus one.
                                    entity.StepID = action.Info.JumpStep;
                                    entity.OperatorStatus = (short)OperatorStatusType.Wait;

                                    Activity newActivity = new Activity(entity);

                                    if (newActivity.CanBegin)
                                    {
                                        try
                                        {
                                            newActivity.save();
                                        }
                                        catch
                                        {
                                            result = false;
                                        }
                                    }
                                }
                                else if (result && action.IsRepeat && Status == OperatorStatusType.Repeat)
                                {
                                    ESubProgress entity = new ESubProgress();

                                    entity.ProgressID = info.ProgressID;
                                    entity.FlowID = info.FlowID;
                                    // A repeat restarts the progress at the step of its begin
                                    // activity, and the new row is inserted without asking
                                    // CanBegin.
                                    entity.StepID = this.CurrProgress.BeginActivity.CurrStep.Info.StepID;
                                    entity.OperatorStatus = (short)OperatorStatusType.Wait;

                                    Activity newActivity = new Activity(entity);

                                    try
                                    {
                                        newActivity.save();
                                    }
                                    catch
                                    {
                                        result = false;
                                    }
                                }
                            }
                            return result;
                        }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any action in the item's flow that jumps to the item's step, with
        /// actiontype other than 3, has Relationship '1'. It returns false when there is no such
        /// action or the query gives null.
        /// </summary>
        private bool isCollateral(ESubProgress item)
        {
            bool result = false;

            string strCondition = "flowid=" + item.FlowID + " and jumpstep=" + item.StepID + " and actiontype<>3";
            ArrayList flows = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(EStepAction), strCondition);

            if (flows != null)
            {
                foreach (EStepAction entity in flows)
                {
                    if (entity.Relationship.Equals('1'))
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }           

            return result;

        }

        private int jugeSameStepStatus(Action action)
        {
            int result = 0;

            // Returns 1 when the action's step has several successors, or exactly one successor
            // that has exactly one predecessor. It returns 0 when there are no successors, or when
            // the single successor has no predecessors.
            FlowStep[] CurrSteps = action.CurrStep.AftSteps;

            if (CurrSteps != null && CurrSteps.Length > 0)
            {                               
                if (CurrSteps.Length == 1)
                {
                    FlowStep[] steps = CurrSteps[0].PreSteps;
                    if (steps != null && steps.Length > 0)
                    {
                        if (steps.Length == 1)
                        {
                            result = 1;
                        }
                        else
                        {
                            // Example: siblings A and B, where A's last row has status 4 and B's
                            // has 5, map to 1 and then 2, so the loop stops and the method returns
                            // 2. The rows come from this activity's progress.
                            for (int j = 0; j < steps.Length; j++)
                            {
                                // The status of the last matching row of each sibling step is
                                // mapped 4→1, 5→2, 6→3; a sibling with no rows counts as 4. The
                                // first sibling that does not map to 1 decides the result.
                                if (action.CurrStep.Info.StepID != steps[j].Info.StepID)
                                {
                                    DataTable tb = new DataTable();
                                    DataSource.Query(" select * from wf_subProgress where progressid=" +
                                        info.ProgressID + " and stepid = " + steps[j].Info.StepID, null, tb);

                                    int status = 0;

                                    if (tb != null && tb.Rows.Count > 0)
                                    {
                                        for (int i = 0; i < tb.Rows.Count; i++)
                                        {
                                            // The loop only picks the final row in the order the
                                            // database returns them, since the query sets no
                                            // order.
                                            if (i == tb.Rows.Count - 1)
                                            {
                                                status = PublicFuction.CStrToInt(tb.Rows[i]["OperatorStatus"].ToString());

                                                break;
                                            }
                                        }       
                                    }
                                    else
                                    {
                                        status = 4;
                                    }

                                    switch (status)
                                    {
                                        case 4:
                                            result = 1;
                                            break;
                                        case 5:
                                            result = 2;
                                            break;
                                        case 6:
                                            result = 3;
                                            break;
                                        default:
                                            result = 0;
                                            break;
                                    }

                                    if (result != 1)
                                    {
                                        break;
                                    }
                                }
                            }

                            return result;
                        }
                    }
                }
                else 
                {
                    result = 1;
                } 
            }

            return result;
        }

        public bool doAction(long actionId, EInformation information)
        {
            // Nothing happens for an unsaved activity, and false is returned.
            if (this.IsPersistent)
            {
                //如果是退回动作禁用当前步骤后的活动
                int judge = 0;

                string strCondition;

                // Other rows of the same progress whose status is 1, 2 or 3.
                strCondition = "progressid=" + info.ProgressID + " and subprogressid <>" + info.SubProgressID +
                  " and operatorstatus in (1,2,3)";

                ArrayList subContinueUnRead = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(ESubProgress), strCondition);
                if (subContinueUnRead != null)
                {
                    foreach (ESubProgress entity in subContinueUnRead)
                    {
                        // A row is removed unless isCollateral marks its step as a parallel
                        // target. When this activity's SubProgressID is 1, every matching row is
                        // removed.
                        if (!isCollateral(entity) || info.SubProgressID == 1)
                        {
                            BelleRia.Business.Runtime.GetFactory().Remove(entity);
                            judge = 1;
                        }
                    }
                }

                bool result = true;

                strCondition = "flowId = " + info.FlowID + " and stepId=" + info.StepID + " and ActionId= " + actionId;

                // One row exists per jump target of this action, ordered by jumpStep, and each is
                // executed in turn. The loop stops at the first failure, and targets already
                // handled stay saved.
                ArrayList actions = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(EStepAction), strCondition, "jumpStep");

                // A null set gives false. An empty set leaves result at true, so the method
                // reports success without running any action.
                if (actions == null)
                    return false;

                foreach (EStepAction stepAction in actions)
                {
                    Action action = new Action(stepAction);
                    judge = jugeSameStepStatus(action);
                    result = doAction(action, information, judge);

                    if (!result)
                    {
                        break;
                    }   
                }

                return result;                                
            }
            return false;
        }

        public bool doAction(long actionId, EInformation information, out Action action)
        {
            // Starts as an empty Action, so the caller gets a non-null but unsaved action when
            // this activity is not stored or no rows match.
            action = new Action();
            if (this.IsPersistent)
            {
                //如果是退回动作禁用当前步骤后的活动
                int judge = 0;

                string strCondition;

                strCondition = "progressid=" + info.ProgressID + " and subprogressid <>" + info.SubProgressID +
                  " and operatorstatus in (1,2,3)";

                ArrayList subContinueUnRead = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(ESubProgress), strCondition);
                if (subContinueUnRead != null)
                {
                    foreach (ESubProgress entity in subContinueUnRead)
                    {
                        if (!isCollateral(entity) || info.SubProgressID == 1)
                        {
                            BelleRia.Business.Runtime.GetFactory().Remove(entity);
                            judge = 1;
                        }
                    }
                }

                bool result = true;

                strCondition = "flowId = " + info.FlowID + " and stepId=" + info.StepID + " and ActionId= " + actionId;

                ArrayList actions = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(EStepAction), strCondition, "jumpStep");

                if (actions == null)
                    return false;

                foreach (EStepAction stepAction in actions)
                {
                    // After the loop, action is the last one executed, including the one that
                    // failed if the loop stopped early.
                    action = new Action(stepAction);
                    judge = jugeSameStepStatus(action);
                    result = doAction(action, information, judge);

                    if (!result)
                    {
                        break;
                    }
                }

                return result;
            }
            return false;
        }

        /// <summary>
        /// 回退步骤
        /// </summary>
        /// <returns>退回成功标志</returns>
        public bool undoAction()
        {
            if (info != null)
            {
                // The Stop status is only set in memory, because the row is removed below rather
                // than saved.
                info.OperatorStatus = (short)OperatorStatusType.Stop;

                Activity[] preActivitys = this.PreActivity;
                for (int i = 0; preActivitys != null && i < preActivitys.Length; i++)
                {
                    // Each predecessor goes back to Wait and is saved. The first save that throws
                    // returns false, and the predecessors already saved keep Wait.
                    preActivitys[i].Info.OperatorStatus = (short)OperatorStatusType.Wait;

                    try
                    {
                        preActivitys[i].save();
                    }
                    catch
                    {
                        return false;
                    }
                }
                try
                {
                    // An unsaved activity returns false after its predecessors have still been
                    // reset.
                    if (IsPersistent)
                    {
                        BelleRia.Business.Runtime.GetFactory().Remove(info);
                        return true;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        private bool setValue(OperatorStatusType status, EInformation information)
        {
            // The status is always replaced. Each field of information replaces the stored value
            // only when it is non-empty or positive.
            info.OperatorStatus = (short)status;
            if (information != null)
            {          
                // A null Advice is not equal to "", so it replaces the stored text with null.
                info.Advice = information.Advice != "" ? information.Advice : info.Advice;
                info.UserID = information.UserId > 0 ? information.UserId : info.UserID;
                // DealDate is stamped with the current time only when a user ID is given.
                info.DealDate = information.UserId > 0 ? System.DateTime.Now : info.DealDate;
                info.MessageID = information.MessageID > 0 ? information.MessageID : info.MessageID;
                info.WakeUserID = information.WakeUserID > 0 ? information.WakeUserID.ToString() : info.WakeUserID;
                // The wake count rises by one per call that names a waker. For example, WakeCount
                // 2 with WakeUserID 15 becomes 3, and WakeUserID is stored as "15".
                info.WakeCount = information.WakeUserID > 0 ? info.WakeCount + 1 : info.WakeCount;
            }
            // A save that throws is reported as false instead of passing the exception on.
            try
            {
                save();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 置已读标记
        /// </summary>
        /// <returns>置值结果</returns>
        public bool read()
        {
            // Runs when the row is stored, or when bit 0 of Flag is clear. It sets bit 0 and
            // saves, so Flag 2 becomes 3, and an unsaved activity with the bit clear gets
            // inserted. False comes back only for an unsaved activity whose bit is already set.
            if (IsPersistent || (Info.Flag & 1) == 0)
            {
                Info.Flag = (short)(Info.Flag | 1);
                save();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 阅读消息
        /// </summary>
        /// <param name="ProgressID"></param>
        public static void ReaUserMessage(long ProgressID)
        {
            // Marks every WF time message whose WorkID is the ID of any activity in the progress
            // as woken, read and finished. The CASE expressions keep read and finish times that
            // are already set, and only fill them with GETDATE() when they are null.
            string strSql = @"Update System_TimeMessage 
Set 
IsWake=1, 
IsRead=1,ReadDateTime=Case When ReadDateTime Is Null Then GETDATE() Else ReadDateTime End,
IsFinish=1,FinishTime=Case When FinishTime Is Null Then GETDATE() Else FinishTime End 
Where 
TypeID='WF' 
And WorkID IN( 
Select ID From WF_SubProgress A WITH(NOLOCK)
Where ProgressID=@ProgressID 
)";
            ParameterList wherePara = new ParameterList();
            wherePara.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, ProgressID);
            DataSource.Execute(strSql, wherePara);
        }


        /// <summary>
        /// 设定消息
        /// </summary>
        public void setMessage(Action action)
        {
            // Only forward actions send anything, but the session's NextUsers entry is cleared at
            // the end in every case.
            if (action.IsGoForward)
            {
                ReaUserMessage(this.Info.ProgressID);//阅读前置消息

                string wakeStatus = this.CurrStep.Info.WakeStatus;
                // short.Parse needs WakeStatus to be numeric text, so a value that is not numeric
                // throws before any message is sent.
                int status = short.Parse(wakeStatus != null && !wakeStatus.Equals("") ? wakeStatus : "0");
                long sendUserId = this.Info.UserID;

                // WakeStatus works as a two-character switch: a first character of "1" sends time
                // messages and a second of "1" sends SMS. For example, "10" sends only messages,
                // and a single-character value sends nothing.
                if (wakeStatus != null && wakeStatus.Length >= 2 && wakeStatus.Substring(0, 1) == "1")
                {
                    FlowStep aftStep = action.AftStep;
                    StringBuilder userBD = new StringBuilder();

                    // A comma-separated NextUsers list in the session takes the place of the users
                    // configured on the next step.
                    if (System.Web.HttpContext.Current.Session!=null && System.Web.HttpContext.Current.Session["NextUsers"] != null)
                    {
                        userBD.Append(System.Web.HttpContext.Current.Session["NextUsers"].ToString());
                    }
                    else
                    {
                        for (int i = 0; aftStep.Users != null && i < aftStep.Users.Length; i++)
                        {
                            if (i > 0) userBD.Append(",");
                            userBD.Append(aftStep.Users[i].Info.UserID);
                        }
                    }

                    string[] userIds = userBD.ToString().Split(',');

                    SystemTimeMessage message = new SystemTimeMessage();
                    for (int i = 0; userIds != null && i < userIds.Length; i++)
                    {
                        // Entries that do not give a positive ID are skipped for the message.
                        long userId = PublicFuction.CNullToInt64(userIds[i]);
                        if (userId > 0)
                        {
                            string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // The link opens the business record that the progress belongs to,
                            // identified by BusinessID.
                            string linkUrl = "javascript:top.ServiceOpen(IPATH+'/Mobile/ServiceRoute.aspx?ID=" + this.CurrProgress.Info.BusinessID + "');";

                            // The sender is this activity's UserID, and WorkID is this activity's
                            // ID, which is what ReaUserMessage later matches to close the
                            // messages.
                            message.add(userId.ToString(), sendUserId.ToString(), "事件（" + this.CurrProgress.Info.Title + "）需要您处理",
                                linkUrl, "WF", this.Info.ID.ToString(), nowTime, nowTime, "工作流程中添加的工作提醒！");
                        }

                        // The reset and the save run once for every entry in the list, including
                        // entries that were skipped.
                        this.Info.MessageID = 0;
                        save();
                    }
                }

                if (wakeStatus != null && wakeStatus.Length >= 2 && wakeStatus.Substring(1, 1) == "1")
                {
                    FlowStep aftStep = action.AftStep;
                    // aftStep comes from action.AftStep, which for a forward action is the step at
                    // JumpStep.
                    StepUser[] users = aftStep.Users;

                    if (System.Web.HttpContext.Current.Session != null && System.Web.HttpContext.Current.Session["NextUsers"] != null)
                    {
                        string[] userIds = System.Web.HttpContext.Current.Session["NextUsers"].ToString().Split(',');
                        for (int i = 0; i < userIds.Length; i++)
                        {
                            // Only users with UserStatus 1 and a row here receive an SMS. The text
                            // is signed with the UserName stored in the session.
                            string strSql = "select MobilePhone from system_users where UserStatus=1 And userid=@UserID";
                            ParameterList wherePara = new ParameterList();
                            wherePara.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(userIds[i]));
                            DataTable tb = new DataTable();
                            DataSource.Query(strSql, wherePara, tb);
                            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
                            {
                                string mobile = tb.Rows[0]["MobilePhone"].ToString();
                                string userName = System.Web.HttpContext.Current.Session["UserName"].ToString();
                                SystemSendMobile sender = new SystemSendMobile();
                                sender.SysSend(mobile, "事件\"" + this.CurrProgress.Info.Title + "\"需要您处理\n----" + userName);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; users != null && i < users.Length; i++)
                        {
                            string strSql = "select MobilePhone from system_users where UserStatus=1 And userid=" + users[i].Info.UserID;
                            DataTable tb = new DataTable();
                            DataSource.Query(strSql, null, tb);
                            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
                            {
                                string mobile = tb.Rows[0]["MobilePhone"].ToString();
                                string userName = System.Web.HttpContext.Current.Session["UserName"].ToString();
                                SystemSendMobile sender = new SystemSendMobile();
                                sender.SysSend(mobile, "事件\"" + this.CurrProgress.Info.Title + "\"需要您处理\n----" + userName);
                            }
                        }
                    }
                }
            }

            if (System.Web.HttpContext.Current.Session != null)
            {
                // Cleared so that a later call does not reuse this selection of next users.
                System.Web.HttpContext.Current.Session["NextUsers"] = null;
            }
        }

        /// <summary>
        /// 向指定用户设定消息
        /// </summary>
        /// <param name="nextuser">接收用户ID，逗号分隔</param>
        public void setMessage(string nextuser)
        {
            // Unlike the overload above, this one has no action check, takes its recipients from
            // nextuser, sends as SystemUsers.UserID, and leaves the session's NextUsers entry
            // untouched.
            ReaUserMessage(this.Info.ProgressID);

            string wakeStatus = this.CurrStep.Info.WakeStatus;
            // short.Parse needs WakeStatus to be numeric text here as well.
            int status = short.Parse(wakeStatus != null && !wakeStatus.Equals("") ? wakeStatus : "0");

            if (wakeStatus != null && wakeStatus.Length >= 2 && wakeStatus.Substring(0, 1) == "1")
            {
                // A null nextuser makes Split throw.
                string[] userIds = nextuser.Split(',');

                SystemTimeMessage message = new SystemTimeMessage();
                for (int i = 0; userIds != null && i < userIds.Length; i++)
                {
                    long userId = PublicFuction.CNullToInt64(userIds[i]);
                    if (userId > 0)
                    {
                        string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        string linkUrl = "javascript:top.ServiceOpen(IPATH+'/Mobile/ServiceRoute.aspx?ID=" + this.CurrProgress.Info.BusinessID + "');";

                        message.add(userId.ToString(), SystemUsers.UserID.ToString(), "事件（" + this.CurrProgress.Info.Title + "）需要您处理",
                            linkUrl, "WF", this.Info.ID.ToString(), nowTime, nowTime, "工作流程中添加的工作提醒！");
                    }

                    // As in the other overload, the reset and save run once per entry in the list.
                    this.Info.MessageID = 0;
                    save();
                }
            }

            if (wakeStatus != null && wakeStatus.Length >= 2 && wakeStatus.Substring(1, 1) == "1")
            {
                string[] userIds = nextuser.Split(',');
                for (int i = 0; i < userIds.Length; i++)
                {
                    string strSql = "select MobilePhone from system_users where UserStatus=1 And userid=@UserID";
                    ParameterList wherePara = new ParameterList();
                    wherePara.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(userIds[i]));
                    DataTable tb = new DataTable();
                    DataSource.Query(strSql, wherePara, tb);
                    if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
                    {
                        // CNullToStr is used here, where the other overload calls ToString
                        // directly on the phone and session values.
                        string mobile = PublicFuction.CNullToStr(tb.Rows[0]["MobilePhone"]);
                        string userName = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserName"]);
                        SystemSendMobile sender = new SystemSendMobile();
                        sender.SysSend(mobile, "事件\"" + this.CurrProgress.Info.Title + "\"需要您处理\n----" + userName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest SubProgressID in the progress, or 0 when it has none, because isnull
        /// gives 0, which matches no row. With rows 1 to 4, the next insert gets 5.
        /// </summary>
        private long getMaxId()
        {
            string strCondition = "progressId=" + info.ProgressID +
                " and subProgressId in (select isnull(max(subProgressId),0) as subProgressId from wf_subprogress WITH(NOLOCK) where progressid=" + info.ProgressID + ")";

            ESubProgress entity = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(ESubProgress), strCondition) as ESubProgress;

            if (entity != null)
            {
                return entity.SubProgressID;
            }
            else return 0;
        }

        /// <summary>
        /// 活动增加或更新
        /// </summary>
        public void save()
        {
            // An unset DealDate (DateTime.MinValue) is replaced with 1900-1-1 before writing,
            // because SQL Server datetime cannot hold year 1.
            if (info.DealDate == System.DateTime.MinValue)
            {
                info.DealDate = PublicFuction.CStrToDate("1900-1-1");
            }

            if (IsPersistent)
            {
                // Stored rows are updated through the stored procedure, with every field passed
                // and ID as the key.
                ParameterList para = new ParameterList();
                para.addParameter("@ProgressID", SqlDbType.BigInt, 8, info.ProgressID);
                para.addParameter("@SubProgressID", SqlDbType.BigInt, 8, Info.SubProgressID);
                para.addParameter("@FlowID", SqlDbType.BigInt, 8, Info.FlowID);
                para.addParameter("@StepID", SqlDbType.BigInt, 200, Info.StepID);
                para.addParameter("@UserID", SqlDbType.BigInt, 8, Info.UserID);
                para.addParameter("@OperatorStatus", SqlDbType.Int, 4, Info.OperatorStatus);
                para.addParameter("@Advice", SqlDbType.VarChar, 4000, Info.Advice);
                para.addParameter("@MessageID", SqlDbType.BigInt, 8, Info.MessageID);
                para.addParameter("@WakeUserID", SqlDbType.VarChar, 4000, Info.WakeUserID);
                para.addParameter("@WakeCount", SqlDbType.BigInt, 8, Info.WakeCount);
                para.addParameter("@StartDate", SqlDbType.DateTime, 50, Info.StartDate);
                para.addParameter("@DealDate", SqlDbType.DateTime, 50, Info.DealDate);
                para.addParameter("@Flag", SqlDbType.Int, 4, Info.Flag);
                para.addParameter("@ID", SqlDbType.BigInt, 8, Info.ID);
                DataSource.RunProc("PROC_WF_SubProgress_Update", para);
            }
            else
            {
                // A new row takes the next SubProgressID in its progress before it is inserted
                // through the factory.
                info.SubProgressID = getMaxId() + 1;
                BelleRia.Business.Runtime.GetFactory().Insert(info);
            }
        }

        /// <summary>
        /// 与另一个对象相等性比较
        /// </summary>
        public override bool Equals(object obj)
        {
            // When both activities are stored, they compare by ID. If either one is unsaved, only
            // the same reference counts as equal.
            if (obj is Activity)
            {
                Activity target = obj as Activity;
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

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
