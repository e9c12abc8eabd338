/*
 * Writes service-ticket changes for the mobile side: satisfaction feedback, closing of workflow
 * sub-progress and main progress, ticket state, archiving and ticket edits. Each feedback method
 * runs one SQL batch that finds the newest sub-progress of a process and records a feedback row
 * for it only when none exists yet. The small query and update helpers supply step IDs and
 * sub-progress IDs and write status values that callers combine when closing a ticket. Archive and
 * UpdateService first write ticket columns through ServiceLib.Service().UpdateService and then
 * drive the workflow Activity by saving it if new, reading it, and calling doAction or undoAction.
 * GetUpDateServiceHashtable builds the column map for an edit, adding column groups according to
 * the step's comma-separated interface IDs, and may insert a dispatching record and register file
 * IDs along the way.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using BelleRia.Business.Workflow;
using BelleRia.Entities;
using BelleRia.Ado;
using ServiceLib.Entity;
using ServiceLib.Mobile;

namespace ServiceLib.Mobile
{
	public partial class Service : BusinessBase
	{
        #region 满意度反馈 微信专用
        /// <summary>
        /// Records a customer satisfaction response against the newest sub-progress of ProgressID
        /// and marks ticket BusinessID as called back. The batch inserts only when no SR_Feedback
        /// row exists yet for that ticket and sub-progress. If a row already exists, nothing
        /// changes and no existing row is overwritten. The ReturnCode is whatever
        /// DataSource.Execute reports.
        /// </summary>
        public ReturnCode FeedBackFromApp(FeedBackEntity e)
        {

            // Max(SubProgressID) picks the newest sub-progress of the process. If the process has
            // no sub-progress rows, @SubProgressID stays NULL, and under default ANSI_NULLS the
            // existence test then matches nothing, so the insert runs with a NULL SubProgressID.
            // SCOPE_IDENTITY() takes the identity generated by this batch's insert, which ties
            // SR_Services.LastFeedBackID to the new row.
            string strSQL = @"
            Declare 
              @SubProgressID bigint,
              @LastFeedBackID bigint
              Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
          if not exists(SELECT TOP 1 1 from SR_Feedback with(nolock) where ServiceID=@BusinessID and SubProgressID=@SubProgressID)
          BEGIN
              insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,Satisfaction,CustomerIdea,BackActionDate,Timeliness,FeedBackUserType)
              values(@BusinessID,@SubProgressID,@Mode,@BackUserID,GetDate(),@BackResult,@Satisfaction,@CustomerIdea,GetDate(),@Timeliness,@FeedBackUserType)
              Select @LastFeedBackID=SCOPE_IDENTITY()
              update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID
          END
";
            // Every name the batch reads from outside is bound here. @SubProgressID and
            // @LastFeedBackID are declared inside the SQL and need no parameter.
            ParameterList param = new ParameterList();
            param.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
            param.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, e.ProgressID);
            param.addParameter("@Mode", System.Data.SqlDbType.Int, 0, e.Mode);
            param.addParameter("@BackUserID", System.Data.SqlDbType.BigInt, 0, e.BackUserID);
            param.addParameter("@BackResult", System.Data.SqlDbType.VarChar, 0, e.BackResult);
            param.addParameter("@Satisfaction", System.Data.SqlDbType.VarChar, 0, e.Satisfaction);
            param.addParameter("@CustomerIdea", System.Data.SqlDbType.VarChar, 0, e.CustomerIdea);
            param.addParameter("@Timeliness", System.Data.SqlDbType.VarChar, 0, e.Timeliness);
            param.addParameter("@FeedBackUserType", System.Data.SqlDbType.Int, 0, e.FeedBackUserType);
            ReturnCode r = DataSource.Execute(strSQL, param);
            return r;
        }
        /// <summary>
        /// 缴费成功后调整满意度 回调调用 系统自动默认满意
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBackFromTELLANEX(FeedBackEntity e)
        {

            // Uses the same insert path as FeedBackFromApp and adds IsAuto, plus an ELSE branch.
            // When a row for that sub-progress already exists but its BackUserID, BackResult and
            // Satisfaction are all NULL, that row is filled with this response and the ticket is
            // flagged as called back. LastFeedBackID is not touched in that branch. A row that
            // already holds any of those three values is left as it is, so a recorded response is
            // not replaced by this one.
            string strSQL = @"
              Declare 
              @SubProgressID bigint,
              @LastFeedBackID bigint
              Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
          if not exists(SELECT TOP 1 1 from SR_Feedback with(nolock) where ServiceID=@BusinessID and SubProgressID=@SubProgressID)
          BEGIN
              insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,Satisfaction,CustomerIdea,BackActionDate,Timeliness,FeedBackUserType,IsAuto)
              values(@BusinessID,@SubProgressID,@Mode,@BackUserID,GetDate(),@BackResult,@Satisfaction,@CustomerIdea,GetDate(),@Timeliness,@FeedBackUserType,@IsAuto)
              Select @LastFeedBackID=SCOPE_IDENTITY()
              update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID
          END
		  ELSE BEGIN
		      if exists(SELECT TOP 1 1 from SR_Feedback with(nolock) where ServiceID=@BusinessID and SubProgressID=@SubProgressID 
              and BACKUSERID is null and BackResult is null and Satisfaction is null)
              BEGIN
              update SR_Feedback set Mode=@Mode,BackUserID=@BackUserID,BackDate=GetDate(),BackResult=@BackResult,Satisfaction=@Satisfaction,CustomerIdea=@CustomerIdea,BackActionDate=GETDATE(),
              Timeliness=@Timeliness,FeedBackUserType=@FeedBackUserType,IsAuto=@IsAuto where ServiceID=@BusinessID and SubProgressID=@SubProgressID 
              and BACKUSERID is null and BackResult is null and Satisfaction is null
              update SR_Services set IsCallBack = '1' where ID=@BusinessID
              END
		  END
";
            ParameterList param = new ParameterList();
            param.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
            param.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, e.ProgressID);
            param.addParameter("@Mode", System.Data.SqlDbType.Int, 0, e.Mode);
            param.addParameter("@BackUserID", System.Data.SqlDbType.BigInt, 0, e.BackUserID);
            param.addParameter("@BackResult", System.Data.SqlDbType.VarChar, 0, e.BackResult);
            param.addParameter("@Satisfaction", System.Data.SqlDbType.VarChar, 0, e.Satisfaction);
            param.addParameter("@CustomerIdea", System.Data.SqlDbType.VarChar, 0, e.CustomerIdea);
            param.addParameter("@Timeliness", System.Data.SqlDbType.VarChar, 0, e.Timeliness);
            param.addParameter("@FeedBackUserType", System.Data.SqlDbType.Int, 0, e.FeedBackUserType);
            // IsAuto is always bound to 1 here, so every row this method inserts or fills is
            // marked automatic. e carries no value for it.
            param.addParameter("@IsAuto", System.Data.SqlDbType.Int, 0, 1);
            ReturnCode r = DataSource.Execute(strSQL, param);
            return r;
        }
        /// <summary>
        /// 获得当前流程中有满意度反馈的步骤StepID
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public int GetFeedBackStepID(FeedBackEntity e)
        {
            // Wrapping InterfaceID in commas makes the LIKE match 9 only as a whole list entry.
            // For example, "1,9,15" becomes ",1,9,15," and matches, while "19" becomes ",19," and
            // does not. A NULL InterfaceID concatenates to NULL under default settings and never
            // matches. With no ORDER BY, the StepID returned is not fixed when several steps of
            // the flow carry 9. The method returns 0 when no step does.
            string strSQL = @" select * from WF_FlowStep where  ','+InterfaceID+',' like '%,9,%' and FlowID=@FlowID   ";
            ParameterList param = new ParameterList();
            param.addParameter("@FlowID", System.Data.SqlDbType.BigInt, 0, e.FlowID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, param, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }
        /// <summary>
        /// 获得当前流程中有满意度反馈的步骤StepID
        /// </summary>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        public int GetFeedBackStepID(long FlowID)
        {
            // Runs the same lookup as the FeedBackEntity overload but takes the flow ID directly.
            // Both queries must change together if the interface code or the column changes.
            string strSQL = @" select * from WF_FlowStep where  ','+InterfaceID+',' like '%,9,%' and FlowID=@FlowID   ";
            ParameterList param = new ParameterList();
            param.addParameter("@FlowID", System.Data.SqlDbType.BigInt, 0, FlowID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, param, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }
        /// <summary>
        /// 获得SubProgressID
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public int GetMaxSubProgress(long ProgressID)
        {
            // MAX always yields exactly one row, even when the process has no sub-progress. The
            // Rows.Count check therefore passes, and a missing value arrives as DBNull for
            // CNullToInt to convert. The ID is bound as bigint but returned as int.
            string strSQL = @"  Select Max(SubProgressID) as SubProgressID From WF_SubProgress Where ProgressID=@ProgressID   ";
            ParameterList param = new ParameterList();
            param.addParameter("@ProgressID", System.Data.SqlDbType.BigInt, 0, ProgressID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, param, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["SubProgressID"]);
            }
            return 0;
        }
        /// <summary>
        /// 更新子流程状态及完成时间
        /// </summary>
        /// <param name="ProgressID"></param>
        public void UpdateSubProgress(long SubProgressID,long ProgressID ,string Star )
        {
            // Closes one sub-progress by setting DealDate from the application server's clock as
            // formatted text and OperatorStatus to 4. Advice is built in SQL by placing @Star
            // between two fixed phrases. The two IDs are longs, so they are embedded as numbers.
            // Star is bound as a parameter, and a null Star becomes "", which keeps the
            // concatenated Advice from becoming NULL.
            string strSQL = "Update WF_SubProgress " +
            " Set DealDate='" + PublicFuction.CNullToDate(DateTime.Now, "yyyy-MM-dd HH:mm:ss") + "', OperatorStatus=4 , Advice='业主评价'+@Star+'满意闭单' " +
             " Where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID;
            ParameterList param = new ParameterList();
            param.addParameter("@Star", System.Data.SqlDbType.NVarChar, 0, Star ?? "");
            DataSource.Execute(strSQL, param);
        }
        public void UpdateSubProgress_TELLANEX(long SubProgressID, long ProgressID, string Star)
        {
            // Does the same as UpdateSubProgress except for the leading fixed phrase of Advice.
            // The caller picks the variant to get the wording it needs.
            string strSQL = "Update WF_SubProgress " +
            " Set DealDate='" + PublicFuction.CNullToDate(DateTime.Now, "yyyy-MM-dd HH:mm:ss") + "', OperatorStatus=4 , Advice='七天默认评价'+@Star+'满意闭单' " +
             " Where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID;
            ParameterList param = new ParameterList();
            param.addParameter("@Star", System.Data.SqlDbType.NVarChar, 0, Star ?? "");
            DataSource.Execute(strSQL, param);
        }
        /// <summary>   
        ///更新主流程进度
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <param name="StepID"></param>
        public void UpdateMainProgress(long BusinessID,int StepID)
        {
            // Moves the ticket's main process to StepID and sets ProgressStatus to 5. The WHERE
            // clause matches on BusinessID alone, so every WF_MainProgress row with that business
            // ID is updated. The ReturnCode from Execute is discarded.
            string strSQL = "Update WF_MainProgress " +
            " Set CurrentStep=" + StepID + ",ProgressStatus=5 where BusinessID=" + BusinessID;
            DataSource.Execute(strSQL, null);
        }
        /// <summary>
        /// 更新工单状态-修改为已完成
        /// </summary>
        /// <param name="BusinessID"></param>
        public void FinishService(long BusinessID)
        {
            // Sets ServiceState to 3 on the ticket. As in UpdateMainProgress, the ReturnCode from
            // Execute is discarded.
            string strSQL = "Update SR_Services " +
            " Set ServiceState=3 where ID=" + BusinessID;
            DataSource.Execute(strSQL, null);
        }
        #endregion

        #region 归档操作

        /// <summary>
        /// 归档操作，返回操作结果
        /// </summary>
        /// <param name="e">实体对象</param>
        /// <returns></returns>
        public ReturnCode Archive(ref ArchiveEntity e)
        {
            // Both archiving and unarchiving write the ticket columns first. Only a real change at
            // step 5 (LastIsArchive differs from IsArchive) then moves the workflow: forward
            // through the step's action when archiving, or back through undoAction when
            // unarchiving. Because e is passed by ref, the caller gets the new CurrentStep and
            // LastIsArchive. Any IsArchive value other than 1 takes the unarchive path.
            ReturnCode rc = new ReturnCode();
            Hashtable updateValues;
            Service.FlowStep fs;
            Activity activity;
            if (e.IsArchive == 1)
            {
                updateValues = new Hashtable();
                // ArchiveTime is stored as a "yyyy-MM-dd HH:mm" string with no seconds. Inside
                // this branch IsArchive is 1, so both the time and the remark are always taken
                // from e.
                updateValues.Add("ArchiveTime", e.IsArchive == 0 ? "NULL" : e.ArchiveTime.ToString("yyyy-MM-dd HH:mm"));
                updateValues.Add("ArchiveRemark", e.IsArchive == 0 ? "NULL" : e.ArchiveRemark);
                updateValues.Add("IsArchive", e.IsArchive);
                // ArchiveUserID is set to the current user only on the first archive at step 5.
                // Re-saving an already archived ticket does not send this column.
                if (e.CurrentStep == 5 && e.IsArchive == 1 && e.LastIsArchive != e.IsArchive)
                {
                    updateValues.Add("ArchiveUserID", SystemUsers.UserID);
                }
                // The column update runs before the workflow action, and its rc is what the method
                // returns. The action below runs without checking rc.
                rc = new ServiceLib.Service().UpdateService(e.ID, updateValues);

                //给当前工单流程增加归档项目
                if (e.CurrentStep == 5 && e.IsArchive == 1 && e.LastIsArchive != e.IsArchive)
                {
                    // GetAction supplies the action ID, name and jump step configured for step 5
                    // of this flow. An activity that is not yet persistent is saved first, and
                    // read() is called in both cases before CurrProgress is used.
                    fs = GetAction(e.FlowID, e.CurrentStep);
                    activity = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                    if (!activity.IsPersistent)
                    {
                        activity.save();
                    }

                    activity.read();
                    EInformation entity = new EInformation();
                    // The format string has a single placeholder, so Advice holds only the action
                    // name. The jump step name is passed but not printed.
                    entity.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                    entity.UserId = SystemUsers.UserID;
                    activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(fs.ActionID), entity);
                    // Writing JumpStep back lets the caller's entity show the step the action
                    // moved to. For instance, step 5 with a JumpStep of 6 leaves e.CurrentStep at
                    // 6.
                    e.CurrentStep = fs.JumpStep;
                }
            }
            else
            {
                updateValues = new Hashtable();
                // The literal string "NULL" is sent for the two archive columns.
                // UpdateService(ServiceEntity) uses the same convention for empty dates.
                updateValues.Add("ArchiveTime", "NULL");
                updateValues.Add("ArchiveRemark", "NULL");
                updateValues.Add("IsArchive", e.IsArchive);
                rc = new ServiceLib.Service().UpdateService(e.ID, updateValues);
                // Only a ticket at step 5 that was archived and is now unarchived rolls the
                // workflow back. It goes through the same save-then-read sequence as the archive
                // path before undoAction.
                if (e.CurrentStep == 5 && e.IsArchive == 0 && e.LastIsArchive != e.IsArchive)
                {
                    activity = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                    if (!activity.IsPersistent)
                    {
                        activity.save();
                    }

                    activity.read();
                    activity.CurrProgress.undoAction(activity);
                }
            }
            // Storing the new state as the last one makes a repeat call with the same IsArchive a
            // plain column update, with no second action or undo.
            e.LastIsArchive = e.IsArchive;

            return rc;
        }

        #endregion

        #region 修改工单
        /// <summary>
        /// 修改工单
        /// </summary>
        /// <param name="e"></param>
        public ReturnCode UpdateService(ServiceEntity e)
        {
            // Saves the edited ticket and then moves the workflow. A ticket at step 1 goes through
            // doFlowAction, and a ticket with no process yet gets its default flow started and its
            // first action run. No workflow step happens unless the column update reports a Code
            // greater than 0.
            Hashtable updateValues = new Hashtable();

            updateValues.Add("PrecinctID", e.PrecinctID);
            updateValues.Add("ServiceKind", e.ServiceKind);
            updateValues.Add("CustomerRoomName", e.CustomerRoomName);
            updateValues.Add("CustomerRoomID", e.CustomerRoomID);
            updateValues.Add("CustomerName", e.CustomerName);
            updateValues.Add("CustomerUserID", e.CustomerUserID);
            updateValues.Add("CustomerDepartmentID", e.CustomerDepartmentID);
            updateValues.Add("CustomerDepartmentName", e.CustomerDepartmentName);
            updateValues.Add("CustomerID", e.CustomerID);
            updateValues.Add("CustomerRemark", e.CustomerRemark);
            updateValues.Add("ContactName", e.ContactName);
            updateValues.Add("ContactPhone", e.ContactPhone);
            updateValues.Add("ReceptionDate", e.ReceptionDate);
            updateValues.Add("Sources", e.Sources);
            updateValues.Add("ServiceLevel", e.ServiceLevel);
            updateValues.Add("ServiceTypeID", e.ServiceTypeID);
            updateValues.Add("IsChargePay", e.IsChargePay);
            updateValues.Add("Title", e.Title);
            updateValues.Add("Content", e.Content);
            // An empty string from CNullToDate counts as "no date" and is stored as the literal
            // "NULL". Otherwise the date is written to the minute, so 14:05:59 is written as
            // 14:05.
            updateValues.Add("AppointDate", String.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointDate, "yyyy-MM-dd")) ? "NULL" : e.AppointDate.ToString("yyyy-MM-dd HH:mm"));
            updateValues.Add("ExpectedDate", String.IsNullOrEmpty(PublicFuction.CNullToDate(e.ExpectedDate, "yyyy-MM-dd")) ? "NULL" : e.ExpectedDate.ToString("yyyy-MM-dd HH:mm"));

			ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, updateValues);

            if (rc.Code > 0)
            {
                //判断当前是新建的工单，并且提交到业主报修步骤
                if (e.CurrentStep == 1)
                {
                    // doFlowAction takes e by ref, so it can change the entity the caller holds.
                    doFlowAction(ref e);
                }
                else
                {
                    // All three checks must agree that no process exists: the entity has step 0
                    // and process 0, and GetProgressID finds none for this business ID. An entity
                    // with outdated IDs therefore does not start a second process.
                    if (e.CurrentStep == 0 && e.ProgressID == 0 && GetProgressID(e.BusinessID) == 0)
                    {
                        // GetDefaultFlowID picks a flow from the style, the current user and the
                        // precinct. A result of 0 or less ends the method with Code -3, after the
                        // ticket columns have already been saved.
                        int FlowID = GetDefaultFlowID(e.StyleID, SystemUsers.UserID, e.PrecinctID);
                        if (FlowID <= 0)
                        {
                            rc.Code = -3;
                            rc.Summary = "找不到当前项目对应的流程，请先设置相应流程！";
                            return rc;    
                        }
                        int stepID = 1;                    
                       
                        // Step 1's action is looked up before the process is started. StartFlow
                        // returns the new process ID, which is used only here and is not copied
                        // into e.
                        Service.FlowStep fs = GetAction(FlowID, stepID);

                        int ProgressID = StartFlow(FlowID.ToString(), e.BusinessID, e.Title);

                        // Uses the same persist-then-read sequence as Archive, then runs step 1's
                        // action with the current user and the action name as advice.
                        Activity activity = GetActivity(ProgressID, FlowID, 1);
                        if (!activity.IsPersistent)
                        {
                            activity.save();
                        }

                        activity.read();
                        EInformation entity = new EInformation();
                        entity.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                        entity.UserId = SystemUsers.UserID;
                        activity.CurrProgress.doAction(activity, PublicFuction.CNullToInt(fs.ActionID), entity);
                    }
                }
            }

			return rc;
		}

        /// <summary>
        /// 获取修改工单哈希
        /// </summary>
        /// <param name="e"></param>
        public System.Collections.Hashtable GetUpDateServiceHashtable(ServiceEntity e)
        {
            // Builds the column map for saving an edited ticket without writing the ticket itself,
            // though it can insert a dispatching record and call SetFileID along the way. Core
            // fields are always present, and the rest depend on the step's InterfaceID list, with
            // each recognised ID adding its own group. Hashtable.Add throws on a duplicate key, so
            // groups that can overlap use the indexer or a ContainsKey check instead.
            Hashtable updateValues = new Hashtable();
            updateValues.Add("PrecinctID", e.PrecinctID);
            updateValues.Add("ServiceKind", e.ServiceKind);
            updateValues.Add("CustomerRoomName", e.CustomerRoomName);
            updateValues.Add("CustomerRoomID", e.CustomerRoomID);
            updateValues.Add("CustomerName", e.CustomerName);
            updateValues.Add("CustomerUserID", e.CustomerUserID);
            updateValues.Add("CustomerDepartmentID", e.CustomerDepartmentID);
            updateValues.Add("CustomerDepartmentName", e.CustomerDepartmentName);
            updateValues.Add("CustomerID", e.CustomerID);
            updateValues.Add("CustomerRemark", e.CustomerRemark);
            updateValues.Add("ContactName", e.ContactName);
            updateValues.Add("ContactPhone", e.ContactPhone);
            updateValues.Add("CustomerPhone", e.CustomerPhone);
            updateValues.Add("ReceptionDate", e.ReceptionDate);
            updateValues.Add("Sources", e.Sources);
            updateValues.Add("ServiceLevel", e.ServiceLevel);
            updateValues.Add("ServiceTypeID", e.ServiceTypeID);
            updateValues.Add("MultiServiceTypeID", PublicFuction.CNullToStr(e.MultiServiceTypeID));
            // IsWarranty is sent only when it is positive, and IsChargePay only when BusinessID is
            // 0. Otherwise those columns are left out of the map.
            if (e.IsWarranty > 0) updateValues.Add("IsWarranty", e.IsWarranty);
            updateValues.Add("IsDirectReply", e.IsDirectReply);
            updateValues.Add("IsNightService", e.IsNightService);
            if (e.BusinessID == 0) {
               updateValues.Add("IsChargePay", e.IsChargePay);
            }
            updateValues.Add("Site", e.Site);
            updateValues.Add("Title", e.Title);
            updateValues.Add("Content", e.Content);
            // An IsTitle of 0 is treated as unset and replaced by the stored value from
            // GetIsTitleById.
            if (e.IsTitle == 0)
            {
                e.IsTitle = GetIsTitleById(e.BusinessID);
            }
            updateValues.Add("IsTitle", e.IsTitle);
            updateValues.Add("AppointDate", String.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointDate, "yyyy-MM-dd")) ? "NULL" : e.AppointDate.ToString("yyyy-MM-dd HH:mm"));
            updateValues.Add("ExpectedDate", String.IsNullOrEmpty(PublicFuction.CNullToDate(e.ExpectedDate, "yyyy-MM-dd")) ? "NULL" : e.ExpectedDate.ToString("yyyy-MM-dd HH:mm"));
            
            //根据主流程是否包含接口判断是否需要修改相应数据表
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                string[] InterfaceIDs = e.InterfaceID.ToString().Split(',');
                if (IsInInterface(InterfaceIDs, "18"))//前台派工警员对数据更新
                {
                    //添加派工表
                    if (e.Order != null && e.Order.Count > 0)
                    {
                        // Only the first order in e.Order is stored. It is stamped with the
                        // ticket, flow and step, SubProgressID 1, and the current user and
                        // department as creator and dispatcher. Dispatching.Add returns the new ID
                        // through ref, and that ID becomes LastDispatchingID.
                        Entity.OrderEntity order = e.Order[0];
                        order.BusinessID = e.BusinessID;
                        order.FlowID = e.FlowID;
                        order.StepID = e.StepID;
                        order.SubProgressID = 1;
                        order.CreateUserID = SystemUsers.UserID;
                        order.DispatchingUserID = order.CreateUserID;
                        order.DispatchingDepartment = SystemUsers.DepartmentID;
                        long ID = 0;
                        new Dispatching().Add(order,ref ID);
                        order.ID = ID;
                        updateValues.Add("LastDispatchingID", order.ID);
                    }
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd"))) updateValues.Add("BaseFinishTime", e.BaseFinishTime);
                    // A DistributeDate that formats as empty falls back to DateTime.Now.
                    e.DistributeDate = !string.IsNullOrEmpty(PublicFuction.CNullToDate(e.DistributeDate, "yyyy-MM-dd HH:mm")) ? e.DistributeDate : DateTime.Now;
                    // When either the order user or the order department is missing, the user list
                    // is replaced by BindUsers and the rest comes from GetAcceptByUserId.
                    // Department and post come from the first row, and user names come from every
                    // row. Names are appended to any existing OrderUserName, so rows "A" and "B"
                    // with an empty start give "A,B" once the trailing comma is trimmed.
                    if (string.IsNullOrEmpty(e.OrderUserID)|| e.OrderDepartment == 0)
                    {
                        e.OrderUserID = e.BindUsers;
                        DataTable dt = GetAcceptByUserId(e.OrderUserID);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            e.OrderDepartment = PublicFuction.CNullToInt64(dt.Rows[0]["DepartmentID"]);
                            e.OrderDepartmentName = PublicFuction.CNullToStr(dt.Rows[0]["DepartmentName"]);
                            e.OrderPostID = PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
                            e.OrderPostName = PublicFuction.CNullToStr(dt.Rows[0]["ParamValueName"]);
                            //派工人名称
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                e.OrderUserName = e.OrderUserName + dt.Rows[i]["UserName"] + ",";
                            }
                            e.OrderUserName = e.OrderUserName.TrimEnd(',');
                        }
                    }
                    // The dispatch fields are added after the lookup above, so values resolved
                    // from BindUsers are the ones saved.
                    updateValues.Add("DistributeDate", e.DistributeDate);
                    updateValues.Add("OriginID", e.OriginID);
                    updateValues.Add("OrderUserID", e.OrderUserID);
                    updateValues.Add("OrderUserName", e.OrderUserName);
                    updateValues.Add("OrderDepartment", e.OrderDepartment);
                    updateValues.Add("OrderDepartmentName", e.OrderDepartmentName);
                    // A DispatchingUserID of 0, or a DispatchingUserName equal to "", falls back
                    // to the current user. A null name is kept as it is.
                    updateValues.Add("DispatchingUserID", e.DispatchingUserID == 0 ? SystemUsers.UserID : e.DispatchingUserID);
                    updateValues.Add("DispatchingUserName", e.DispatchingUserName == "" ? SystemUsers.UserName : e.DispatchingUserName);
                    updateValues.Add("DispatchingRemark", e.DispatchingRemark);
                    updateValues.Add("OrderPostID", e.OrderPostID);
                    updateValues.Add("OrderPostName", e.OrderPostName);
                    updateValues.Add("MaterialsAmount", e.MaterialsAmount);
                    updateValues.Add("ManagementType", e.ManagementType);
                    updateValues.Add("PurveyID", e.PurveyID);
                }

                if (IsInInterface(InterfaceIDs, "21"))
                {
                    // Interface 21 copies the check fields as given, with no defaults applied.
                    updateValues.Add("CheckDate", e.CheckDate);
                    updateValues.Add("CheckUserID", e.CheckUserID);
                    updateValues.Add("CheckUserName", e.CheckUserName);
                    updateValues.Add("CheckDepartment", e.CheckDepartment);
                    updateValues.Add("CheckDepartmentName", e.CheckDepartmentName);
                    updateValues.Add("CheckRemark", e.CheckRemark);
                }

                if (IsInInterface(InterfaceIDs, "23"))//更新质检
                {
                    updateValues.Add("ReviewDate", e.ReviewDate);
                    updateValues.Add("ReviewUserID", e.ReviewUserID);
                    updateValues.Add("ReviewUserName", e.ReviewUserName);
                    updateValues.Add("ReviewDepartment", e.ReviewDepartment);
                    updateValues.Add("ReviewDepartmentName", e.ReviewDepartmentName);
                    updateValues.Add("ReviewRemark", e.ReviewRemark);
                }

                if (IsInInterface(InterfaceIDs, "22"))//更新验收
                {
                    updateValues.Add("AcceptanceDate", e.AcceptanceDate);
                    updateValues.Add("AcceptanceUserID", e.AcceptanceUserID);
                    updateValues.Add("AcceptanceUserName", e.AcceptanceUserName);
                    updateValues.Add("AcceptanceResult", e.AcceptanceResult);
                    updateValues.Add("AcceptanceRemark", e.AcceptanceRemark);
                    // A photo ID of 0 is replaced by a new ID from SystemFile.getFileId before it
                    // is stored. SetFileID is then called with the final ID and the column name,
                    // and the same pattern repeats for each photo and attachment column below.
                    long AcceptancePhoto = e.AcceptancePhoto;
                    if (AcceptancePhoto == 0) AcceptancePhoto = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues.Add("AcceptancePhoto", AcceptancePhoto);
                    SetFileID(AcceptancePhoto, "AcceptancePhoto");
                }

                if (IsInInterface(InterfaceIDs, "1"))//更新维修反馈
                {
                    // Interface 1 adds the repair-feedback keys with Add. Groups 15, 16 and 17
                    // later overwrite several of the same keys through the indexer, which lets
                    // them all apply in one call without a duplicate-key exception.
                    updateValues.Add("ArriveDate", e.ArriveDate);
                    updateValues.Add("AccomplishTime", e.AccomplishTime);
                    updateValues.Add("SpotCircs", e.SpotCircs);
                    updateValues.Add("MaterialInfo", e.MaterialInfo);
                    updateValues.Add("BackOrderUserID", e.BackOrderUserID);
                    updateValues.Add("BackOrderUserName", e.BackOrderUserName);
                    updateValues.Add("WorkHour", e.WorkHour);
                    updateValues.Add("IsBuildReason", e.IsBuildReason);
                    updateValues.Add("Nature", e.Nature);
                    long PhotoAnnexID = e.PhotoAnnexID;
                    if (PhotoAnnexID == 0) PhotoAnnexID = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues.Add("PhotoAnnexID", PhotoAnnexID);
                    SetFileID(PhotoAnnexID, "PhotoAnnexID");
                    long DealPhoto = e.DealPhoto;
                    if (DealPhoto == 0) DealPhoto = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues.Add("DealPhoto", DealPhoto);
                    SetFileID(DealPhoto, "DealPhoto");
                    // EquipID is sent only when it converts to a number greater than 0.
                    if (PublicFuction.CNullToInt64(e.EquipID)>0)updateValues.Add("EquipID", e.EquipID);
                    long ConfirmationForm = e.ConfirmationForm;
                    if (ConfirmationForm == 0) ConfirmationForm = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues.Add("ConfirmationForm", ConfirmationForm);
                    SetFileID(ConfirmationForm, "ConfirmationForm");
                    updateValues.Add("RepairPrice", e.RepairPrice);
                    // If group 18 already added ManagementType and PurveyID, those values are
                    // kept. Otherwise a ManagementType of 0 is refilled, along with PurveyID, from
                    // the ticket's stored values before both are added.
                    if (!updateValues.ContainsKey("ManagementType"))
                    {
                        if (e.ManagementType == 0)//自送还是外送
                        {
                            DataTable dt = new DataTable();
                            dt = GetManagementTypeById(e.BusinessID);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                e.ManagementType = PublicFuction.CNullToInt(dt.Rows[0]["ManagementType"]);
                                e.PurveyID = PublicFuction.CNullToStr(dt.Rows[0]["PurveyID"]);

                            }
                        }
                        updateValues.Add("ManagementType", e.ManagementType);
                        updateValues.Add("PurveyID", e.PurveyID);
                    }
                }

                if (IsInInterface(InterfaceIDs, "15"))//维修更新
                {
                    // Groups 15, 16 and 17 set the same four feedback keys and reuse a DealPhoto
                    // already chosen by an earlier group. With InterfaceID "1,15" and e.DealPhoto
                    // 0, group 1 gets a new file ID and group 15 reads that same ID back instead
                    // of requesting another. The stored value is a boxed long, which the (long)
                    // cast unboxes. Group 15 also adds ProblemReason and Solution, and the
                    // back-order user becomes the current user as a string.
                    updateValues.Add("ProblemReason", e.ProblemReason);
                    updateValues.Add("Solution", e.Solution);
                    updateValues["SpotCircs"] = e.SpotCircs;
                    updateValues["MaterialInfo"] = e.MaterialInfo;
                    updateValues["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    updateValues["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    long DealPhoto = updateValues.ContainsKey("DealPhoto") ? (long)updateValues["DealPhoto"] : e.DealPhoto;
                    if (DealPhoto == 0) DealPhoto = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues["DealPhoto"] = DealPhoto;
                    SetFileID(DealPhoto, "DealPhoto");
                }

                if (IsInInterface(InterfaceIDs, "16"))//完结更新
                {
                    // Group 16 does the same as group 15 without ProblemReason and Solution.
                    updateValues["SpotCircs"] = e.SpotCircs;
                    updateValues["MaterialInfo"] = e.MaterialInfo;
                    updateValues["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    updateValues["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    long DealPhoto = updateValues.ContainsKey("DealPhoto") ? (long)updateValues["DealPhoto"] : e.DealPhoto;
                    if (DealPhoto == 0) DealPhoto = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues["DealPhoto"] = DealPhoto;
                    SetFileID(DealPhoto, "DealPhoto");
                }

                if (IsInInterface(InterfaceIDs, "17"))//维修更新
                {
                    // Group 17 repeats group 16, reusing any DealPhoto already in the map.
                    updateValues["SpotCircs"] = e.SpotCircs;
                    updateValues["MaterialInfo"] = e.MaterialInfo;
                    updateValues["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    updateValues["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    long DealPhoto = updateValues.ContainsKey("DealPhoto") ? (long)updateValues["DealPhoto"] : e.DealPhoto;
                    if (DealPhoto == 0) DealPhoto = new BelleRia.Ado.SystemFile().getFileId();
                    updateValues["DealPhoto"] = DealPhoto;
                    SetFileID(DealPhoto, "DealPhoto");

                }

                if (IsInInterface(InterfaceIDs, "20"))//更新回访
                {
                    // Group 20 copies the feedback assignment fields as given.
                    updateValues.Add("FeedBackUserID", e.FeedBackUserID);
                    updateValues.Add("FeedBackUserName", e.FeedBackUserName);
                    updateValues.Add("FeedBackArrangeUserID", e.FeedBackArrangeUserID);
                    updateValues.Add("FeedBackArrangeUserName", e.FeedBackArrangeUserName);
                    updateValues.Add("FeedBackArrangeDateTime", e.FeedBackArrangeDateTime);
                }
                if (IsInInterface(InterfaceIDs, "25"))//第三方单位核实
                {
                    updateValues.Add("ContactUnitName", e.ContactUnitName);
                    updateValues.Add("ContactDateTime", e.ContactDateTime);
                    updateValues.Add("ContactFeedBackDetail", e.ContactFeedBackDetail);
                    updateValues.Add("ThirdUnit", e.ThirdUnit);
                    // The third-unit name, detail and photo are added only when ThirdUnit is 1.
                    // With any other value they are left out of the map, while ThirdUnit itself is
                    // always sent.
                    if (e.ThirdUnit == 1)
                    {
                        updateValues.Add("ThirdContactUnitName", e.ThirdContactUnitName);
                        updateValues.Add("ThirdContactFeedBackDetail", e.ThirdContactFeedBackDetail);
                        long ThirdUnitPhoto = e.ThirdUnitPhoto;
                        if (ThirdUnitPhoto == 0) ThirdUnitPhoto = new BelleRia.Ado.SystemFile().getFileId();
                        updateValues.Add("ThirdUnitPhoto", ThirdUnitPhoto);
                        SetFileID(ThirdUnitPhoto, "ThirdUnitPhoto");
                    }

                }
                if (IsInInterface(InterfaceIDs, "26"))//现场勘察
                {
                    // Group 26 copies the four site-survey fields as given.
                    updateValues.Add("SiteSurvey", e.SiteSurvey);
                    updateValues.Add("SiteDateTime", e.SiteDateTime);
                    updateValues.Add("SiteFeedBackDetail", e.SiteFeedBackDetail);
                    updateValues.Add("SiteReservationDateTime", e.SiteReservationDateTime);
                }
            }

            // The map is returned for the caller to save. Any dispatching record and SetFileID
            // calls above have already taken effect by this point.
            return updateValues;
		}
        #endregion
    }
}
