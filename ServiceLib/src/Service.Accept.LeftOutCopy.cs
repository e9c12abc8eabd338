/*
 * Runs service-request reporting and workflow actions, each by filling a ParameterList and having
 * DataSource run a stored procedure or inline SQL. Report methods map the result table straight
 * into an NSList of entity rows, and a few then add rows or set parent keys. Workflow methods
 * (cancel, roll back, accept, transfer, rob, reassign) return the procedure's ReturnCode and
 * replace Summary with a Chinese message chosen by the negative code. Cancel calls
 * EnableO2OInterface after a successful cancel to decide whether to push the order status. Many
 * methods take the acting user from SystemUsers.UserID instead of a parameter, so that value must
 * be set before they are called.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib.Entity;
using BelleRia.Entity;
using BelleRia.Business.Workflow;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 报事客服工作量统计
        /// </summary>
        /// <param name="PrecinctIDs"></param>
        /// <param name="CreateBeginDateTime"></param>
        /// <param name="CreateEndDateTime"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <returns></returns>
        public NSList<ServiceUserWorkloadSummaryE> UserWorkloadSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // Dates go to the procedure as VarChar(20) text made by ToDateTimeString, not as SQL
            // date types, so the procedure must parse them back.
            ParameterList p = new ParameterList();
            p.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            p.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            // The acting user is the ambient SystemUsers.UserID; the caller cannot pass a
            // different one.
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            // Single quotes are stripped from the id list before it is sent, so "'3','7'" reaches
            // the procedure as "3,7".
            p.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_UserWorkloadSummary", p, dt);
            NSList<ServiceUserWorkloadSummaryE> UserWorkloadSummaryLst = new NSList<ServiceUserWorkloadSummaryE>(dt);
            return UserWorkloadSummaryLst;
        }

        /// <summary>
        /// 统计服务信息
        /// </summary>
        /// <param name="PrecinctIDs"></param>
        /// <param name="CreateBeginDateTime"></param>
        /// <param name="CreateEndDateTime"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <returns></returns>
        public NSList<ServiceSummaryE> ServiceSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // Same parameter set and date handling as UserWorkloadSummary; only the procedure name
            // and the entity type of the rows differ.
            ParameterList p = new ParameterList();
            p.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            p.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            // Quotes are removed here the same way, so a quoted list and a bare list produce the
            // same parameter value.
            p.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_ServicesSummary", p, dt);
            NSList<ServiceSummaryE> ServiceSummaryLst = new NSList<ServiceSummaryE>(dt);
            return ServiceSummaryLst;
        }

        /// <summary>
        /// 维修服务超时统计
        /// </summary>
        /// <param name="PrecinctIDs"></param>
        /// <param name="CreateBeginDateTime"></param>
        /// <param name="CreateEndDateTime"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <returns></returns>
        public NSList<ServiceTimeOutSummaryE> TimeOutSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // Third copy of the same parameter layout; a change to the date or id format would
            // need to be made in all three summary methods.
            ParameterList p = new ParameterList();
            p.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            p.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            p.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_TimeOutSummary", p, dt);
            NSList<ServiceTimeOutSummaryE> TimeOutSummaryLst = new NSList<ServiceTimeOutSummaryE>(dt);
            return TimeOutSummaryLst;
        }
        /// <summary>
        /// 报事作废
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Reason"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode Cancel(long ID, string Reason, long UserID, DateTime CancelDateTime)
        {
            // Unlike the summaries, the acting user comes from the UserID argument rather than
            // SystemUsers.UserID.
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@Reason", SqlDbType.VarChar, 2000, Reason);
            // The cancel time is formatted with ToSqlDateTime, not ToDateTimeString as in the
            // report methods.
            p.addParameter("@CancelDateTime", SqlDbType.VarChar, 20, CancelDateTime.ToSqlDateTime());
            ReturnCode rtn = DataSource.RunProc("Services_DoCancel", p);
            // Codes -1 to -5 each get their own message; any other negative code falls to the
            // catch-all branch below.
            if (rtn.Code == -1)
            {
                rtn.Summary = "更新流程状态失败";
            }
            else if (rtn.Code == -2)
            {
                rtn.Summary = "更新事务状态失败";
            }
            else if (rtn.Code == -3)
            {
                rtn.Summary = "更新步骤状态失败";
            }
            else if (rtn.Code == -4)
            {
                rtn.Summary = "该流程不能重复作废";
            }
            else if (rtn.Code == -5)
            { 
                rtn.Summary = "找不到流程信息,数据有误";
            }
            else if (rtn.Code < 0)
            {
                // The code is appended to the text, so a return of -9 yields a message ending in
                // "错误代码:-9".
                rtn.Summary = "执行错误,请联系开发商,错误代码:" + rtn.Code;
            }
            else
            {
                // Only a non-negative code reaches this branch, so a failed cancel never pushes an
                // order status.
                DataTable dtEnableO2OInterface = EnableO2OInterface();
                // Both conditions must hold: the table must have at least one row, and its first
                // cell, read through CNullToStr, must be exactly "1". An empty table or any other
                // value skips the push.
                if (dtEnableO2OInterface.Rows.Count != 0 && dtEnableO2OInterface.Rows[0][0].CNullToStr() == "1")//启用家平台接口
                {
                    Progress procFlow = new Progress();
                    procFlow.SendOrderStatus(ID);
                }
            }
            return rtn;
        }

        //O2O参数设置
        public DataTable EnableO2OInterface()
        {
            // Reads one configuration row chosen by fixed type and value ids. The raw table is
            // returned, so callers must check Rows.Count themselves before reading a cell.
            string Sql = "select ParamValue from System_ParamValue where ParamTypeID=10000101 and ParamValueID=1";
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 报事回退
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Reason"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode BackTo(long ID, string Reason, long UserID, int FromStepID, int ToStepID)
        {
            // FromStepID is sent along with ToStepID so the procedure can tell that the page's
            // current step is out of date, which it reports as -2.
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@Reason", SqlDbType.VarChar, 2000, Reason);
            p.addParameter("@FromStepID", SqlDbType.Int, 0, FromStepID);
            p.addParameter("@ToStepID", SqlDbType.Int, 0, ToStepID);
            ReturnCode rtn = DataSource.RunProc("Services_BackTo", p);

            // Codes -1 to -6 are mapped. There is no catch-all branch, so any other negative code
            // keeps whatever Summary RunProc returned.
            if (rtn.Code == -1)
            {
                rtn.Summary = "已作废的流程不能回退";
            }
            else if (rtn.Code == -2)
            {
                rtn.Summary = "步骤状态已过时,请刷新页面后重试";
            }
            else if (rtn.Code == -3)
            {
                rtn.Summary = "更新流程信息失败";
            }
            else if (rtn.Code == -4)
            {
                rtn.Summary = "更新步骤状态失败";
            }
            else if (rtn.Code == -5)
            {
                rtn.Summary = "已归档的流程不能回退";
            }
            else if (rtn.Code == -6)
            {
                rtn.Summary = "已完成的流程不能回退";
            }
            return rtn;
        }

        /// <summary>
        /// O2O派工补打印
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode UpdateLastDispatchingPrintCount(long id)
        {
            // IsNull treats a never-set counter as 0, so the first reprint stores 1 and each later
            // call adds 1. The long id is appended directly to the SQL text.
            string sSQL = "update  SR_Services set LastDispatchingPrintCount=IsNull(LastDispatchingPrintCount,0)+1 where ID=" + id;
            return DataSource.Execute(sSQL, null);
        }

        /// <summary>
        /// 将报事信息置为已读
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode Read(long ID, long UserID)
        {
            // The dispatch push message is marked read first.
            ReturnCode rtn = new SystemMobileMsgPush().SetPushMsgRead((Int32)MobileMsgPushType.ServiceDispatch, ID, UserID);
            // The work-order message is marked only when the first step returns a non-negative
            // code, and its ReturnCode replaces the first. If the first step fails, the second is
            // skipped and its failure is returned.
            if (rtn.Code > -1)
            {
                //派单已读后同时将工单消息置为已读
                return new SystemMobileMsgPush().SetPushMsgRead((Int32)MobileMsgPushType.WorkOrder, ID, UserID);
            }
            return rtn;
        }

        /// <summary>
        /// 获取服务流程接收状态
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ServiceAcceptState GetAcceptState(long ID)
        {
            // The result starts in its default state; CanNotAcceptReason is only assigned when
            // acceptance is refused.
            ServiceAcceptState result = new ServiceAcceptState();

            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rtn = DataSource.RunProc("Service_IsCanAccept", p);
            // The negative procedure code is cast directly to ECanNotAcceptReason, so the enum's
            // values must equal the codes the procedure returns.
            if (rtn.Code < 0)
            {
                result.IsCanAccept = false;
                result.CanNotAcceptReason = (ECanNotAcceptReason)rtn.Code;
            }
            else
            {
                result.IsCanAccept = true;
            }

            return result;
        }

        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode Accept(long ID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // The procedure also fills a result table, which Data2Code applies to rtn on the next
            // line.
            ReturnCode rtn = DataSource.RunProc("PROC_SR_OperatorLog_Accept", p, dt);
            // Data2Code runs before the switch, so the switch tests the code as it stands after
            // the result table has been applied.
            PublicFunction.Data2Code(dt, ref rtn);
            string sErrorMessage = "";
            if (rtn.Code < 0)
            {
                // -103 and -105 give the same message, and -104 covers both "already accepted" and
                // "no permission". Any unlisted negative code gets the generic text with the code
                // appended.
                switch (rtn.Code)
                {
                    case -101:
                        sErrorMessage = "事务状态为无效，不能接单!";
                        break;
                    case -102:
                        sErrorMessage = "错误的流程状态,不能接单!";
                        break;
                    case -103:
                        sErrorMessage = "该报事已被接单!";
                        break;
                    case -104:
                        sErrorMessage = "该报事已被接单或您无权限接单!";
                        break;
                    case -105:
                        sErrorMessage = "该报事已被接单!";
                        break;
                    default:
                        sErrorMessage = "接单过程中发生错误,错误代码:" + rtn.Code + ",请联系开发商!";
                        break;
                }
                // Every switch branch, including default, sets a non-empty message, so for any
                // negative code Summary is always replaced.
                if (sErrorMessage != "")
                {
                    rtn.Summary = sErrorMessage;
                }
            }
            return rtn;
        }

        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="ID"></param>
        public ReturnCode CallCenterAccept(long ID)
        {
            // Same inputs as Accept but a different procedure. Every negative code gets the single
            // generic message, with no per-code text.
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.RunProc("PROC_SR_CallCenter_Accept", p, dt);
            PublicFunction.Data2Code(dt, ref rtn);
            if (rtn.Code < 0)
            {
                rtn.Summary = "接单过程中发生错误,错误代码:" + rtn.Code + ",请联系开发商!";
            }
            return rtn;
        }

        /// <summary>
        /// 消息已读
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode SubProgressRead(long ID)
        {
            // The existence check and the update share the same joins and filters. Only this
            // user's sub-progress rows for the given service whose StartDealDate is still null are
            // set to Flag 1, server time GETDATE() and OperatorStatus 3. After one call
            // StartDealDate is filled, so a repeat call matches no rows and changes nothing.
            string sql = @"if exists(select 1 from WF_SubProgress sp,SR_Services sr  WITH(NOLOCK) ,WF_MainProgress mp  WITH(NOLOCK) 
            where sp.ProgressID = mp.ProgressID and mp.BusinessID = sr.ID and sr.ID = @BusinessID 
            and  UserID=@UserID  and StartDealDate is null)
            begin
             update sp set sp.Flag =1,sp.StartDealDate = GETDATE(),
                OperatorStatus = 3
             from WF_SubProgress sp   WITH(NOLOCK) ,SR_Services sr  WITH(NOLOCK) ,WF_MainProgress mp   WITH(NOLOCK) 
             where sp.ProgressID = mp.ProgressID 
	            and mp.BusinessID = sr.ID 
	            and sr.ID = @BusinessID 
	            and  UserID=@UserID  
	            and StartDealDate is null
            end";

            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.Execute(sql, p);
        }

        /// <summary>
        /// 转单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ToUserID"></param>
        /// <returns></returns>
        public ReturnCode Transfer(long ID, long ToUserID, string Reason)
        {
            // This initial ReturnCode is replaced by the result of RunProc below.
            ReturnCode rtn = new ReturnCode();
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@ToUserID", SqlDbType.BigInt, 0, ToUserID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@Reason", SqlDbType.VarChar, 2000, Reason);
            DataTable dt = new DataTable();
            // The acting user is the ambient user and ToUserID is the receiver; the reason text is
            // passed through as given, up to VarChar(2000).
            rtn = DataSource.RunProc("PROC_SR_OperatorLog_Transfer", p, dt);

            string sErrorMessage = "";
            if (rtn.Code < 0)
            {
                // -101 to -103 have their own messages; any other negative code gets the generic
                // text with the code appended.
                switch (rtn.Code)
                {
                    case -101:
                        sErrorMessage = "事务状态为无效，不能转单!";
                        break;
                    case -102:
                        sErrorMessage = "错误的流程状态,不能转单!";
                        break;
                    case -103:
                        sErrorMessage = "您无权限转单!";
                        break;
                    default:
                        sErrorMessage = "转单过程中发生错误,错误代码:" + rtn.Code + ",请联系开发商!";
                        break;
                }
                if (sErrorMessage != "")
                {
                    rtn.Summary = sErrorMessage;
                }
            }
            // Here Data2Code runs after the message is chosen, the reverse of Accept. The switch
            // therefore tests the code RunProc returned directly, and the result table is applied
            // to rtn afterwards.
            PublicFunction.Data2Code(dt, ref rtn);
            return rtn;
        }

        /// <summary>
        /// 呼叫中心回访抢单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode CallCenterRob(long ID, long UserID)
        {
            // The roles are the reverse of Transfer: the ambient current user is sent as the
            // receiving @ToUserID, and the UserID argument is sent as @UserID.
            ReturnCode rtn = new ReturnCode();
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@ToUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            // A fixed Chinese reason is sent instead of caller text.
            p.addParameter("@Reason", SqlDbType.VarChar, 2000, "呼叫中心回访抢单");
            DataTable dt = new DataTable();
            rtn = DataSource.RunProc("PROC_SR_CallCenter_Rob", p, dt);
            if (rtn.Code < 0)
            {
                rtn.Summary = "转单过程中发生错误,错误代码:" + rtn.Code + ",请联系开发商!";
            }
            // As in Transfer, the generic message is set first and Data2Code then applies the
            // result table.
            PublicFunction.Data2Code(dt, ref rtn);
            return rtn;
        }

        /// <summary>
        /// 回访安排再分配
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode FeedBackAssign(long ID, long UserID)
        {
            // Uses the same procedure as CallCenterRob, but with Transfer's role order: the
            // argument is the receiver and the ambient user is the actor. Only the fixed reason
            // text differs.
            ReturnCode rtn = new ReturnCode();
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@ToUserID", SqlDbType.BigInt, 0, UserID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@Reason", SqlDbType.VarChar, 2000, "回访安排再分派");
            DataTable dt = new DataTable();
            rtn = DataSource.RunProc("PROC_SR_CallCenter_Rob", p, dt);
            if (rtn.Code < 0)
            {
                rtn.Summary = "转单过程中发生错误,错误代码:" + rtn.Code + ",请联系开发商!";
            }
            PublicFunction.Data2Code(dt, ref rtn);
            return rtn;
        }

        public DataTable WaitFeedback(string Phone)
        {
            DataTable dt = new DataTable();

            // Lists service requests for one contact phone that are waiting for follow-up. It
            // keeps rows with ServiceState 7, main progress status 1–4, sub-progress operator
            // status 0–4, and a current flow step whose interface list contains 9. The style code
            // is mapped to a follow-up type label, and BackResult shows the unvisited label when
            // no matching last-feedback row joins. DISTINCT collapses identical result rows, and
            // rows are ordered oldest BeginDate first.
            string fromSql = @"
  select distinct s.ID,s.Title,s.ContactName,s.ContactPhone,S.CustomerRoomName,wfmp.BeginDate,s.LastFeedBackID,
   case when sf.BackResultValue is null then '未回访' else p.ParamValueName end as BackResult,
  case s.IsBackDelay when 1 then '已超时' else '未超时' end as IsBackDelay, s.FeedBackCount, 
   case st.StyleID when '8' then '投诉回访' when 'W' then '维修回访' when 'J' then '服务回访' 
   when 'K' then '咨询回访' else '其他回访' end as ServiceTypeName ,su.UserName,wfsp.UserID,s.ServicesID 
   from WF_MainProgress wfmp   WITH(NOLOCK) 
   inner join SR_Services s  WITH(NOLOCK) 
   on s.ID=wfmp.BusinessID 
   inner join WF_SubProgress_View wfsp   WITH(NOLOCK) on  wfsp.ProgressID=wfmp.ProgressID 
   inner join WF_ProgressUser wfpu   WITH(NOLOCK) on 
   wfpu.ProgressID=wfsp.ProgressID and wfpu.SubProgressID=wfsp.SubProgressID  and wfpu.FlowID=wfsp.FlowID  
   inner join  WF_FlowStep wffs   WITH(NOLOCK) on wffs.FlowID=wfmp.FlowID and  wffs.StepID=wfmp.CurrentStep
   left join System_Users su   WITH(NOLOCK) on su.UserID=wfsp.UserID 
   left join SR_ServiceType  st   WITH(NOLOCK) on st.ServiceTypeID=s.ServiceTypeID 
   left join SR_Feedback sf   WITH(NOLOCK) on sf.ServiceID=s.ID and s.LastFeedBackID=sf.ID 
   and (sf.BackResult is null or sf.BackResult=0) 
   left join System_ParamValue p   WITH(NOLOCK) on p.ParamTypeID='60204001'  
   and sf.BackResultValue=p.ParamValueID 
   left join System_ParamValue p2   WITH(NOLOCK) on p2.ParamTypeID='3015' and 
   p2.ParamValueID=s.Sources
where wfmp.ProgressStatus in(1,2,3,4) 
and s.ServiceState=7 
and wfsp.operatorstatus  in (1,2,3,0,4)
and  ','+wffs.InterfaceID+',' like '%,9,%' 
and  ltrim(rtrim(s.ContactPhone))=@Phone
order by wfmp.BeginDate asc 
";

            // The query text is used unchanged; only @Phone is bound.
            string sql = fromSql;


            ParameterList p = new ParameterList();
            // The stored ContactPhone is trimmed in SQL but this value is not, so a phone with
            // surrounding spaces will not match.
            p.addParameter("@Phone", SqlDbType.VarChar, 20, Phone);
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// 服务管理工作量统计(报表按当前报修类型统计)
        /// </summary>
        /// <param name="TimeType">时间类型：1同期;0时间段</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">截止日期</param>
        /// <param name="AreaType">地区类型（0小区,1大楼,2单元,9房屋）</param>
        /// <param name="AreaID">地区ID</param>
        /// <param name="ServiceKind">服务类型</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadGridByStyleID> ServicesWorkLoadGridByStyleID(Int32 TimeType, DateTime StartDate, DateTime FinishDate,int AreaType,int AreaID,int ServiceKind)
        {
            // Sizes are given explicitly (4 for Int) here, unlike the 0 sizes used by the workflow
            // methods. AreaID is an int in this overload.
            ParameterList p = new ParameterList();
            p.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            p.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            p.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            p.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            p.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyStyleID", p, dt);
            NSList<ServiceWorkLoadGridByStyleID> ServiceWorkLoadGridByStyleIDLst = new NSList<ServiceWorkLoadGridByStyleID>(dt);
            return ServiceWorkLoadGridByStyleIDLst;
        }

        /// <summary>
        /// 服务管理工作量统计(图表按当前报修类型统计)
        /// </summary>
        /// <param name="TimeType">时间类型：1同期;0时间段</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">截止日期</param>
        /// <param name="AreaType">地区类型（0小区,1大楼,2单元,9房屋）</param>
        /// <param name="AreaID">地区ID</param>
        /// <param name="ServiceKind">服务类型</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadChartByStyleID> ServicesWorkLoadChartByStyleID(Int32 TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind,long HouseID)
        {
            // Calls the same procedure as the grid method but adds @HouseID, and maps the rows to
            // chart entities.
            ParameterList p = new ParameterList();
            p.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            p.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            p.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            p.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            p.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            p.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyStyleID", p, dt);
            NSList<ServiceWorkLoadChartByStyleID> ServiceWorkLoadChartByStyleIDLst = new NSList<ServiceWorkLoadChartByStyleID>(dt);
            // Pads the list so that style ids 1 to 4 each appear at least once. Missing styles are
            // appended with only StyleID and StyleName set and other fields at their defaults.
            if (ServiceWorkLoadChartByStyleIDLst != null)
            {
                // Find returns null when no row has the style, which is what triggers the append.
                ServiceWorkLoadChartByStyleID item = ServiceWorkLoadChartByStyleIDLst.Find(delegate(ServiceWorkLoadChartByStyleID rtItem){
                    return rtItem.StyleID == 1;
                });
                if (item == null)
                {
                    ServiceWorkLoadChartByStyleIDLst.Add(new ServiceWorkLoadChartByStyleID() { StyleID = 1, StyleName = "维修" });
                }

                ServiceWorkLoadChartByStyleID item2 = ServiceWorkLoadChartByStyleIDLst.Find(delegate(ServiceWorkLoadChartByStyleID rtItem)
                {
                    return rtItem.StyleID == 2;
                });
                if (item2 == null)
                {
                    ServiceWorkLoadChartByStyleIDLst.Add(new ServiceWorkLoadChartByStyleID() { StyleID = 2, StyleName = "投诉" });
                }
                
                // Added entries go to the end, so a result holding styles 2 and 4 becomes 2, 4, 1,
                // 3, not sorted by id.
                ServiceWorkLoadChartByStyleID item3 = ServiceWorkLoadChartByStyleIDLst.Find(delegate(ServiceWorkLoadChartByStyleID rtItem)
                {
                    return rtItem.StyleID == 3;
                });
                if (item3 == null)
                {
                    ServiceWorkLoadChartByStyleIDLst.Add(new ServiceWorkLoadChartByStyleID() { StyleID = 3, StyleName = "咨询" });
                }

                ServiceWorkLoadChartByStyleID item4 = ServiceWorkLoadChartByStyleIDLst.Find(delegate(ServiceWorkLoadChartByStyleID rtItem)
                {
                    return rtItem.StyleID == 4;
                });
                if (item4 == null)
                {
                    ServiceWorkLoadChartByStyleIDLst.Add(new ServiceWorkLoadChartByStyleID() { StyleID = 4, StyleName = "服务" });
                }
            }
            return ServiceWorkLoadChartByStyleIDLst;
        }

        /// <summary>
        /// 服务管理工作量统计(报表按住宅房屋统计)
        /// </summary>
        /// <param name="TimeType">时间类型：1同期;0时间段</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">截止日期</param>
        /// <param name="AreaType">地区类型（0小区,1大楼,2单元,9房屋）</param>
        /// <param name="AreaID">地区ID</param>
        /// <param name="ServiceKind">服务类型</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadByHouse> ServicesWorkLoadByHouse(Int32 TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind,string StyleID,string id,long HouseID)
        {
            // id is not sent to the procedure; it only controls whether parent keys are set below.
            ParameterList p = new ParameterList();
            p.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            p.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            p.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            p.addParameter("@AreaID", SqlDbType.BigInt, 8, AreaID);
            p.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            p.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            p.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyHouse", p, dt);
            NSList<ServiceWorkLoadByHouse> ServiceWorkLoadByHouseLst = new NSList<ServiceWorkLoadByHouse>(dt);
            // When id is non-empty, each row gets a parent key built from the area. For example,
            // AreaType 1 and AreaID 25 give "1_25". When id is null or empty, ParentUniqueID is
            // left as the entity set it.
            if (!string.IsNullOrEmpty(id))
            {
                string parentID = AreaType + "_" + AreaID;
                foreach (ServiceWorkLoadByHouse item in ServiceWorkLoadByHouseLst)
                {
                    item.ParentUniqueID = parentID;
                }
            }
            return ServiceWorkLoadByHouseLst;
        }

        /// <summary>
        /// 服务管理工作量统计(报表按服务类型统计)
        /// </summary>
        /// <param name="TimeType">时间类型：1同期;0时间段</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">截止日期</param>
        /// <param name="AreaType">地区类型（0小区,1大楼,2单元,9房屋）</param>
        /// <param name="AreaID">地区ID</param>
        /// <param name="ServiceKind">服务类型</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadByServiceTypeID> ServicesWorkLoadByServiceTypeID(Int32 TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, long AreaID, int ServiceKind,string StyleID,string id,long HouseID)
        {
            // Unlike ServicesWorkLoadByHouse, id is also sent to the procedure as @FatherID, in
            // addition to being used as the parent key.
            ParameterList p = new ParameterList();
            p.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            p.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            p.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            p.addParameter("@AreaID", SqlDbType.BigInt, 8, AreaID);
            p.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            p.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            p.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            p.addParameter("@FatherID", SqlDbType.VarChar, 20, id);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyServiceTypeID", p, dt);
            NSList<ServiceWorkLoadByServiceTypeID> ServiceWorkLoadByServiceTypeIDLst = new NSList<ServiceWorkLoadByServiceTypeID>(dt);
            // When id is non-empty, it is copied as-is into every row's ParentUniqueID instead of
            // being built from AreaType and AreaID.
            if (!string.IsNullOrEmpty(id))
            {
                foreach (ServiceWorkLoadByServiceTypeID item in ServiceWorkLoadByServiceTypeIDLst)
                {
                    item.ParentUniqueID = id;
                }
            }
            return ServiceWorkLoadByServiceTypeIDLst;
        }

        /// <summary>
        /// 服务管理工作量统计(报表按处理部门统计)
        /// </summary>
        /// <param name="TimeType">时间类型：1同期;0时间段</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="FinishDate">截止日期</param>
        /// <param name="AreaType">地区类型（0小区,1大楼,2单元,9房屋）</param>
        /// <param name="AreaID">地区ID</param>
        /// <param name="ServiceKind">服务类型</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadByDepartment> ServicesWorkLoadByDepartment(Int32 TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind,string StyleID)
        {
            // Takes StyleID but no HouseID or id, and returns the procedure rows with no
            // post-processing. AreaID is an int here, as in the grid method.
            ParameterList p = new ParameterList();
            p.addParameter("@TimeType", SqlDbType.Int, 4, TimeType);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            p.addParameter("@FinishDate", SqlDbType.VarChar, 20, FinishDate.ToDateTimeString());
            p.addParameter("@AreaType", SqlDbType.Int, 4, AreaType);
            p.addParameter("@AreaID", SqlDbType.Int, 4, AreaID);
            p.addParameter("@ServiceKind", SqlDbType.Int, 4, ServiceKind);
            p.addParameter("@StyleID", SqlDbType.VarChar, 20, StyleID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_WorkLoad_ReportbyDepartment", p, dt);
            NSList<ServiceWorkLoadByDepartment> ServiceWorkLoadByDepartmentLst = new NSList<ServiceWorkLoadByDepartment>(dt);
            return ServiceWorkLoadByDepartmentLst;
        }
    }
}
