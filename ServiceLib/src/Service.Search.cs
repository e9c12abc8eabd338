/*
 * Provides lookups, updates and paged searches over service requests, houses, rooms and workflow
 * hand-offs. Every method goes through the inherited DataSource: Query fills a new DataTable,
 * Execute runs an update, and RunProc fills a DataSet. The small lookups resolve precinct or house
 * keys from names or IDs and return -1, 0 or an empty string when nothing matches. TransferList
 * and Transferbatch work as a pair: the first lists the workflow sub-progress rows assigned to a
 * user, and the second moves a comma-separated set of those rows' IDs to another user. The two
 * SearchService overloads bind a large filter set and call the same paging stored procedure, which
 * returns one page of rows plus a total count.
 */
using System;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WorkFlowLib;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {

        //获得小区编码
        public DataTable getPrecinctIDbyShortName(string HouseShortName)
        {

            // The table starts empty and DataSource.Query fills it. When no house has the given
            // short name, the caller gets a table with no rows, not null.
            DataTable dt = new DataTable();
            // The join yields one row per room of the matching house, so PrecinctID, HouseID and
            // HouseName repeat once for each room. Putting the short-name test in the inner-join
            // condition gives the same rows as a WHERE clause. WITH(NOLOCK) reads without shared
            // locks, so rows from transactions that have not committed yet may appear.
            string strSql = @"select r.PrecinctID,r.HouseID,h.HouseName from  CRM_RoomInfo r   WITH(NOLOCK) inner join CRM_HouseInfo h   WITH(NOLOCK) on  r.HouseID=h.ID and h.HouseShortName=@HouseShortName"
                    ;
            ParameterList pList = new ParameterList();
            // The short name is bound as a VarChar(200) parameter rather than concatenated into
            // the SQL text.
            pList.addParameter("@HouseShortName", SqlDbType.VarChar, 200, HouseShortName);
            DataSource.Query(strSql, pList, dt);

            return dt;



        }

        /// <summary>
        /// 根据房屋编号获取小区编号
        /// </summary>
        /// <param name="roomid"></param>
        /// <returns></returns>
        public long GetPrecinctIDbyRoomID(string roomid)
        {
            // The argument is compared against the HouseID column of CRM_RoomInfo, not a room key.
            // The result is therefore the PrecinctID of a room row belonging to that house.
            string strSql = @"select PrecinctID from CRM_RoomInfo   WITH(NOLOCK) where HouseID=@HouseID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.VarChar, 50, roomid);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);

            // -1 marks "no room row for this house", so callers should test for -1 rather than 0.
            // There is no ORDER BY, so if several rooms match, the row the server returns first
            // decides the result.
            if (dt.Rows.Count == 0)
                return -1;
            else
                return PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
        }

        public void UpdateFinishDate(string ServiceLevel,string StyleID,long ID)
        {
            // Reads the consent-day count for a style and service level, then moves the FinishDate
            // of service row ID to ReceptionDate plus that many days. For example, ConsentDay 3
            // gives FinishDate = ReceptionDate + 3 days.
            ServiceLevel levelhours = new ServiceLevel();
            // A null StyleID becomes an empty string and single quotes are doubled, so the value
            // stays one quoted literal inside the IN list. ServiceLevel goes through CNullToInt64,
            // so only a number is appended to LevelID. The fragment starts with "and", so it is
            // passed as an extra condition string to ServiceLevel.query.
            DataTable dt = levelhours.query(" and a.StyleID  in ( '" + (StyleID ?? string.Empty).Replace("'", "''") + "' ) and a.LevelID=" + PublicFuction.CNullToInt64(ServiceLevel));

            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first matching level row is used, even if the style and level match
                // several rows.
                long ConsentDay = PublicFuction.CNullToInt64(dt.Rows[0]["ConsentDay"]);
                // A ConsentDay of zero or less means no update is issued, and the existing
                // FinishDate stays as it was.
                if (ConsentDay > 0)
                {
                    // ConsentDay and ID are longs, so only digits go into the statement text.
                    // DATEADD is evaluated on the server against the row's own ReceptionDate, so
                    // the new date always follows that row's stored reception date.
                    string sqlupd = "update SR_Services set FinishDate=DATEADD(DAY," + ConsentDay + ",ReceptionDate) where id=" + ID;
                    DataSource.Execute(sqlupd);
                }
            }    
        }


        /// <summary>
        /// 转交查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable TransferList(string UserID)
        {
            
            // Joins main progress to the sub-progress view on ProgressID, and to the service on
            // BusinessID. It keeps only main progresses with status 1 to 4 and sub-progress rows
            // assigned to @UserID. PID is the service's ID and ID is the sub-progress ID, which
            // Transferbatch expects. Both joins for the state name (param type '3040') and the
            // type name are LEFT joins, so a service without a match still appears with nulls in
            // those columns.
            string strSql = @" select s.ServicesID,s.Title, sp.ParamValueName as   ServiceStateName,s.ID as PID,   s.CustomerRoomName,st.ServiceTypeName,s.Content,p.ID as ID, s.ReceptionDate,s.CustomerName   from WF_MainProgress m   WITH(NOLOCK)    inner join  WF_SubProgress_View p   WITH(NOLOCK)  on m.ProgressID=p.ProgressID    inner join SR_Services s   WITH(NOLOCK) on m.BusinessID=s.ID   Left Join System_ParamValue sp   WITH(NOLOCK) On sp.ParamTypeID='3040' And S.ServiceState=sp.ParamValue   Left join SR_ServiceType st   WITH(NOLOCK) on S.ServiceTypeID=st.ServiceTypeID    where m.ProgressStatus in (1,2,3,4) and p.UserID=@UserID";
            // UserID is bound as VarChar(50) even though it is compared with a user key column.
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            return dt;

        }

        /// <summary>
        /// 批量处理转交
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Transferbatch(string ID,long ToUserID,string Reason)
        {
            ReturnCode ret = new ReturnCode();
            // Empty entries are dropped, so "5,,7," yields the two IDs 5 and 7.
            string[] ids = ID.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] idNames = new string[ids.Length];
            ParameterList pList = new ParameterList();
            for (int i = 0; i < ids.Length; i++)
            {
                // Each ID gets its own parameter name (@ID0, @ID1, ...), so the IN list is built
                // only from parameter names. For example, "12, 34" becomes "@ID0,@ID1" bound to 12
                // and 34. long.Parse on a non-numeric entry throws FormatException before any SQL
                // runs.
                idNames[i] = "@ID" + i;
                pList.addParameter(idNames[i], SqlDbType.BigInt, 0, long.Parse(ids[i].Trim()));
            }
            // One UPDATE reassigns every listed sub-progress row to the new user and records the
            // reason in Advice.
            string strSql = @" update  WF_SubProgress set  UserID=@ToUserID,Advice=@Reason where ID in (" + string.Join(",", idNames) + ") ";
            pList.addParameter("@ToUserID", SqlDbType.BigInt, 0, ToUserID);
            // The reason is bound as VarChar(8000). The parameters are added after the IN-list
            // names, but SQL matches them by name, so the order does not matter.
            pList.addParameter("@Reason", SqlDbType.VarChar, 8000, Reason);

            // The ReturnCode from Execute replaces the one created at the start and is returned
            // as-is, so success or failure is whatever DataSource reports.
            ret = DataSource.Execute(strSql, pList);

            return ret;


        }

        public string GetHouseName(long ID)
        {
            // ID is a long, so concatenating it adds only digits to the SQL. TOP 1 limits the
            // result to a single house name.
            string strSql = @" Select Top 1 HouseName From Crm_HouseInfo   WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // An empty string is the result when no house has this ID.
            string Names = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // Reads the first column by position and converts it with ToString.
                Names = dt.Rows[0][0].ToString();
            }
            return Names;
        }


        public long GetHouseID(string HouseName)
        {
            // HouseName is matched exactly through a VarChar(200) parameter.
            string strSql = @" Select ID From Crm_HouseInfo  WITH(NOLOCK) Where HouseName =@HouseName";
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            // 0 is returned when no house has the name. If several houses share it, the first row
            // returned wins, since there is no ORDER BY.
            long Names = 0;
            if (dt.Rows.Count > 0)
            {
                Names = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            return Names;
        }


        /// <summary>
        /// 查询服务
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.ServiceE> SearchService(
            string CreateDateBegin,
            string CreateDateEnd,
            string ReceptionDateBegin,
            string ReceptionDateEnd,
            string AccomplishTimeBegin,
            string AccomplishTimeEnd,
            string PrecinctIDs,
            int IsFinishDelay,
            int IsBackDelay,
            int IsFollowDelay,
            int IsFeedBackDelay,
            string ServicesID,
            string CustomerName,
            string CustomerRoomName,
            string ServiceTypeName,
            string Title,
            string SourcesName,
            string SourcesNameType,
            int IsNeedFollow,
            int IsNeedFeedback,
            int CurrentStep,
            int ProgressStatus,
            int LastDispatchingPrintCount,

            string ServiceLevel,
            string OrderDepartment,
            long OrderUserID,
            string LastFollowProcessInfo,
            string LastFeedBackContent,
            string CreateUserName,
            string CreateDateTimeBegin,
            string OrderDepartmentName,
            string OrderUserName,
            int DispatchingType,
            string CustomerRoomIDs,
            string Content,
            int IsIncludeCancel,
            int IsIncludeComplete,
            int IsIncludeHandling,
            string ServiceTypeIDs,
            string Satisfaction,
            string ServiceState,
            long CurrHandleUserID,
            string StyleCatalog,
            string ReceptionUserID,
            int IsDispatchingDelay,
            int IsContactDelay,
            int IsSiteSurveyDelay,
            string ContactPhone,
            string ReceptionUserName,
            string ReceptionUserName2,
            string EquipNo,
            string EquipName,
            string DoupCompanyName,
            string WyglEquipID,
            int InspectNumber,
            int ServiceKindType,
            int PageIndex,
            int PageSize,
            string OrderBy,
            int QueryType,
            int FlowID,
            int ServiceTypeID,

            long PrecinctID,
            long SubID,
            int IsEquip,
            string IsAcceptance,
            string Site,
            string SubUserName,
            string IsChargePay,
            string ServiceKind,
            string handleUserID,
            string handledepartmentId,
            string DistributeDateBegin,
            string DistributeDateEnd
            )
        {
            // PageIndex is zero-based, and the two values are inclusive one-based row numbers.
            // With PageSize 20, PageIndex 0 gives rows 1–20, and PageIndex 2 gives 41–60.
            int beginIndex = PageSize * PageIndex + 1;
            int endIndex = (PageSize * (PageIndex + 1));

            ParameterList pList = new ParameterList();

            // The reception date range is bound under the names @BeginDate and @EndDate, not under
            // its own name. Dates are passed as strings, so their format is interpreted by the
            // procedure.
            pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);
            pList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            pList.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            pList.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            pList.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);
            // PrecinctIDs is sent as @HouseID in a VarChar(1000) parameter, so a longer list of
            // IDs is cut to that size.
            pList.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            pList.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            pList.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            pList.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            pList.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            pList.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);
            pList.addParameter("@IsContactDelay", SqlDbType.Int, 0, IsContactDelay);
            pList.addParameter("@IsSiteSurveyDelay", SqlDbType.Int, 0, IsSiteSurveyDelay);
            pList.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pList.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            pList.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            pList.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            pList.addParameter("@SourcesName", SqlDbType.VarChar, 100, SourcesName);
            pList.addParameter("@SourcesNameType", SqlDbType.VarChar, 0, SourcesNameType);
            pList.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            // Single quotes are stripped from the type ID list before binding. ServiceTypeIDs must
            // not be null, because calling Replace on null throws NullReferenceException.
            pList.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            pList.addParameter("@IsNeedFollow", SqlDbType.Int, 0, IsNeedFollow);
            pList.addParameter("@IsNeedFeedback", SqlDbType.Int, 0, IsNeedFeedback);
            pList.addParameter("@CurrentStep", SqlDbType.Int, 0, CurrentStep);
            pList.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            pList.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            pList.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            pList.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);

            pList.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            pList.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);

            pList.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            pList.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            pList.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            pList.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            pList.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            pList.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            pList.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            pList.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            pList.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);


            // The room ID list is bound under the singular name @CustomerRoomID with room for 8000
            // characters.
            pList.addParameter("@CustomerRoomID", SqlDbType.VarChar, 8000, CustomerRoomIDs);
            pList.addParameter("@Content", SqlDbType.VarChar, 50, Content);

            // A CurrHandleUserID of 0 is sent as an empty string, and any other value as its
            // decimal text.
            pList.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, (CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString()));

            pList.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            pList.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            // @UserID is not a method argument; it is the current SystemUsers.UserID, so results
            // may depend on who is signed in.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // QueryType is an int but is bound as BigInt.
            pList.addParameter("@QueryType", SqlDbType.BigInt, 0, QueryType);

            pList.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            pList.addParameter("@ServiceState", SqlDbType.VarChar, 100, ServiceState);
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
            pList.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);

            pList.addParameter("@FlowID", SqlDbType.Int, 0, FlowID);
            pList.addParameter("@ContactPhone", SqlDbType.VarChar, 50, ContactPhone);
            pList.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName);
            pList.addParameter("@ReceptionUserName2", SqlDbType.VarChar, 200, ReceptionUserName2);
            pList.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);

            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pList.addParameter("@SubID", SqlDbType.BigInt, 0, SubID);
            pList.addParameter("@IsEquip", SqlDbType.Int, 0, IsEquip);

            pList.addParameter("@EquipNo", SqlDbType.VarChar, 200, EquipNo);
            pList.addParameter("@EquipName", SqlDbType.VarChar, 200, EquipName);
            pList.addParameter("@DoupCompanyName", SqlDbType.VarChar, 200, DoupCompanyName);
            pList.addParameter("@WyglEquipID", SqlDbType.VarChar, 8000, WyglEquipID);
            pList.addParameter("@InspectNumber", SqlDbType.Int, 0, InspectNumber);
            pList.addParameter("@ServiceKindType", SqlDbType.Int, 0, ServiceKindType);
            pList.addParameter("@IsAcceptance", SqlDbType.VarChar, 50, IsAcceptance);
            pList.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            pList.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            pList.addParameter("@IsChargePay", SqlDbType.VarChar, 50, IsChargePay);
            pList.addParameter("@ServiceKind", SqlDbType.VarChar, 50, ServiceKind);
            pList.addParameter("@handleUserID", SqlDbType.VarChar, 50, handleUserID);
            pList.addParameter("@handledepartmentId", SqlDbType.VarChar, 50, handledepartmentId);

            pList.addParameter("@DistributeDateBegin", SqlDbType.VarChar, 50, DistributeDateBegin);
            pList.addParameter("@DistributeDateEnd", SqlDbType.VarChar, 50, DistributeDateEnd);
            DataSet ds = new DataSet();
            // The procedure must return at least two result sets: the page rows first and a
            // one-cell total count second.
            DataSource.RunProc("Services_SearchServicePaging", pList, ds);
            DataTable dt = ds.Tables[0];
            // The total comes from the first cell of the second result set. If that set has no
            // rows, Rows[0] throws.
            int allCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            // The list wraps only the current page, while RecodeCount carries the total across all
            // pages for the pager.
            return new NSList<ServiceLib.Entity.ServiceE>(dt) { RecodeCount = allCount };
        }


        /// <summary>
        /// 查询综合
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.ServiceE> SearchService(
            string CreateDateBegin,
            string CreateDateEnd,
            string ReceptionDateBegin,
            string ReceptionDateEnd,
            string AccomplishTimeBegin,
            string AccomplishTimeEnd,
            string PrecinctIDs,
            int IsFinishDelay,
            int IsBackDelay,
            int IsFollowDelay,
            int IsFeedBackDelay,
            string ServicesID,
            string CustomerName,
            string CustomerRoomName,
            string ServiceTypeName,
            string Title,
            string SourcesName,
            string SourcesNameType,
            int IsNeedFollow,
            int IsNeedFeedback,
            int CurrentStep,
            int ProgressStatus,
            int LastDispatchingPrintCount,

            string ServiceLevel,
            string OrderDepartment,
            long OrderUserID,
            string LastFollowProcessInfo,
            string LastFeedBackContent,
            string CreateUserName,
            string CreateDateTimeBegin,
            string OrderDepartmentName,
            string OrderUserName,
            int DispatchingType,
            string CustomerRoomIDs,
            string Content,
            int IsIncludeCancel,
            int IsIncludeComplete,
            int IsIncludeHandling,
            string ServiceTypeIDs,
            string Satisfaction,
            string ServiceState,
            long CurrHandleUserID,
            string StyleCatalog,
            string ReceptionUserID,
            int IsDispatchingDelay,
            int IsContactDelay,
            int IsSiteSurveyDelay,
            string ContactPhone,
            string ReceptionUserName,
            string ReceptionUserName2,
            string EquipNo,
            string EquipName,
            string DoupCompanyName,
            string WyglEquipID,
            int InspectNumber,
            int ServiceKindType,
            int PageIndex,
            int PageSize,
            string OrderBy,
            int QueryType,
            int FlowID,
            int ServiceTypeID,

            long PrecinctID,
            long SubID,
            int IsEquip,
            string IsAcceptance,
            string Site,
            string SubUserName,
            string IsChargePay,
            string ServiceKind,
            string handleUserID,
            string handledepartmentId,
            string DistributeDateBegin,
            string DistributeDateEnd,
            string bUrgencyTimes,
            string eUrgencyTimes
            )
        {
            // This overload repeats the first SearchService binding step for step and adds only
            // @bUrgencyTimes and @eUrgencyTimes. Any filter added to one overload must be added to
            // the other to keep them in line. The paging maths is the same: PageSize 10 with
            // PageIndex 1 gives rows 11–20.
            int beginIndex = PageSize * PageIndex + 1;
            int endIndex = (PageSize * (PageIndex + 1));

            ParameterList pList = new ParameterList();

            pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);
            pList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            pList.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            pList.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            pList.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);
            // As in the other overload, PrecinctIDs is bound under the name @HouseID.
            pList.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
            pList.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            pList.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            pList.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            pList.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            pList.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);
            pList.addParameter("@IsContactDelay", SqlDbType.Int, 0, IsContactDelay);
            pList.addParameter("@IsSiteSurveyDelay", SqlDbType.Int, 0, IsSiteSurveyDelay);
            pList.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pList.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            pList.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            pList.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            pList.addParameter("@SourcesName", SqlDbType.VarChar, 100, SourcesName);
            pList.addParameter("@SourcesNameType", SqlDbType.VarChar, 0, SourcesNameType);
            pList.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            // Quotes are removed from the type ID list here as well, and a null list throws
            // NullReferenceException.
            pList.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            pList.addParameter("@IsNeedFollow", SqlDbType.Int, 0, IsNeedFollow);
            pList.addParameter("@IsNeedFeedback", SqlDbType.Int, 0, IsNeedFeedback);
            pList.addParameter("@CurrentStep", SqlDbType.Int, 0, CurrentStep);
            pList.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            pList.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            pList.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            pList.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);

            pList.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            pList.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);

            pList.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            pList.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            pList.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            pList.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            pList.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            pList.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            pList.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            pList.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            pList.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);


            pList.addParameter("@CustomerRoomID", SqlDbType.VarChar, 8000, CustomerRoomIDs);
            pList.addParameter("@Content", SqlDbType.VarChar, 50, Content);
            // A CurrHandleUserID of 0 is sent as an empty string.
            pList.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, (CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString()));

            pList.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            pList.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            // The signed-in user's ID is taken from SystemUsers, not from the caller.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pList.addParameter("@QueryType", SqlDbType.BigInt, 0, QueryType);

            pList.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            pList.addParameter("@ServiceState", SqlDbType.VarChar, 100, ServiceState);
            pList.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
            pList.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);


            pList.addParameter("@FlowID", SqlDbType.Int, 0, FlowID);
            pList.addParameter("@ContactPhone", SqlDbType.VarChar, 50, ContactPhone);
            pList.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName);
            pList.addParameter("@ReceptionUserName2", SqlDbType.VarChar, 200, ReceptionUserName2);
            pList.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);

            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pList.addParameter("@SubID", SqlDbType.BigInt, 0, SubID);
            pList.addParameter("@IsEquip", SqlDbType.Int, 0, IsEquip);

            pList.addParameter("@EquipNo", SqlDbType.VarChar, 200, EquipNo);
            pList.addParameter("@EquipName", SqlDbType.VarChar, 200, EquipName);
            pList.addParameter("@DoupCompanyName", SqlDbType.VarChar, 200, DoupCompanyName);
            pList.addParameter("@WyglEquipID", SqlDbType.VarChar, 8000, WyglEquipID);
            pList.addParameter("@InspectNumber", SqlDbType.Int, 0, InspectNumber);
            pList.addParameter("@ServiceKindType", SqlDbType.Int, 0, ServiceKindType);
            pList.addParameter("@IsAcceptance", SqlDbType.VarChar, 50, IsAcceptance);
            pList.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            pList.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            pList.addParameter("@IsChargePay", SqlDbType.VarChar, 50, IsChargePay);
            pList.addParameter("@ServiceKind", SqlDbType.VarChar, 50, ServiceKind);
            pList.addParameter("@handleUserID", SqlDbType.VarChar, 50, handleUserID);
            pList.addParameter("@handledepartmentId", SqlDbType.VarChar, 50, handledepartmentId);

            pList.addParameter("@DistributeDateBegin", SqlDbType.VarChar, 50, DistributeDateBegin);
            pList.addParameter("@DistributeDateEnd", SqlDbType.VarChar, 50, DistributeDateEnd);

            // The urgency-time range bounds are passed as VarChar(50) strings. They are the only
            // parameters this overload sends that the other does not.
            pList.addParameter("@bUrgencyTimes", SqlDbType.VarChar, 50, bUrgencyTimes);
            pList.addParameter("@eUrgencyTimes", SqlDbType.VarChar, 50, eUrgencyTimes);

            DataSet ds = new DataSet();
            // Both overloads call the same procedure, so it has to accept a call with or without
            // the two urgency parameters.
            DataSource.RunProc("Services_SearchServicePaging", pList, ds);
            DataTable dt = ds.Tables[0];
            // Table 1, row 0, column 0 holds the total match count. A missing second result set or
            // an empty one throws here.
            int allCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return new NSList<ServiceLib.Entity.ServiceE>(dt) { RecodeCount = allCount };
        }

    }

}
