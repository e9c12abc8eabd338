/*
 * Creates, updates and merges service reports for the mobile side of a partial Service class,
 * pairing each database update with a workflow step. CreateService inserts a new report, fills
 * extra columns, may add a dispatching order and a call record, then starts the flow and performs
 * its first action; when an ID is already set it hands off to UpdateService instead.
 * UpdateServiceNew writes the fields chosen by the comma-separated InterfaceID codes, runs the
 * selected workflow action, sets e.Message and may post the result to outside services. It then
 * repeats the update for each merged report through UpdateMergeService and MergeServiceHashtable,
 * which overwrite e.BusinessID and e.ProgressID in place, so one entity is reused for every merged
 * row. The remaining methods add call records and maintenance rows and run a stored procedure
 * keyed by user, report and step.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;
using BelleRia.Business.Workflow;
using ServiceLib.CallCenter;
using ServiceLib.Entity;
using Newtonsoft.Json;

namespace ServiceLib.Mobile
{
    /// <summary>
    /// 服务类
    /// 新增服务报事，更新服务报事，合并报事
    /// </summary>
    public partial class Service : BelleRia.BusinessBase
    {

        #region 合并报事

        /// <summary>
        /// Builds the column/value table used to update one merged report from the fields of e,
        /// with one section for each InterfaceID code present. It also writes into e itself and may
        /// insert a dispatching record, so calling it is not free of side effects.
        /// </summary>
        public Hashtable MergeServiceHashtable(ServiceEntity e, long BusinessID, int ProgressID)
        {
            // These two assignments overwrite the caller's entity, so after the call e.BusinessID
            // and e.ProgressID point at the merged report, not the one the caller started with.
            e.BusinessID = BusinessID;
            e.ProgressID = ProgressID;
            System.Collections.Hashtable Ht = new System.Collections.Hashtable();
            // A null or empty InterfaceID skips every section, and the method returns an empty
            // table.
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                // Codes are matched exactly after splitting on commas, so "1,18" enables both the
                // "1" and "18" sections, while "118" enables neither.
                string[] InterfaceList = e.InterfaceID.ToString().Split(',');
                // Hashtable.Add throws on a repeated key. Keys shared by sections 1, 15, 16 and 17
                // are set by index there, so a later section overwrites an earlier one.
                if (IsInInterface(InterfaceList, "18"))//报事派工表的修改
                {
                    // Only the first order in the list is used, and nothing is dispatched when the
                    // list is null or empty.
                    if (e.Order != null && e.Order.Count > 0)
                    {
                        OrderEntity Order = e.Order[0];

                        // The order is bound to the report's current business, flow and step, with
                        // the current user as both creator and dispatcher.
                        Order.BusinessID = e.BusinessID;
                        Order.FlowID = e.FlowID;
                        Order.StepID = e.StepID;
                        Order.SubProgressID = 1;
                        Order.CreateUserID = BelleRia.Ado.SystemUsers.UserID;
                        Order.DispatchingUserID = Order.CreateUserID;
                        Order.DispatchingDepartment = BelleRia.Ado.SystemUsers.DepartmentID;
                        // Dispatching.Add returns the new record ID through the ref argument; that
                        // ID is then stored as LastDispatchingID.
                        long id = 0;
                        new Dispatching().Add(Order, ref id);

                        Order.ID = id;
                        Ht.Add("LastDispatchingID", Order.ID);

                    }

                    // The dates are added only when CNullToDate gives a non-empty "yyyy-MM-dd"
                    // text, so an unset date leaves the existing column alone.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd"))) Ht.Add("BaseFinishTime", e.BaseFinishTime);
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.DistributeDate, "yyyy-MM-dd"))) Ht.Add("DistributeDate", e.DistributeDate);

                    // In this section dispatching user fields come from e, while the order record
                    // above uses the logged-in user as its dispatcher.
                    Ht.Add("OriginID", e.OriginID);
                    Ht.Add("OrderUserID", e.OrderUserID);
                    Ht.Add("OrderUserName", e.OrderUserName);
                    Ht.Add("OrderDepartment", e.OrderDepartment);
                    Ht.Add("OrderDepartmentName", e.OrderDepartmentName);
                    Ht.Add("DispatchingUserID", e.DispatchingUserID);
                    Ht.Add("DispatchingUserName", e.DispatchingUserName);
                    Ht.Add("DispatchingRemark", e.DispatchingRemark);
                    Ht.Add("OrderPostID", e.OrderPostID);
                    Ht.Add("OrderPostName", e.OrderPostName);
                    Ht.Add("ManagementType", e.ManagementType);
                    Ht.Add("PurveyID", e.PurveyID);
                }

                // Completion fields are written only when the style is "W" or the current company
                // ID is 229; for any other style or company, code "1" adds nothing.
                if (IsInInterface(InterfaceList, "1") && (e.StyleID == "W" || BelleRia.Ado.SystemCompany.Company.CompanyID == 229))
                {//报事完成信息的修改
                    // Example: with InterfaceID "1,15", the BackOrderUserID and BackOrderUserName
                    // added here are replaced in section 15 by the logged-in user's values.
                    Ht.Add("ArriveDate", e.ArriveDate);
                    Ht.Add("AccomplishTime", e.AccomplishTime);
                    Ht.Add("SpotCircs", e.SpotCircs);
                    Ht.Add("BackOrderUserID", e.BackOrderUserID);
                    Ht.Add("BackOrderUserName", e.BackOrderUserName);
                    Ht.Add("WorkHour", e.WorkHour);

                    // A zero attachment ID means none exists yet, so a new file ID is taken from
                    // SystemFile before the column is written.
                    long tempPhotoID = e.PhotoAnnexID;
                    if (tempPhotoID == 0) tempPhotoID = new BelleRia.Ado.SystemFile().getFileId();
                    Ht.Add("PhotoAnnexID", tempPhotoID);//报事完成前照片

                    // SetFileID receives the same ID that was written to the table, so the column
                    // and the file entry match.
                    SetFileID(tempPhotoID, "PhotoAnnexID");

                    long tempDealFile = e.DealPhoto;
                    if (tempDealFile == 0) tempDealFile = new BelleRia.Ado.SystemFile().getFileId();
                    Ht.Add("DealPhoto", tempDealFile);  //报事完成后照片
                    SetFileID(tempDealFile, "DealPhoto");

                    long tempConfirmationForm = e.ConfirmationForm;
                    if (tempConfirmationForm == 0) tempConfirmationForm = new BelleRia.Ado.SystemFile().getFileId();
                    Ht.Add("ConfirmationForm", tempConfirmationForm);  //确认单
                    SetFileID(tempConfirmationForm, "ConfirmationForm");
                }
                // Sections 15, 16 and 17 write the same three keys through the indexer, so they
                // can appear together or alongside section 1 without a duplicate-key error.
                if (IsInInterface(InterfaceList, "15"))//装修报事等，离场反馈
                {
                    // ProblemReason and Solution are added only here, so Add cannot collide with
                    // another section.
                    Ht.Add("ProblemReason", e.ProblemReason);
                    Ht.Add("Solution", e.Solution);
                    Ht["SpotCircs"] = e.SpotCircs;
                    Ht["BackOrderUserID"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserID);
                    Ht["BackOrderUserName"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserName);
                }
                if (IsInInterface(InterfaceList, "16"))
                {
                    Ht["SpotCircs"] = e.SpotCircs;
                    Ht["BackOrderUserID"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserID);
                    Ht["BackOrderUserName"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserName);
                }
                if (IsInInterface(InterfaceList, "17"))
                {
                    Ht["SpotCircs"] = e.SpotCircs;
                    Ht["BackOrderUserID"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserID);
                    Ht["BackOrderUserName"] = PublicFuction.CNullToStr(BelleRia.Ado.SystemUsers.UserName);
                }
            }
            // The table may be empty; UpdateService is still called with it by UpdateMergeService.
            return Ht;
        }

        /// <summary>
        /// 修改合并的报事
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode UpdateServiceNew(ServiceEntity e)
        {
            // The field table comes from GetUpDateServiceHashtable; workflow work runs only when
            // the update returns a positive code.
            Hashtable hashTable = GetUpDateServiceHashtable(e);
            ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, hashTable);
            if (rc.Code > 0)
            {
                try
                {
                    // The action is looked up from the flow, the current step and the requested
                    // action ID; the activity is loaded for the report's progress at that step.
                    int CurrStep = e.StepID;
                    FlowStep Act = GetAction(e.FlowID, CurrStep, e.ActionId);
                    Activity a = GetActivity(e.ProgressID, e.FlowID, CurrStep);
                    // A non-persistent activity is saved first so that read() and the later
                    // doAction work on a stored instance.
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    // The workflow note carries the action name as its advice and the logged-in
                    // user as its author.
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();

                    info.Advice = string.Format("{0}", Act.ActionName);
                    info.UserId = BelleRia.Ado.SystemUsers.UserID;
                    // IsChoice 1 is the path where the user picks the next handlers; otherwise the
                    // step is either the final one or an action flagged 5.
                    if (e.IsChoice == 1)
                    {
                        // The next handler names are taken from BindUsers before the action runs,
                        // for use in the message and the sub-progress text.
                        string NextSetpUserName = GetNextSetpUserName(e.BindUsers);
                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);//判断为重新安排工作，则服务类型需要修改掉
                        // The chosen users are registered on the step the action jumps to, after
                        // doAction has moved the progress.
                        new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(e.ProgressID, e.FlowID, Act.JumpStep, e.BindUsers);
                        string[] InterfaceList = PublicFuction.CNullToStr(e.InterfaceID).Split(',');
                        // An internal report (ServiceKind 1) in a finishing section is closed at
                        // once through FeedBackFromApp when system parameter "60203006"/"44" is 0;
                        // otherwise the message names the next handlers when any exist.
                        if (e.ServiceKind == 1 && (IsInInterface(InterfaceList, "15") || IsInInterface(InterfaceList, "16") ||
                           IsInInterface(InterfaceList, "17") || (IsInInterface(InterfaceList, "1") && e.StyleID == "W"))
                           && PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("60203006", "44")) == 0)//内部报事
                        {
                            new Service().FeedBackFromApp(PublicFuction.CNullToInt(e.BusinessID));
                            e.Message = string.Format("内部报事已完成");
                        }
                        else if (NextSetpUserName != "")
                        {
                            e.Message = "报事已提交至: \n" + NextSetpUserName;
                        }

                        // When parameter "60203006"/"35" is "1" and parameter "36" equals the
                        // action name, the sub-progress text becomes "waiting for <next handler>
                        // to accept".
                        if (new BelleRia.Ado.SystemParamValue().getParamValue("60203006", "35") == "1" && new BelleRia.Ado.SystemParamValue().getParamValue("60203006", "36") == Act.ActionName)//如果派工存在并且文案是转接给谁，那么文案改成等待xx接单
                        {
                            updateYGC_SubProgress(e.ProgressID, string.Format("等待{0}接单", NextSetpUserName));
                        }

                        // With parameter "60204041"/"4" set to "1", the state is posted only when
                        // ServiceLib.Service reports state 7 or 2.
                        if (new BelleRia.Ado.SystemParamValue().getParamValue("60204041", "4").Equals("1"))
                        {
                            int ServiceState = new ServiceLib.Service().GetServiceState(e.BusinessID);
                            if (ServiceState == 7 || ServiceState == 2)
                            {
                                Hashtable hashtable = new Hashtable();
                                hashtable["ID"] = e.BusinessID;
                                new ServiceLib.Service().PostToLSForSyncServiceState(hashtable);
                            }
                        }
                    }
                    else
                    {
                        // StepFlag 3 ends the flow with the requested action and sets the
                        // completion message that later checks compare against.
                        if (e.StepFlag == 3)
                        {
                            //最后的完成操作 ,结束流程
                            a.CurrProgress.doAction(a, e.ActionId, info);
                            e.Message = "报事已完成";
                        }
                        FlowStep a1 = GetAction(e.FlowID, e.StepID, e.ActionId);
                        // A non-final step whose action has ActionFlag 5 also counts as
                        // completion; when StepFlag is 3 this second doAction is skipped, so the
                        // action runs once.
                        if (e.StepFlag != 3 && a1.ActionFlag == 5)
                        {
                            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                            e.Message = "报事已完成";
                        }
                        // The completion notice is sent only when the message is exactly "报事已完成"
                        // and parameter "60204040"/"1" is "1"; a state lookup with no rows sends
                        // nothing.
                        if (e.Message == "报事已完成" && new BelleRia.Ado.SystemParamValue().getParamValue("60204040", "1").Equals("1"))
                        {
                            DataTable dt = GetServiceState(e.BusinessID);
                            if (dt.Rows.Count > 0)
                            {
                                BelleRia.Service.RequestFinishService rfs = new BelleRia.Service.RequestFinishService();
                                rfs.order_sn = PublicFuction.CNullToStr(dt.Rows[0]["GBID"]);
                                rfs.amount = 0;
                                // ServiceTypeID "7" maps to wxdw 1 and any other value, including
                                // empty, maps to 2.
                                rfs.wxdw = PublicFuction.CNullToStr(dt.Rows[0]["ServiceTypeID"]) == "7" ? 1 : 2;
                                rfs.bxwz = null;
                                rfs.wxlx = null;
                                rfs.wxry_name = PublicFuction.CNullToStr(dt.Rows[0]["BackOrderUserName"]);
                                rfs.memo = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                // A null AccomplishTime is sent as an empty completion time.
                                rfs.wcsj = dt.Rows[0]["AccomplishTime"] == DBNull.Value ? "" : Convert.ToDateTime(dt.Rows[0]["AccomplishTime"]).ToString("yyyy-MM-dd HH:mm:ss");
                                new BelleRia.Service.GbHttpPosts().GetFinishMaintainUrl(rfs);
                            }
                        }
                        // This state sync uses the same parameter as in the choice branch but
                        // skips the state 7 or 2 check.
                        if (e.Message == "报事已完成" && new BelleRia.Ado.SystemParamValue().getParamValue("60204041", "4").Equals("1"))
                        {
                            Hashtable hashtable = new Hashtable();
                            hashtable["ID"] = e.BusinessID;
                            new ServiceLib.Service().PostToLSForSyncServiceState(hashtable);
                        }
                    }
                }
                catch (Exception err)
                {
                    // Any exception from the workflow or the outside posts turns the result into
                    // -2 with the exception text, even though the database update already
                    // succeeded.
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + err.Message;
                }
            }

            // The title change runs whatever rc.Code holds after the update and the workflow step.
            // Merged reports are updated only when rc.Code is still positive.
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                // The split is repeated here because this block also runs when the update failed.
                string[] InterfaceList = e.InterfaceID.ToString().Split(',');
                // Code "0" renames the main progress to e.Title.
                if (IsInInterface(InterfaceList, "0"))
                {
                    UpdateMainProgressTitle(e.BusinessID, e.Title);
                }
                // Merged reports follow only the dispatching and finishing sections, matching the
                // sections MergeServiceHashtable and the completion step handle.
                if (IsInInterface(InterfaceList, "18") ||
                    IsInInterface(InterfaceList, "15") || IsInInterface(InterfaceList, "16") ||
                    IsInInterface(InterfaceList, "17")
                    || (IsInInterface(InterfaceList, "1") && e.StyleID == "W")
                    )//如果派工或报事完成，那么合并的报事也一样更新
                {
                    if (rc.Code > 0 && e.MergeID > 0)
                    {
                        // The merged rows are read once before the loop, so the loop is not
                        // affected by UpdateMergeService overwriting e.BusinessID and e.ProgressID
                        // on each pass.
                        DataTable dt = GetMergeService(e.MergeID, e.BusinessID);
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Only merged reports in state 1, 2 or 6 are updated; rows in any
                            // other state are left as they are.
                            if (PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 1 ||
                                PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 2 ||
                                PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 6
                                )
                                UpdateMergeService(e, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]), PublicFuction.CNullToInt(dt.Rows[i]["ProgressID"]));
                        }
                    }
                }
            }
            // The return code is that of the main report; codes from the merged updates are
            // discarded.
            return rc;
        }
        /// <summary>
        /// 获取该BusinessID状态
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetServiceState(long ID)
        {
            // Reads the state and the fields needed for the completion notice for one report; the
            // ID is a long, so formatting gives a plain number.
            string sql = string.Format("Select ServiceState,GBID,ServiceTypeID,BackOrderUserName,SpotCircs,AccomplishTime From SR_Services   WITH(NOLOCK) Where ID={0}", ID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 更新合并的报事
        /// </summary>
        /// <param name="e"></param>
        /// <param name="BusinessID"></param>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public ReturnCode UpdateMergeService(ServiceEntity e, long BusinessID, int ProgressID)
        {
            // After this call e.BusinessID and e.ProgressID hold the merged report's IDs, so the
            // update and workflow below act on the merged report.
            Hashtable hashTable = MergeServiceHashtable(e, BusinessID, ProgressID);
            ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, hashTable);
            if (rc.Code > 0)
            {
                try
                {
                    int CurrStep = e.StepID;
                    FlowStep Act = GetAction(e.FlowID, CurrStep, e.ActionId);
                    // The flow, step and action come from the main report's entity, so each merged
                    // report performs the same action as the main one.
                    Activity a = GetActivity(e.ProgressID, e.FlowID, CurrStep);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();

                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", Act.ActionName);
                    info.UserId = BelleRia.Ado.SystemUsers.UserID;
                    // Unlike UpdateServiceNew, this path sets no message and sends no outside
                    // notices.
                    if (e.IsChoice == 1)
                    {
                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);//判断为重新安排工作，则服务类型需要修改掉
                        new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(e.ProgressID, e.FlowID, Act.JumpStep, e.BindUsers);
                    }
                    else
                    {
                        // StepFlag 3 ends the merged flow; otherwise an action with ActionFlag 5
                        // runs, so the action is performed at most once.
                        if (e.StepFlag == 3)
                        {
                            //最后的完成操作 ,结束流程
                            a.CurrProgress.doAction(a, e.ActionId, info);
                        }
                        FlowStep a1 = GetAction(e.FlowID, e.StepID, e.ActionId);
                        if (e.StepFlag != 3 && a1.ActionFlag == 5)
                        {
                            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                        }
                    }
                }
                catch (Exception)
                {
                    // A workflow error gives -2 with no summary text, and the caller ignores it.
                    rc.Code = -2;
                }
            }
            return rc;
        }

        #endregion

        /// <summary>
        /// 报事转记录
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode SyncRecord(ServiceEntity e)
        {
            // Copies a service report into a call record, keyed by LogID.
            ReturnCode rc = new ReturnCode();
            //同步记录
            if (new Record().IsLogIDExists(e.LogID))
            {
                // An existing LogID returns code 100 without adding, so a repeated call for the
                // same log does not create a second record.
                rc.Code = 100;
                rc.Summary = string.Format("{0}已经存在", e.LogID);
                return rc;
            }
            // Kind and Status are fixed at "0", and ServiceID links the record back to the report.
            Hashtable attr = new Hashtable();

            attr.Add("CustomerID", e.CustomerID);
            attr.Add("Title", e.Title);
            attr.Add("Content", e.Content);
            attr.Add("Kind", "0"); //0投诉，1报修，1咨询 报事来源
            attr.Add("Status", "0"); //0未处理 1已处理
            attr.Add("ServiceID", e.ID);
            attr.Add("PrecinctID", e.PrecinctID);
            attr.Add("LogID", e.LogID);
            attr.Add("CallInPhone", e.ContactPhone);
            // HouseID is written only for a positive room ID; HouseName is always written.
            if (e.CustomerRoomID > 0)
                attr.Add("HouseID", e.CustomerRoomID);
            attr.Add("HouseName", e.CustomerRoomName);
            attr.Add("ContactName", e.ContactName);
            // The result code is that of Record.Add.
            rc = new Record().Add(attr);
            return rc;
        }

        /// <summary>
        /// 报事转记录,并且返回记录id
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public long SyncRecordID(ServiceEntity e)
        {
            // Same fields as SyncRecord, but the new record's ID is returned instead of a code.
            ReturnCode rc = new ReturnCode();
            //同步记录
            if (new Record().IsLogIDExists(e.LogID))
            {
                rc.Code = 100;
                rc.Summary = string.Format("{0}已经存在", e.LogID);
            }
            Hashtable attr = new Hashtable();

            attr.Add("CustomerID", e.CustomerID);
            attr.Add("Title", e.Title);
            attr.Add("Content", e.Content);
            attr.Add("Kind", "0"); //0投诉，1报修，1咨询 报事来源
            attr.Add("Status", "0"); //0未处理 1已处理
            attr.Add("ServiceID", e.ID);
            attr.Add("PrecinctID", e.PrecinctID);
            attr.Add("LogID", e.LogID);
            attr.Add("CallInPhone", e.ContactPhone);
            if (e.CustomerRoomID > 0)
                attr.Add("HouseID", e.CustomerRoomID);
            attr.Add("HouseName", e.CustomerRoomName);
            attr.Add("ContactName", e.ContactName);
            // The returned value is whatever AddReturnRecordID gives back for the inserted record.
            long RecordID = new Record().AddReturnRecordID(attr);
            return RecordID;
        }

        /// <summary>
        /// 保存权限信息
        /// </summary>
        public ReturnCode SetLimit(ServiceEntity e)
        {
            // The current user, e.ID as the business ID and the current step are passed as BigInt
            // parameters to the stored procedure.
            BelleRia.Base.ParameterList param = new BelleRia.Base.ParameterList();
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            param.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.ID);
            param.addParameter("@CurrentStep", System.Data.SqlDbType.BigInt, 0, e.CurrentStep);
            return BelleRia.DataSource.RunProc("SR_Service_SetLimit", param);
        }

        #region 报事


        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode CreateService(ServiceEntity e)
        {
            // Code 100 is the success value that the later check (rc.Code > 0) relies on; only
            // failures change it.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            // With no logged-in user (ID 0 or less), the method throws instead of returning a
            // code.
            long tempUserID = BelleRia.Ado.SystemUsers.UserID;
            if (!(tempUserID > 0))
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            // A positive e.ID takes priority over e.BusinessID; example: ID 0 with BusinessID 42
            // still updates report 42.
            e.BusinessID = e.ID > 0 ? e.ID : e.BusinessID;

            if (e.BusinessID > 0)
            {
                return UpdateService(e);
            }

            ServiceLib.Service s = new ServiceLib.Service();
            // A report with a customer ID uses customer type "1"; otherwise the default type comes
            // from GetCustomerTypeID.
            string CustomerTypes = e.CustomerID > 0 ? "1" : GetCustomerTypeID(); //默认客户类型：业主
            // The flow is chosen by style, current user and precinct; without one, nothing is
            // inserted and -3 is returned.
            int FlowID = GetDefaultFlowID(e.StyleID, BelleRia.Ado.SystemUsers.UserID, e.PrecinctID);
            if (FlowID <= 0)
            {
                rc.Code = -3;
                rc.Summary = "找不到当前项目对应的流程，请先设置相应流程！";
                return rc;
            }

            // New reports always start at step 1, and the first action is taken from that step.
            int CurrStep = 1;
            FlowStep Act = GetAction(FlowID, CurrStep);
            // Inserts the report row and returns its new ID; a value of 0 or less is treated as
            // failure below.
            long id = s.add(e.PrecinctID,
                        e.CustomerID.ToString(),
                        CustomerTypes,
                        e.CustomerName,
                        e.CustomerRoomID.ToString(),
                        e.CustomerRoomName,
                        e.ContactName,
                        e.ContactPhone,
                        e.ContactAddress,
                        "",
                        "",
                        e.ServiceTypeID,
                        e.ServiceLevel.ToString(),
                        e.Sources,
                        e.Title,
                        e.Content,
                        e.AppointDate,
                        e.ExpectedDate,
                        e.ReceptionDate,
                        PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : BelleRia.Ado.SystemUsers.UserID),
                        0,
                        "", "", 0, "0", "0",
                        System.DateTime.Now,
                        PublicFuction.CNullToInt(BelleRia.Ado.SystemUsers.UserID),
                        e.Remark, "1", "", FlowID.ToString(), "", PublicFuction.CNullToStr(e.MultiServiceTypeID),
                        e.IsWarranty, e.IsTitle);
            // The extra columns are written in a second update because they are not part of the
            // insert.
            if (id > 0)
            {
                e.ID = id;
                // A new report always gets a new photo file ID, registered through SetFileID
                // below.
                long fileid = new BelleRia.Ado.SystemFile().getFileId();
                Hashtable Ht = new Hashtable();
                Ht.Add("PhotoAnnexID", fileid);
                Ht.Add("ServiceKind", e.ServiceKind);
                Ht.Add("CustomerUserID", e.CustomerUserID);
                Ht.Add("CustomerDepartmentID", e.CustomerDepartmentID);
                Ht.Add("CustomerDepartmentName", e.CustomerDepartmentName);
                Ht.Add("IsChargePay", e.IsChargePay);
                Ht.Add("CustomerRemark", e.CustomerRemark);
                // A positive LogID stores the log link and copies the report to a call record; the
                // result of SyncRecord is not checked.
                if (e.LogID > 0)
                {
                    Ht.Add("LogID", e.LogID);
                    SyncRecord(e);
                }

                // Dates are written only when they convert to non-empty "yyyy-MM-dd" text.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd"))) Ht.Add("BaseFinishTime", e.BaseFinishTime);
                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.DistributeDate, "yyyy-MM-dd"))) Ht.Add("DistributeDate", e.DistributeDate);

                // OriginID is written only when positive, unlike in MergeServiceHashtable.
                if (e.OriginID > 0)
                {
                    Ht.Add("OriginID", e.OriginID);
                }
                new BelleRia.Ado.SystemFile().SetFileID(fileid);
                // Only the first order is dispatched, bound to the new report at step 1.
                if (e.Order != null && e.Order.Count > 0)
                {
                    OrderEntity Order = e.Order[0];
                    Order.BusinessID = id;
                    Order.FlowID = FlowID;
                    Order.StepID = CurrStep;
                    Order.SubProgressID = 1;
                    Order.CreateUserID = BelleRia.Ado.SystemUsers.UserID;
                    Order.DispatchingUserID = Order.CreateUserID;
                    Order.DispatchingDepartment = BelleRia.Ado.SystemUsers.DepartmentID;
                    long tempid = 0;
                    new Dispatching().Add(Order, ref tempid);
                    Order.ID = tempid;
                }
                // The result of this second update is not checked, so rc stays 100.
                new ServiceLib.Service().UpdateService(id, Ht);
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "创建失败，数据异常，请联系管理员！";
            }

            // The flow is started only after the insert succeeded, because StartFlow needs the new
            // report ID.
            if (rc.Code > 0)
            {
                try
                {

                    // StartFlow returns the progress ID, which is then used to load the step-1
                    // activity.
                    int ProgressId = StartFlow(FlowID.ToString(), id, e.Title);
                    Activity a = GetActivity(ProgressId, FlowID, CurrStep);
                    // The activity is saved when not yet stored, so read() and doAction work on a
                    // persisted instance.
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }

                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();

                    // Only the action name goes into the advice; the jump step name is passed but
                    // not used by the format string.
                    info.Advice = string.Format("{0}", Act.ActionName, Act.JumpStepName);
                    info.UserId = BelleRia.Ado.SystemUsers.UserID;
                    // Performs the first step's action, then registers handlers for the step it
                    // jumps to.
                    a.CurrProgress.doAction(a, PublicFuction.CNullToInt(Act.ActionID), info);
                    new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressId, FlowID, Act.JumpStep);

                    // The entity is updated with the step, flow and progress so doFlowAction can
                    // continue from them.
                    e.CurrentStep = Act.JumpStep;
                    e.FlowID = FlowID;
                    e.ProgressID = ProgressId;
                    // doFlowAction runs only when an order was dispatched above.
                    if (e.Order != null && e.Order.Count > 0)//如果派工存在，那么进行异常捕获判断,如果异常不进行处理
                    {
                        doFlowAction(ref e);
                    }
                }
                catch (Exception err)
                {
                    // A workflow error after a successful insert returns -2 with the exception
                    // text; the report row already exists at this point.
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + err.Message;
                }
            }
            return rc;
        }

        #endregion

        #region 附属在报事下面的模块
        /// <summary>
        /// 物业报修的保养单
        /// </summary>
        public int AddMaintain(long EquipID, string FaultContent, long FaultUserID, long ServiceID)
        {
            // New equipment maintenance rows start with MaintainState 0 and the server's current
            // time as FaultDate.
            string sql = @" INSERT INTO Wygl_Equip_Maintain(EquipID,FaultContent,FaultDate,FaultUserID,ServiceID,MaintainState)
 values('" + EquipID + @"',@FaultContent,GETDATE(),'" + FaultUserID + @"','" + ServiceID + @"',0)
";
            BelleRia.Base.ParameterList param = new BelleRia.Base.ParameterList();
            // A null fault text is stored as an empty string.
            param.addParameter("@FaultContent", System.Data.SqlDbType.NVarChar, 0, FaultContent ?? "");
            // Returns the code from the Execute result.
            return BelleRia.DataSource.Execute(sql, param).Code;
        }

        /// <summary>
        /// 楼宇报修的保养单
        /// </summary>
        public int AddBuildMaintain(long BuildID, string FaultContent, long FaultUserID, long ServiceID)
        {
            // Same as AddMaintain but writes to the building maintenance table with a building ID.
            string sql = @" INSERT INTO Wygl_Build_Maintain(BuildID,FaultContent,FaultDate,FaultUserID,ServiceID,MaintainState)
 values('" + BuildID + @"',@FaultContent,GETDATE(),'" + FaultUserID + @"','" + ServiceID + @"',0)
";
            BelleRia.Base.ParameterList param = new BelleRia.Base.ParameterList();
            param.addParameter("@FaultContent", System.Data.SqlDbType.NVarChar, 0, FaultContent ?? "");
            return BelleRia.DataSource.Execute(sql, param).Code;
        }
        #endregion

        /// <summary>
        /// Exact, case-sensitive match of one code against the split list; example: ["0","18"] with
        /// "1" gives false because "18" is not equal to "1".
        /// </summary>
        private bool IsInInterface(string[] InterfaceList, string InterFaceID)
        {
            // Returns at the first match; an empty list gives false.
            for (int i = 0; i < InterfaceList.Length; i++)
            {
                if (InterfaceList[i].Equals(InterFaceID))
                {
                    return true;
                }
            }
            return false;
        }


    }
}
