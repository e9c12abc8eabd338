/*
 * Reads and updates service work orders through BelleRia.DataSource, either by building SQL text
 * or by filling a ParameterList for a stored procedure, then returns a DataTable, an NSList page,
 * a flag or a row ID. FindMyServices merges three sets of workflow progresses that concern one
 * user and tags each row with read, transfer and display columns. IsChargePay and upEquitMainTain
 * both start from an SR_Services record ID and follow its links in Wygl_Charge_Business_RefDetail
 * to charge or maintenance rows. SearchServicePaging, SearchService and ServiceDetail all call
 * Services_SearchServicePaging, which must return the page rows in its first table and the total
 * row count in the first cell of its second. The only class member read here is StyleID, and the
 * paged searches take the current user from BelleRia.Ado.SystemUsers.UserID.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Data;
using ServiceLib;

using BelleRia.Base;
using BelleRia;

namespace ServiceLib
{
    /// <summary>
    /// 服务
    /// </summary>
    public partial class Service : BelleRia.BusinessBase
    {
        /// <summary>
        /// 查找我的所有消息流程
        /// </summary>
        /// <returns></returns>
        public DataTable FindMyServices(string UserID, int TopNumber)
        {
            // The query is a UNION of three branches over WF_MainProgress, each joined to flow,
            // user, service and lookup tables, and all limited to flows whose style catalog is in
            // the StyleID list spliced into the text. The first branch keeps progresses with a
            // sub-progress assigned directly to the user. The second keeps progresses whose
            // sub-progress has userid 0 and whose same progress, step and flow lists the user in
            // WF_ProgressUser. The third keeps progress IDs from the SQL returned by
            // WorkFlowSubTransfer.GetTransferSql. In every branch, only sub-progresses whose
            // operatorstatus is not 4, 5 or 6 count. For example, TopNumber 50 yields " TOP 50 ",
            // and 0 yields "".
            string Count = TopNumber > 0 ? " TOP " + TopNumber + " " : "";
            // TopNumber of zero or less means no limit. Otherwise the TOP goes only on the outer
            // select, which keeps the newest TopNumber rows of the merged set.
            string sql = @" 
 SELECT distinct " + Count + @"  A.* 
 ,Case 
 When ST.ProgressID Is Not Null Then 1 
 Else 0 End As IsBao 
 ,Case 
 When TF.ProgressID Is Not Null Then 1 
 Else 0 End As IsPi 
 From ( 
Select A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName, 
 case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,
 Case When L1.ID Is Not Null Then 1 
 Else 0 
 End As IsRead,
 P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE  WHEN ProgressStatus='1' THEN 
'新建'  WHEN ProgressStatus='2' THEN '暂停'  WHEN ProgressStatus='3' THEN '处理'  WHEN ProgressStatus='4' THEN '催办'  WHEN ProgressStatus='5' THEN '完成'  WHEN 
ProgressStatus='6' THEN '撤销'  WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName'  FROM WF_MainProgress A   WITH(NOLOCK) 
LEFT JOIN WF_Flow C   WITH(NOLOCK) ON A.FlowId=C.FlowId 
LEFT JOIN System_Users D   WITH(NOLOCK) ON D.UserID= A.Writer 
INNER JOIN System_Style E   WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + @" ) 
LEFT JOIN SR_Services F   WITH(NOLOCK) ON A.BusinessID=f.ID  And A.FlowID=F.FlowID
left join System_Users M   WITH(NOLOCK) on F.ReceptionUserID=M.UserID 
left join SR_ServiceType N   WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID 
 left join SR_ServiceLevel P   WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog 
left join System_ParamValue H   WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' 
left join System_ParamValue Y   WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' 
left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress   WITH(NOLOCK) group by ProgressID) L on a.ProgressID=L.ProgressID 
left join Wygl_Charge_CustomerChargeDetail X   WITH(NOLOCK) on F.ID=X.ServicesID 
Left Join WF_ProgressUserLog L1   WITH(NOLOCK) On A.ProgressID=L1.ProgressID 
Left Join WF_ProgressUserLog L2   WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID 
WHERE L2.ID Is NULL 
and  a.progressid in ( 
select distinct wsp.progressid  from wf_subprogress wsp   WITH(NOLOCK) , WF_ProgressUser wsu  WITH(NOLOCK)  
where  wsp.operatorstatus not in ('4','5','6')  and wsp.userid=@UserID ) 
union 
SELECT A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName,
 case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,
 Case When L1.ID Is Not Null Then 1 
 Else 0 
 End As IsRead,
 P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE  WHEN ProgressStatus='1' THEN 
'新建'  WHEN ProgressStatus='2' THEN '暂停'  WHEN ProgressStatus='3' THEN '处理'  WHEN ProgressStatus='4' THEN '催办'  WHEN ProgressStatus='5' THEN '完成'  WHEN 
ProgressStatus='6' THEN '撤销'  WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName'  FROM WF_MainProgress A   WITH(NOLOCK) 
LEFT JOIN WF_Flow C   WITH(NOLOCK) ON A.FlowId=C.FlowId 
LEFT JOIN System_Users D   WITH(NOLOCK) ON D.UserID= A.Writer 
INNER JOIN System_Style E   WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + @" ) 
LEFT JOIN SR_Services F   WITH(NOLOCK) ON A.BusinessID=f.ID And A.FlowID=F.FlowID 
left join System_Users M   WITH(NOLOCK) on F.ReceptionUserID=M.UserID 
left join SR_ServiceType N   WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID 
 left join SR_ServiceLevel P   WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog 
left join System_ParamValue H   WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' 
left join System_ParamValue Y   WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' 
left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress  WITH(NOLOCK)  group by ProgressID) L on a.ProgressID=L.ProgressID 
left join Wygl_Charge_CustomerChargeDetail X   WITH(NOLOCK) on F.ID=X.ServicesID 
Left Join WF_ProgressUserLog L1   WITH(NOLOCK) On A.ProgressID=L1.ProgressID 
Left Join WF_ProgressUserLog L2   WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID 
WHERE L2.ID Is NULL 
 and a.progressid in ( 
select distinct wsp.progressid  from wf_subprogress wsp  WITH(NOLOCK)  , WF_ProgressUser wsu   WITH(NOLOCK) 
where  wsp.operatorstatus not in ('4','5','6')  and ( 
	wsp.userid=0 and wsp.progressid = wsu.progressid and wsu.stepid=wsp.stepid 
	and wsu.flowid=wsp.flowid and wsu.userid =@UserID ) 
 ) 
union 
Select A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName, 
 case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,
 Case When L1.ID Is Not Null Then 1 
 Else 0 
 End As IsRead,
 P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE  WHEN ProgressStatus='1' THEN 
'新建'  WHEN ProgressStatus='2' THEN '暂停'  WHEN ProgressStatus='3' THEN '处理'  WHEN ProgressStatus='4' THEN '催办'  WHEN ProgressStatus='5' THEN '完成'  WHEN 
ProgressStatus='6' THEN '撤销'  WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName'  FROM WF_MainProgress A   WITH(NOLOCK) 
LEFT JOIN WF_Flow C   WITH(NOLOCK) ON A.FlowId=C.FlowId 
LEFT JOIN System_Users D   WITH(NOLOCK) ON D.UserID= A.Writer 
INNER JOIN System_Style E   WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + @" ) 
LEFT JOIN SR_Services F   WITH(NOLOCK) ON A.BusinessID=f.ID  And A.FlowID=F.FlowID
left join System_Users M   WITH(NOLOCK) on F.ReceptionUserID=M.UserID 
left join SR_ServiceType N   WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID 
 left join SR_ServiceLevel P   WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog 
left join System_ParamValue H   WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' 
left join System_ParamValue Y   WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' 
left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress   WITH(NOLOCK) group by ProgressID) L on a.ProgressID=L.ProgressID 
left join Wygl_Charge_CustomerChargeDetail X  WITH(NOLOCK)  on F.ID=X.ServicesID 
Left Join WF_ProgressUserLog L1   WITH(NOLOCK) On A.ProgressID=L1.ProgressID 
Left Join WF_ProgressUserLog L2   WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID 
WHERE L2.ID Is NULL 
and  a.progressid in ( 
" + new WorkFlowLib.WorkFlowSubTransfer().GetTransferSql + @") 
 ) A Left Join ( 
" + new WorkFlowLib.WorkFlowSubTransfer().GetTransferSql + @") ST On A.ProgressID=ST.ProgressID 
Left Join (
Select ProgressID From  SR_Transfer   WITH(NOLOCK) Group By ProgressID 
) TF On A.ProgressID=TF.ProgressID 
ORDER BY A.BeginDate desc 
";

            // The single @UserID parameter is referenced in both the first and second branches, so
            // it must be bound once under exactly this name. The third branch and the ST join take
            // no parameter, because their text comes entirely from GetTransferSql.
            ParameterList pl = new ParameterList();
            // UserID arrives as a string but is declared BigInt, so the string must hold a number
            // for the conversion to succeed.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);

            // Each row carries the following computed columns. IsRead is 1 when the progress has
            // at least one WF_ProgressUserLog row; the L1/L2 self-join keeps only the log row with
            // the highest ID, because a row survives "L2.ID Is NULL" only when no later ID exists.
            // TitleName cuts titles longer than 10 characters to the first 10 plus "...", so a
            // 12-character title becomes 10 characters and "...". IsBao is 1 when the progress
            // also appears in the transfer SQL result, and IsPi is 1 when it has any SR_Transfer
            // row. StatusName maps ProgressStatus codes 0 to 6 to display labels, and any other
            // code gives NULL.
            DataTable dt = new DataTable();

            try
            {
                // UNION, rather than UNION ALL, removes rows that two branches return identically,
                // and the outer DISTINCT removes any repeats left after the IsBao and IsPi joins.
                // Rows come back newest BeginDate first, and this order is what TOP trims.
                BelleRia.DataSource.Query(sql, pl, dt);
                return dt;
            }
            catch (Exception err)
            {
                // A failure is rethrown as a plain Exception that carries only the original
                // message, so callers cannot catch a SqlException by its type here.
                throw new Exception(err.Message);
            }
        }


        /// <summary>
        /// 收费单是否已预结算
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public bool IsChargePay(long BusinessID)
        {
            // BusinessID is a long that is written into the text, so only digits and a sign can
            // reach the SQL. Both branches look up Wygl_Charge_Business_RefDetail rows whose
            // BusinessTableName is SR_Services and whose ReferTableName selects the target table.
            // The first branch matches ChargeChargePayment rows by their ChargeDetailID, and the
            // second matches CustomerChargeDetail rows by their own ID.
            string sql = @" Declare @BusinessTableName varchar(50),@BusinessID bigint 
 Select @BusinessTableName='SR_Services' ,@BusinessID=" + BusinessID.ToString() + @" 
 Select a.ID From [Wygl_Charge_ChargePayment] a  WITH(NOLOCK)  
	WHERE a.[ChargeDetailID] IN ( 
			SELECT ReferID FROM Wygl_Charge_Business_RefDetail   WITH(NOLOCK) WHERE BusinessTableName = @BusinessTableName AND BusinessID = @BusinessID AND ReferTableName = 'Wygl_Charge_ChargePayment' 
	)
Union 
 Select A.ID From [Wygl_Charge_CustomerChargeDetail] a  WITH(NOLOCK)  
 WHERE a.[ID] IN ( 
			SELECT ReferID FROM Wygl_Charge_Business_RefDetail   WITH(NOLOCK) WHERE BusinessTableName = @BusinessTableName AND BusinessID = @BusinessID AND ReferTableName = 'Wygl_Charge_CustomerChargeDetail' 
	) 
 
";
            DataTable dt = new DataTable();
            // No try block surrounds this call, so database errors reach the caller unchanged,
            // unlike the wrapped errors in FindMyServices.
            BelleRia.DataSource.Query(sql, null, dt);
            // One linked payment row or one linked charge detail row is enough to return true. An
            // ID with no links, including 0, returns false.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 修改维修计划的维修次数
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <param name="Flag"></param>
        public void upEquitMainTain(long BusinessID, bool Flag)
        {
            // Flag is written as the text '1' or '0' inside quotes in the UPDATE, while the count
            // below compares Flag=1.
            string bit = Flag ? "1":"0";
            // The batch runs two statements, and their order matters. The first sets Flag on every
            // Wygl_Equip_Maintain row linked to this service. The second then recounts
            // MaintainNumber for each equipment that owns one of those rows, as the number of its
            // maintain rows with Flag=1, or 0 when none remain. For example, if an equipment has
            // three linked maintain rows and two are already flagged, setting the third to true
            // gives MaintainNumber 3. Setting it to false instead gives 2. If the statements ran
            // in the other order, the count would miss the change.
            string sql = @" Update Wygl_Equip_Maintain Set Flag='" + bit + @"' 
 Where ID IN( 
		SELECT ReferID FROM  Wygl_Charge_Business_RefDetail  WITH(NOLOCK)  			WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Equip_Maintain' 				AND BusinessID=" + BusinessID.ToString() + @" 
	) 
update Wygl_Equip_Equip set MaintainNumber = isnull(b.Num,0) 
  from Wygl_Equip_Equip a  WITH(NOLOCK)  left join 
  (select EquipID ,count(EquipID) Num from Wygl_Equip_Maintain   WITH(NOLOCK) where Flag=1
  group by EquipID) b 
  on a.ID =b.EquipID 
  where a.ID in ( 
	Select EquipID From Wygl_Equip_Maintain   WITH(NOLOCK) Where id in (		SELECT ReferID FROM  Wygl_Charge_Business_RefDetail  WITH(NOLOCK)  			WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Equip_Maintain' 				AND BusinessID=" + BusinessID.ToString() + @" 
		) 
 ) 
";
            try
            {
                // Execute reports failure through ReturnCode rather than only by throwing, so a
                // negative Code is turned into an exception here.
                ReturnCode r = BelleRia.DataSource.Execute(sql, null);

                if (r.Code < 0)
                {
                    // This throw lands in the catch below, which wraps it once more, so the caller
                    // still receives only r.Message.
                    throw new Exception(r.Message);

                }

            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 查找全市范围工单
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable FindMyServicesbyCity(string UserID)
        {
            // The table is created before the try block so that the same instance can be returned
            // from the catch.
            DataTable dt = new DataTable();
            try
            {
                // The Services_For_Manager procedure receives only the user ID, and any other
                // scope it applies lives in the procedure itself.
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID"
                    , SqlDbType.BigInt
                    , 0
                    , UserID
                    );
                // Any exception, including a failed BigInt conversion of UserID, is swallowed, and
                // the caller gets back the table as it stood. That table may be empty, so an empty
                // result does not show whether the query succeeded.
                BelleRia.DataSource.RunProc("Services_For_Manager", pl, dt);
                return dt;
            }
            catch { return dt; }
        }
        /// <summary>
        /// Converts a work order number string into its numeric SR_Services.ID.
        /// </summary>
        public long GetServicesID(string ServicesID)
        {
            string sql = @" SELECT ID FROM dbo.SR_Services WHERE ServicesID=@ServicesID";
            ParameterList pl = new ParameterList();
            // A null ServicesID is sent as an empty string, so the lookup runs and then returns 0
            // unless some row has an empty ServicesID.
            pl.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID ?? "");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            // If duplicate ServicesID values exist, the first row the server returns wins, because
            // the query has no ORDER BY.
            if (dt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            // A return of 0 means that no record matched.
            return 0;
        }

        /// <summary>
        /// 客服中心专用，采用存储过程。几乎所有工单查询，均可用该函数实现。
        /// 外部提供参数，Ht
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.ServiceE> SearchServicePaging(Hashtable ht)
        {
            // The caller's Hashtable is modified in place. When it has no "@UserID" key, the
            // current session user is added before the parameters are built, so the same table
            // passed a second time already carries that user.
            if (ht["@UserID"] == null) ht.Add("@UserID", BelleRia.Ado.SystemUsers.UserID);
            // Every key in the Hashtable becomes a parameter of the procedure, so the keys must
            // carry the "@" prefix and match its parameter names.
            ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
            DataSet ds = new DataSet();
            BelleRia.DataSource.RunProc("Services_SearchServicePaging", pl, ds);
            // The procedure must return at least two result sets. The first holds the rows of the
            // requested page.
            DataTable dtb = ds.Tables[0];
            // The first cell of the second result set is the total count of matching rows across
            // all pages. The caller can use it to work out the page count, and a missing second
            // table makes this line throw.
            int recodecount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<ServiceLib.Entity.ServiceE>(dtb) { RecodeCount = recodecount };
        }


        /// <summary>
        /// 新的工单查询,查询分析器直接执行[Services_SearchServicePaging]
        /// </summary>
        /// <param name="CreateDateBegin"></param>
        /// <param name="CreateDateEnd"></param>
        /// <param name="ReceptionDateBegin"></param>
        /// <param name="ReceptionDateEnd"></param>
        /// <param name="AccomplishTimeBegin"></param>
        /// <param name="AccomplishTimeEnd"></param>
        /// <param name="PrecinctIDs"></param>
        /// <param name="IsFinishDelay"></param>
        /// <param name="IsBackDelay"></param>
        /// <param name="IsFollowDelay"></param>
        /// <param name="IsFeedBackDelay"></param>
        /// <param name="ServicesID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerRoomName"></param>
        /// <param name="ServiceTypeName"></param>
        /// <param name="Title"></param>
        /// <param name="SourcesName"></param>
        /// <param name="IsNeedFollow"></param>
        /// <param name="IsNeedFeedback"></param>
        /// <param name="CurrentStep"></param>
        /// <param name="ProgressStatus"></param>
        /// <param name="LastDispatchingPrintCount"></param>
        /// <param name="ServiceLevel"></param>
        /// <param name="OrderDepartment"></param>
        /// <param name="OrderUserID"></param>
        /// <param name="LastFollowProcessInfo"></param>
        /// <param name="LastFeedBackContent"></param>
        /// <param name="CreateUserName"></param>
        /// <param name="CreateDateTimeBegin"></param>
        /// <param name="OrderDepartmentName"></param>
        /// <param name="OrderUserName"></param>
        /// <param name="DispatchingType"></param>
        /// <param name="CustomerRoomID"></param>
        /// <param name="Content"></param>
        /// <param name="IsIncludeCancel"></param>
        /// <param name="IsIncludeComplete"></param>
        /// <param name="IsIncludeHandling"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <param name="Satisfaction"></param>
        /// <param name="ServiceState"></param>
        /// <param name="CurrHandleUserID"></param>
        /// <param name="StyleCatalog"></param>
        /// <param name="ReceptionUserID"></param>
        /// <param name="IsDispatchingDelay"></param>
        /// <param name="ContactPhone"></param>
        /// <param name="ReceptionUserName"></param>
        /// <param name="ReceptionUserName2"></param>
        /// <param name="EquipNo"></param>
        /// <param name="EquipName"></param>
        /// <param name="DoupCompanyName"></param>
        /// <param name="WyglEquipID"></param>
        /// <param name="InspectNumber"></param>
        /// <param name="ServiceKindType"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <param name="QueryType"></param>
        /// <param name="FlowID"></param>
        /// <param name="ServiceTypeID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="SubID"></param>
        /// <param name="IsEquip"></param>
        /// <param name="IsAcceptance"></param>
        /// <param name="Site"></param>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.ServiceE> SearchService(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin, string AccomplishTimeEnd, string PrecinctIDs, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesName, int IsNeedFollow, int IsNeedFeedback, int CurrentStep, int ProgressStatus, int LastDispatchingPrintCount, string ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName, string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, long CustomerRoomID, string Content, int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeIDs, string Satisfaction, string ServiceState, long CurrHandleUserID, string StyleCatalog, string ReceptionUserID, int IsDispatchingDelay, string ContactPhone, string ReceptionUserName, string ReceptionUserName2, string EquipNo, string EquipName, string DoupCompanyName, string WyglEquipID, int InspectNumber, int ServiceKindType, int PageIndex, int PageSize, string OrderBy, int QueryType, int FlowID, int ServiceTypeID, long PrecinctID, long SubID, int IsEquip, string IsAcceptance, string Site, string SubUserName)
        {
            // PageIndex starts at 0, and the two indexes bound an inclusive range of row numbers.
            // For example, PageSize 20 and PageIndex 2 give rows 41 through 60, while PageIndex 0
            // gives rows 1 through 20.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList pl = new ParameterList();

            // The reception date range is sent as @BeginDate and @EndDate, which are not named
            // after the reception dates. The dates travel as text of up to 20 characters, so their
            // format has to suit the procedure's own parsing.
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);

            pl.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            pl.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);

            pl.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            pl.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);

            // PrecinctIDs is sent under the name @HouseID, as a text list of up to 1000
            // characters.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);

            // These integer switches, together with @IsDispatchingDelay, select delay filters in
            // the procedure. Their accepted values are defined there.
            pl.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            pl.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            pl.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            pl.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);
            pl.addParameter("@IsDispatchingDelay", SqlDbType.Int, 0, IsDispatchingDelay);

            pl.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pl.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            pl.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            pl.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            pl.addParameter("@SourcesName", SqlDbType.VarChar, 100, SourcesName);
            pl.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            // Single quotes are stripped from the ID list before binding. ServiceTypeIDs must not
            // be null, because Replace is called on it directly.
            pl.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'",""));

            pl.addParameter("@IsNeedFollow", SqlDbType.Int, 0, IsNeedFollow);
            pl.addParameter("@IsNeedFeedback", SqlDbType.Int, 0, IsNeedFeedback);
            pl.addParameter("@CurrentStep", SqlDbType.Int, 0, CurrentStep);
            pl.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            pl.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            pl.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            pl.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);

            pl.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);

            // OrderBy travels as text of up to 1000 characters, and the procedure decides how to
            // apply it.
            pl.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);
            pl.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            pl.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            pl.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            pl.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            pl.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            pl.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            pl.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            pl.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            pl.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);
            pl.addParameter("@CustomerRoomID", SqlDbType.BigInt, 0, CustomerRoomID);
            pl.addParameter("@Content", SqlDbType.VarChar, 50, Content);

            // A CurrHandleUserID of 0 is sent as an empty string. Any other value is sent as its
            // decimal text, which lets the procedure tell "no handler filter" apart from a real
            // ID.
            pl.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            // @UserID always comes from the current session user, not from a method argument, so
            // results depend on who is signed in.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            // QueryType is declared BigInt even though it arrives as an int. ServiceDetail sends a
            // fixed 1 here.
            pl.addParameter("@QueryType", SqlDbType.BigInt, 0, QueryType);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            pl.addParameter("@ServiceState", SqlDbType.VarChar, 50, ServiceState);
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
            // ReceptionUserID is text of up to 200 characters, unlike the numeric OrderUserID and
            // CurrHandleUserID above.
            pl.addParameter("@ReceptionUserID", SqlDbType.VarChar, 200, ReceptionUserID);

            pl.addParameter("@FlowID", SqlDbType.Int, 0, FlowID);
            pl.addParameter("@ContactPhone", SqlDbType.VarChar, 50, ContactPhone);
            pl.addParameter("@ReceptionUserName", SqlDbType.VarChar, 200, ReceptionUserName);
            pl.addParameter("@ReceptionUserName2", SqlDbType.VarChar, 200, ReceptionUserName2);

            pl.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@SubID", SqlDbType.BigInt, 0, SubID);
            pl.addParameter("@IsEquip", SqlDbType.Int, 0, IsEquip);

            pl.addParameter("@EquipNo", SqlDbType.VarChar, 200, EquipNo);
            pl.addParameter("@EquipName", SqlDbType.VarChar, 200, EquipName);
            pl.addParameter("@DoupCompanyName", SqlDbType.VarChar, 200, DoupCompanyName);
            // WyglEquipID travels as text of up to 8000 characters, like ServiceTypeIDs.
            pl.addParameter("@WyglEquipID", SqlDbType.VarChar, 8000, WyglEquipID);

            pl.addParameter("@InspectNumber", SqlDbType.Int, 0, InspectNumber);
            pl.addParameter("@ServiceKindType", SqlDbType.Int, 0, ServiceKindType);
            pl.addParameter("@IsAcceptance", SqlDbType.VarChar, 50, IsAcceptance);
            pl.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            // SubUserName is the last parameter and has no entry in the XML documentation above.
            pl.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);

            DataSet ds = new DataSet();
            // Parameters the procedure does not declare would make the call fail, so every name
            // added above must exist on Services_SearchServicePaging.
            BelleRia.DataSource.RunProc("Services_SearchServicePaging", pl, ds);
            DataTable dtb = ds.Tables[0];
            // The total count sits in the first cell of the second result set. The page rows in
            // dtb can be fewer than PageSize on the last page while RecodeCount still gives the
            // full total.
            int recodecount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            // NSList is built from the page table, and RecodeCount is set through an object
            // initializer right after construction.
            return new NSList<ServiceLib.Entity.ServiceE>(dtb) { RecodeCount = recodecount };
        }

        /// <summary>
        /// 新的工单查询,原来查询详细
        /// </summary>
        /// <param name="CreateDateBegin"></param>
        /// <param name="CreateDateEnd"></param>
        /// <param name="ReceptionDateBegin"></param>
        /// <param name="ReceptionDateEnd"></param>
        /// <param name="AccomplishTimeBegin"></param>
        /// <param name="AccomplishTimeEnd"></param>
        /// <param name="PrecinctIDs"></param>
        /// <param name="IsFinishDelay"></param>
        /// <param name="IsBackDelay"></param>
        /// <param name="IsFollowDelay"></param>
        /// <param name="IsFeedBackDelay"></param>
        /// <param name="ServicesID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="CustomerRoomName"></param>
        /// <param name="ServiceTypeName"></param>
        /// <param name="Title"></param>
        /// <param name="SourcesName"></param>
        /// <param name="IsNeedFollow"></param>
        /// <param name="IsNeedFeedback"></param>
        /// <param name="CurrentStep"></param>
        /// <param name="ProgressStatus"></param>
        /// <param name="LastDispatchingPrintCount"></param>
        /// <param name="ServiceLevel"></param>
        /// <param name="OrderDepartment"></param>
        /// <param name="OrderUserID"></param>
        /// <param name="LastFollowProcessInfo"></param>
        /// <param name="LastFeedBackContent"></param>
        /// <param name="CreateUserName"></param>
        /// <param name="CreateDateTimeBegin"></param>
        /// <param name="OrderDepartmentName"></param>
        /// <param name="OrderUserName"></param>
        /// <param name="DispatchingType"></param>
        /// <param name="CustomerRoomID"></param>
        /// <param name="Content"></param>
        /// <param name="IsIncludeCancel"></param>
        /// <param name="IsIncludeComplete"></param>
        /// <param name="IsIncludeHandling"></param>
        /// <param name="ServiceTypeIDs"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <returns></returns>
        public NSList<ServiceLib.Entity.ServiceFullE> ServiceDetail(string CreateDateBegin, string CreateDateEnd, string ReceptionDateBegin, string ReceptionDateEnd, string AccomplishTimeBegin, string AccomplishTimeEnd, string PrecinctIDs, int IsFinishDelay, int IsBackDelay, int IsFollowDelay, int IsFeedBackDelay, string ServicesID, string CustomerName, string CustomerRoomName, string ServiceTypeName, string Title, string SourcesName, int IsNeedFollow, int IsNeedFeedback, int CurrentStep, int ProgressStatus, int LastDispatchingPrintCount, int ServiceLevel, string OrderDepartment, long OrderUserID, string LastFollowProcessInfo, string LastFeedBackContent, string CreateUserName, string CreateDateTimeBegin, string OrderDepartmentName, string OrderUserName, int DispatchingType, long CustomerRoomID, string Content, int IsIncludeCancel, int IsIncludeComplete, int IsIncludeHandling, string ServiceTypeIDs, int PageIndex, int PageSize, string OrderBy)
        {

            // The page bounds are computed the same way as in SearchService: PageSize 10 and
            // PageIndex 0 give rows 1 through 10.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList pl = new ParameterList();

            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);

            pl.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            pl.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);

            pl.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            pl.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);

            // PrecinctIDs is again sent under the name @HouseID.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);

            pl.addParameter("@IsFinishDelay", SqlDbType.Int, 0, IsFinishDelay);
            pl.addParameter("@IsBackDelay", SqlDbType.Int, 0, IsBackDelay);
            pl.addParameter("@IsFollowDelay", SqlDbType.Int, 0, IsFollowDelay);
            pl.addParameter("@IsFeedBackDelay", SqlDbType.Int, 0, IsFeedBackDelay);

            pl.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID);
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pl.addParameter("@CustomerRoomName", SqlDbType.VarChar, 100, CustomerRoomName);
            pl.addParameter("@ServiceTypeName", SqlDbType.VarChar, 100, ServiceTypeName);
            pl.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            pl.addParameter("@SourcesName", SqlDbType.VarChar, 100, SourcesName);
            // ServiceLevel is an int in this method but is bound to a VarChar parameter, so its
            // number is passed as text. In SearchService the same parameter is already a string.
            pl.addParameter("@ServiceLevel", SqlDbType.VarChar, 100, ServiceLevel);
            // ServiceTypeIDs must not be null here either, because the quotes are stripped with
            // Replace.
            pl.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));

            pl.addParameter("@IsNeedFollow", SqlDbType.Int, 0, IsNeedFollow);
            pl.addParameter("@IsNeedFeedback", SqlDbType.Int, 0, IsNeedFeedback);
            pl.addParameter("@CurrentStep", SqlDbType.Int, 0, CurrentStep);
            pl.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);
            pl.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            pl.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            pl.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);

            pl.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);

            pl.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);
            pl.addParameter("@OrderDepartment", SqlDbType.VarChar, 50, OrderDepartment);
            pl.addParameter("@OrderUserID", SqlDbType.BigInt, 0, OrderUserID);
            pl.addParameter("@LastFollowProcessInfo", SqlDbType.VarChar, 50, LastFollowProcessInfo);
            pl.addParameter("@LastFeedBackContent", SqlDbType.VarChar, 50, LastFeedBackContent);
            pl.addParameter("@CreateUserName", SqlDbType.VarChar, 50, CreateUserName);
            pl.addParameter("@CreateDateTimeBegin", SqlDbType.VarChar, 50, CreateDateTimeBegin);
            pl.addParameter("@OrderDepartmentName", SqlDbType.VarChar, 50, OrderDepartmentName);
            pl.addParameter("@OrderUserName", SqlDbType.VarChar, 50, OrderUserName);
            pl.addParameter("@DispatchingType", SqlDbType.Int, 0, DispatchingType);
            pl.addParameter("@CustomerRoomID", SqlDbType.BigInt, 0, CustomerRoomID);
            pl.addParameter("@Content", SqlDbType.VarChar, 50, Content);

            // No parameters are added for @IsDispatchingDelay, @Satisfaction, @ServiceState,
            // @StyleCatalog or any other argument that only SearchService sends. The procedure
            // therefore falls back on its own defaults for those, which it must declare.
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            // As in SearchService, the current session user is the one always sent as @UserID.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            // QueryType is fixed at 1 here, which makes this method fill ServiceFullE rows, the
            // wider entity, in place of the ServiceE rows that SearchService returns.
            pl.addParameter("@QueryType", SqlDbType.BigInt, 0, 1);

            DataSet ds = new DataSet();
            BelleRia.DataSource.RunProc("Services_SearchServicePaging", pl, ds);
            DataTable dtb = ds.Tables[0];
            // The same two-table contract applies: the rows are in the first table, and the total
            // count is in the first cell of the second.
            int recodecount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            // The result is returned as ServiceFullE, so the columns the procedure returns for
            // QueryType 1 must match that entity.
            return new NSList<ServiceLib.Entity.ServiceFullE>(dtb) { RecodeCount = recodecount };
        }
    }
}
