/*
 * Wraps the stored procedures and inline queries behind the service management pages. These cover
 * checking whether a charge detail may be edited or deleted, paging upgraded and rolled-back
 * service orders, the incoming-call report and its lookup lists, the simplified service-centre
 * list, and registering a follow-up survey. Most methods fill a ParameterList and run it through
 * DataSource. They return the raw DataTable or DataSet, or repack the result as a ChargeCode, an
 * NSList carrying RecodeCount, or a new ID. Optional text filters are coalesced to empty strings,
 * and procedures that scope by user receive SystemUsers.UserID.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务单：服务管理页面（收费修改、升级查询、来电报表、回访问卷）调用的成员
    /// </summary>
    public partial class Service
    {
        #region 服务收费
        /// <summary>
        /// 收费明细能否修改、删除的判定结果
        /// </summary>
        public class ChargeCode
        {
            /// <summary>
            /// true 允许
            /// </summary>
            public bool code = false;

            /// <summary>
            /// 不允许时的原因
            /// </summary>
            public string message = "";
        }

        /// <summary>
        /// 取一条服务收费明细（SR_Services_ChargeDetail）
        /// </summary>
        public DataTable GetServicesChargeDetailByid(string id)
        {
            // The string id is converted with PublicFuction.CNullToInt64 before it is bound as
            // BigInt. The SELECT repeats ID under the alias ChargeDetailID so callers can read the
            // key by that name too.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT *,ID AS ChargeDetailID FROM SR_Services_ChargeDetail WITH(NOLOCK) WHERE ID=@ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 判定收费明细能否修改或删除（已生成收费单据的不能动），由存储过程按返回值判定：大于 0 允许
        /// </summary>
        /// <param name="type">1 修改、0 删除</param>
        public ChargeCode GetChargeDelorEdit(string chargeDetailID, string precinctID, string serviceID, int type, string chargeID, string money)
        {
            // The ID strings go through CNullToInt64 and the amount through CNullToDec, so the
            // procedure receives typed values rather than the page's text. type passes straight
            // through as @Type.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ChargeDetailID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(chargeDetailID));
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(precinctID));
            paramList.addParameter("@ServiceID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(serviceID));
            paramList.addParameter("@Type", SqlDbType.Int, 4, type);
            paramList.addParameter("@ChargeID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(chargeID));
            paramList.addParameter("@Money", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(money));
            ReturnCode rc = DataSource.RunProc("SR_Services_ChargeDelorEdit", paramList);
            ChargeCode result = new ChargeCode();
            // Only a positive return code allows the change; zero and negative codes both refuse
            // it. Example: rc.Code 0 with an empty Summary gives code false and message
            // rc.Message. rc.Code 1 gives code true and an empty message, whatever Summary holds.
            result.code = rc.Code > 0;
            result.message = rc.Code > 0 ? "" : (string.IsNullOrEmpty(rc.Summary) ? rc.Message : rc.Summary);
            return result;
        }
        #endregion

        #region 升级服务单查询
        /// <summary>
        /// 升级服务单分页查询；返回两张表：第一张为当前页数据，第二张的 num 列为总条数
        /// </summary>
        public DataSet GetServiceUpgrade(long precinctID, string customerRoomName, string contactNameOrTypeName, long userID, string beginTime, string serviceTypeName,
            string endTime, int typeID, int levelID, long serviceState, int currentPage, int pageSize)
        {
            // Text filters are coalesced from null to "", so the procedure sees an empty string
            // rather than NULL for an unused filter. Numeric filters are passed exactly as given.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@CustomerRoomName", SqlDbType.NVarChar, 200, customerRoomName ?? "");
            paramList.addParameter("@ContactNameOrTypeName", SqlDbType.NVarChar, 200, contactNameOrTypeName ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@BeginTime", SqlDbType.VarChar, 30, beginTime ?? "");
            paramList.addParameter("@ServiceTypeName", SqlDbType.NVarChar, 200, serviceTypeName ?? "");
            paramList.addParameter("@EndTime", SqlDbType.VarChar, 30, endTime ?? "");
            paramList.addParameter("@TypeID", SqlDbType.Int, 4, typeID);
            paramList.addParameter("@LevelID", SqlDbType.Int, 4, levelID);
            paramList.addParameter("@ServiceState", SqlDbType.BigInt, 8, serviceState);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // @OperatorID is the logged-in user taken from SystemUsers, separate from the userID
            // filter above, so the two can differ.
            paramList.addParameter("@OperatorID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // The procedure's result sets are copied into ds in order. Nothing here checks how
            // many came back, so callers must cope with fewer tables than expected.
            DataSource.RunProc("SR_Services_GetUpgradeList", paramList, ds);
            return ds;
        }
        #endregion

        #region 来电报表
        /// <summary>
        /// 用户可管理的机构（FatherDepartmentID、DepartmentName）
        /// </summary>
        public DataTable GetDepartmentByUser(long userID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetDepartmentByUser", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 客户关系（RelationName、Value）
        /// </summary>
        public DataTable GetRelation()
        {
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetRelation", null, dt);
            return dt;
        }

        /// <summary>
        /// 机构下用户可管理的管理处
        /// </summary>
        public DataTable GetPrecinctByUserAndDepartment(long userID, long departmentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, departmentID);
            DataTable dt = new DataTable();
            DataSource.RunProc("SR_GetPrecinctByUserAndDepartment", paramList, dt);
            return dt;
        }
        /// <summary>
        /// 来电报表明细（按日期、管理处、机构、客户、电话、客户关系）
        /// </summary>
        public DataSet GetTelephoneReportList(string beginDate, string endDate, string precinctID, string departmentID, string customerName, string phone, long filiation)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 30, beginDate ?? "");
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 30, endDate ?? "");
            // The precinct and department arrive as strings from the page and are converted with
            // CNullToInt64. filiation is already a long and goes through unchanged.
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(precinctID));
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(departmentID));
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 100, customerName ?? "");
            paramList.addParameter("@Phone", SqlDbType.NVarChar, 100, phone ?? "");
            paramList.addParameter("@Filiation", SqlDbType.BigInt, 8, filiation);
            // The report is also scoped by the logged-in user, not by any argument the page
            // passes.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Services_GetTelephoneReportList", paramList, ds);
            return ds;
        }
        #endregion

        #region 退单工单
        /// <summary>
        /// 当前用户可见的退单工单（行号 pStart 至 pEnd，total 为全部条数）
        /// </summary>
        public NSList<ServiceRollbackList> GetMyBackList(string precinctID, long customerRoomID, int isChargePay, string serviceID, string phone, string contactName,
            long serviceTypeID, string createDateBegin, string createDateEnd, int sources, int pStart, int pEnd, out int total)
        {
            ParameterList paramList = new ParameterList();
            // The precinct is sent as NVarChar text rather than BigInt, so the caller's string
            // reaches the procedure unparsed.
            paramList.addParameter("@PrecinctID", SqlDbType.NVarChar, -1, precinctID ?? "");
            paramList.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, customerRoomID);
            paramList.addParameter("@IsChargePay", SqlDbType.Int, 4, isChargePay);
            paramList.addParameter("@ServiceID", SqlDbType.NVarChar, 100, serviceID ?? "");
            paramList.addParameter("@Phone", SqlDbType.NVarChar, 100, phone ?? "");
            paramList.addParameter("@ContactName", SqlDbType.NVarChar, 100, contactName ?? "");
            paramList.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, serviceTypeID);
            paramList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 30, createDateBegin ?? "");
            paramList.addParameter("@CreateDateEnd", SqlDbType.VarChar, 30, createDateEnd ?? "");
            paramList.addParameter("@Sources", SqlDbType.Int, 4, sources);
            // pStart and pEnd are row numbers passed straight through. Unlike GetServiceList, no
            // page arithmetic is done here.
            paramList.addParameter("@PStart", SqlDbType.Int, 4, pStart);
            paramList.addParameter("@PEnd", SqlDbType.Int, 4, pEnd);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Services_GetMyBackList", paramList, ds);
            // total is the first cell of the second result table. It is 0 when fewer than two
            // tables come back or the second is empty. Example: a page table plus a one-cell table
            // holding 57 gives total 57.
            total = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // The list is built from the first table, or from null when no table came back.
            // RecodeCount is then set to total so paging sees the full count rather than the page
            // length.
            NSList<ServiceRollbackList> list = new NSList<ServiceRollbackList>(ds.Tables.Count > 0 ? ds.Tables[0] : null);
            list.RecodeCount = total;
            return list;
        }
        #endregion

        #region 服务中心（简版）列表
        /// <summary>
        /// 服务中心简版列表：按页面的查询条件分页取服务单，记录总数在 RecodeCount 中
        /// </summary>
        public NSList<ServiceE> GetServiceList(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin, string AccomplishTimeEnd, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesName, int DiffTime, int LastDispatchingPrintCount, string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName, string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomIDs, string Content, int IsIncludeCancel, int IsIncludeComplete, int IsSubmitSatisfaction, string ServiceTypeIDs, string Satisfaction, string ServiceState, long CompanyID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay, string ContactPhone, string ReceptionUserName, int PageIndex, int PageSize, string OrderBy, string PrecinctIDs, string Site, string SubUserName, string ServiceKind, string ContactName, string IsChargePay)
        {
            // PageIndex is zero-based and becomes an inclusive 1-based row range. With PageSize
            // 20, PageIndex 0 gives rows 1 to 20 and PageIndex 2 gives 41 to 60. PageSize 0 gives
            // BeginIndex 1 and EndIndex 0, an empty range.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);
            ParameterList PaList = new ParameterList();
            // Integer parameters pass size 0. Text filters are sized 200, while the ID lists
            // (CustomerRoomIDs, ServiceTypeIDs, PrecinctIDs) and Content get 8000. Every text
            // value is coalesced from null to "".
            PaList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            PaList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 200, CreateDateBegin ?? "");
            PaList.addParameter("@CreateDateEnd", SqlDbType.VarChar, 200, CreateDateEnd ?? "");
            PaList.addParameter("@ReceptionDateBegin", SqlDbType.VarChar, 200, ReceptionDateBegin ?? "");
            PaList.addParameter("@ReceptionDateEnd", SqlDbType.VarChar, 200, ReceptionDateEnd ?? "");
            PaList.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 200, AccomplishTimeBegin ?? "");
            PaList.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 200, AccomplishTimeEnd ?? "");
            PaList.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            PaList.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            PaList.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            PaList.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            PaList.addParameter("@ServicesID", SqlDbType.VarChar, 200, ServicesID ?? "");
            PaList.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName ?? "");
            PaList.addParameter("@CustomerRoomName", SqlDbType.VarChar, 200, CustomerRoomName ?? "");
            PaList.addParameter("@ServiceTypeName", SqlDbType.VarChar, 200, ServiceTypeName ?? "");
            PaList.addParameter("@Title", SqlDbType.VarChar, 200, Title ?? "");
            PaList.addParameter("@SourcesName", SqlDbType.VarChar, 200, SourcesName ?? "");
            PaList.addParameter("@DiffTime", SqlDbType.Int, 0, DiffTime);
            PaList.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            PaList.addParameter("@ServiceLevel", SqlDbType.VarChar, 200, ServiceLevel ?? "");
            PaList.addParameter("@OrderDepartment", SqlDbType.VarChar, 200, OrderDepartment ?? "");
            PaList.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            PaList.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 200, LastFollowProcessInfo ?? "");
            PaList.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 200, LastFeedBackContent ?? "");
            PaList.addParameter("@CreateUserName", SqlDbType.VarChar, 200, CreateUserName ?? "");
            PaList.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 200, CreateDateTimeBegin ?? "");
            PaList.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 200, OrderDepartmentName ?? "");
            PaList.addParameter("@OrderUserName", SqlDbType.VarChar, 200, OrderUserName ?? "");
            PaList.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);
            PaList.addParameter("@CustomerRoomIDs", SqlDbType.VarChar, 8000, CustomerRoomIDs ?? "");
            PaList.addParameter("@Content", SqlDbType.VarChar, 8000, Content ?? "");
            PaList.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            PaList.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            PaList.addParameter("@IsSubmitSatisfaction", SqlDbType.Int, 0, IsSubmitSatisfaction);
            PaList.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs ?? "");
            PaList.addParameter("@Satisfaction", SqlDbType.VarChar, 200, Satisfaction ?? "");
            PaList.addParameter("@ServiceState", SqlDbType.VarChar, 200, ServiceState ?? "");
            PaList.addParameter("@CompanyID", SqlDbType.BigInt, 0, CompanyID);
            PaList.addParameter("@StyleCatalog", SqlDbType.VarChar, 200, StyleCatalog ?? "");
            PaList.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID ?? "");
            PaList.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);
            PaList.addParameter("@IsContactDelay", SqlDbType.Int, 0, IsContactDelay);
            PaList.addParameter("@IsSiteSurveyDelay", SqlDbType.Int, 0, IsSiteSurveyDelay);
            PaList.addParameter("@ContactPhone", SqlDbType.VarChar, 200, ContactPhone ?? "");
            PaList.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName ?? "");
            PaList.addParameter("@OrderBy", SqlDbType.VarChar, 200, OrderBy ?? "");
            PaList.addParameter("@PrecinctIDs", SqlDbType.VarChar, 8000, PrecinctIDs ?? "");
            PaList.addParameter("@Site", SqlDbType.VarChar, 200, Site ?? "");
            PaList.addParameter("@SubUserName", SqlDbType.VarChar, 200, SubUserName ?? "");
            PaList.addParameter("@ServiceKind", SqlDbType.VarChar, 200, ServiceKind ?? "");
            PaList.addParameter("@ContactName", SqlDbType.VarChar, 200, ContactName ?? "");
            // IsChargePay arrives as a string and is sent as VarChar, unlike the int flags above
            // it.
            PaList.addParameter("@IsChargePay", SqlDbType.VarChar, 200, IsChargePay ?? "");
            PaList.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            PaList.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_GetServiceListPaging", PaList, ds);
            DataTable dt = ds.Tables.Count > 0 ? ds.Tables[0] : null;
            // This follows the same convention as GetMyBackList: the first table is the page, and
            // the first cell of the second table is the total, defaulting to 0.
            int TotalRecords = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return new NSList<ServiceE>(dt) { RecodeCount = TotalRecords };
        }
        #endregion

        #region 回访问卷
        /// <summary>
        /// 服务单的房屋、联系人（HouseName、precinctID、ContactName、ContactPhone、CustomerRoomID、CustomerRoomName）
        /// </summary>
        public DataTable GetServiceID(string businessID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(businessID));
            DataTable dt = new DataTable();
            // The LEFT JOIN on House keeps the service row even when its PrecinctID matches no
            // House, leaving HouseName null. A missing or unparsable businessID yields whatever ID
            // CNullToInt64 produces, usually an empty table.
            DataSource.Query("SELECT a.ID,a.PrecinctID,h.HouseName,a.ContactName,a.ContactPhone,a.CustomerRoomID,a.CustomerRoomName FROM SR_Services a WITH(NOLOCK) LEFT JOIN House h WITH(NOLOCK) ON h.ID=a.PrecinctID WHERE a.ID=@ID", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 管理处进行中的问卷方案（SurveyPlanID、SurveyPlanName）
        /// </summary>
        public DataTable GetSurveyPlan(long precinctID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            DataTable dt = new DataTable();
            // DISTINCT folds a plan with more than one target row for this precinct into a single
            // row. Only plans with Status 1 are listed.
            DataSource.Query("SELECT DISTINCT a.ID AS SurveyPlanID,a.PlanName AS SurveyPlanName FROM Quality_SurveyPlan a WITH(NOLOCK) INNER JOIN Quality_SurveyPlan_Target b WITH(NOLOCK) ON a.ID=b.SurveyPlanID WHERE b.TargetID=@PrecinctID AND a.Status=1", paramList, dt);
            return dt;
        }

        /// <summary>
        /// 登记服务单的回访问卷，返回新记录ID（失败为 0）
        /// </summary>
        public long InsetSurveyPlan(ServiceSurveyPlanE_SaveObject obj)
        {
            // Values come straight from obj, with text fields coalesced from null to "". The
            // current user is recorded from SystemUsers.UserID, not from obj.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BusinessID", SqlDbType.BigInt, 8, obj.BusinessID);
            paramList.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, obj.SurveyPlanID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, obj.PrecinctID);
            paramList.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, obj.CustomerRoomID);
            paramList.addParameter("@CustomerRoomName", SqlDbType.NVarChar, 200, obj.CustomerRoomName ?? "");
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 100, obj.CustomerName ?? "");
            paramList.addParameter("@LinkPhone", SqlDbType.NVarChar, 100, obj.LinkPhone ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // @NewID is added last, with no value. The new ID is read back from position
            // ParametersCount - 1, so it must stay the final parameter; any parameter added after
            // it would be read instead.
            paramList.addParameter("@NewID", SqlDbType.BigInt, 8);
            ReturnCode rc = DataSource.RunProc("SR_ServiceSurveyPlan_Insert", paramList);
            // The last parameter is read only when the procedure returns a positive code. Zero or
            // negative codes give 0.
            return rc.Code > 0 ? PublicFuction.CNullToInt64(paramList.getParameter(paramList.ParametersCount - 1).Value) : 0;
        }
        #endregion
    }
}
