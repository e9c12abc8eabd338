/*
 * Reads and updates service records in SR_Services and the workflow, charge and equipment rows
 * linked to them, all through the shared DataSource of the BusinessBase-derived Service class.
 * Some methods build SQL text by joining values into the string, while others pass typed
 * ParameterList entries or call stored procedures. FindMyServices builds one large UNION query
 * over WF_MainProgress for the given user, and IsChargePay and upEquitMainTain reach charge and
 * maintenance rows through Wygl_Charge_Business_RefDetail links keyed by 'SR_Services' and the
 * service ID. SearchService and SearchServicePaging both run the same paging procedure and read
 * rows from its first result table and the total count from its second. The methods keep no state
 * between calls beyond what the class already holds, such as StyleID and SystemUsers.UserID, so
 * they can be called in any order.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using WorkFlowLib;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 服务
    /// </summary>
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// Returns the workflow progress rows the user can act on, built as a UNION of three
        /// branches. The first branch takes progresses that have an open subprogress
        /// (operatorstatus not 4, 5 or 6) assigned directly to the user. The second takes open
        /// subprogresses with userid 0 where the user is listed in WF_ProgressUser for the same
        /// progress, flow and step. The third takes the progress IDs produced by
        /// WorkFlowSubTransfer's transfer SQL. UNION drops rows repeated across the branches, and
        /// the outer DISTINCT, joins and ORDER BY then run over that combined set.
        /// </summary>
        public DataTable FindMyServices(string UserID, int TopNumber)
        {
            // TopNumber of zero or less means no limit. The TOP text goes only into the outer
            // select, which takes the newest TopNumber rows by BeginDate, since TOP follows the
            // ORDER BY.
            string topSQL = TopNumber > 0 ? " TOP " + TopNumber + " " : "";

            // UserID is turned into a 64-bit number and written into the text as the value of
            // @UserID, so a non-numeric ID goes in as whatever CNullToInt64 yields. StyleID is
            // spliced raw into each IN ( ) list, so it must be valid comma-separated SQL list
            // text. The L1/L2 self-join keeps, per progress, only the WF_ProgressUserLog row with
            // the highest ID, or a single row with L1 null when there is no log. IsRead is
            // therefore 1 when any log exists. TitleName cuts titles longer than 10 characters, so
            // a 12-character title becomes its first 10 characters plus '...'. StatusName maps
            // ProgressStatus codes 0 to 6 to labels and is NULL for any other code. In the outer
            // select, IsBao is 1 when the progress also appears in the transfer SQL set, and IsPi
            // is 1 when SR_Transfer has at least one row for it.
            string sql = "\n"
            + " Declare @UserID bigint \n"
            + " Set @UserID=" + PublicFuction.CNullToInt64(UserID) + " \n"
            + " SELECT distinct " + topSQL + "  A.* \n"
                            + " ,Case \n"
                            + " When ST.ProgressID Is Not Null Then 1 \n"
                            + " Else 0 End As IsBao \n"
                            + " ,Case \n"
                            + " When TF.ProgressID Is Not Null Then 1 \n"
                            + " Else 0 End As IsPi \n"
                    + " From ( \n"
            + "Select A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName, \n"
            + "case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,\n"
            + " Case When L1.ID Is Not Null Then 1 \n"
            + " Else 0 \n"
            + " End As IsRead,\n"
            + " P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE \n"
            + " WHEN ProgressStatus='1' THEN '新建' \n"
            + " WHEN ProgressStatus='2' THEN '暂停' \n"
            + " WHEN ProgressStatus='3' THEN '处理' \n"
            + " WHEN ProgressStatus='4' THEN '催办' \n"
            + " WHEN ProgressStatus='5' THEN '完成' \n"
            + " WHEN ProgressStatus='6' THEN '撤销' \n"
            + " WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName' "
            + " FROM WF_MainProgress A WITH(NOLOCK) \n"
            + "LEFT JOIN WF_Flow C WITH(NOLOCK) ON A.FlowId=C.FlowId \n"
            + "LEFT JOIN System_Users D WITH(NOLOCK) ON D.UserID= A.Writer \n"
            + "INNER JOIN System_Style E WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + " ) \n"
            + "LEFT JOIN SR_Services F WITH(NOLOCK) ON A.BusinessID=f.ID " +
            " And A.FlowID=F.FlowID\n"
            + "left join System_Users M WITH(NOLOCK) on F.ReceptionUserID=M.UserID \n"
            + "left join SR_ServiceType N WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID \n"
            + " left join SR_ServiceLevel P WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog \n"
            + "left join System_ParamValue H WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' \n"
            + "left join System_ParamValue Y WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' \n"
            + "left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress WITH(NOLOCK) group by ProgressID) L on a.ProgressID=L.ProgressID \n"
            + "left join Wygl_Charge_CustomerChargeDetail X WITH(NOLOCK) on F.ID=X.ServicesID \n"
            + "Left Join WF_ProgressUserLog L1 WITH(NOLOCK) On A.ProgressID=L1.ProgressID \n"
            + "Left Join WF_ProgressUserLog L2 WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID \n"
            + "WHERE L2.ID Is NULL \n"
            + "and  a.progressid in ( \n"
            + "select distinct wsp.progressid  from wf_subprogress wsp WITH(NOLOCK) , WF_ProgressUser wsu  WITH(NOLOCK)  \n"
            + "where  wsp.operatorstatus not in ('4','5','6') " +
            " and wsp.userid=@UserID " + " ) \n"
            + "union \n"
            + "SELECT A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName,\n"
            + "case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,\n"
            + " Case When L1.ID Is Not Null Then 1 \n"
            + " Else 0 \n"
            + " End As IsRead,\n"
            + " P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE \n"
            + " WHEN ProgressStatus='1' THEN '新建' \n"
            + " WHEN ProgressStatus='2' THEN '暂停' \n"
            + " WHEN ProgressStatus='3' THEN '处理' \n"
            + " WHEN ProgressStatus='4' THEN '催办' \n"
            + " WHEN ProgressStatus='5' THEN '完成' \n"
            + " WHEN ProgressStatus='6' THEN '撤销' \n"
            + " WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName' "
            + " FROM WF_MainProgress A WITH(NOLOCK) \n"
            + "LEFT JOIN WF_Flow C WITH(NOLOCK) ON A.FlowId=C.FlowId \n"
            + "LEFT JOIN System_Users D WITH(NOLOCK) ON D.UserID= A.Writer \n"
            + "INNER JOIN System_Style E WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + " ) \n"
            + "LEFT JOIN SR_Services F WITH(NOLOCK) ON A.BusinessID=f.ID " +
            " And A.FlowID=F.FlowID \n"
            + "left join System_Users M WITH(NOLOCK) on F.ReceptionUserID=M.UserID \n"
            + "left join SR_ServiceType N WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID \n"
            + " left join SR_ServiceLevel P WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog \n"
            + "left join System_ParamValue H WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' \n"
            + "left join System_ParamValue Y WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' \n"
            + "left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress  WITH(NOLOCK)  group by ProgressID) L on a.ProgressID=L.ProgressID \n"
            + "left join Wygl_Charge_CustomerChargeDetail X WITH(NOLOCK) on F.ID=X.ServicesID \n"
            + "Left Join WF_ProgressUserLog L1 WITH(NOLOCK) On A.ProgressID=L1.ProgressID \n"
            + "Left Join WF_ProgressUserLog L2 WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID \n"
            + "WHERE L2.ID Is NULL \n"
            + " and a.progressid in ( \n"
            + "select distinct wsp.progressid  from wf_subprogress wsp  WITH(NOLOCK)  , WF_ProgressUser wsu   WITH(NOLOCK) \n"
            + "where  wsp.operatorstatus not in ('4','5','6') " +
            " and ( \n" +
            "	wsp.userid=0 and wsp.progressid = wsu.progressid and wsu.stepid=wsp.stepid \n" +
            "	and wsu.flowid=wsp.flowid and wsu.userid =@UserID ) \n"
            + " ) \n"

            //转发
            + "union \n"
            + "Select A.*,C.FlowName,D.UserName,F.ServicesID,F.CustomerID,F.CustomerRoomName,F.CustomerName,F.ReceptionDate,M.UserName ReceptionUserName,N.ServiceTypeName, \n"
            + "case When len(f.Title)>10 then left(f.Title,10)+'...' ELSE f.Title end TitleName,\n"
            + " Case When L1.ID Is Not Null Then 1 \n"
            + " Else 0 \n"
            + " End As IsRead,\n"
            + " P.LevelName LevelName,H.ParamValueName SourcesName,Y.ParamValueName ServiceStateName,CASE \n"
            + " WHEN ProgressStatus='1' THEN '新建' \n"
            + " WHEN ProgressStatus='2' THEN '暂停' \n"
            + " WHEN ProgressStatus='3' THEN '处理' \n"
            + " WHEN ProgressStatus='4' THEN '催办' \n"
            + " WHEN ProgressStatus='5' THEN '完成' \n"
            + " WHEN ProgressStatus='6' THEN '撤销' \n"
            + " WHEN ProgressStatus='0' THEN '异常' END AS 'StatusName' "
            + " FROM WF_MainProgress A WITH(NOLOCK) \n"
            + "LEFT JOIN WF_Flow C WITH(NOLOCK) ON A.FlowId=C.FlowId \n"
            + "LEFT JOIN System_Users D WITH(NOLOCK) ON D.UserID= A.Writer \n"
            + "INNER JOIN System_Style E WITH(NOLOCK) ON C.StyleID= E.StyleID AND E.stylecatalog in ( " + StyleID + " ) \n"
            + "LEFT JOIN SR_Services F WITH(NOLOCK) ON A.BusinessID=f.ID " +
             " And A.FlowID=F.FlowID\n"
            + "left join System_Users M WITH(NOLOCK) on F.ReceptionUserID=M.UserID \n"
            + "left join SR_ServiceType N WITH(NOLOCK) on F.ServiceTypeID=N.ServiceTypeID \n"
            + " left join SR_ServiceLevel P WITH(NOLOCK) on F.ServiceLevel=P.LevelID and P.StyleID=E.StyleCatalog \n"
            + "left join System_ParamValue H WITH(NOLOCK) on F.Sources=H.ParamValueID and H.ParamTypeID='3015' \n"
            + "left join System_ParamValue Y WITH(NOLOCK) on F.ServiceState=Y.ParamValueID and Y.ParamTypeID='3040' \n"
            + "left join (select ProgressID,Max(DealDate) DealDate from WF_SubProgress WITH(NOLOCK) group by ProgressID) L on a.ProgressID=L.ProgressID \n"
            + "left join Wygl_Charge_CustomerChargeDetail X WITH(NOLOCK) on F.ID=X.ServicesID \n"
            + "Left Join WF_ProgressUserLog L1 WITH(NOLOCK) On A.ProgressID=L1.ProgressID \n"
            + "Left Join WF_ProgressUserLog L2 WITH(NOLOCK) On L1.ProgressID=L2.ProgressID And L1.ID<L2.ID \n"
            + "WHERE L2.ID Is NULL \n"
            + "and  a.progressid in ( \n" +
            new WorkFlowSubTransfer().GetTransferSql +
             ") \n"
            + " ) A " +




            //是否报修
            " Left Join ( \n" +
            new WorkFlowSubTransfer().GetTransferSql +
            ") ST On A.ProgressID=ST.ProgressID \n" +

            //是否派发
            "Left Join (\n" +
            "Select ProgressID From  SR_Transfer  WITH(NOLOCK) Group By ProgressID \n" +
            ") TF On A.ProgressID=TF.ProgressID \n" +

            "ORDER BY A.BeginDate desc \n";

            // The table is created before the try so that the query fills this instance and the
            // same object is returned.
            DataTable table = new DataTable();
            try
            {
                // No parameter list is passed because every value is already inside the SQL text.
                DataSource.Query(sql, null, table);
                return table;
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the original message, not the
                // original exception type or inner exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 服务是否已经出账并已经收款
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public bool IsChargePay(long BusinessID)
        {
            // Looks up two sets of IDs linked to this service in Wygl_Charge_Business_RefDetail.
            // The first set is payment rows whose ChargeDetailID is a referenced ID, and the
            // second is customer charge detail rows that are referenced directly. BusinessID is a
            // long, so the text written into the query is always a plain number. The result is
            // true as soon as either branch yields a row, so a linked charge detail alone is
            // enough without any payment.
            string sql = " Declare @BusinessTableName varchar(50),@BusinessID bigint \n"
                + " Select @BusinessTableName='SR_Services' ,@BusinessID=" + BusinessID.ToString() + " \n"
                + " Select a.ID From [Wygl_Charge_ChargePayment] a  WITH(NOLOCK)  \n"
                + "	WHERE a.[ChargeDetailID] IN ( \n"
                + "			SELECT ReferID FROM Wygl_Charge_Business_RefDetail  WITH(NOLOCK) WHERE BusinessTableName = @BusinessTableName AND BusinessID = @BusinessID AND ReferTableName = 'Wygl_Charge_ChargePayment' \n"
                + "	)\n"
                + "Union \n"
                + " Select A.ID From [Wygl_Charge_CustomerChargeDetail] a  WITH(NOLOCK)  \n"
                + " WHERE a.[ID] IN ( \n"
                + "			SELECT ReferID FROM Wygl_Charge_Business_RefDetail  WITH(NOLOCK) WHERE BusinessTableName = @BusinessTableName AND BusinessID = @BusinessID AND ReferTableName = 'Wygl_Charge_CustomerChargeDetail' \n"
                + "	) \n"
                + " \n";
            // Errors from the query are not caught here and pass straight to the caller.
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            // The UNION makes the row count the number of distinct IDs across both sets, but only
            // whether it is zero matters.
            if (table.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //添付finish后，设置设备维修记录是否已执行
        public void upEquitMainTain(long BusinessID, bool Flag)
        {
            // The flag is stored as the text '1' or '0' inside the SQL literal.
            string isFlag = Flag ? "1" : "0";
            // Runs two statements as one batch, and their order matters. The first sets Flag on
            // every Wygl_Equip_Maintain row linked to this service through RefDetail. The second
            // then recounts, for each equipment owning one of those rows, how many of its
            // maintenance rows have Flag=1, and stores that in MaintainNumber. ISNULL gives 0 when
            // none remain. For example, equipment with three maintenance rows, two of them
            // flagged, gets 3 when this service's unflagged row is set to true. If the second
            // statement ran first, the count would miss the change.
            string sql = " Update Wygl_Equip_Maintain Set Flag='" + isFlag + "' \n"
             + " Where ID IN( \n"
                        + "		SELECT ReferID FROM  Wygl_Charge_Business_RefDetail  WITH(NOLOCK)  "
                        + "			WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Equip_Maintain' "
                        + "				AND BusinessID=" + BusinessID.ToString() + " \n"
                    + "	) \n"
                    + "update Wygl_Equip_Equip set MaintainNumber = isnull(b.Num,0) \r\n "
                    + " from Wygl_Equip_Equip a  WITH(NOLOCK)  left join \r\n "
                    + " (select EquipID ,count(EquipID) Num from Wygl_Equip_Maintain  WITH(NOLOCK) where Flag=1\r\n "
                    + " group by EquipID) b \r\n "
                    + " on a.ID =b.EquipID \r\n "
                    + " where a.ID in ( \n"
                    + "	Select EquipID From Wygl_Equip_Maintain  WITH(NOLOCK) Where id in ("
                        + "		SELECT ReferID FROM  Wygl_Charge_Business_RefDetail  WITH(NOLOCK)  "
                        + "			WHERE BusinessTableName='SR_Services' AND ReferTableName='Wygl_Equip_Maintain' "
                        + "				AND BusinessID=" + BusinessID.ToString() + " \n"
                    + "		) \n"
                    + " ) \n";
            try
            {
                // DataSource.Execute reports failure through the returned code rather than only by
                // throwing.
                ReturnCode returnCode = DataSource.Execute(sql, null);
                // A negative Code is treated as failure, and its message becomes the exception
                // text. Zero or positive codes count as success.
                if (returnCode.Code < 0)
                {
                    throw new Exception(returnCode.Message);
                }
            }
            catch (Exception ex)
            {
                // This also catches the exception thrown just above and wraps it again, keeping
                // only the message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 查询针对由某公司，某个账号具有管理员身份的小区的所有服务
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataTable FindMyServicesbyCity(string UserID)
        {
            // Runs the Services_For_Manager procedure for one user, passing UserID as a BigInt
            // parameter.
            DataTable table = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                DataSource.RunProc("Services_For_Manager", pl, table);
                return table;
            }
            catch
            {
                return table;
            }
        }

        /// <summary>
        /// Maps a service number (the ServicesID text) to the numeric ID of its SR_Services row.
        /// The value is passed as a parameter. It returns 0 when no row matches, and the first
        /// row's ID when several match.
        /// </summary>
        public long GetServicesID(string ServicesID)
        {
            string sql = " SELECT ID FROM dbo.SR_Services WITH(NOLOCK) WHERE ServicesID=@ServicesID";

            ParameterList pl = new ParameterList();
            // A null ServicesID is sent as an empty string, so the lookup still runs and normally
            // returns 0.
            pl.addParameter("@ServicesID", SqlDbType.VarChar, 100, ServicesID ?? "");

            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);

            if (table.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reverse of GetServicesID: it maps a numeric ID to its ServicesID text and returns an
        /// empty string when no row exists. The long ID is written into the SQL as a quoted
        /// literal, which SQL Server converts when comparing it with the ID column.
        /// </summary>
        public string GetServicesIDByID(long ID)
        {
            string sql = " SELECT ServicesID FROM dbo.SR_Services WITH(NOLOCK) WHERE ID='" + ID + "'";
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            if (table.Rows.Count > 0)
            {
                // CNullToStr is applied to the first row's value, so a database NULL is also
                // returned as a string.
                return PublicFuction.CNullToStr(table.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }

        public NSList<ServiceE> SearchServicePaging(Hashtable ht)
        {
            // The caller's Hashtable is changed in place: when no @UserID is found, the current
            // user's ID is added so the procedure always receives one.
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);

            // Every entry in the table becomes a parameter, so the keys must match the procedure's
            // parameter names.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            DataSource.RunProc("Services_SearchServicePaging", pl, ds);

            DataTable dt = ds.Tables[0];
            // The procedure must return a second result set whose first row and column holds the
            // total match count. Otherwise indexing Tables[1] or Rows[0] throws.
            int recodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            // The list is built from the current page's rows only, while RecodeCount holds the
            // total across all pages for the pager.
            NSList<ServiceE> nslist = new NSList<ServiceE>(dt);
            nslist.RecodeCount = recodeCount;
            return nslist;
        }

        /// <summary>
        /// 分页加载服务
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
        /// <returns></returns>
        public NSList<ServiceE> SearchService(
              string CreateDateBegin
            , string CreateDateEnd
            , string ReceptionDateBegin
            , string ReceptionDateEnd
            , string AccomplishTimeBegin
            , string AccomplishTimeEnd
            , string PrecinctIDs
            , int IsFinishDelay
            , int IsBackDelay
            , int IsFollowDelay
            , int IsFeedBackDelay
            , string ServicesID
            , string CustomerName
            , string CustomerRoomName
            , string ServiceTypeName
            , string Title
            , string SourcesName
            , int IsNeedFollow
            , int IsNeedFeedback
            , int CurrentStep
            , int ProgressStatus
            , int LastDispatchingPrintCount
            , string ServiceLevel
            , string OrderDepartment
            , long OrderUserID
            , string LastFollowProcessInfo
            , string LastFeedBackContent
            , string CreateUserName
            , string CreateDateTimeBegin
            , string OrderDepartmentName
            , string OrderUserName
            , int DispatchingType
            , long CustomerRoomID
            , string Content
            , int IsIncludeCancel
            , int IsIncludeComplete
            , int IsIncludeHandling
            , string ServiceTypeIDs
            , string Satisfaction
            , string ServiceState
            , long CurrHandleUserID
            , string StyleCatalog
            , string ReceptionUserID
            , int IsDispatchingDelay
            , string ContactPhone
            , string ReceptionUserName
            , string ReceptionUserName2
            , string EquipNo
            , string EquipName
            , string DoupCompanyName
            , string WyglEquipID
            , int InspectNumber
            , int ServiceKindType
            , int PageIndex
            , int PageSize
            , string OrderBy
            , int QueryType
            , int FlowID
            , int ServiceTypeID
            , long PrecinctID
            , long SubID
            , int IsEquip
            , string IsAcceptance
            , string Site
            , string SubUserName
            )
        {
            // PageIndex is zero-based, and the bounds are 1-based inclusive row positions. With
            // PageSize 20 and PageIndex 2, BeginIndex is 41 and EndIndex is 60. With PageIndex 0
            // they are 1 and 20.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);

            ParameterList pl = new ParameterList();
            // The reception date range is sent as @BeginDate/@EndDate, while the create and
            // accomplish ranges keep their own names below.
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, ReceptionDateBegin);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, ReceptionDateEnd);

            pl.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateDateBegin);
            pl.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateDateEnd);
            pl.addParameter("@AccomplishTimeBegin", SqlDbType.VarChar, 20, AccomplishTimeBegin);
            pl.addParameter("@AccomplishTimeEnd", SqlDbType.VarChar, 20, AccomplishTimeEnd);

            // PrecinctIDs is sent under the name @HouseID.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 1000, PrecinctIDs);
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
            // ServiceTypeIDs must not be null because Replace is called on it. Single quotes are
            // stripped, so a value like "'1','2'" arrives as "1,2".
            pl.addParameter("@ServiceTypeIDs", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));

            pl.addParameter("@IsNeedFollow", SqlDbType.Int, 0, IsNeedFollow);
            pl.addParameter("@IsNeedFeedback", SqlDbType.Int, 0, IsNeedFeedback);
            pl.addParameter("@CurrentStep", SqlDbType.Int, 0, CurrentStep);
            pl.addParameter("@ProgressStatus", SqlDbType.Int, 0, ProgressStatus);

            pl.addParameter("@IsIncludeCancel", SqlDbType.Int, 0, IsIncludeCancel);
            pl.addParameter("@IsIncludeComplete", SqlDbType.Int, 0, IsIncludeComplete);
            pl.addParameter("@IsIncludeHandling", SqlDbType.Int, 0, IsIncludeHandling);

            pl.addParameter("@LastDispatchingPrintCount", SqlDbType.Int, 0, LastDispatchingPrintCount);

            // The sort text goes to the procedure unchanged, so its expected format is decided
            // there.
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
            // A zero CurrHandleUserID is sent as an empty string, and any other value is sent as
            // its decimal text in a VarChar parameter.
            pl.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 50, CurrHandleUserID == 0 ? "" : CurrHandleUserID.ToString());
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            // @UserID always comes from the logged-in user, not from any argument, so results may
            // depend on who calls.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // QueryType is an int but is sent as a BigInt parameter.
            pl.addParameter("@QueryType", SqlDbType.BigInt, 0, QueryType);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 50, Satisfaction);
            pl.addParameter("@ServiceState", SqlDbType.VarChar, 50, ServiceState);
            pl.addParameter("@StyleCatalog", SqlDbType.VarChar, 50, StyleCatalog);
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
            // WyglEquipID gets an 8000-character VarChar, like ServiceTypeIDs, so it can hold a
            // long list.
            pl.addParameter("@WyglEquipID", SqlDbType.VarChar, 8000, WyglEquipID);
            pl.addParameter("@InspectNumber", SqlDbType.Int, 0, InspectNumber);
            pl.addParameter("@ServiceKindType", SqlDbType.Int, 0, ServiceKindType);
            pl.addParameter("@IsAcceptance", SqlDbType.VarChar, 50, IsAcceptance);
            pl.addParameter("@Site", SqlDbType.VarChar, 50, Site);
            pl.addParameter("@SubUserName", SqlDbType.VarChar, 100, SubUserName);

            DataSet ds = new DataSet();
            // Same procedure as SearchServicePaging, so both methods read the result sets the same
            // way.
            DataSource.RunProc("Services_SearchServicePaging", pl, ds);

            DataTable dt = ds.Tables[0];
            // The second result set holds the total count, which is needed to work out page counts
            // from PageSize.
            int recodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            NSList<ServiceE> nslist = new NSList<ServiceE>(dt);
            nslist.RecodeCount = recodeCount;

            return nslist;
        }
    }
}
