/*
 * Searches, lists and updates service orders for the logged-in user (SystemUsers.UserID). Both
 * paging searches call the stored procedure Services_SearchServicePaging. They turn a zero-based
 * page index into an inclusive row window, then read the page rows from the first result table and
 * the total count from the second. Feedback scheduling first resolves the chosen user IDs to a
 * comma-joined name string through GetUserName, then calls Services_FeedbackPlan. The remaining
 * members run SQL text directly: a service's delay history, a report name lookup, a
 * special-operations list built from caller-supplied WHERE fragments, and setting a service's hold
 * flag.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib.Entity;
using System.Data;
using WorkFlowLib;
using Newtonsoft.Json.Linq;

///<summary>
///服务单
///</summary>
namespace ServiceLib
{
    /// <summary>
    /// 服务模块公共属性、方法
    /// </summary>
    public partial class Service : BusinessBase
    {
        /// <param name="CurrHandleUserID">当前处理人</param>
        /// <param name="StyleCatalog">供方:11021101</param>
        /// <param name="ReceptionUserName">接单人</param>
        /// <param name="ReceptionUserName2">全部参见人</param>
        /// <param name="EquipNo">设备编号</param>
        /// <param name="EquipName">设备名称</param>
        /// <param name="DoupCompanyName">重复客户编号公司</param>
        /// <param name="WyglEquipID">物业管理设备ID</param>
        /// <param name="InspectNumber">设备巡检工单</param>
        public NSList<ServiceLib.Entity.ServiceE> SearchService(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin, string AccomplishTimeEnd, string PrecinctIDs, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesName, string SourcesNameType, int IsNeedFollow, int IsNeedFeedback, int CurrentStep, int ProgressStatus, int LastDispatchingPrintCount, string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName, string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, string CustomerRoomIDs, string Content, int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeIDs, string Satisfaction, string ServiceState, long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, int IsContactDelay, int IsSiteSurveyDelay, string ContactPhone, string ReceptionUserName, string ReceptionUserName2, string EquipNo, string EquipName, string DoupCompanyName, string WyglEquipID, int InspectNumber, int ServiceKindType, int PageIndex, int PageSize, string OrderBy, int QueryType, int FlowID, int ServiceTypeID, long PrecinctID, long SubID, int IsEquip, string IsAcceptance, string Site, string SubUserName, string IsChargePay, string ServiceKind, string ContactName = "")
        {
            // PageIndex is zero-based and the window is inclusive on both ends. For example,
            // PageSize 20 and PageIndex 2 give BeginIndex 41 and EndIndex 60, and PageIndex 0
            // gives 1 to PageSize.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList PaList = new ParameterList();
            PaList.addParameter("@BeginDate",SqlDbType.VarChar, 20, ReceptionDateBegin);
            PaList.addParameter("@EndDate",SqlDbType.VarChar,20,ReceptionDateEnd);
            PaList.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            PaList.addParameter("@CreateDateEnd",SqlDbType.VarChar,20, CreateDateEnd);
            PaList.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            PaList.addParameter("@AccomplishTimeEnd",SqlDbType.VarChar,20, AccomplishTimeEnd);
            // The precinct ID list is sent under the procedure's @HouseID name, not under a
            // precinct name.
            PaList.addParameter("@HouseID",SqlDbType.VarChar,1000,PrecinctIDs);
            PaList.addParameter("@IsFinishDelay",SqlDbType.Int,0, IsFinishDelay);
            PaList.addParameter("@IsBackDelay",SqlDbType.Int,0,IsBackDelay);
            PaList.addParameter("@IsFollowDelay",SqlDbType.Int,0, IsFollowDelay);
            PaList.addParameter("@IsFeedBackDelay",SqlDbType.Int,0, IsFeedBackDelay);

            PaList.addParameter("@IsDispatchingDelay",SqlDbType.Int,0, IsDispatchingDelay);
            PaList.addParameter("@IsContactDelay",SqlDbType.Int,0, IsContactDelay);
            PaList.addParameter("@IsSiteSurveyDelay",SqlDbType.Int,0, IsSiteSurveyDelay);

            PaList.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            PaList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            PaList.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            PaList.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            PaList.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            PaList.addParameter("@SourcesName", SqlDbType.VarChar, 100, SourcesName);
            PaList.addParameter("@SourcesNameType", SqlDbType.VarChar, 0, SourcesNameType);
            PaList.addParameter("@ServiceLevel", SqlDbType.VarChar,100, ServiceLevel);
            // Single quotes are stripped from the type ID list before it is sent. ServiceTypeIDs
            // must not be null, because Replace is called on it directly.
            PaList.addParameter("@ServiceTypeIDs",SqlDbType.VarChar,8000, ServiceTypeIDs.Replace("'", ""));
            PaList.addParameter("@IsNeedFollow",SqlDbType.Int,0, IsNeedFollow);
            PaList.addParameter("@IsNeedFeedback",SqlDbType.Int,0, IsNeedFeedback);
            PaList.addParameter("@CurrentStep",SqlDbType.Int,0, CurrentStep);
            PaList.addParameter("@ProgressStatus",SqlDbType.Int,0, ProgressStatus);
            PaList.addParameter("@IsIncludeCancel",SqlDbType.Int,0, IsIncludeCancel);
            PaList.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            PaList.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);
            PaList.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);
            PaList.addParameter("@OrderBy",SqlDbType.VarChar,1000, OrderBy);
            PaList.addParameter("@OrderDepartment",SqlDbType.VarChar,50, OrderDepartment);
            PaList.addParameter("@OrderUserID",SqlDbType.BigInt,0, OrderUserID);
            PaList.addParameter("@LastFollowProcessInfo",SqlDbType.VarChar,50, LastFollowProcessInfo);
            PaList.addParameter("@LastFeedBackContent",SqlDbType.VarChar,50, LastFeedBackContent);
            PaList.addParameter("@CreateUserName",SqlDbType.VarChar,50, CreateUserName);
            PaList.addParameter("@CreateDateTimeBegin",SqlDbType.VarChar,50, CreateDateTimeBegin);
            PaList.addParameter("@OrderDepartmentName",SqlDbType.VarChar,50, OrderDepartmentName);
            PaList.addParameter("@OrderUserName",SqlDbType.VarChar,50, OrderUserName);
            PaList.addParameter("@DispatchingType",SqlDbType.Int,0, DispatchingType);

            PaList.addParameter("@CustomerRoomID",SqlDbType.VarChar,8000, CustomerRoomIDs);
            PaList.addParameter("@Content",SqlDbType.VarChar,50, Content);
            // A CurrHandleUserID of 0 means no handler filter and is sent as an empty string. Any
            // other value is sent as its decimal text, for example 1024 becomes "1024".
            PaList.addParameter("@CurrHandleUserID",SqlDbType.VarChar,50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());

            PaList.addParameter("@BeginIndex",SqlDbType.Int,0, BeginIndex);
            PaList.addParameter("@EndIndex",SqlDbType.Int,0, EndIndex);
            // The user ID comes from the session's SystemUsers, not from the caller, so every
            // search runs for the logged-in user.
            PaList.addParameter("@UserID",SqlDbType.BigInt,0, SystemUsers.UserID);
            PaList.addParameter("@QueryType",SqlDbType.BigInt,0, QueryType);
            PaList.addParameter("@Satisfaction",SqlDbType.VarChar,50, Satisfaction);
            PaList.addParameter("@ServiceState",SqlDbType.VarChar,100, ServiceState);
            PaList.addParameter("@StyleCatalog",SqlDbType.VarChar,50, StyleCatalog);
            PaList.addParameter("@ReceptionUserID",SqlDbType.VarChar,200, ReceptionUserID);
            PaList.addParameter("@FlowID",SqlDbType.Int,0, FlowID);
            PaList.addParameter("@ContactPhone",SqlDbType.VarChar,50, ContactPhone);
            PaList.addParameter("@ReceptionUserName",SqlDbType.VarChar,200, ReceptionUserName);
            PaList.addParameter("@ReceptionUserName2", SqlDbType.VarChar, 200, ReceptionUserName2);
            PaList.addParameter("@ServiceTypeID",SqlDbType.Int,0, ServiceTypeID);
            PaList.addParameter("@PrecinctID",SqlDbType.BigInt,0, PrecinctID);
            PaList.addParameter("@SubID",SqlDbType.BigInt,0, SubID);

            PaList.addParameter("@IsEquip",SqlDbType.Int,0, IsEquip);
            PaList.addParameter("@EquipNo",SqlDbType.VarChar,200, EquipNo);
            PaList.addParameter("@EquipName",SqlDbType.VarChar,200, EquipName);
            PaList.addParameter("@DoupCompanyName",SqlDbType.VarChar,200, DoupCompanyName);
            PaList.addParameter("@WyglEquipID",SqlDbType.VarChar,8000, WyglEquipID);
            PaList.addParameter("@InspectNumber", SqlDbType.Int, 0, InspectNumber);
            PaList.addParameter("@ServiceKindType", SqlDbType.Int, 0, ServiceKindType);
            PaList.addParameter("@IsAcceptance", SqlDbType.VarChar, 50, IsAcceptance);
            PaList.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            PaList.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);
            PaList.addParameter("@IsChargePay",SqlDbType.VarChar,50,IsChargePay);
            PaList.addParameter("@ServiceKind",SqlDbType.VarChar,50,ServiceKind);
            // @ContactName is added only when a value is given, so with the empty default the
            // parameter is left out entirely rather than sent empty.
            if (!string.IsNullOrEmpty(ContactName))
                PaList.addParameter("@ContactName", SqlDbType.VarChar, 100, ContactName);
            DataSet ds = new DataSet();
            // The procedure must return two result sets: the page rows first, then a one-cell
            // total count. Both are read by index below.
            DataSource.RunProc("Services_SearchServicePaging", PaList, ds);
            DataTable dt = ds.Tables[0];
            // The total counts all matching rows and is independent of the page window. It is
            // stored in RecodeCount so callers can compute the page count.
            int TotalRecords = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceLib.Entity.ServiceE>(dt) { RecodeCount = TotalRecords };
        }
        /// <summary>
        /// 根据服务单当前状态得到当前服务单列表
        /// </summary>
        /// <param name="ServiceState">当前服务单状态 11这种类型 用逗号分开</param>
        /// <param name="PageIndex">页码</param>
        /// <param name="PageSize">每页行数</param>
        /// <returns>服务单列表,记录总数在RecodeCount中</returns>
        public NSList<ServiceLib.Entity.ServiceE> SearchServiceByServiceState(string ServiceState,int PageIndex, int PageSize, string TableName = "")
        {
            // Same inclusive window as SearchService. For example, PageSize 10 and PageIndex 0
            // give rows 1 to 10.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList PaList = new ParameterList();
            PaList.addParameter("@UserID",SqlDbType.BigInt,0, SystemUsers.UserID);
            // Only the user, the state list, the page window and an optional table name are sent.
            // None of the other filters that SearchService passes to the same procedure are
            // supplied here.
            PaList.addParameter("@ServiceState", SqlDbType.VarChar, 0, ServiceState);
            PaList.addParameter("@BeginIndex",SqlDbType.Int,50, BeginIndex);
            PaList.addParameter("@EndIndex",SqlDbType.Int,50, EndIndex);
            // The table name is sent only when non-empty, so the default call omits @TableName.
            if (!string.IsNullOrEmpty(TableName))
                PaList.addParameter("@TableName", SqlDbType.VarChar, 50, TableName);
            DataSet ds = new DataSet();
            DataSource.RunProc("Services_SearchServicePaging", PaList, ds);
            DataTable dt = ds.Tables[0];
            // The count is read from the second result table, as in SearchService.
            int TotalRecords = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceLib.Entity.ServiceE>(dt) { RecodeCount = TotalRecords };
        }
        

        /// <summary>
        /// 批量回访安排
        /// </summary>
        public ReturnCode UpdateFeedBackInfo(string FeedBackUserID, string ids)
        {
            // FeedBackUserID may hold several IDs, because GetUserName places it inside an SQL IN
            // list. The arranger fields are always the logged-in user, and ids selects the
            // services to schedule.
            ParameterList list = new ParameterList();
            list.addParameter("@FeedBackUserID", SqlDbType.VarChar, 8000, FeedBackUserID);
            // This runs a separate query before the procedure call, so the names are fixed at the
            // moment of scheduling.
            list.addParameter("@FeedBackUserName", SqlDbType.VarChar, 8000, GetUserName(FeedBackUserID));
            list.addParameter("@FeedBackArrangeUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            list.addParameter("@FeedBackArrangeUserName", SqlDbType.VarChar, 100, SystemUsers.UserName);
            list.addParameter("@Ids", SqlDbType.VarChar, 8000, ids);
            DataTable dtable = new DataTable();
            ReturnCode code = DataSource.RunProc("Services_FeedbackPlan", list, dtable);
            // A negative code from RunProc marks a failed call. Its summary is then replaced with
            // a message that includes the numeric code.
            if (code.Code < 0)
            {
                code.Summary = "回访安排发生错误,错误代码:" + code.Code + ",请联系开发商!";
            }
            else
            {
                // On success the returned Code is overwritten with the first cell of the
                // procedure's first row. The procedure must therefore return at least one row, or
                // the Rows[0] access throws.
                code.Code = PublicFuction.CNullToInt(dtable.Rows[0][0]); ;
            }
            return code;
        }

        /// <summary>
        /// 得到人员的姓名
        /// </summary>
        public string GetUserName(string userid)
        {
            // Builds a comma-separated list of user names with no trailing comma. For example,
            // rows "A" and "B" give "A,B". No matching users, or no rows, give an empty string.
            StringBuilder strAppend = new StringBuilder();
            // The raw userid text is passed through PublicFuction.FormatIN to build the IN list.
            // The query has no ORDER BY, so names follow the order of the query result, not the
            // order of the input IDs.
            string StrSql = @"Select UserName 
                          From System_Users  Where UserID in (" + PublicFuction.FormatIN(userid) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only the last row is appended without a separator, which is what keeps the
                    // trailing comma off.
                    if (i == dt.Rows.Count - 1)
                        strAppend.Append(dt.Rows[i]["UserName"].ToString());
                    else
                        strAppend.Append(dt.Rows[i]["UserName"].ToString() + ",");
                }

            }
            return strAppend.ToString();
        }
        /// <summary>
        /// 获取timeOut时查询延期原因
        /// </summary>
        public DataTable GetDelay(long BusinessID,ref ReturnCode code)
        {
            // The outcome is reported through the ref code, and a table is returned in every case.
            // If the query throws, code becomes -1 with the exception message.
            DataTable dtable = new DataTable();
            try
            {
                // Rows are the delay records of one service, oldest OperationDate first. Each row
                // carries the delaying user's name from a left join, so a missing user yields a
                // null name instead of dropping the row.
                code = new Database().ExecuteDataset("SELECT a.ID,a.ServicesID,a.DelayDays,a.DelayReason,a.OperationDate,b.UserName as DelayUserName,a.DelayUserID,a.ID  FROM SR_ServiceDelay  a  left join System_Users b on a.DelayUserID = b.UserID where a.ServicesID=" + BusinessID + " order by a.OperationDate asc", null, dtable);
            }
            catch (Exception err)
            {
                code = new ReturnCode() { Code = -1, Summary = err.Message };
            }
            return dtable;
        }
        /// <summary>
        /// 获取报表名称
        /// </summary>
        public string GetReportName(int ReportID)
        {
            DataTable dt = new DataTable();                        
            // The result code of ExecuteDataset is not checked. A missing report ID and an empty
            // table both lead to the empty-string return below.
            new Database().ExecuteDataset("select ReportName from System_ReportDefinition where ID="+ReportID, null, dt);
            if (dt.Rows.Count > 0)
                return  dt.Rows[0][0].ToString();
            return "";
        }

        /// <summary>
        /// 特殊服务业务查询
        /// </summary>
        public DataTable SpecialOperationServicesList(string Condition,string Between,string KeyCondition)
        {
            // The script runs as one batch. #TempHouse holds the user's precincts from
            // CRM_OperatorHouse plus precinct 0, and the inner join on S.PrecinctID keeps only
            // services in those precincts. The recursive CTE climbs each service type to its root
            // (FatherID null or empty), so #tmp_ServiceType maps every type ID to its root's name.
            // The sub-progress joins take the handler and step of each WF_SubProgress row, the
            // next entry's user as RecName, and the previous entry's step as CancelStepName. A
            // service can therefore appear on several rows. The "Where 1=1" lets caller fragments
            // start with " And ".
            string sql = @"create table #TempHouse(OperatorCode bigint,HouseID BIGINT) 
INSERT INTO #TempHouse VALUES(" + SystemUsers.UserID + @",0)INSERT INTO #TempHouse SELECT OperatorCode,HouseID FROM CRM_OperatorHouse WHERE OperatorCode=" + SystemUsers.UserID + @"create table  #tmp_ServiceType(   
ServiceTypeID	BIGINT,  
ServiceTypeName varchar(max)  
)  
;with cte as(  
select a.ServiceTypeID,a.ServiceTypeName,a.FatherID from SR_ServiceType a    
union all   
select c.ServiceTypeID,b.ServiceTypeName,b.FatherID from SR_ServiceType b    
inner join cte c on b.ServiceTypeID = c.FatherID)  
insert #tmp_ServiceType  select distinct ServiceTypeID,ServiceTypeName from cte where FatherID is null or LEN(FatherID)=0  
Select S.ID, S.ServicesID,S.ContactAddress,S.CustomerRoomName, S.[Content],RU.UserName ReceptionUserName, 
 PL.LevelName LevelName,CT.ServiceTypeName ,WFSUser.UserName,fs.StepName,RecUser.UserName RecName,WFS.Advice,fs2.StepName CancelStepName   
From Sr_Services S  WITH(NOLOCK) 
Inner Join #TempHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + @" And S.PrecinctID=OP.HouseID 
Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID
Left Join System_Users U   WITH(NOLOCK) On P.ChargeUserID=U.UserID
Left Join System_Department UD   WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID
Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID 
Left Join System_Users FU   WITH(NOLOCK) ON F.BackUserID=FU.UserID 
Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue
Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue
Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue
Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue
Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue
Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID
Left Join System_ParamValue P7   WITH(NOLOCK) On P7.ParamTypeID='60200006' And S.Site=P7.ParamValueID
Left Join System_ParamValue P8   WITH(NOLOCK) On P8.ParamTypeID=3038 And F.Mode=P8.ParamValue 
Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID 
Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID 
Left Join System_Users U1   WITH(NOLOCK) On S.OriginID=U1.UserID
Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID 
Left Join WF_SubProgress WFS WITH(NOLOCK) ON WFS.ProgressID=mp.ProgressID 
left join WF_FlowStep fs with(nolock) on fs.FlowID=WFS.FlowID and fs.StepID=wfs.StepID 
left join WF_SubProgress wfs1 with(nolock) on wfs1.ProgressID=wfs.ProgressID and wfs1.SubProgressID=wfs.SubProgressID+1 
left join System_Users RecUser with(nolock) on RecUser.UserID=wfs1.UserID 
 Left Join System_Users WFSUser WITH(NOLOCK) ON WFSUser.UserID=WFS.UserID 
 left join WF_SubProgress wfs2 with(nolock) on wfs.ProgressID=wfs2.ProgressID and wfs2.SubProgressID=wfs.SubProgressID-1 
 left join WF_FlowStep fs2 with(nolock) on fs2.FlowID=wfs2.FlowID and fs2.StepID=wfs2.StepID 
left join System_ParamValue MP2   WITH(NOLOCK) on MP2.ParamTypeID='2031' and MP.ProgressStatus=MP2.ParamValueID  
Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID 
Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID 
Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog 
 left join #tmp_ServiceType tmp on tmp.ServiceTypeID=S.ServiceTypeID  
Where 1=1 
";
            // Condition is appended verbatim, so it must be SQL that can follow the WHERE clause,
            // such as " And S.ServiceState=3".
            if (Condition!=null)
            {
                sql += Condition;
            }
            // KeyCondition is appended after Condition under the same rule. It is skipped when
            // null or empty.
            if (!string.IsNullOrEmpty(KeyCondition))
            {
                sql += KeyCondition;
            }
            // System parameter 60200018 (default "1") chooses the sort. With 1, rows sort by
            // ServicesID. Otherwise they sort by ReceptionDate, with the years 1900, 9000 and 9999
            // mapped to NULL. SQL Server sorts NULL first in ascending order, so those rows come
            // first.
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
            sql += " Order By S.ServicesID\n";
            else
                sql += " Order By Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End\n";
            // Both temp tables are dropped at the end of the same batch, after the SELECT that
            // reads them. The whole script must go through a single Query call.
            sql += "drop table #tmp_ServiceType \n";
            sql += "drop table #TempHouse ";
            
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 特殊业务服务
        /// </summary>
        public ReturnCode Hold(string ID,string Type)
        {
            ReturnCode rc = new ReturnCode();
            // Sets the hold flag of the service whose ID matches. The flag's value is whatever
            // text the caller passes as Type.
            string sql = " update  SR_Services set IsHold=@Type where ID = @ID ";
            ParameterList PaList = new ParameterList();
            // Null arguments become empty strings before being bound, so a null ID matches no row
            // instead of failing on binding.
            PaList.addParameter("@Type", SqlDbType.VarChar, 50, Type ?? "");
            PaList.addParameter("@ID", SqlDbType.VarChar, 50, ID ?? "");
            rc = DataSource.Execute(sql, PaList);
            return rc;
        }
    }

}
