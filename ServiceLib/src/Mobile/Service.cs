/*
 * Runs the mobile call-center operations on service orders: accepting, transferring and returning
 * an order, querying orders and per-customer counts, looking up workflow progress and step
 * actions, processing a back order, and saving follow-up feedback. Most writes go through stored
 * procedures or parameterized SQL batches and stamp the acting user from SystemUsers.UserID rather
 * than from a parameter. Accept runs its procedure, then on success goes through GetProgressID, a
 * Progress object, IsHandleStep and GetStyleCatalog before calling AfterAccept. ServiceBackOrder
 * updates the order through ServiceLib.Service.UpdateService, then uses GetAction and GetActivity
 * to push the workflow one step. The feedback methods allocate a file ID first and then run a
 * batch that either inserts one row per latest sub-progress or updates by ID.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Business.Workflow;
using BelleRia.Entities.Workflow;
using Newtonsoft.Json;
using ServiceLib.Entity;
using WorkFlowLib;

namespace ServiceLib.Mobile
{
    /// <summary>
    /// 移动-呼叫中心 相关方法
    /// </summary>
    public partial class Service : BusinessBase
    {
        // 默认构造函数
        public Service()
            : base("SR_Services")
        {
        }
        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="ID">服务派工 id</param>
        /// <returns>返回操作结果</returns>
        public ReturnCode Accept(long ID)
        {
            //service.Accept 接单
            //service.Transfer 转单
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            // The acting user comes from SystemUsers.UserID, so the log entry records whoever is
            // current when the call runs, not a caller-chosen user.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The procedure both returns a ReturnCode and fills dt; both are kept and merged at
            // the end by Data2Code.
            ReturnCode Result = DataSource.RunProc("PROC_SR_OperatorLog_Accept", pl, dt);
            // Any non-negative code counts as success here, so the workflow follow-up also runs on
            // Code 0, whereas ServiceBackOrder requires Code > 0.
            if (Result.Code >= 0)
            {
                // 根据业务ID获取流程ID
                long progressID = this.GetProgressID(ID);
                // GetProgressID yields 0 when the order has no WF_MainProgress row on its own
                // flow; the Progress object is built from that value either way.
                Progress p = new Progress(progressID);
                // 判断是否当前处理步骤 的接单，此处接单只对处理步骤有效									  
                bool temp = this.IsHandleStep(p.Info.FlowID, p.Info.CurrentStep);
                // The accept summary is written only when the current step's role list contains
                // one of the role IDs tested in IsHandleStep; for other steps only the logged
                // procedure result is returned.
                if (temp)
                {
                    EFlowStep ds = new EFlowStep();
                    //保存接单人
                    ds.Summary = "处理人员与" + DateTimeExtend.ToDateTimeString(DateTime.Now) + "接单";
                    // The style catalog of the flow is passed to AfterAccept together with the
                    // summary; GetStyleCatalog gives an empty string when the flow has no style
                    // row.
                    string StyleCatalog = this.GetStyleCatalog(p.Info.FlowID);
                    p.AfterAccept(ds, StyleCatalog);
                }
            }

            // Data2Code runs on both paths, whether or not the workflow branch ran, so the table
            // filled by the procedure always feeds the returned Result.
            PublicFunction.Data2Code(dt, ref Result);
            return Result;

        }

        /// <summary>
        /// 是否当前处理步骤
        /// </summary>
        /// <param name="flowID">流程ID</param>
        /// <param name="stepID">被测试的步骤ID</param>
        /// <returns>处理步骤返回 true,否则返回 false</returns>
        public bool IsHandleStep(long flowID, long stepID)
        {
            WorkFlowStep WFS = new WorkFlowStep();
            // findPanel's value is a comma-separated role list; padding it with commas on both
            // sides lets IndexOf match whole tokens only, e.g. "3,15" becomes ",3,15," which
            // contains ",15,", while "115" would not match. A null result concatenates to ",," and
            // matches nothing.
            string role = "," + WFS.findPanel(flowID.ToString(), stepID.ToString()) + ",";//取得作用角色
            // True when any one of the four role IDs appears; the order of the checks does not
            // affect the result.
            return (role.IndexOf(",1,") > -1 || role.IndexOf(",15,") > -1 || role.IndexOf(",16,") > -1 || role.IndexOf(",17,") > -1);

        }
        /// <summary>
        /// 获取样式目录
        /// </summary>
        public string GetStyleCatalog(long FlowID)
        {
            // The style comes from joining System_Style to wf_flow on styleid for the given flow;
            // FlowID is formatted into the text as a number.
            string sql = string.Format(@" select a.StyleCatalog 
            from System_Style a  WITH(NOLOCK) , wf_flow b  WITH(NOLOCK) 
                   where a.styleid = b.styleid and b.flowid = {0}
                     ", FlowID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Only the first row is read; with no matching row the method returns an empty string
            // rather than null.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToStr(dr["StyleCatalog"]);
            }
            else
                return "";
        }
        /// <summary>
        /// 转
        /// </summary>
        /// <param name="ID">服务派工 id</param>
        /// <param name="ToUserID">转派后的接单人ID</param>
        /// <returns>返回操作结果</returns>
        public ReturnCode Transfer(long ID, long ToUserID)
        {
            ReturnCode ReturnVal = new ReturnCode();
            //service.Accept 接单
            //service.Transfer 转单
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 0, ToUserID);
            // Transfer sends the target user and the acting user as separate parameters; unlike
            // Accept, it does no workflow step after the procedure.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode Result = DataSource.RunProc("PROC_SR_OperatorLog_Transfer", pl, dt);
            // The procedure's result table is merged into Result before returning, as in Accept
            // and Back.
            PublicFunction.Data2Code(dt, ref Result);
            return Result;

        }

        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="ID">服务派工id </param>
        /// <param name="Reason">退单原因</param>
        /// <returns>返回操作结果</returns>
        public ReturnCode Back(long ID, string Reason)
        {
            //service.Accept 接单
            //service.Transfer 转单
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            // Reason goes through the two-argument addParameter overload, without the explicit
            // SqlDbType used for the numeric IDs.
            pl.addParameter("@Reason", Reason);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode Result = DataSource.RunProc("PROC_SR_OperatorLog_Back", pl, dt);
            PublicFunction.Data2Code(dt, ref Result);
            return Result;

        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="ht">查询条件集合</param>
        /// <returns>返回查询结果</returns>
        public DataTable Query(System.Collections.Hashtable ht)
        {
            // The caller's Hashtable is changed in place: when it has no @UserID value, the
            // current user is added before the parameters are built.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }

            // 取得参数集合
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            // The procedure's ReturnCode is not examined; callers get only the filled table, which
            // has no rows when nothing matches.
            DataSource.RunProc("PROC_SR_Services_Query", pl, dt);
            return dt;
        }

        /// <summary>
        /// 呼叫中心调用转派接口
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode TransferAdd(System.Collections.Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            // A missing, null or non-positive ProgressID ends the call early with Code -100,
            // before any other key is read.
            if (PublicFuction.CNullToInt64(ht["ProgressID"]) <= 0)
            {
                rc.Code = -100;
                rc.Summary = "ProgressID参数不正确";
                return rc;
            }

            Int64 progressID = PublicFuction.CNullToInt64(ht["ProgressID"]);
            // Advice falls back to an empty string when absent, and Flag is converted through
            // CNullToInt, so missing keys do not stop the transfer.
            string Advice = ht["Advice"] != null ? ht["Advice"].ToString() : string.Empty;
            int Flag = PublicFuction.CNullToInt(ht["Flag"]);

            ServiceTransfer obj = new ServiceTransfer();
            // The result of ServiceTransfer.Add is returned unchanged.
            return obj.Add(progressID, Advice, Flag);
        }

        /// <summary>
        /// 查询客户的统计信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public ServiceCountEntity GetCustomerServiceCount(long CustomerID)
        {
            // Both counts join SR_Services to WF_MainProgress on ID and FlowID, so orders without
            // a main progress row on their own flow are not counted, and a null IsCancel is
            // treated as not cancelled. ProcessCount is AllCount minus the orders with
            // ProgressStatus 5: with 10 orders of which 4 have status 5, the result is AllCount
            // 10, ProcessCount 6, FinishCount 4.
            string sql = @"
Declare 
@ProcessCount int ,
@FinishCount int,
@Count	int
Select 
@FinishCount=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerID=@CustomerID
And M.ProgressStatus IN(5)

Select 
@Count=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerID=@CustomerID

Select 
@Count As AllCount,
(IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
@FinishCount As FinishCount
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            ServiceCountEntity e1 = new ServiceCountEntity();
            // The final SELECT always returns one row, so the fields are filled; the guard only
            // keeps the entity's defaults if no row comes back.
            if (dt.Rows.Count > 0)
            {
                e1.AllCount = PublicFuction.CNullToInt(dt.Rows[0]["AllCount"]);
                e1.ProcessCount = PublicFuction.CNullToInt(dt.Rows[0]["ProcessCount"]);
                e1.FinishCount = PublicFuction.CNullToInt(dt.Rows[0]["FinishCount"]);
            }
            return e1;
        }
        /// <summary>
        /// 查询客户的统计信息
        /// </summary>
        /// <param name="CustomerUserID"></param>
        /// <returns></returns>
        public DataTable GetUserServiceCount(long CustomerUserID)
        {
            // Same counting as GetCustomerServiceCount, keyed on CustomerUserID instead of
            // CustomerID, but the raw table with columns AllCount, ProcessCount and FinishCount is
            // returned instead of an entity.
            string sql = @"
Declare 
@ProcessCount int ,
@FinishCount int,
@Count	int
Select 
@FinishCount=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerUserID=@CustomerUserID
And M.ProgressStatus IN(5)

Select 
@Count=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerUserID=@CustomerUserID

Select 
@Count As AllCount,
(IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
@FinishCount As FinishCount
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerUserID", SqlDbType.BigInt, 0, CustomerUserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return dt;
        }
        /// <summary>
        /// 创建服务任务
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns> 返回操作结果</returns>
        public ReturnCode CreateService(string DataJson)
        {
            return new ReturnCode() { Code = 100 };
        }

        /// <summary>
        /// 获取 任务派工 流程id
        /// </summary>
        /// <param name="BusinessID">任务派工主键 id</param>
        /// <returns>返回流程id</returns>
        public long GetProgressID(long BusinessID)
        {
            // Only the first WF_MainProgress row for the business ID and the order's flow is used.
            // The result is 0 when there is none.
            string sql = string.Format(@"Select 
A.* from WF_MainProgress A  WITH(NOLOCK) 
Inner Join SR_Services S WITH(NOLOCK) On S.ID=A.BusinessID and S.FlowID=A.FlowID
where a.BusinessID={0} ", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToInt64(dr["ProgressID"]);
            }
            else
                return 0;
        }
        /// <summary>
        /// 获取 任务派工 流程id
        /// </summary>
        /// <param name="BusinessID">任务派工主键 id</param>
        /// <returns>返回流程id</returns>
        public DataTable GetProgress(long BusinessID)
        {
            // Unlike GetProgressID, there is no join to SR_Services, so every WF_MainProgress row
            // with this BusinessID is returned whatever its flow.
            string sql = string.Format(@"Select 
A.* from WF_MainProgress A  WITH(NOLOCK) 
where a.BusinessID={0} ", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取步骤动作
        /// </summary>
        /// <param name="flowID"></param>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public FlowStep GetAction(int flowID, int stepid)
        {
            // Rows are sorted by ActionFlag descending, then JumpStep descending, and only the
            // first is used: given actions (flag 0, jump 4) and (flag 1, jump 2), the one with
            // flag 1 and jump 2 is chosen.
            string sql = string.Format(@"Select 
A.*,
B.StepName As JumpStepName from WF_StepAction A  WITH(NOLOCK) 
Left Join WF_FlowStep B  WITH(NOLOCK) On A.JumpStep=B.StepID And A.FlowId=B.FlowID
where a.FlowId={0} And A.StepID={1} Order By A.ActionFlag Desc ,A.JumpStep Desc", flowID, stepid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            FlowStep entities = new FlowStep();
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                entities.ActionID = PublicFuction.CNullToInt(dr["ActionID"]);
                entities.ActionName = dr["ActionName"].ToString();
                entities.JumpStep = PublicFuction.CNullToInt(dr["JumpStep"]);
                // The left join leaves JumpStepName as DBNull when the jump step has no
                // WF_FlowStep row; DBNull.ToString() yields an empty string, so no exception is
                // raised here.
                entities.JumpStepName = dr["JumpStepName"].ToString();
                entities.NextUsers = string.Empty;
            }
            else
            {
                // A step with no action throws instead of returning an empty FlowStep; in
                // ServiceBackOrder this happens after the order update and the push message have
                // already run.
                throw (new Exception("流程步骤上没有设置提交到下一步骤的动作！"));
            }
            return entities;
        }
        /// <summary>
        /// 获取步骤动作
        /// </summary>
        /// <param name="flowID"></param>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public FlowStep GetAction(int flowID, int stepid, long actionid)
        {
            // This overload also filters on ActionID and fills ActionFlag; the two-argument
            // overload leaves ActionFlag at its default.
            string sql = string.Format(@"Select 
A.*,
B.StepName As JumpStepName from WF_StepAction A  WITH(NOLOCK) 
Left Join WF_FlowStep B  WITH(NOLOCK) On A.JumpStep=B.StepID And A.FlowId=B.FlowID
where a.FlowId={0} And A.StepID={1} and a.ActionID={2} Order By A.ActionFlag Desc ", flowID, stepid, actionid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            FlowStep entities = new FlowStep();
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                entities.ActionID = PublicFuction.CNullToInt(dr["ActionID"]);
                entities.ActionName = dr["ActionName"].ToString();
                entities.JumpStep = PublicFuction.CNullToInt(dr["JumpStep"]);
                entities.JumpStepName = dr["JumpStepName"].ToString();
                entities.NextUsers = string.Empty;
                entities.ActionFlag = PublicFuction.CNullToInt(dr["ActionFlag"]);
            }
            else
            {
                throw (new Exception("流程步骤上没有设置提交到下一步骤的动作！"));
            }
            return entities;
        }
        /// <summary>
        /// 回单处理
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode ServiceBackOrder(ref ServiceBackOrderEntity e)
        {

            ReturnCode rto = new ReturnCode();
            Hashtable ht = new Hashtable();
            // The Hashtable holds the columns written by UpdateService; ServiceState is always set
            // to 3 on a back order.
            ht.Add("ArriveDate", e.ArriveDate);
            ht.Add("AccomplishTime", e.AccomplishTime);
            ht.Add("ServiceState", 3);
            ht.Add("SpotCircs", e.SpotCircs);
            ht.Add("IsChargePay", e.IsChargePay);
            ht.Add("BackOrderUserID", e.BackOrderUserID);
            ht.Add("BackOrderUserName", e.BackOrderUserName);
            ht.Add("WorkHour", e.WorkHour);
            // The original-operator fields record the current user and the local time as a
            // minute-precision "yyyy-MM-dd HH:mm" string.
            ht.Add("OriginOpUserID", SystemUsers.UserID);
            ht.Add("OriginOpTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

            // The update goes through the separate ServiceLib.Service class, not this
            // ServiceLib.Mobile.Service.
            rto = new ServiceLib.Service().UpdateService(e.ID, ht);

            // Only a positive code counts as success; the order ID is then copied to BusinessID so
            // the caller sees it through the ref entity.
            if (rto.Code > 0)
            {
                e.BusinessID = e.ID;
            }
            //更新流程信息
            // 派工的情况下  提交到下一步。
            if (rto.Code > 0 && e.CurrentStep == 3)
            {
                // 发送推送信息 
                ServiceRemind Rem = new ServiceRemind();
                // The back message is sent before the action is looked up, so it has already gone
                // out if GetAction throws.
                Rem.SendBackMessage(e);

                //获取步骤action
                FlowStep action = GetAction(e.FlowID, e.CurrentStep);

                // 获取流程对象
                Activity a = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                // The activity is saved when it is not yet persistent and then read, so doAction
                // always gets an activity that has been saved and read.
                if (a.IsPersistent == false)
                {
                    a.save();
                }
                a.read();
                BelleRia.Entities.EInformation d = new BelleRia.Entities.EInformation();
                d.Advice = string.Format("{0}", action.ActionName, action.JumpStepName);
                d.UserId = SystemUsers.UserID;
                // The action chosen by GetAction, the one with the highest ActionFlag, is executed
                // for the current user.
                a.CurrProgress.doAction(a, PublicFuction.CNullToInt(action.ActionID), d);
                // Because e is passed by ref, the caller sees the step the action jumps to.
                e.CurrentStep = action.JumpStep;

            }
            return rto;
        }

        /// <summary>
        /// 客户个性保存
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode CustomerRmarkSave(CustomerRemarkEntity e)
        {
            // Only an existing Wygl_Tenement_IndividualInfo row is changed; no row is added when
            // the customer has none, and Execute's result is returned as is.
            string sql = @"Update Wygl_Tenement_IndividualInfo Set Remark=@Remark Where CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, e.Remark);
            // CustomerID is bound as VarChar here and in GetCustomerRmark, matching the string
            // parameter of the query method.
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, e.CustomerID);
            return DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// 查询客户个性
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable GetCustomerRmark(string CustomerID)
        {
            // Returns only CustomerID and Remark, with no rows when the customer has no
            // individual-info record.
            string sql = @"Select A.CustomerID,A.Remark From Wygl_Tenement_IndividualInfo A  WITH(NOLOCK) Where A.CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 新增回访记录
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBack(ref FeedBackEntity e)
        {
            // When an investigation with questions is attached, the returned code becomes
            // InvestSave's, and the investigation is saved whatever FeedBackInsert returned.
            ReturnCode rt = FeedBackInsert(e);
            if (e.Invest != null && e.Invest.Question != null)
            {
                rt = new ServiceInvest().InvestSave(e.Invest);
            }
            return rt;
        }
        /// <summary>
        /// 新增回访记录（添加了指标）
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBack_TELLANEX(ref FeedBackEntity e)
        {
            // A file ID is allocated when none was given and tagged "DealPhoto".
            // FeedBackInsert_TELLANEX does not allocate one itself.
            if (e.FileID == 0) e.FileID = new SystemFile().getFileId();
            // The file ID is tagged "DealPhoto" here, while FeedBackInsert tags its file ID
            // "FeedBackFile".
            SetFileID(e.FileID, "DealPhoto");
            // Uses the indicator variant, which stores the four time and cleaning flags instead of
            // SrQuality.
            ReturnCode rt = FeedBackInsert_TELLANEX(e);
            if (e.Invest != null && e.Invest.Question != null)
            {
                rt = new ServiceInvest().InvestSave(e.Invest);
            }
            return rt;
        }
        /// <summary>
        /// 新增回访记录
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBackInsert(FeedBackEntity e)
        {
            // A SrQuality of 0 is stored as 1; any other value is kept.
            e.SrQuality = e.SrQuality == 0 ? 1 : e.SrQuality;
            long fileId = e.FileID;
            // A file ID is allocated only when none is given, written back to the entity, and then
            // tagged before the SQL runs.
            if (fileId == 0) fileId = new SystemFile().getFileId();
            e.FileID = fileId;
            SetFileID(fileId, "FeedBackFile");
            // With @ID null or 0 the batch takes the highest SubProgressID of the progress, e.g. 9
            // out of 7 and 9, and inserts only if this service has no feedback for it yet, so a
            // repeat call adds nothing and reports no error. A new row's identity is stored as
            // SR_Services.LastFeedBackID and IsCallBack is set to '1'. With no WF_SubProgress rows
            // the ID is NULL, the NOT EXISTS test is always true, and a row with a NULL
            // SubProgressID is inserted. A non-zero @ID updates that row and resets
            // BackActionDate.
            string sql = @"
    Declare 
    @SubProgressID bigint,
    @LastFeedBackID bigint
    
    IF(IsNull(@ID,0)=0)
    begin 
        Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
         if not exists(SELECT TOP 1 1 from SR_Feedback with(nolock) where ServiceID=@BusinessID and SubProgressID=@SubProgressID)
          BEGIN
               insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,BackResultValue,Satisfaction,SatisfactionReason,BackDescription,CustomerIdea,CreateUserID,BackActionDate,Timeliness,Attitude,ServiceImage,IsBuildVisit,InvalidReason,FeedBackStatus,SrQuality,FileID)
               values(@BusinessID,@SubProgressID,@Mode,@BackUserID,@BackDate,@BackResult,@BackResultValue,@Satisfaction,@SatisfactionReason,@BackDescription,@CustomerIdea,@CreateUserID,GetDate(),@Timeliness,@Attitude,@ServiceImage,@IsBuildVisit,@InvalidReason,@FeedBackStatus,@SrQuality,@FileID)
               Select @LastFeedBackID=SCOPE_IDENTITY()
               update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID
          END
    end 
    else
    begin
        Update SR_Feedback 
        Set 
            Mode=@Mode,BackUserID=@BackUserID,BackDate=@BackDate,BackResult=@BackResult,BackResultValue=@BackResultValue,
            Satisfaction=@Satisfaction,SatisfactionReason=@SatisfactionReason,BackDescription=@BackDescription,
            CustomerIdea=@CustomerIdea,CreateUserID=@CreateUserID,BackActionDate=GetDate(),Timeliness=@Timeliness,Attitude=@Attitude,ServiceImage=@ServiceImage,IsBuildVisit=@IsBuildVisit,InvalidReason=@InvalidReason,FeedBackStatus=@FeedBackStatus,SrQuality=@SrQuality,FileID=@FileID
        where ID=@ID
    end
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, e.ProgressID);
            pl.addParameter("@Mode", SqlDbType.Int, 0, e.Mode);
            pl.addParameter("@BackUserID", SqlDbType.BigInt, 0, e.BackUserID);
            pl.addParameter("@BackDate", SqlDbType.DateTime, 0, e.BackDate);
            pl.addParameter("@BackResult", SqlDbType.VarChar, 0, e.BackResult);
            pl.addParameter("@BackResultValue", SqlDbType.VarChar, 0, e.BackResultValue);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 0, e.Satisfaction);
            pl.addParameter("@SatisfactionReason", SqlDbType.VarChar, 0, e.SatisfactionReason);
            pl.addParameter("@BackDescription", SqlDbType.VarChar, 0, e.BackDescription);
            pl.addParameter("@CustomerIdea", SqlDbType.VarChar, 0, e.CustomerIdea);
            pl.addParameter("@Timeliness", SqlDbType.VarChar, 0, e.Timeliness);
            // CreateUserID is the current user, not a field of the entity, on both the insert and
            // the update path.
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Attitude", SqlDbType.Int, 0, e.Attitude);
            pl.addParameter("@ServiceImage", SqlDbType.VarChar, 0, e.ServiceImage);
            pl.addParameter("@IsBuildVisit", SqlDbType.Int, 0, e.IsBuildVisit);
            pl.addParameter("@InvalidReason", SqlDbType.VarChar, 0, e.InvalidReason);
            pl.addParameter("@FeedBackStatus", SqlDbType.Int, 0, e.FeedBackStatus);
            pl.addParameter("@SrQuality", SqlDbType.Int, 0, e.SrQuality);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, e.FileID);
            return DataSource.Execute(sql, pl);

        }

        /// <summary>
        /// 新增回访记录（添加了指标）
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBackInsert_TELLANEX(FeedBackEntity e)
        {
            // Same insert-or-update logic as FeedBackInsert, but storing IsResponsedIn30m,
            // IsVisitedIn2h, IsCleaned and IsVisitedOnTime instead of SrQuality; this method does
            // not allocate or tag a file ID and does not apply the SrQuality default.
            string sql = @"
    Declare 
    @SubProgressID bigint,
    @LastFeedBackID bigint
    
    IF(IsNull(@ID,0)=0)
    begin 
        Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
         if not exists(SELECT TOP 1 1 from SR_Feedback with(nolock) where ServiceID=@BusinessID and SubProgressID=@SubProgressID)
          BEGIN
               insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,BackResultValue,Satisfaction,SatisfactionReason,BackDescription,CustomerIdea,CreateUserID,BackActionDate,Timeliness,Attitude,ServiceImage,IsBuildVisit,InvalidReason,FeedBackStatus,IsResponsedIn30m,IsVisitedIn2h,IsCleaned,IsVisitedOnTime,FileID)
               values(@BusinessID,@SubProgressID,@Mode,@BackUserID,@BackDate,@BackResult,@BackResultValue,@Satisfaction,@SatisfactionReason,@BackDescription,@CustomerIdea,@CreateUserID,GetDate(),@Timeliness,@Attitude,@ServiceImage,@IsBuildVisit,@InvalidReason,@FeedBackStatus,@IsResponsedIn30m,@IsVisitedIn2h,@IsCleaned,@IsVisitedOnTime,@FileID)
               Select @LastFeedBackID=SCOPE_IDENTITY()
               update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID
          END
    end 
    else
    begin
        Update SR_Feedback 
        Set 
            Mode=@Mode,BackUserID=@BackUserID,BackDate=@BackDate,BackResult=@BackResult,BackResultValue=@BackResultValue,
            Satisfaction=@Satisfaction,SatisfactionReason=@SatisfactionReason,BackDescription=@BackDescription,
            CustomerIdea=@CustomerIdea,CreateUserID=@CreateUserID,BackActionDate=GetDate(),Timeliness=@Timeliness,Attitude=@Attitude,
ServiceImage=@ServiceImage,IsBuildVisit=@IsBuildVisit,InvalidReason=@InvalidReason,FeedBackStatus=@FeedBackStatus,IsResponsedIn30m=@IsResponsedIn30m,IsVisitedIn2h=@IsVisitedIn2h,IsCleaned=@IsCleaned,IsVisitedOnTime=@IsVisitedOnTime,FileID=@FileID
        where ID=@ID
    end
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, e.ProgressID);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, e.FileID);
            pl.addParameter("@Mode", SqlDbType.Int, 0, e.Mode);
            pl.addParameter("@BackUserID", SqlDbType.BigInt, 0, e.BackUserID);
            pl.addParameter("@BackDate", SqlDbType.DateTime, 0, e.BackDate);
            pl.addParameter("@BackResult", SqlDbType.VarChar, 0, e.BackResult);
            pl.addParameter("@BackResultValue", SqlDbType.VarChar, 0, e.BackResultValue);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 0, e.Satisfaction);
            pl.addParameter("@SatisfactionReason", SqlDbType.VarChar, 0, e.SatisfactionReason);
            pl.addParameter("@BackDescription", SqlDbType.VarChar, 0, e.BackDescription);
            pl.addParameter("@CustomerIdea", SqlDbType.VarChar, 0, e.CustomerIdea);
            pl.addParameter("@Timeliness", SqlDbType.VarChar, 0, e.Timeliness);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Attitude", SqlDbType.Int, 0, e.Attitude);
            pl.addParameter("@ServiceImage", SqlDbType.VarChar, 0, e.ServiceImage);
            pl.addParameter("@IsBuildVisit", SqlDbType.Int, 0, e.IsBuildVisit);
            pl.addParameter("@InvalidReason", SqlDbType.VarChar, 0, e.InvalidReason);
            pl.addParameter("@FeedBackStatus", SqlDbType.Int, 0, e.FeedBackStatus);
            pl.addParameter("@IsResponsedIn30m", SqlDbType.Int, 0, e.IsResponsedIn30m);
            pl.addParameter("@IsVisitedIn2h", SqlDbType.Int, 0, e.IsVisitedIn2h);
            pl.addParameter("@IsCleaned", SqlDbType.Int, 0, e.IsCleaned);
            pl.addParameter("@IsVisitedOnTime", SqlDbType.Int, 0, e.IsVisitedOnTime);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 设置回访无需回访
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode SetFeedBackStatus(string IDs)
        {
            ReturnCode rto = new ReturnCode();
            // A null, empty or whitespace-only ID list returns Code -3 without calling the
            // database.
            if (string.IsNullOrWhiteSpace(IDs) == false && IDs.Split(new char[] { ',' }).Length > 0)
            {
                ParameterList pl = new ParameterList();
                // The comma-separated list is passed as it is, in one VarChar parameter of length
                // 5000.
                pl.addParameter("@IDList", SqlDbType.VarChar, 5000, IDs);
                rto = DataSource.RunProc("Service_SetNoFeedBack", pl);

                return rto;
            }
            else
            {
                rto.Code = -3;
                rto.Summary = "请勾选需要操作的记录！";
                return rto;
            }
        }
    }
}
