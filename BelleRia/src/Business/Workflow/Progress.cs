/*
 * Wraps one workflow main-progress record (EMainProgress) and derives its state from the
 * sub-progress rows of its steps. Read-only properties rebuild the begin, current and end
 * activities from ESubProgress rows fetched through the runtime factory. The doAction variants
 * first let an Activity perform an action, then read those activities back to recompute
 * ProgressStatus, and persist through save. save updates an existing record, or starts a new flow
 * through a stored procedure and keeps the returned ProgressID. The actionId variant of doAction
 * then runs UpdateBusinessStatus, which writes the step's business status to the business table or
 * a CRM procedure and pushes a status update through Tools.ESB. Any query that needs a stored
 * ProgressID is skipped while IsPersistent is false.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Tools;

namespace BelleRia.Business.Workflow
{
    // -----------------------------------------------------
    // 文件名：Progress.cs
    // 功能描述：流程业务层
    //-----------------------------------------------------
    /// <summary>
    /// 流程
    /// </summary>
    public class Progress
    {
        /// <summary>
        /// 流程信息
        /// </summary>
        private Entities.Workflow.EMainProgress info;

        /// <summary>
        /// 初始化流程对象
        /// </summary>
		public Progress()
		{
			// Every constructor leaves info non-null, so the properties below can read info
			// without testing it.
			info = new BelleRia.Entities.Workflow.EMainProgress();;
		}

        /// <summary>
        /// 初始化流程对象
        /// </summary>
        /// <param name="progressId">流程ID</param>
        public Progress(long progressId)
        {
            // When no record matches the progressId, an empty entity takes its place instead of
            // null.
            string condition = "progressId = " + progressId;
            info = BelleRia.Business.Runtime.GetFactory().GetObject( typeof( Entities.Workflow.EMainProgress ), condition ) as Entities.Workflow.EMainProgress;
            if (info == null)
            {
                info = new BelleRia.Entities.Workflow.EMainProgress();;
            }
        }

        /// <summary>
        /// 初始化流程对象
        /// </summary>
        /// <param name="progressInfo">流程</param>
        public Progress(Entities.Workflow.EMainProgress progressInfo)
        {
            if (progressInfo != null)
            {
                info = progressInfo;
            }
            else
            {
                info = new BelleRia.Entities.Workflow.EMainProgress();;
            }
        }

        /// <summary>
        /// 判断是否数据库中已经存在
        /// </summary>
        public bool IsPersistent
        {
            // Persistence is judged by the entity's ID field, while the queries below filter on
            // ProgressID.
            get{ return info.ID > 0;}
        }

        /// <summary>
        /// 流程信息
        /// </summary>
        public Entities.Workflow.EMainProgress Info
        {
            get
            {
                return info;

            }
        }


        /// <summary>
        /// 流程状态
        /// </summary>
        public ProgressStatusType Status
        {
            get
            {
                // The stored short is cast directly to the enum. A number with no named member
                // matches none of the status checks below, so IsBegin and IsEnd are false and
                // CurrActivitys returns null.
                return (ProgressStatusType)((short)info.ProgressStatus);
            }
        }

        /// <summary>
        /// 是否刚开始
        /// </summary>
        public bool IsBegin
        {
            get
            {
                return this.Status == ProgressStatusType.Wait;
            }
        }

        /// <summary>
        /// 是否结束
        /// </summary>
        public bool IsEnd
        {
            get
            {
                return this.Status == ProgressStatusType.Finish || this.Status == ProgressStatusType.Cancel;
            }
        }


        /// <summary>
        /// 重复次数
        /// </summary>
        public int RepeatTime
        {
            get
            {
                if (this.IsPersistent)
                {
                    // Counts this progress's sub-progress rows whose OperatorStatus is Stop. It
                    // gives 0 for an unsaved progress or a null result set, and CanModify treats
                    // any positive count as a bar to editing.
                    string condition = "progressid=" + info.ProgressID + " and OperatorStatus=" + (short)OperatorStatusType.Stop;

                    System.Collections.ArrayList subList = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(Entities.Workflow.ESubProgress), condition);
                    return subList != null ? subList.Count : 0;
                }
                else
                    return 0;
            }
        }
        
        /// <summary>
        /// 获取流程
        /// </summary>
        public Flow CurrFlow
        {
            get
            {
                // A new Flow is built from FlowID on every read, so each access loads the flow
                // again.
                return new Flow(info.FlowID);
            }
        }

        /// <summary>
        /// 流程所有环节
        /// </summary>
        public Activity[] Activitys
        {
            get
            {
                if ( this.IsPersistent )
                {
                    // Rows come back in ascending subProgressId order. An unsaved progress or one
                    // without rows gives null, not an empty array.
                    string orderby = "progressId,subProgressId";
                    string condition = "progressId = " + info.ProgressID;

                    System.Collections.ArrayList esubList = BelleRia.Business.Runtime.GetFactory().GetObjectSet( typeof( Entities.Workflow.ESubProgress ), condition, orderby );
                    if ( esubList != null && esubList.Count > 0 )
                    {
                        Activity[] activitys = new Activity[esubList.Count];

                        for ( int i = 0 ; i < esubList.Count ; i++ )
                        {
                            activitys[i] = new Activity( esubList[i] as Entities.Workflow.ESubProgress );
                        }

                        return activitys;
                    }

                }
                return null;
            }
        }


        /// <summary>
        /// 流程的起始步骤
        /// </summary>
        public Activity BeginActivity
        {
            get
            {
                if (this.IsPersistent)
                {
                    string orderby = "progressId,subProgressId";
                    // Picks the sub-progress with the smallest subProgressId of this progress,
                    // which the subquery computes with the same ProgressID filter.
                    string condition = "progressId = " + info.ProgressID + " and subProgressId in (select min(subprogressid) as subprogressid from wf_subprogress where progressId=" + info.ProgressID + ")";

                    Entities.Workflow.ESubProgress esub = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(Entities.Workflow.ESubProgress), condition, orderby) as Entities.Workflow.ESubProgress;
                    if (esub != null)
                    {
                        return new Activity(esub);
                    }
                } 
                return null;
            }
        }

        /// <summary>
        /// 所有结束环节
        /// </summary>
        public Activity[] EndActivitys
        {
            get
            {
                if (this.IsPersistent)
                {
                    string orderby = "progressId,subProgressId";

                    // A row counts as an end activity in either of two cases. Its OperatorStatus
                    // is Finish, or it is Pend and at the same time its step is flagged End in
                    // wf_flowstep for this flow and its ActionFlag is none of the three excluded
                    // values. Statuses are compared as quoted strings of the enum's short value.
                    string condition = "progressId = " + info.ProgressID + " and (operatorstatus ='" + (short)OperatorStatusType.Finish + "'  or  (operatorstatus='" + (short)OperatorStatusType.Pend + "' and stepid in (select stepid from wf_flowstep where flowid=" + info.FlowID + " and stepFlag = " + (short)StepStepFlag.End + ") and ActionFlag!='sysRecedeBack' and ActionFlag!='sysAssignOwner' and ActionFlag!='Reactivate' ))";
                     
                    System.Collections.ArrayList esubList = BelleRia.Business.Runtime.GetFactory().GetObjectSet( typeof( Entities.Workflow.ESubProgress ), condition, orderby );
                    if ( esubList != null && esubList.Count > 0 )
                    {
                        Activity[] activitys = new Activity[esubList.Count];

                        for ( int i = 0 ; i < esubList.Count ; i++ )
                        {
                            activitys[i] = new Activity( esubList[i] as Entities.Workflow.ESubProgress );
                        }

                        return activitys;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 当前进行环节
        /// </summary>
        public Activity[] CurrActivitys
        {
            get
            {
                if (this.IsPersistent)
                {
                    // In Wait status the only current activity is BeginActivity, and that single
                    // element may itself be null. Cancel and Finish give null. Hasten, Pause and
                    // Run return every sub-progress whose status is not Finish, Pend or Stop. Any
                    // other status falls through to null.
                    if (this.Status == ProgressStatusType.Wait )
                    {
                        Activity[] curActivity = null;
                        curActivity = new Activity[1];
                        curActivity[0] = this.BeginActivity;

                        return curActivity;
                    }
                    else if (this.Status == ProgressStatusType.Cancel || this.Status == ProgressStatusType.Finish)
                    {
                        return null;
                    }
                    else if (this.Status == ProgressStatusType.Hasten || this.Status == ProgressStatusType.Pause || this.Status == ProgressStatusType.Run)
                    {
                        string orderby = "progressId,subProgressId";

                        string condition = "progressId = " + info.ProgressID + " and (not operatorstatus in ('" + (short)OperatorStatusType.Finish +
                                                                                              "','" + (short)OperatorStatusType.Pend +
                                                                                              "','" + (short)OperatorStatusType.Stop + "')     )"; ;

                        System.Collections.ArrayList esubList = BelleRia.Business.Runtime.GetFactory().GetObjectSet(typeof(Entities.Workflow.ESubProgress), condition, orderby);
                        if (esubList != null && esubList.Count > 0)
                        {
                            Activity[] actiity = new Activity[esubList.Count];

                            for (int i = 0; i < esubList.Count; i++)
                            {
                                actiity[i] = new Activity(esubList[i] as Entities.Workflow.ESubProgress);
                            }

                            return actiity;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 获取业务流程是否是结束环节
        /// </summary>
        public bool isClose
        {
            get
            {
                //获取业务类型
                string condition = "StyleCatalog='" + CurrFlow.Info.FlowCatalog+"'";
                Entities.Workflow.ECatalogURL catalogInfo = BelleRia.Business.Runtime.GetFactory().GetObject(typeof(Entities.Workflow.ECatalogURL), condition) as Entities.Workflow.ECatalogURL;
                //查找是否是结束
                string sql ="select closeFlag from "+catalogInfo.DBTableName+" where "+catalogInfo.DBKey+"="+info.BusinessID;
                DataTable dt=new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows != null && dt.Rows.Count>0)
                {
                    return dt.Rows[0]["closeFlag"].ToString().Equals("1");
                }
                return false;
            }
        }

         /// <summary>
        /// 判断是否需要当前用户是否可以修改数据
        /// </summary>
        public bool CanModify
        {
            get
            {
                // Editing is allowed only while the progress waits at its start and no
                // sub-progress has been stopped.
                return IsBegin && RepeatTime <= 0;
            }
        }


        /// <summary>
        /// 点评
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="information"></param>
        /// <returns></returns>
        public bool doCommend(Activity activity, Entities.EInformation information)
        {
            // One SQL batch sets OperatorStatus 4, the deal date, the user and the advice on this
            // progress's rows for the activity's step, then sets ProgressStatus 5 and EndDate on
            // the main record. Advice passes through CStrToSqlStr before being embedded. The
            // in-memory info is left as it was, so Status keeps reporting the old value, and the
            // method returns true whatever Execute returns.
            string strSql = @" Declare @ProgressID bigint,@StepID bigint,@UserID bigint,@Advice varchar(500) 
Select @ProgressID=" + info.ProgressID + ",@StepID=" + activity.CurrStep.Info.StepID + @",
@UserID="+information.UserId+",@Advice='"+PublicFuction.CStrToSqlStr(information.Advice)+@"'
Update WF_SubProgress 
Set OperatorStatus=4,DealDate=GetDate(),UserID=@UserID,Advice=@Advice
Where ProgressID=@ProgressID And StepID=@StepID
Update WF_MainProgress 
Set ProgressStatus=5,EndDate=GetDate() 
Where ProgressID=@ProgressID
";
            DataSource.Execute(strSql, null);
            return true;
        }

        /// <summary>
        /// 进行操作
        /// </summary>
        /// <param name="activity">当前环节</param>
        /// <param name="action">操作</param>
        /// <param name="information">执行人员</param>
        /// <returns>成功或者失败</returns>
        public bool doAction(Activity activity, Action action,Entities.EInformation information)
        {
            
            // The activity must act first so the three reads below see the updated sub-progress
            // rows. CurrActivitys is read before ProgressStatus is reassigned, so it follows the
            // status held before this call.
            if (!activity.doAction(action.Info.ActionID, information)) return false;

            Activity beginActivity = this.BeginActivity;
            Activity[] endActivitys = this.EndActivitys;
            Activity[] currActivitys = this.CurrActivitys;

            //流程处理

            if (beginActivity == null || !beginActivity.IsPersistent || !beginActivity.IsEnd)
            {
                // Decision order: a missing, unsaved or unfinished begin activity gives Run.
                // Otherwise any current activity gives Hasten, and otherwise any end activity
                // gives Finish. When none of these applies, ProgressStatus keeps its value.
                info.ProgressStatus = (short)ProgressStatusType.Run;
            }
            else if (currActivitys != null && currActivitys.Length > 0)
            {
                info.ProgressStatus = (short)ProgressStatusType.Hasten;
            }
            else if (endActivitys != null && endActivitys.Length > 0)
            {
                //是否都是结束
                ProgressStatusType pstatus = ProgressStatusType.Finish;

                info.ProgressStatus = (short)pstatus;
            }

            try
            {
                this.save();
                return true;
            }
            catch
            {
                // Any exception from save is turned into a false result, and the activity's change
                // from the first step stays in place.
                return false;
            }
        }

        /// <summary>
        /// Follows the same status decision as doAction with an Action object, but takes the action
        /// ID directly.
        /// </summary>
        public bool doActionNew(Activity activity, Int64 ActionID, Entities.EInformation information)
        {

            if (!activity.doAction(ActionID, information)) return false;

            Activity beginActivity = this.BeginActivity;
            Activity[] endActivitys = this.EndActivitys;
            Activity[] currActivitys = this.CurrActivitys;

            //流程处理

            if (!beginActivity.IsPersistent || !beginActivity.IsEnd)
            {
                info.ProgressStatus = (short)ProgressStatusType.Run;
            }
            else if (currActivitys != null && currActivitys.Length > 0)
            {
                info.ProgressStatus = (short)ProgressStatusType.Hasten;
            }
            else if (endActivitys != null && endActivitys.Length > 0)
            {
                //是否都是结束
                ProgressStatusType pstatus = ProgressStatusType.Finish;

                info.ProgressStatus = (short)pstatus;
            }

            try
            {
                this.save();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 进行操作
        /// </summary>
        /// <param name="activity">当前环节</param>
        /// <param name="action">操作</param>
        /// <param name="information">执行人员</param>
        /// <returns>成功或者失败</returns>
        public bool doAction2(Activity activity, Action action, Entities.EInformation information)
        {

             // Like doAction, except that the end activities are scanned before Finish is chosen.
             // Save errors are rethrown instead of being turned into false.
             if (!activity.doAction(action.Info.ActionID, information)) return false;

            Activity beginActivity = this.BeginActivity;
            Activity[] endActivitys = this.EndActivitys;
            Activity[] currActivitys = this.CurrActivitys;

            //流程处理

            if (!beginActivity.IsPersistent || !beginActivity.IsEnd)
            {
                info.ProgressStatus = (short)ProgressStatusType.Run;
            }
            else if (currActivitys != null && currActivitys.Length > 0)
            {
                info.ProgressStatus = (short)ProgressStatusType.Hasten;
            }
            else if (endActivitys != null && endActivitys.Length > 0)
            {
                //是否都是结束
                ProgressStatusType pstatus = ProgressStatusType.Finish;
                // The first end activity that is not ended sets Run, and the first one whose
                // status is Stop sets Cancel; either stops the scan. For example, [ended and
                // Finish, not ended] gives Run, while [ended and Finish, ended and Stop] gives
                // Cancel.
                for (int i = 0; i < endActivitys.Length; i++)
                {
                    if (!endActivitys[i].IsEnd)
                    {
                        pstatus = ProgressStatusType.Run;
                        break;
                    }
                    if (endActivitys[i].Status == OperatorStatusType.Stop)
                    {
                        pstatus = ProgressStatusType.Cancel;
                        break;
                    }
                }
                info.ProgressStatus = (short)pstatus;
            }

            try
            {
                this.save();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// 进行操作
        /// </summary>
        /// <param name="activity">当前环节</param>
        /// <param name="actionId">操作ID</param>
        /// <param name="information">执行人员</param>
        /// <returns>成功或者失败</returns>
        public bool doAction(Activity activity, long actionId, Entities.EInformation information)
        {
            Action currAction = new Action();
            // The out overload returns the Action that the activity actually took, so its flags
            // can steer the status below.
            if (!activity.doAction(actionId, information,out currAction)) return false;

            Activity beginActivity = this.BeginActivity;
            Activity[] endActivitys = this.EndActivitys;
            Activity[] currActivitys = this.CurrActivitys;
            
            //流程处理
            if (currAction.Info != null && currAction.Info.ActionFlag == '5')
            {
                info.ProgressStatus = (short)ProgressStatusType.Finish;
                info.EndDate = DateTime.Now;
            }
            else if (beginActivity == null || !beginActivity.IsPersistent || !beginActivity.IsEnd)
            {
                info.ProgressStatus = (short)ProgressStatusType.Run;
            }
            else if (endActivitys != null && endActivitys.Length > 0)
            {
                //是否都是结束
                ProgressStatusType pstatus = ProgressStatusType.Finish;
                // finished records that at least one scanned end activity has status Finish. Take
                // two end activities that both report IsEnd, the first with status Finish and the
                // second Stop. The first sets finished, the second sets Cancel and stops the scan,
                // so the status is Cancel and EndDate is written.
                bool finished = false;
                for (int i = 0; i < endActivitys.Length; i++)
                {
                    if (!endActivitys[i].IsEnd)
                    {
                        pstatus = ProgressStatusType.Run;
                        break;
                    }
                    if (endActivitys[i].Status == OperatorStatusType.Stop)
                    {
                        pstatus = ProgressStatusType.Cancel;
                        break;
                    }
                    if (endActivitys[i].Status == OperatorStatusType.Finish)
                    {
                        finished = true;
                    }
                }
                info.ProgressStatus = (short)pstatus;
                // 仍有未结束的结束环节时不写结束时间
                if (finished && pstatus != ProgressStatusType.Run)
                    info.EndDate = DateTime.Now;
            }
            else if (currActivitys != null && currActivitys.Length > 0)
            {
                info.ProgressStatus = (short)ProgressStatusType.Hasten;
            }
            else if (currAction.IsChangeStatus && currAction.AftStepStatus == OperatorStatusType.Finish)
            {
                info.ProgressStatus = (short)ProgressStatusType.Finish;
                info.EndDate = DateTime.Now; ;
            }

            // CurrentStep moves to the action's JumpStep only for ActionFlag '2' or '3'; any other
            // action leaves it as it was.
            info.CurrentStep = (currAction != null && currAction.Info != null) ? ((currAction.Info.ActionFlag == '2' || currAction.Info.ActionFlag== '3') ? currAction.Info.JumpStep:info.CurrentStep):info.CurrentStep;

            // The message call runs before save, so it happens even if saving fails afterwards.
            if (info.ProgressStatus == Convert.ToInt16(ProgressStatusType.Finish))
            {
                //该步骤完成后的提醒和意见
                Business.Workflow.Activity.ReaUserMessage(info.ProgressID);
            }

            try
            {
                this.save();
                // UpdateBusinessStatus runs only after save succeeds. If it returns false, the
                // method returns false even though the progress is already stored.
                if (!UpdateBusinessStatus(actionId,activity.CurrStep.Info)) return false;
                return true;
            }
            catch
            { 
                return false; 
            }
        }

        /// <summary>
        /// 撤销上个步骤
        /// </summary>
        /// <param name="activity">当前环节</param>
        /// <returns>成功或者失败</returns>
        public bool undoAction(Activity activity)
        {
            // Undo is refused while the progress is still in Wait status. The activity undoes its
            // own step first, and only then is the progress set to Hasten and saved.
            if ( this.IsBegin || !activity.undoAction() ) return false;

            info.ProgressStatus = (short)ProgressStatusType.Hasten;
            
            try
            {
                this.save();
                return true;
            }
            catch
            { 
                return false; 
            }

        }

        /// <summary>
        /// 获得最大ID
        /// </summary>
        /// <returns></returns>
        private long getMaxId()
        {
            // isnull makes the subquery yield 0 on an empty table. The method returns 0 whenever
            // no record matches.
            string condition = "progressId in (select isnull(max(progressId),0) as progressId from wf_mainProgress)";

            Entities.Workflow.EMainProgress mainProgress = BelleRia.Business.Runtime.GetFactory().GetObject( typeof( Entities.Workflow.EMainProgress ), condition ) as Entities.Workflow.EMainProgress;
            if (mainProgress != null)
            {
                return mainProgress.ProgressID;
            }
            else
                return 0;
        }



        public bool IsESBService(long ID,ref Tools.ESB.WorkStatus ServiceState)
        {
            // A parameterized lookup of the service row by ID, limited to NWCode '2520'. With no
            // row it returns false and leaves ServiceState unchanged.
            string sql = "Select ID,ServiceState From SR_Services Where ID=@ID And NWCode='2520' \n";
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            DataSource.Query(sql, param, dt);
            if (dt.Rows.Count>0)
            {
                // Folds the numeric ServiceState into five WorkStatus members: 0 and 1 go to 待处理,
                // 2 and 6 to 处理中, 7 to 已完成, 3 and 8 to 已评价, and 4 to 作废. Any other number also
                // gives 待处理.
                switch (PublicFuction.CNullToInt(dt.Rows[0]["ServiceState"]))
                {
                    case 0:
                    case 1:
                        ServiceState = Tools.ESB.WorkStatus.待处理;
                        break;
                    case 2:
                    case 6:
                        ServiceState = Tools.ESB.WorkStatus.处理中;
                        break;
                    case 7:
                        ServiceState = Tools.ESB.WorkStatus.已完成;
                        break;
                    case 3:
                    case 8:
                        ServiceState = Tools.ESB.WorkStatus.已评价;
                        break;
                    case 4:
                        ServiceState = Tools.ESB.WorkStatus.作废;
                        break;
                    default:
                        ServiceState = Tools.ESB.WorkStatus.待处理;
                        break;
                }
                // A log entry is written for every row found, before returning true.
                new SystemOperationLog().add(String.Format("O2O更新事务状态:{0}", ServiceState));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 报事类型
        /// </summary>
        private string _StyleCatalog { get; set; }

        /// <summary>
        /// 报事步骤
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        private string StepName(long StepID)
        {
            // Returns the step's name within this progress's flow, or an empty string when the
            // step is not found.
            string sql = String.Format("Select StepName From WF_FlowStep Where FlowID={0} And StepID={1} \n", info.FlowID, StepID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count>0)
                return dt.Rows[0][0].ToString();
            else
                return String.Empty;
        }

        /// <summary>
        /// 报事提交更新任务状态
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="StyleCatalog"></param>
        public ReturnCode AfterAccept(Entities.Workflow.EFlowStep Step, string StyleCatalog)
        {
            // The catalog is stored in _StyleCatalog first because the private doAction reads it
            // to choose KindID. The method always returns null.
            _StyleCatalog = StyleCatalog;
            doAction(Step);
            return null;
        }

        /// <summary>
        /// 报事同步状态
        /// </summary>
        private void doAction(Entities.Workflow.EFlowStep Step)
        {
            Tools.ESB.WorkStatus ServiceState = Tools.ESB.WorkStatus.待处理;
            // Nothing is sent unless the progress's BusinessID is found as a service row, and
            // ServiceState then carries the mapped status.
            if (!IsESBService(this.info.BusinessID, ref ServiceState)) return;
            Tools.ESBProgress Progress = new Tools.ESBProgress();
            Progress.NWCode = "2520";
            // Only catalogs W, 8, K and J set a KindID, and the comparison is case-sensitive here.
            // Any other catalog leaves KindID at the ESBProgress default.
            switch (_StyleCatalog)
            {
                case "W":
                    Progress.KindID = Tools.ESB.KindID.维修;
                    break;
                case "8":
                    Progress.KindID = Tools.ESB.KindID.投诉;
                    break;
                case "K":
                    Progress.KindID = Tools.ESB.KindID.其他;
                    break;
                case "J":
                    Progress.KindID = Tools.ESB.KindID.送水;
                    break;
                default:
                    break;
            }
            Progress.OrderID = this.info.BusinessID.ToString();
            Progress.OrderStatus = ServiceState;
            Progress.Remark = Step.Summary;
            Progress.NWCode = "2520";
            Tools.ESB.doAction(Progress);
        }

        /// <summary>
        /// 报事状态改变同步
        /// </summary>
        /// <param name="ServiceID"></param>
        public void SendOrderStatus(long ServiceID)
        {
            // Sends only the order ID, status and NWCode, with no KindID or remark. Like the step
            // sync, it does nothing for IDs that are not service rows.
            Tools.ESB.WorkStatus WorkStatus = Tools.ESB.WorkStatus.待处理;
            if (!IsESBService(ServiceID, ref WorkStatus)) return;
            Tools.ESB.doAction(new Tools.ESBProgress() { OrderID = ServiceID.ToString(), OrderStatus = WorkStatus,NWCode="2520" });
        }

        private void ServiceAction(long StepID, Entities.Workflow.EFlowStep Step)
        {
            ParameterList ParamsInfo = new ParameterList();

            long ProgressID = this.info.ProgressID;
            ParamsInfo.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, ProgressID);
            ParamsInfo.addParameter("@JumpStep", System.Data.SqlDbType.BigInt, 0, StepID);
            ParamsInfo.addParameter("@CurrStep", System.Data.SqlDbType.Int, 0, Step.StepID);
            ParamsInfo.addParameter("@FlowID", System.Data.SqlDbType.Int, 0, Step.FlowID);
            // The user comes from the current HTTP session, so this needs a live HttpContext.
            // Without a session value it passes "1".
            ParamsInfo.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");
            DataSource.RunProc("Services_Action", ParamsInfo);
        }

        /// <summary>
        /// 更新业务状态
        /// </summary>
        /// <param name="actionid"></param>
        /// <returns></returns>
        private bool UpdateBusinessStatus(long actionid, Entities.Workflow.EFlowStep Step)
        {
            try
            {
                // Reads the business status and jump step configured for this flow, step and
                // action, falling back to an empty string and 0 when they are null. It also reads
                // the flow's catalog through System_Style, wf_flow and wf_catalogurl, and returns
                // one row with businessstatus, StyleCatalog and JumpStep.
                string sql = @" declare @tablename varchar(100),
                     @dbkey varchar(100), @businessstatus varchar(2), 
                     @StyleCatalog varchar(2), 
                      @JumpStep  int 
                     select @businessstatus = isnull(businessstatus,''),@JumpStep=IsNull(JumpStep,0) from wf_stepaction   with(nolock)
                     where flowid = @FlowID and stepid = @StepID and actionid = @actionid

                     select @tablename=dbtablename, @dbkey = dbkey, @StyleCatalog = a.StyleCatalog from System_Style a  with(nolock), wf_flow b with(nolock), wf_catalogurl c with(nolock)
                   where a.styleid = b.styleid and a.stylecatalog = c.stylecatalog and b.flowid = @FlowID
                    select @businessstatus businessstatus, @StyleCatalog StyleCatalog,@JumpStep JumpStep ";

                DataTable dt = new DataTable();
                ParameterList p = new ParameterList();
                p.addParameter("@FlowID", System.Data.SqlDbType.BigInt, 0, this.info.FlowID);
                p.addParameter("@StepID", System.Data.SqlDbType.BigInt, 0, Step.StepID);
                p.addParameter("@actionid", System.Data.SqlDbType.BigInt, 0, actionid);
                DataSource.Query(sql, p, dt);

                string businessStatus = string.Empty;
                string StyleCatalog = string.Empty;
                int JumpStep = 0;
                // Catalogs whose code appears in this string go to the CRM procedure branch below.
                // All others update the business table directly.
                string dbStr = "9ABCDEFGHI";
                if (dt.Rows.Count > 0)
                {
                    businessStatus = dt.Rows[0][0].ToString();
                    StyleCatalog = dt.Rows[0][1].ToString();
                    JumpStep = PublicFuction.CNullToInt(dt.Rows[0]["JumpStep"]);
                    // The catalog read from the database replaces any value set earlier, so the
                    // doAction sync below maps KindID from it.
                    _StyleCatalog = StyleCatalog;
                }

                new SystemOperationLog().add(String.Format("报事类型:{0}，提交步骤：{1}，BusinessStatus：{2}", StyleCatalog, JumpStep, businessStatus));

                // The comparison ignores case through ToUpper. The W, J, 8 and K catalogs also run
                // Services_Action toward the configured JumpStep before the status sync.
                switch(StyleCatalog.ToUpper())
                {
                    case "W":
                    case "J":
                    case "8":
                    case "K":
                        ServiceAction(JumpStep, Step);
                        break;
                    default:
                        break;
                }

                new SystemOperationLog().add(String.Format("O2O同步事务状态:{0}", StyleCatalog));
                doAction( Step);
                if (dbStr.IndexOf(StyleCatalog) == -1)
                {
                    // Dynamic SQL finds the flow's business table and key column. It updates
                    // businessstatus for this BusinessID only when that table has a businessstatus
                    // column. Single quotes are removed from the status before it is spliced in,
                    // and a Code that is not positive throws, which ends in false.
                    sql = @" declare @tablename varchar(100),@dbkey varchar(100),@businessstatus varchar(2) 
 select @tablename=dbtablename,@dbkey = dbkey from System_Style a  with(nolock), wf_flow b with(nolock), wf_catalogurl c  with(nolock) 
 where a.styleid = b.styleid and a.stylecatalog = c.stylecatalog and b.flowid = " + info.FlowID + @" 
 if exists(select * from SysObjects a left join SysColumns b on a.id = b.id where a.name = @tablename and b.Name='businessstatus') 
  begin 
     exec ( 'update '+ @tablename + ' set businessstatus = ''' +'" + businessStatus.Replace("'","") + @"' + '''  where ' + @dbkey + '= ' + '" + info.BusinessID + @" ' )
 end";
                    ReturnCode returncode = new ReturnCode();
                    returncode = DataSource.Execute(sql, null);
                    if (!(returncode.Code > 0))
                    {
                        throw new Exception(returncode.Summary);
                    }

                }
                else
                {
                    // An empty configured status returns false without running any procedure.
                    // Catalogs A, B and G match none of the branches, so they keep a fresh
                    // ReturnCode and run nothing. In this branch only a negative Code counts as
                    // failure.
                    if (businessStatus.Length == 0) return false;
                    ReturnCode returncode = new ReturnCode();

                    ParameterList ParamsInfo = new ParameterList();
                    long ProgressID = this.info.ProgressID;
                    ParamsInfo.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, ProgressID);
                    ParamsInfo.addParameter("@Status", System.Data.SqlDbType.Int, 0, businessStatus);
                    if (StyleCatalog.Equals("9"))
                    {
                        returncode = DataSource.RunProc("CRM_IndividualJoin", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("C"))
                    {
                        returncode = DataSource.RunProc("CRM_CancelJoin", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("D"))
                    {
                        returncode = DataSource.RunProc("CRM_AddIntegral", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("E"))
                    {
                        returncode = DataSource.RunProc("CRM_CancelIntegral", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("F"))
                    {
                        returncode = DataSource.RunProc("CRM_AddCash", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("H"))
                    {
                        returncode = DataSource.RunProc("CRM_Liquidate", ParamsInfo);
                    }
                    else if (StyleCatalog.Equals("I"))
                    {
                        returncode = DataSource.RunProc("CRM_CancelLiquidate", ParamsInfo);
                    }
                    if (returncode.Code < 0)
                    {
                        throw new Exception(returncode.Summary);
                    }
                }
                return true;
            }
            catch
            {
                // Any exception in the whole method, including from the logging or sync calls,
                // becomes false.
                return false;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void save()
        {
            // An unset EndDate (DateTime.MinValue) is replaced with 1900-1-1 before either write
            // path runs.
            if (info.EndDate == DateTime.MinValue)
            {
                info.EndDate = PublicFuction.CStrToDate("1900-1-1");
            }

            if (this.IsPersistent)
            {
                BelleRia.Business.Runtime.GetFactory().Update( info );
            }
            else
            {
                ParameterList ParamsInfo = new ParameterList();
                // @ProgressID is added first without a value so that getParameter(0) can read back
                // the ID the procedure assigns; reordering these adds breaks that read.
                ParamsInfo.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 8);
                ParamsInfo.addParameter("@FlowID", System.Data.SqlDbType.BigInt, 8, Info.FlowID);
                ParamsInfo.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 8, Info.BusinessID);
                ParamsInfo.addParameter("@Title", System.Data.SqlDbType.NVarChar, 200, Info.Title);
                ParamsInfo.addParameter("@Writer", System.Data.SqlDbType.BigInt, 8, Info.Writer);
                ParamsInfo.addParameter("@PassDays", System.Data.SqlDbType.BigInt, 8, Info.PassDays);
                ParamsInfo.addParameter("@ProgressStatus", System.Data.SqlDbType.BigInt, 8, Info.ProgressStatus);
                ParamsInfo.addParameter("@CurrentStep", System.Data.SqlDbType.BigInt, 8, Info.CurrentStep);
                ParamsInfo.addParameter("@BeginDate", System.Data.SqlDbType.DateTime, 8, Info.BeginDate);
                ParamsInfo.addParameter("@EndDate", System.Data.SqlDbType.DateTime, 8, Info.EndDate);

                ReturnCode returncode = DataSource.RunProc("SR_Mainprogress_StartFlow", ParamsInfo);
                // Only ProgressID is filled from the procedure output; the ID field that
                // IsPersistent checks is not set here.
                info.ProgressID = PublicFuction.CNullToInt64(ParamsInfo.getParameter(0).Value);

            }

        }
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public DataTable BindUsers(long ProgressID, long StepID)
        {
            // Returns every WF_ProgressUser row for the given progress and step, with the IDs
            // concatenated into the SQL.
            string sql = "Select * From WF_ProgressUser Where  ProgressID=" + ProgressID + " and StepID=" + StepID + " ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public System.Collections.Generic.List<long> BindUsersID(long ProgressID, long StepID)
        {
            // Collects the UserID column of the same rows and returns an empty list when there are
            // none.
            System.Collections.Generic.List<long> users = new System.Collections.Generic.List<long>();
            string sql = "Select * From WF_ProgressUser Where  ProgressID=" + ProgressID + " and StepID=" + StepID + " ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    users.Add(PublicFuction.CNullToInt64(dr["UserID"]));
                }
            }
            return users;
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="StepID"></param>
        /// <param name="UserID"></param>
        public bool BindUsers(long ProgressID, long StepID, long UserID)
        {
            // True when at least one row matches the progress, step and user; a query error also
            // gives false.
            try
            {
                string sql = "Select * From WF_ProgressUser Where  ProgressID=" + ProgressID + " and StepID=" + StepID + " And UserID=" + UserID + " ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch { return false; }
        }


        /// <summary>
        /// 重写equals方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two persistent Progress objects are equal when they are the same reference or share
            // the entity ID. Otherwise only reference equality counts, and any non-Progress object
            // gives false.
            if(obj is Progress)
            {
                Progress tmp = obj as Progress;
                if (tmp.IsPersistent && this.IsPersistent)
                {
                    return base.Equals(obj) || this.Info.ID == tmp.Info.ID;
                }
                else
                {
                    return base.Equals(obj);
                }
            }
            return false;
        }

        /// <summary>
        /// 获取hashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Keeps the reference-based hash from object, unlike StepUser, which hashes the ID
            // once persisted.
            return base.GetHashCode();
        }

    }
}
