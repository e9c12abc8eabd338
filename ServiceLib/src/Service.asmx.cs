/*
 * These are query and workflow operations for service tickets, in a partial Service class built on
 * BusinessBase. Search and statistics methods bind their filters into a ParameterList, run a
 * stored procedure through BelleRia.DataSource, and wrap the resulting DataTable in an NSList of
 * the matching entity type. Workflow actions (cancel, step back, accept, transfer, rob, reassign)
 * also run stored procedures. They turn negative ReturnCode.Code values into readable Summary
 * text, and a non-negative code means success. Several methods take the acting user from
 * BelleRia.Ado.SystemUsers.UserID instead of an argument. A few methods run inline SQL, and Cancel
 * calls EnableO2OInterface only after it succeeds.
 */
using System;
using System.Data;

using System.Linq;
using System.Web;
using System.Web.Services;

using BelleRia.Base;
using BelleRia.Ado;
using Newtonsoft.Json;
using ServiceLib.Entity;

using BelleRia;
 
using BelleRia.Business.Workflow;


namespace ServiceLib
{
    /// <summary>
    /// 报事相关操作的类
    /// </summary>
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// 查询 维修服务信息
        /// </summary>
        /// <param name="CreateDateBegin">报事创建开始日期</param>
        /// <param name="CreateDateEnd">报事创建结束日期</param>
        /// <param name="ReceptionDateBegin">报事日期的开始日期</param>
        /// <param name="ReceptionDateEnd">报事日期的结束日期</param>
        /// <param name="AccomplishTimeBegin">要求完成时间的开始日期</param>
        /// <param name="AccomplishTimeEnd">要求完成时间的结束日期</param>
        /// <param name="PrecinctIDs">小区ID列表,使用','分隔,单个用相应ID</param>
        /// <param name="IsFinishDelay">办理超时?-1:全部;0:办理未超时;1:办理超时;</param>
        /// <param name="IsBackDelay">回访超时?-1:全部;0:回访未超时;1:回访超时;</param>
        /// <param name="IsFollowDelay">督办超时?-1:全部;0:督办未超时;1:督办超时;</param>
        /// <param name="IsFeedBackDelay">回访处理超时?-1:全部;0:回访处理未超时;1:回访处理超时;</param>
        /// <param name="ServicesID">报事单号?'':全部;</param>
        /// <param name="CustomerName">业主名称?'':全部;</param>
        /// <param name="CustomerRoomName">客户所属房屋名称?'':全部;</param>
        /// <param name="ServiceTypeName">关键词</param>
        /// <param name="Title">关键词</param>
        /// <param name="SourcesName">服务来源 ? '' : 全部</param>
        /// <param name="IsNeedFollow">是否督办?-1:全部;0:非督办;1:督办;</param>
        /// <param name="IsNeedFeedback">是否回访?-1:全部;0:非回访;1:回访;</param>
        /// <param name="CurrentStep">当前步骤 ? - 1 : 全部;</param>
        /// <param name="ProgressStatus">流程状态?-1:全部</param>
        /// <param name="LastDispatchingPrintCount">最后派工单打印次数?-1:全部，1：至少打印过一次，0：至少未打印过</param>
        /// <param name="ServiceLevel">服务等级 ? - 1 : 全部</param>
        /// <param name="OrderDepartment">下单部门 ? '' : 全部</param>
        /// <param name="OrderUserID">下单人ID ? '' : 全部</param>
        /// <param name="LastFollowProcessInfo">最新督办处理内容</param>
        /// <param name="LastFeedBackContent">最新回访记录内容</param>
        /// <param name="CreateUserName">登记人名称</param>
        /// <param name="CreateDateTimeBegin">登记日期从</param>
        /// <param name="OrderDepartmentName">下单科室名称</param>
        /// <param name="OrderUserName">下单人名称</param>
        /// <param name="DispatchingType">派工类型,0:未全部:1已出，:2：未出</param>
        /// <param name="CustomerRoomID">房屋ID</param>
        /// <param name="Content">描述</param>
        /// <param name="IsIncludeCancel">是否包含已作废的流程（1/包含0/不包含）</param>
        /// <param name="IsIncludeComplete">是否包含已完成的流程</param>
        /// <param name="IsIncludeHandling">结果是否包含处理中的记录（1/处理中0/已完成）</param>
        /// <param name="ServiceTypeIDs">服务类型ID列表（1,2,3）</param>
        /// <param name="PageIndex">页码，从0开始</param>
        /// <param name="PageSize">每页大小</param>
        /// <param name="OrderBy">排序字段；不包含order by,'ModifiedDateTime desc'</param>
        /// <returns>维修服务信息</returns>
        public NSList<ServiceFullE> ServiceDetail(string CreateDateBegin, string CreateDateEnd,
                                                string ReceptionDateBegin, string ReceptionDateEnd,
                                                string AccomplishTimeBegin, string AccomplishTimeEnd,
                                                string PrecinctIDs, int IsFinishDelay, int IsBackDelay,
                                                int IsFollowDelay, int IsFeedBackDelay, string ServicesID,
                                                string CustomerName, string CustomerRoomName, string ServiceTypeName,
                                                string Title, String SourcesName, int IsNeedFollow,
                                                int IsNeedFeedback, int CurrentStep, int ProgressStatus,
                                                int LastDispatchingPrintCount, int ServiceLevel, string OrderDepartment,
                                                long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent,
                                                string CreateUserName, string CreateDateTimeBegin, string OrderDepartmentName,
                                                string OrderUserName, int DispatchingType, long CustomerRoomID,
                                                string Content, int IsIncludeCancel, int IsIncludeComplete,
                                                int IsIncludeHandling, string ServiceTypeIDs, int PageIndex,
                                                int PageSize, string OrderBy)
        {
            // BeginIndex and EndIndex form an inclusive, 1-based row range for the procedure, with
            // PageIndex counted from 0. For example, PageSize 20 and PageIndex 0 give rows 1..20,
            // and PageIndex 2 gives 41..60. A PageSize of 0 gives BeginIndex 1 and EndIndex 0,
            // which is an empty range.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList parameters = new ParameterList();
            // The reception-date arguments are bound to @BeginDate/@EndDate, so the parameter
            // names do not match the argument names. All dates travel as VarChar(20) strings, so
            // their format is passed through unchanged and interpreted by the procedure.
            parameters.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateBegin);
            parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, ReceptionDateEnd);
            parameters.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateDateBegin);
            parameters.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateDateEnd);
            parameters.addParameter("@AccomplishTimeBegin", System.Data.SqlDbType.VarChar, 20, AccomplishTimeBegin);
            parameters.addParameter("@AccomplishTimeEnd", System.Data.SqlDbType.VarChar, 20, AccomplishTimeEnd);
            // PrecinctIDs goes to @HouseID as a comma-separated list of up to 1000 characters. The
            // two summary methods below use the same binding.
            parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);
            parameters.addParameter("@IsFinishDelay", System.Data.SqlDbType.Int, 0, IsFinishDelay);
            parameters.addParameter("@IsBackDelay", System.Data.SqlDbType.Int, 0, IsBackDelay);
            parameters.addParameter("@IsFollowDelay", System.Data.SqlDbType.Int, 0, IsFollowDelay);
            parameters.addParameter("@IsFeedBackDelay", System.Data.SqlDbType.Int, 0, IsFeedBackDelay);
            parameters.addParameter("@ServicesID", System.Data.SqlDbType.VarChar, 100, ServicesID);
            parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);
            parameters.addParameter("@CustomerRoomName", System.Data.SqlDbType.VarChar, 100, CustomerRoomName);
            parameters.addParameter("@ServiceTypeName", System.Data.SqlDbType.VarChar, 100, ServiceTypeName);
            parameters.addParameter("@Title", System.Data.SqlDbType.VarChar, 100, Title);
            parameters.addParameter("@SourcesName", System.Data.SqlDbType.VarChar, 100, SourcesName);
            // ServiceLevel is an int but is bound as VarChar(100), so the procedure receives it as
            // text; -1 still means "all" per the parameter docs.
            parameters.addParameter("@ServiceLevel", System.Data.SqlDbType.VarChar, 100, ServiceLevel);
            // Single quotes are stripped before binding, so "'1','2'" becomes "1,2". Replace is
            // called on the argument itself, so callers must pass an empty string rather than null
            // to mean no type filter.
            parameters.addParameter("@ServiceTypeIDs", System.Data.SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            parameters.addParameter("@IsNeedFollow", System.Data.SqlDbType.Int, 0, IsNeedFollow);
            parameters.addParameter("@IsNeedFeedback", System.Data.SqlDbType.Int, 0, IsNeedFeedback);
            parameters.addParameter("@CurrentStep", System.Data.SqlDbType.Int, 0, CurrentStep);
            parameters.addParameter("@ProgressStatus", System.Data.SqlDbType.Int, 0, ProgressStatus);
            parameters.addParameter("@IsIncludeCancel", System.Data.SqlDbType.Int, 0, IsIncludeCancel);
            parameters.addParameter("@IsIncludeComplete", System.Data.SqlDbType.Int, 0, IsIncludeComplete);
            parameters.addParameter("@IsIncludeHandling", System.Data.SqlDbType.Int, 0, IsIncludeHandling);
            parameters.addParameter("@LastDispatchingPrintCount", System.Data.SqlDbType.Int, 0, LastDispatchingPrintCount);

            // OrderBy is sent as plain text without the "order by" keyword, e.g. "ModifiedDateTime
            // desc", and the procedure applies it.
            parameters.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 1000, OrderBy);
            parameters.addParameter("@OrderDepartment", System.Data.SqlDbType.VarChar, 50, OrderDepartment);
            parameters.addParameter("@OrderUserID", System.Data.SqlDbType.BigInt, 0, OrderUserID);
            parameters.addParameter("@LastFollowProcessInfo", System.Data.SqlDbType.VarChar, 50, LastFollowProcessInfo);
            parameters.addParameter("@LastFeedBackContent", System.Data.SqlDbType.VarChar, 50, LastFeedBackContent);
            parameters.addParameter("@CreateUserName", System.Data.SqlDbType.VarChar, 50, CreateUserName);
            parameters.addParameter("@CreateDateTimeBegin", System.Data.SqlDbType.VarChar, 50, CreateDateTimeBegin);
            parameters.addParameter("@OrderDepartmentName", System.Data.SqlDbType.VarChar, 50, OrderDepartmentName);
            parameters.addParameter("@OrderUserName", System.Data.SqlDbType.VarChar, 50, OrderUserName);
            parameters.addParameter("@DispatchingType", System.Data.SqlDbType.Int, 0, DispatchingType);
            parameters.addParameter("@CustomerRoomID", System.Data.SqlDbType.BigInt, 0, CustomerRoomID);
            parameters.addParameter("@Content", System.Data.SqlDbType.VarChar, 50, Content);
            parameters.addParameter("@BeginIndex", System.Data.SqlDbType.Int, 0, BeginIndex);
            parameters.addParameter("@EndIndex", System.Data.SqlDbType.Int, 0, EndIndex);
            // The user ID comes from SystemUsers.UserID, not from the caller, so the same filters
            // can return different rows depending on the user the framework currently holds.
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            // QueryType is fixed at 1 for this search, and this method offers no way to choose
            // another value.
            parameters.addParameter("@QueryType", System.Data.SqlDbType.BigInt, 0, 1);

            DataSet Result = new DataSet();
            // The procedure must return two result sets: the requested page of rows first, then a
            // single-cell table holding the total match count.
            BelleRia.DataSource.RunProc("Services_SearchServicePaging", parameters, Result);
            DataTable Table1 = Result.Tables[0];
            // The total is read from the first cell of the second table through CNullToInt. If the
            // procedure returns fewer than two tables or an empty second table, this indexing
            // throws.
            int RecodeCount = PublicFuction.CNullToInt(Result.Tables[1].Rows[0][0]);


            // RecodeCount carries the total across all pages, not the page size, so callers can
            // compute the page count. For example, 45 matches at PageSize 20 means 3 pages.
            return new NSList<ServiceFullE>(Table1)
            {
                RecodeCount = RecodeCount
            };


        }
        /// <summary>
        /// 报修单员工工作量统计
        /// </summary>
        /// <param name="PrecinctIDs">楼盘ID列表</param>
        /// <param name="CreateBeginDateTime">登记时间开始(2010-01-01)</param>
        /// <param name="CreateEndDateTime">登记时间结束(2010-02-01)</param>
        /// <param name="ServiceTypeIDs">服务类型ID列表（1,2,3）为空表示全部</param>
        /// <returns></returns>
        public NSList<ServiceUserWorkloadSummaryE> UserWorkloadSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // Both dates are formatted with ToDateTimeString into VarChar(20). The type list is
            // bound as @ServiceTypeID (singular), unlike the search, and an empty list means all
            // types.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            parameters.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);
            parameters.addParameter("@ServiceTypeID", System.Data.SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));

            DataTable dt = new DataTable();
            // Only the first result set is read, straight into a DataTable, and each row becomes
            // one ServiceUserWorkloadSummaryE.
            BelleRia.DataSource.RunProc("Services_UserWorkloadSummary", parameters, dt); //调用存储过程
            NSList<ServiceUserWorkloadSummaryE> nslist = new NSList<ServiceUserWorkloadSummaryE>(dt);
            return nslist;

        }

        /// <summary>
        /// 报修单统计
        /// </summary>
        /// <param name="PrecinctIDs">楼盘ID列表</param>
        /// <param name="CreateBeginDateTime">登记时间开始(2010-01-01)</param>
        /// <param name="CreateEndDateTime">登记时间结束(2010-02-01)</param>
        /// <param name="ServiceTypeIDs">服务类型ID列表（1,2,3）为空表示全部</param>
        /// <returns></returns>
        public NSList<ServiceSummaryE> ServiceSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // The parameter set is the same as in UserWorkloadSummary; only the procedure and the
            // result entity differ.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            parameters.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);
            parameters.addParameter("@ServiceTypeID", System.Data.SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            DataTable dt = new DataTable();
            // Each row of the procedure's single result set becomes one ServiceSummaryE.
            BelleRia.DataSource.RunProc("Services_ServicesSummary", parameters, dt); //调用存储过程
            NSList<ServiceSummaryE> nslist = new NSList<ServiceSummaryE>(dt);
            return nslist;
        }
        /// <summary>
        /// 报修单流程超时统计
        /// </summary>
        /// <param name="PrecinctIDs">楼盘ID列表</param>
        /// <param name="CreateBeginDateTime">登记时间开始(2010-01-01)</param>
        /// <param name="CreateEndDateTime">登记时间结束(2010-02-01)</param>
        /// <param name="ServiceTypeIDs">服务类型ID列表（1,2,3）为空表示全部</param>
        /// <returns></returns>
        public NSList<ServiceTimeOutSummaryE> TimeOutSummary(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs)
        {
            // The parameter shape matches the other two summaries, so a change to one filter
            // usually needs the same change in all three.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CreateDateBegin", System.Data.SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            parameters.addParameter("@CreateDateEnd", System.Data.SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 1000, PrecinctIDs);
            parameters.addParameter("@ServiceTypeID", System.Data.SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));

            DataTable dt = new DataTable();
            // Each returned row becomes one ServiceTimeOutSummaryE.
            BelleRia.DataSource.RunProc("Services_TimeOutSummary", parameters, dt); //调用存储过程
            NSList<ServiceTimeOutSummaryE> nslist = new NSList<ServiceTimeOutSummaryE>(dt);
            return nslist;

        }

        /// <summary>
        /// 报修单作废
        /// </summary>
        /// <param name="ID">报修单编号</param>
        /// <param name="Reason">作废理由</param>
        /// <param name="UserID">操作人编号</param>
        /// <param name="CancelDateTime">作废时间</param>
        /// <returns></returns>
        public ReturnCode Cancel(long ID, string Reason, long UserID, DateTime CancelDateTime)
        {
            // The operator comes from the UserID argument, not from SystemUsers. CancelDateTime is
            // converted with ToSqlDateTime and sent as VarChar(20).
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            parameters.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, Reason);
            parameters.addParameter("@CancelDateTime", System.Data.SqlDbType.VarChar, 20, CancelDateTime.ToSqlDateTime());

            // The procedure reports its outcome in rc.Code: a negative value means failure and
            // anything else means the cancellation went through.
            ReturnCode rc = BelleRia.DataSource.RunProc("Services_DoCancel", parameters);
            // Codes -1 to -6 get specific messages, checked in order. Any other negative code
            // falls through to a generic message that includes the code, e.g. -9 produces text
            // ending in "错误代码:-9".
            if (rc.Code == -1) rc.Summary = "更新流程状态失败";
            else if (rc.Code == -2) rc.Summary = "更新事务状态失败";
            else if (rc.Code == -3) rc.Summary = "更新步骤状态失败";
            else if (rc.Code == -4) rc.Summary = "该流程不能重复作废";
            else if (rc.Code == -5) rc.Summary = "找不到流程信息,数据有误";
            else if (rc.Code == -6) rc.Summary = "流程已转集团单,不能取消";
            else if (rc.Code < 0) rc.Summary = "执行错误,请联系开发商,错误代码:" + rc.Code;
            else
            {//判定是否启用O2O接口，启用就新增另一条任务记录
                // The O2O check runs only after a successful cancel. The switch counts as on only
                // if the settings table has at least one row and its first cell, read through
                // CNullToStr, equals the string "1".
                DataTable tb = EnableO2OInterface();
                if ((tb.Rows.Count > 0) && (BelleRia.Base.PublicFuction.CNullToStr(tb.Rows[0][0]) == "1"))
                {
                    // SendOrderStatus is called with the ticket ID, and its outcome is not merged
                    // into rc. The caller still receives the cancel procedure's result.
                    Progress P = new Progress();
                    P.SendOrderStatus(ID);
                }
            }

            return rc;

        }
        /// <summary>
        /// Reads one fixed system parameter row and returns the raw table. It may be empty, and
        /// callers such as Cancel decide how to read it.
        /// </summary>
        public DataTable EnableO2OInterface()
        {

            string sql = "select ParamValue from System_ParamValue where ParamTypeID=10000101 and ParamValueID=1";
            DataTable tb = new DataTable();
            BelleRia.DataSource.Query(sql, null, tb);
            return tb;
        }

        /// <summary>
        /// 维修服务回退至某一步骤
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <param name="Reason">回退理由</param>
        /// <param name="UserID">操作人编号</param>
        /// <param name="FromStepID">当前步骤编号</param>
        /// <param name="ToStepID">目标步骤编号</param>
        /// <returns></returns>
        public ReturnCode BackTo(long ID, string Reason, long UserID, int FromStepID, int ToStepID)
        {
            // The operator comes from the UserID argument. FromStepID is sent along with ToStepID,
            // so the procedure can compare it with the ticket's current step.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            parameters.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, Reason);
            parameters.addParameter("@FromStepID", System.Data.SqlDbType.Int, 0, FromStepID);
            parameters.addParameter("@ToStepID", System.Data.SqlDbType.Int, 0, ToStepID);

            // The outcome of the rollback is reported in rc.Code, with negative values meaning
            // refusal or failure.
            ReturnCode rc = BelleRia.DataSource.RunProc("Services_BackTo", parameters);
            // Only codes -1 to -6 get a message here. Other codes keep whatever Summary RunProc
            // produced, unlike Cancel, which adds a generic message for other negatives.
            if (rc.Code == -1) rc.Summary = "已作废的流程不能回退";
            else if (rc.Code == -2) rc.Summary = "步骤状态已过时,请刷新页面后重试";
            else if (rc.Code == -3) rc.Summary = "更新流程信息失败";
            else if (rc.Code == -4) rc.Summary = "更新步骤状态失败";
            else if (rc.Code == -5) rc.Summary = "已归档的流程不能回退";
            else if (rc.Code == -6) rc.Summary = "已完成的流程不能回退";

            return rc;
        }
        /// <summary>
        /// 维修服务回退至某一步骤
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <param name="Reason">回退理由</param>
        /// <param name="UserID">操作人编号</param>
        /// <param name="FromStepID">当前步骤编号</param>
        /// <param name="ToStepID">目标步骤编号</param>
        /// <param name="ActionFlag">回退类型标记</param>
        /// <returns></returns>
        public ReturnCode BackTo(long ID, string Reason, long UserID, int FromStepID, int ToStepID, String ActionFlag)
        {
            // This overload calls the same procedure with the same parameters plus @ActionFlag
            // (VarChar(50)).
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            parameters.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, Reason);
            parameters.addParameter("@FromStepID", System.Data.SqlDbType.Int, 0, FromStepID);
            parameters.addParameter("@ToStepID", System.Data.SqlDbType.Int, 0, ToStepID);
            parameters.addParameter("@ActionFlag", System.Data.SqlDbType.VarChar, 50, ActionFlag);

            // Result handling copies the five-argument overload, so a change to these messages has
            // to be made in both places.
            ReturnCode rc = BelleRia.DataSource.RunProc("Services_BackTo", parameters);
            if (rc.Code == -1) rc.Summary = "已作废的流程不能回退";
            else if (rc.Code == -2) rc.Summary = "步骤状态已过时,请刷新页面后重试";
            else if (rc.Code == -3) rc.Summary = "更新流程信息失败";
            else if (rc.Code == -4) rc.Summary = "更新步骤状态失败";
            else if (rc.Code == -5) rc.Summary = "已归档的流程不能回退";
            else if (rc.Code == -6) rc.Summary = "已完成的流程不能回退";

            // Codes outside -1 to -6 are returned with their Summary unchanged, the same as in the
            // other overload.
            return rc;
        }
        /// <summary>
        /// 打印派工单后，更新派工单被打印次数。
        /// </summary>
        /// <returns>成功则返回大于－1，否则小于0</returns>
        public ReturnCode UpdateLastDispatchingPrintCount(long id)
        {
            // IsNull makes the first print of a ticket with a NULL count store 1, and later prints
            // add one each, e.g. 3 becomes 4. The id is a long and is written directly into the
            // SQL text, so no parameter list is passed to Execute.
            string sql = @"update  SR_Services set LastDispatchingPrintCount=IsNull(LastDispatchingPrintCount,0)+1 where ID=" + id;
            return BelleRia.DataSource.Execute(sql, null);
        }


        /// <summary>
        /// 阅读。给报事派单人就绪一条阅读消息
        /// </summary>
        /// <param name="ID">报事单ID</param>
        /// <returns>大于－1表示成功，小于0表示失败</returns>
        public ReturnCode Read(long ID, long UserID)
        {
            //职能组成类型为:报事派单
            var rc = new SystemMobileMessagePush().SetPushMsgRead((int)MobileMsgComType.RepairAssignment, ID, UserID);
            //推送消息有一个错误就中断，避免重复发送
            if (rc.Code > -1)
            {
                //职能组成类型为:报事最后回访员
                return new SystemMobileMessagePush().SetPushMsgRead((int)MobileMsgComType.RepairLastReturnVisitor, ID, UserID);
            }
            // Reached only when marking the dispatch message as read failed, so the second
            // SetPushMsgRead call is skipped and the first failing code is returned.
            return rc;
        }
        /// <summary>
        /// 查询工单处理信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ServiceAcceptState GetAcceptState(long ID)
        {
            // The state starts from a fresh ServiceAcceptState and is filled only from the result
            // of the Service_IsCanAccept procedure for the current user.
            var state = new ServiceAcceptState();
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            var ret = BelleRia.DataSource.RunProc("Service_IsCanAccept", para);
            // A negative code is cast directly to ECanNotAcceptReason, so the enum's values must
            // match the procedure's negative codes. A C# cast accepts a code with no matching
            // member without error.
            if (ret.Code < 0)
            {
                state.IsCanAccept = false;
                state.CanNotAcceptReason = (ECanNotAcceptReason)ret.Code;

            }
            else
            {
                state.IsCanAccept = true;
            }
            return state;
        }

        /// <summary>
        /// 执行维修服务接单
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <returns>接单结果</returns>
        public ReturnCode Accept(long ID)
        {

            // The acting user is always SystemUsers.UserID, so a ticket can be accepted only on
            // behalf of that user.
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();

            // The procedure returns both a ReturnCode and a result table. Data2Code is given both
            // before the code is examined below, so the switch sees the code as it stands after
            // that call.
            var returnCode = BelleRia.DataSource.RunProc("PROC_SR_OperatorLog_Accept", para, dt);
            PublicFunction.Data2Code(dt, ref returnCode);

            var msg = "";
            if (returnCode.Code < 0)
            {
                // -103 and -105 show the same message, while -104 also covers missing permission.
                // Any other negative code gets a generic message that includes the code.
                switch (returnCode.Code)
                {
                    case -101: msg = @"事务状态为无效，不能接单!"; break;
                    case -102: msg = @"错误的流程状态,不能接单!"; break;
                    case -103: msg = @"该报事已被接单!"; break;
                    case -104: msg = @"该报事已被接单或您无权限接单!"; break;
                    case -105: msg = @"该报事已被接单!"; break;
                    default: msg = @"接单过程中发生错误,错误代码:" + returnCode.Code + @",请联系开发商!"; break;
                }
                if (msg != "")
                {
                    returnCode.Summary = msg;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// 执行呼叫中心抢单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode CallCenterAccept(long ID)
        {

            // This has the same parameter shape as Accept but calls the call-center procedure, and
            // Data2Code likewise runs before the code is checked.
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();

            var returnCode = BelleRia.DataSource.RunProc("PROC_SR_CallCenter_Accept", para, dt);
            PublicFunction.Data2Code(dt, ref returnCode);

            // Every negative code gets the same generic message with the code inserted, and no
            // code has a specific text here.
            if (returnCode.Code < 0)
            {
                returnCode.Summary = @"接单过程中发生错误,错误代码:" + returnCode.Code + @",请联系开发商!";
            }

            return returnCode;
        }
        /// <summary>
        /// 维修子流程设置为已查看
        /// </summary>
        /// <returns></returns>
        public ReturnCode SubProgressRead(long ID)
        {

            // The script sets Flag = 1, stamps StartDealDate with the server time and sets
            // OperatorStatus to 3 on the current user's sub-progress rows for this ticket. Both
            // the existence check and the update require StartDealDate to be null. As a result, a
            // second call finds no rows and keeps the first start time.
            var iu_sql = @"if exists(select 1 from WF_SubProgress sp,SR_Services sr  WITH(NOLOCK) ,WF_MainProgress mp  WITH(NOLOCK) 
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

            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            // Returns the ReturnCode from Execute; the script itself returns no result set.
            return BelleRia.DataSource.Execute(iu_sql, para);

        }
        /// <summary>
        /// 维修服务转单
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <param name="ToUserID">接单人</param>
        /// <param name="Reason">转单理由</param>
        /// <param name="IsBuildReason">是否生成理由</param>
        /// <returns></returns>
        public ReturnCode Transfer(long ID, string ToUserID, string Reason, int IsBuildReason)
        {
            // ToUserID is a string bound as NVarChar(4000), while the acting user comes from
            // SystemUsers.UserID.
            var rc = new ReturnCode();

            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@ToUserID", System.Data.SqlDbType.NVarChar, 4000, ToUserID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            para.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, Reason);
            // IsBuildReason is passed as an int flag, and the procedure reads it.
            para.addParameter("@IsBuildReason", System.Data.SqlDbType.Int, 8, IsBuildReason);
            DataTable dt = new DataTable();
            ReturnCode returnCode = BelleRia.DataSource.RunProc("PROC_SR_OperatorLog_Transfer", para, dt);

            string msg = "";
            // Here the messages are mapped from the code as RunProc returned it, before Data2Code
            // runs. Accept does these two steps in the opposite order.
            if (returnCode.Code < 0)
            {
                switch (returnCode.Code)
                {
                    case -101:
                        msg = @"事务状态为无效，不能转单!"; break;
                    case -102:
                        msg = @"错误的流程状态,不能转单!"; break;
                    case -103:
                        msg = @"您无权限转单!"; break;
                    case -106:
                        msg = @"未选择接单人"; break;
                    default:
                        msg = @"转单过程中发生错误,错误代码:" + returnCode.Code + @",请联系开发商!"; break;
                }
                if (msg != "")
                {
                    returnCode.Summary = msg;
                }
            }

            // Data2Code is applied after the Summary mapping, so anything it sets from the result
            // table comes after the mapped message.
            PublicFunction.Data2Code(dt, ref returnCode);
            return returnCode;

        }

        /// <summary>
        /// 维修服务转单
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <param name="UserID">用户编号</param>
        /// <returns></returns>
        public ReturnCode CallCenterRob(long ID, long UserID)
        {
            // In this rob call, ToUserID is the framework's current user and @UserID is the
            // argument, so the ticket is taken over by the current user. The reason text is fixed.
            var rc = new ReturnCode();

            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@ToUserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
            para.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, "呼叫中心回访抢单");
            DataTable dt = new DataTable();
            ReturnCode returnCode = BelleRia.DataSource.RunProc("PROC_SR_CallCenter_Rob", para, dt);
            // Any negative code gets one generic message with the code. Data2Code runs afterwards,
            // the same order as in Transfer.
            if (returnCode.Code < 0)
            {
                returnCode.Summary = @"转单过程中发生错误,错误代码:" + returnCode.Code + @",请联系开发商!";

            }

            PublicFunction.Data2Code(dt, ref returnCode);
            return returnCode;

        }
        /// <summary>
        /// 维修服务回访列表转单
        /// </summary>
        /// <param name="ID">维修服务编号</param>
        /// <param name="UserID">接单人</param>
        /// <returns></returns>
        public ReturnCode FeedBackAssign(long ID, long UserID)
        {
            // The procedure is the same as CallCenterRob, but the roles are swapped: the argument
            // becomes ToUserID, the current user is the operator, and the fixed reason text
            // differs.
            var rc = new ReturnCode();

            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, ID);
            para.addParameter("@ToUserID", System.Data.SqlDbType.BigInt, 0, UserID);
            para.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            para.addParameter("@Reason", System.Data.SqlDbType.VarChar, 2000, "回访安排再分派");
            DataTable dt = new DataTable();
            ReturnCode returnCode = BelleRia.DataSource.RunProc("PROC_SR_CallCenter_Rob", para, dt);
            // Failure handling matches CallCenterRob: a generic message on any negative code,
            // followed by Data2Code.
            if (returnCode.Code < 0)
            {
                returnCode.Summary = @"转单过程中发生错误,错误代码:" + returnCode.Code + @",请联系开发商!";

            }

            PublicFunction.Data2Code(dt, ref returnCode);
            return returnCode;

        }
        /// <summary>
        /// 维修服务小助手-放弃当前同步信息开对话框需选择的工单
        /// </summary>
        /// <returns></returns>
        public DataTable WaitFeedback(string Phone)
        {
            DataTable dt = new DataTable();
            // The query lists distinct tickets for one contact phone that are waiting for a
            // feedback visit. The main progress status must be 1 to 4, ServiceState must be 7, the
            // sub-progress operator status must be in the listed set, and the current step's
            // InterfaceID list must contain 9. The check wraps the list in commas so it matches
            // only whole items: "3,9,12" becomes ",3,9,12," and matches, while "19" becomes ",19,"
            // and does not. The feedback join uses only the last feedback and only when its
            // BackResult is null or 0; otherwise BackResult shows 未回访. StyleID codes map to fixed
            // labels, and unknown ones become 其他回访. Rows come out oldest BeginDate first.
            String sql = @"
  select distinct s.ID,s.Title,s.ContactName,s.ContactPhone,S.CustomerRoomName,
wfmp.BeginDate,
s.LastFeedBackID, 
case when sf.BackResultValue is null then '未回访' 
else p.ParamValueName end as BackResult, 
case s.IsBackDelay when 1 then '已超时' else '未超时' end as IsBackDelay, 
s.FeedBackCount,  
case st.StyleID when '8' then '投诉回访' when 'W' then '维修回访' when 'J' then '服务回访'  
when 'K' then '咨询回访' else '其他回访' end as ServiceTypeName ,su.UserName,wfsp.UserID,s.ServicesID  
from WF_MainProgress wfmp   WITH(NOLOCK) 
inner join SR_Services s  WITH(NOLOCK) 
on s.ID=wfmp.BusinessID  
inner join WF_SubProgress_View wfsp   WITH(NOLOCK)
on  wfsp.ProgressID=wfmp.ProgressID  
inner join WF_ProgressUser wfpu   WITH(NOLOCK)
on  
wfpu.ProgressID=wfsp.ProgressID
and wfpu.SubProgressID=wfsp.SubProgressID 
and wfpu.FlowID=wfsp.FlowID   
inner join  WF_FlowStep wffs   WITH(NOLOCK)
on wffs.FlowID=wfmp.FlowID
and  wffs.StepID=wfmp.CurrentStep      
left join System_Users su   WITH(NOLOCK) on su.UserID=wfsp.UserID
left join SR_ServiceType  st   WITH(NOLOCK)
on st.ServiceTypeID=s.ServiceTypeID  
left join SR_Feedback sf   WITH(NOLOCK)
on sf.ServiceID=s.ID 
and s.LastFeedBackID=sf.ID  
and (sf.BackResult is null or sf.BackResult=0)  
left join System_ParamValue p   WITH(NOLOCK)
on p.ParamTypeID='60204001'   
and sf.BackResultValue=p.ParamValueID 
left join System_ParamValue p2   WITH(NOLOCK)
on p2.ParamTypeID='3015'
and  
p2.ParamValueID=s.Sources
where wfmp.ProgressStatus in(1,2,3,4) 
and s.ServiceState=7  
and wfsp.operatorstatus  in (1,2,3,0,4)
and  ','+wffs.InterfaceID+',' like '%,9,%' 
and  ltrim(rtrim(s.ContactPhone))=@Phone  
order by wfmp.BeginDate asc
";
            // Only the stored ContactPhone is trimmed in SQL; the @Phone value is compared exactly
            // as passed, within VarChar(20).
            BelleRia.Base.ParameterList para = new BelleRia.Base.ParameterList();
            para.addParameter("@Phone", System.Data.SqlDbType.VarChar, 20, Phone);
            BelleRia.DataSource.Query(sql, para, dt);

            return dt;
        }

        /// <summary>
        ///按照服务类型进行服务工作量汇总
        /// </summary>
        /// <param name="TimeType">日期类型：1 按登记日期;2 按接单日期;3 按完成日期;4 按工单结算日期</param>
        /// <param name="StartDate">开始日期：</param>
        /// <param name="FinishDate">结束日期</param>
        /// <param name="AreaType">物业地址类型 1 楼栋;2 单元;3 房屋;4 楼盘</param>
        /// <param name="AreaID">依据物业地址ID传入参数</param>
        /// <param name="ServiceKind">1 报修汇总;2 投诉汇总;3 建议汇总;4 表扬汇总;5 及其他共计</param>
        /// <returns></returns>
        public NSList<ServiceWorkLoadGridByStyleID> ServicesWorkLoadGridByStyleID(int TimeType, DateTime StartDate, DateTime FinishDate, int AreaType, int AreaID, int ServiceKind)
        {


            // TimeType selects which date the range applies to, AreaType says what kind of ID
            // AreaID is, and ServiceKind picks the summary group, all as listed in the parameter
            // docs. StartDate and FinishDate are sent as VarChar(20) strings produced by
            // ToDateTimeString.
            BelleRia.Base.ParameterList parameters = new BelleRia.Base.ParameterList();
            parameters.addParameter("@TimeType", System.Data.SqlDbType.Int,4, TimeType);
            parameters.addParameter("@StartDate", System.Data.SqlDbType.VarChar, 20, StartDate.ToDateTimeString());
            parameters.addParameter("@FinishDate", System.Data.SqlDbType.VarChar, 20,FinishDate.ToDateTimeString());
            parameters.addParameter("@AreaType", System.Data.SqlDbType.Int,4, AreaType);
            parameters.addParameter("@AreaID", System.Data.SqlDbType.Int, 4, AreaID);
            parameters.addParameter("@ServiceKind", System.Data.SqlDbType.Int, 4, ServiceKind);
            DataTable dt = new DataTable();
            // The procedure returns one result set, and each row becomes one
            // ServiceWorkLoadGridByStyleID in the returned list.
            BelleRia.DataSource.RunProc("Services_WorkLoad_ReportbyStyleID", parameters, dt);

            NSList<ServiceWorkLoadGridByStyleID> nslist = new NSList<ServiceWorkLoadGridByStyleID>(dt);
            return nslist;
        }



    }

}
