/*
 * Builds T-SQL batches for a house's move-in records and runs them through DataSource.Query or
 * DataSource.Execute, turning any negative ReturnCode into a plain Exception. The lookup methods
 * read the sales table, the move-in master table and, for the list queries, the operator-to-house
 * links of the session user. AddMoveIn and StopMoveIn each send one transactional batch that
 * changes the open move-in row (MoveInFlag '0'), the room status string and its history, and both
 * then clear the house cache. BeforeStopMoveIn is a separate check that callers can run before
 * StopMoveIn; StopMoveIn does not call it. Text values pass through SqlText before being placed
 * inside quoted SQL literals.
 */
using System;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.Security;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using WyglClass.House;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 入伙管理类
    /// </summary>
    public class MoveInInfo
    {
        /// <summary>
        /// Holds no state, so any instance serves every call.
        /// </summary>
        public MoveInInfo()
        {
        }
        /// <summary>
        /// Returns one of three result shapes from a single batch: a one-column null Flag row when
        /// the house has no sales row with TenementStatus '1'; otherwise, when no open move-in row
        /// exists, a template row taken from the sale and customer with the move-in fields set to
        /// null; otherwise the open move-in row(s) with the customer's number and name. Callers
        /// must check which columns came back.
        /// </summary>
        public DataTable FindMoveIn(int HouseID)
        {
            // Every failure, whether from the ReturnCode check or from the query, reaches the
            // caller as a new plain Exception carrying only the message.
            try
            {
                // HouseID is an int, so only digits are concatenated. Example: house 15 with an
                // active sale but no MoveInFlag '0' row takes the middle branch and returns the
                // sale's customer with null NotifyID, MoveInDate and the other move-in fields.
                string sql = " if not exists(select 1 from Wygl_Tenement_Sales with(nolock) where HouseID="+HouseID+" and TenementStatus='1') \n begin \n select null as Flag \n end \n" +
                "else \n begin \n if not exists(select * from Wygl_Tenement_MoveInMaster with(nolock) where HouseID="+HouseID+" and MoveInFlag='0') \n begin \n" +
                " select a.CustomerID,b.CustomerID CustomerNum,a.HouseID,null NotifyID,"+
"b.CustomerName OwnerHandle,null CompanyHandleName,null SaleHandleName,null AccessCardNO,  null MoveInDate,null Remark,null FileID,b.CustomerName,GetHouseDate from Wygl_Tenement_Sales a with(nolock) \n " +
"left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n" +
" where a.HouseID="+HouseID+" and a.TenementStatus='1' end \n else \n begin \n select a.*,b.CustomerID CustomerNum,b.CustomerName from Wygl_Tenement_MoveInMaster a with(nolock) \n" +
" left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n" +
" where a.HouseID = "+HouseID+" and a.MoveInFlag='0' \n end \n end \n";
                DataTable table = new DataTable();
                ReturnCode rc = DataSource.Query(sql, null, table);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                // Only one IF branch runs, so the table holds that branch's single result set.
                return table;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// Lists move-in rows limited to houses linked to the session's operator and not marked
        /// deleted (a null isDelete counts as not deleted). HttpContext.Current.Session["UserID"]
        /// must be set; otherwise ToString throws and the error is rethrown as a plain Exception.
        /// </summary>
        public DataTable FindMoveIn(string HouseID,string Condition)
        {
            try
            {
                // Ancestor paths are '|'-delimited IDs. An operator link matches when the house ID
                // appears in the link's AncestorID, or when the house's full path (AncestorID plus
                // its own ID and '|') contains the link's HouseID. Example: AncestorID '|1|5|' and
                // ID 9 give '|1|5|9|', which a link on house 5 matches through '%|5|%'.
                string sql = " select a.*,c.ChargeArea,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_MoveInMaster a with(nolock) \n"+
" left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n" +
" left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n" +
" left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n" +
" Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
 " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
" where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + " and isnull(y.isDelete,0)=0 \n";
                // An empty string or "0" means no house filter; any other value keeps that house
                // and its descendants.
                if (HouseID != "" && HouseID != "0")
                {
                    
          // Uses the same full-path pattern as the join, so HouseID "5" keeps a house whose path
          // is '|1|5|9|'.
          sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + SqlText(HouseID) + "|%' ) \n";
                }
                // Condition is appended unchanged after the WHERE clause, so it must be a fragment
                // that continues it, such as " and ..." or an ORDER BY.
                sql += Condition;
                DataTable table = new DataTable();
                ReturnCode rc = DataSource.Query(sql, null, table);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                return table;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// Same operator-filtered listing as the two-argument overload, but the house filter is an
        /// OR group over the comma-separated projectID list, there is no isDelete filter, and
        /// DISTINCT collapses identical rows that several matching operator links can produce.
        /// </summary>
        public DataTable FindMoveIn(string projectID,string HouseID, string Condition)
        {
            try
            {
                string sql = " select DISTINCT a.*,c.ChargeArea,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_MoveInMaster a with(nolock) \n" +
" left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n" +
" left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n" +
" left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n" +
" Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
 " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
" where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + " \n";

                // An empty projectID still yields one empty element, which becomes the pattern
                // '%||%'.
                string[] HousesIDs = projectID.Split(',');
                // Opens the group closed below; the first term carries no OR, so the group always
                // starts with a valid condition.
                sql += "And (";
	                for (int i = 0; i < HousesIDs.Length; i++)
	                {
                        if (i == 0)
                        {
		                // Each ID is matched against the house's full path, so a project ID also
		                // keeps every house beneath it.
		                sql += string.Format("(y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ",SqlText(HousesIDs[i]));
 
                        }
                        else
                        {
		                sql += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ",SqlText(HousesIDs[i]));
                        }
	                }
                    if (HouseID != "" && HouseID != "0")
                    {
                       // HouseID only widens the group with one more OR term, and only when it is
                       // not already in the list; the comparison is exact, so " 5" and "5" count
                       // as different.
                       if (!Array.Exists<string>(HousesIDs,element =>element.Equals(HouseID)))
                        {
                            sql += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", SqlText(HouseID));

                        }
                    }
                
                    

                // Closes the OR group before Condition is appended, so Condition is ANDed with the
                // whole group.
                sql += " )";

                sql += Condition;
                DataTable table = new DataTable();
                ReturnCode rc = DataSource.Query(sql, null, table);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                return table;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// 新增入伙
        /// </summary>
        public void AddMoveIn(long CustomerID, long HouseID, string NotifyID, string OwnerHandle, string CompanyHandleName, string SaleHandleName, string MoveInDate, string AccessCardNO, string Remark, int FileID, int DealUserID,string GetHouseDate)
        {
            // Exceptions from the batch and from the cache clear are rethrown as plain Exceptions;
            // the parameter-sync block below swallows its own errors.
            try
            {
                // With xact_abort on, a runtime error aborts the whole batch. Without an open row
                // for this customer and house, any other open row of the house is closed
                // (MoveInFlag '1') and a new '0' row is inserted; otherwise that row's fields are
                // updated. IsGetHouse is 1 only when GetHouseDate is non-empty. RoomStatus keeps
                // character 1 and characters 3 to 10 and gets '1' in position 2, e.g. '1000000000'
                // becomes '1100000000'. The new-row history records OrgRoomStatus with '0' in
                // position 2, while the update history repeats the current status. The sales row's
                // GetHouseDate is updated in both cases.
                string connection = " set xact_abort on \n begin transaction \n"+
 " if not exists (select 1 from Wygl_Tenement_MoveInMaster with(nolock) where CustomerID="+CustomerID+" and HouseID="+HouseID+" and MoveInFlag='0') \n"+
" begin \n"+
" update Wygl_Tenement_MoveInMaster set MoveInFlag='1' where HouseID="+HouseID+" and MoveInFlag='0' \n if @@Error<>0 \n begin \n     rollback transaction \n end \n" +
" insert into Wygl_Tenement_MoveInMaster(CustomerID,HouseID,NotifyID,OwnerHandle,CompanyHandleName,SaleHandleName,MoveInDate,AccessCardNO, MoveInFlag,Remark,FileID,GetHouseDate,IsGetHouse) \n" +
" values("+CustomerID+","+HouseID+",'"+SqlText(NotifyID)+"','"+SqlText(OwnerHandle)+"','"+SqlText(CompanyHandleName)+"','"+SqlText(SaleHandleName)+"', '"+SqlText(MoveInDate)+"','"+SqlText(AccessCardNO)+"','0','"+SqlText(Remark)+"',"+FileID+",'"+SqlText(GetHouseDate)+"',"+(string.IsNullOrEmpty(GetHouseDate)?"0":"1")+") \n"
+ " if @@Error<>0 \n begin \n     rollback transaction \n end \n"
+" update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8) where HouseID = "+HouseID+" \n if @@Error<>0 \n begin \n  rollback transaction \n end \n " +
"insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"+
" select HouseID,'入伙新增',substring(RoomStatus,1,1)+'0'+substring(RoomStatus,3,8),RoomStatus,getdate(),"+DealUserID+",'"+SqlText(MoveInDate)+"' from CRM_RoomInfo with(nolock) where HouseID="+HouseID+" \n if @@Error<>0 \n begin \n     rollback transaction \n end \n" +
" end \n"+
" else \n"
+" begin \n"
+" update Wygl_Tenement_MoveInMaster set NotifyID='"+SqlText(NotifyID)+"',OwnerHandle='"+SqlText(OwnerHandle)+"',CompanyHandleName='"+SqlText(CompanyHandleName)+"',  SaleHandleName='"+SqlText(SaleHandleName)+"',MoveInDate='"+SqlText(MoveInDate)+"',AccessCardNO='"+SqlText(AccessCardNO)+"',Remark='"+SqlText(Remark)+"',"
+"FileID="+FileID+",GetHouseDate='"+SqlText(GetHouseDate)+"',IsGetHouse="+(string.IsNullOrEmpty(GetHouseDate)?"0":"1")+" \n where CustomerID="+CustomerID+" and HouseID="+HouseID+" and MoveInFlag='0' \n if @@Error<>0 \n begin \n      rollback transaction \n end \n"
+" update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8) where HouseID = "+HouseID+" \n if @@Error<>0 \n begin \n  rollback transaction \n end \n "
+"insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"
+" select HouseID,'入伙更新',RoomStatus,RoomStatus,getdate(),"+DealUserID+",'"+SqlText(MoveInDate)+"' from CRM_RoomInfo with(nolock) where HouseID="+HouseID+" \n if @@Error<>0 \n begin \n     rollback transaction \n end \n"
+" end \n"
+" update Wygl_Tenement_Sales set GetHouseDate='"+SqlText(GetHouseDate)+"' \n"
+" where CustomerID="+CustomerID+" and HouseID="+HouseID+" \n if @@Error<>0 \n begin \n      rollback transaction \n end \n"
+" commit transaction";

            // The batch is sent once; a negative code throws here, before the sync block and the
            // cache clear.
            ReturnCode rc = DataSource.Execute(connection, null);
            if (rc.Code < 0)
            {
                throw (new Exception(rc.Message));
            }

            #region     入伙时同步修改入伙时间同应缴费日期开始时间一致
            // Any error here is swallowed, so this step never undoes the move-in already committed
            // above.
            try
            {
                string sql = "select 1 from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350027' and ParamValueID = 1 and ParamValue='1'";
                DataTable table = new DataTable();
                // The ReturnCode is not checked; a failed query leaves the table empty and the
                // update is skipped.
                DataSource.Query(sql, null, table);
                // The update runs only when the parameter row exists, the company ID equals this
                // specific value and GetHouseDate was given.
                if (table != null && table.Rows.Count > 0 && new SystemCompany().CompanyID == 172 && !string.IsNullOrEmpty(GetHouseDate))//定制
                {
                    // Sets both CreateDate and ShouldChargeDate of every charge detail of this
                    // house and customer to GetHouseDate.
                    sql = "update Wygl_Charge_CustomerChargeDetail set CreateDate='" + SqlText(GetHouseDate) + "',ShouldChargeDate='" + SqlText(GetHouseDate) + "' where HouseID=" + HouseID + " and CustomerID=" + CustomerID;
                    DataSource.Execute(sql, null);
                }
            }
            catch
            {
            }
            #endregion
            
            // Reached only after the batch returned a non-negative code.
            new HouseInfo().ClearHouseCache(2, 0, SystemUsers.UserID);
            }
            catch (Exception ex)
            {
                throw (new Exception(ex.Message));
            }
        }

        /// <summary>
        /// 撤销入伙操作前检验是否存在已实收欠费
        /// </summary>
        public bool BeforeStopMoveIn(long HouseID)
        {
            // Stays true when no row or a zero count comes back; only a positive PayCount turns it
            // false.
            bool result = true;
            try
            { 
                string sql = "declare @MaxHistroyID bigint \r\n"; 
                // Picks the highest ID among open move-in rows of the house; when there is none
                // the variable stays NULL, tenementsalesid=NULL matches nothing, and PayCount is
                // 0.
                sql += "select @MaxHistroyID = MAX(ID) from  Wygl_Tenement_MoveInMaster with(nolock) where MoveInFlag='0' and HouseID=" + HouseID + " \r\n";

                // Counts uncanceled payments made against the charge details that were backed up
                // as old details for that move-in.
                sql += "select count(*) as PayCount from Wygl_Charge_ChargePayment with(nolock) where  IsCanceled= '0'  and chargedetailid in (SELECT OldCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID and HouseID="+HouseID+")  \r\n";
                DataTable table = new DataTable();
                ReturnCode rc = DataSource.Query(sql, null, table);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                if (table.Rows.Count > 0)
                {
                    // Any such payment returns false, telling the caller the move-in has paid
                    // charges attached.
                    if (int.Parse(table.Rows[0]["PayCount"].ToString()) > 0)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception se)
            {
                throw (new Exception(se.Message));
            }
            return result;
        }

        /// <summary>
        /// 撤销入伙
        /// </summary>
        public void StopMoveIn(long HouseID, int DealUserID)
        {
            // Errors from the batch or the cache clear are rethrown as plain Exceptions.
            try
            {
               // Takes the latest open move-in ID, snapshots the current amounts of the backed-up
               // old charge details into #tmp1 before the transaction, and then restores ten
               // columns of each old detail from its backup row. It logs a modify record for each
               // detail whose amounts changed and a discount row holding the difference, e.g. a
               // discount of 20 restored to 50 logs 30. It loops over the newly generated details,
               // logging each one's amounts falling to 0 and removing it from #TempTable, then
               // deletes those details and their backup rows, marks the house's residents moved
               // out, closes every move-in row of the house and clears positions 2 to 10 of
               // RoomStatus.
               string sql = "declare @MaxHistroyID bigint \r\n" +
"declare @CustomerChargeDetailID bigint  \r\n" +
"declare @ModifyDetailInfo varchar(8000) \r\n" +
"declare @BeforeChargeSum\tdecimal(18,2)  \r\n" +
"declare @BeforeDiscount decimal(18,2) \r\n" +
"declare @BeforeBalance decimal(18,2) \r\n" +
"create table #TempTable( \r\n" +
"ID\tbigint default 0 \r\n" +
") \r\n" +
"declare @IntCount int, @k int  \r\n"+
"select @MaxHistroyID = MAX(ID) from  Wygl_Tenement_MoveInMaster with(nolock) where MoveInFlag='0' and HouseID=" + HouseID + " \r\n" +
"create table #tmp1( \r\n" +
	"\tID\t\t\t\t\tbigint\t\t\tdefault 0,\t\t--主键 \r\n" +
	"\tActualChargeSum\t\tdecimal(15,2)\tdefault 0,\t\t--修改之前实际应收  \r\n" +
	"\tBChargeSum\t\t\tdecimal(15,2)\tdefault 0,\t\t--修改之前应收金额 \r\n" +
	"\tBDiscount\t\t\tdecimal(15,2)\tdefault 0,\t\t--修改之前减免金额 \r\n" +
") \r\n" +
"insert into #tmp1 (ID, ActualChargeSum,BChargeSum,BDiscount) \r\n" +
"select a.ID, a.ActualChargeSum,a.ChargeSum,a.Discount \r\n" +
"from Wygl_Charge_CustomerChargeDetail a with(nolock) \r\n" +
"WHERE a.ID IN " +
"(SELECT OldCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID ) \r\n" +
 " set xact_abort on \n begin transaction \n" +

              //启用备份值
"UPDATE Wygl_Charge_CustomerChargeDetail \r\n" +
"SET \r\n" +
"Wygl_Charge_CustomerChargeDetail.[CustomerID]=(SELECT [CustomerID] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[ShouldChargeDate]=(SELECT [ShouldChargeDate] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[CalcStartDate]=(SELECT [CalcStartDate] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[CalcEndDate]=(SELECT [CalcEndDate] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[ChargeSum]=(SELECT [ChargeSum] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[Discount]=(SELECT [Discount] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[ActualChargeSum]=(SELECT [ActualChargeSum] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[PaidChargeSum]=(SELECT [PaidChargeSum] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[IsPaid]=(SELECT [IsPaid] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID),\r\n" +
"Wygl_Charge_CustomerChargeDetail.[IsEdit]=(SELECT [IsEdit] FROM Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE Wygl_Charge_CustomerChargeDetail_Backup.tenementsalesid=@MaxHistroyID AND Wygl_Charge_CustomerChargeDetail_Backup.OldCustomerChargeDetailid=Wygl_Charge_CustomerChargeDetail.ID) \r\n" +
"WHERE Wygl_Charge_CustomerChargeDetail.ID IN (SELECT OldCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID and HouseID="+HouseID+") \r\n" +

 " if @@Error<>0 \n begin \n" +
		"\t\trollback transaction \n end \n"



+"insert into Wygl_Charge_ChargeModifyDetail (ChargeDetailID, BeforeBalance, AfterBalance,BeforeChargeSum,AfterChargeSum,BeforeDiscount,AfterDiscount, ModifyDetailInfo, BackBalance, BillType, BillNum, UserID) \r\n" +
"select a.ID, a.ActualChargeSum,b.ActualChargeSum,a.BChargeSum,b.ChargeSum,a.BDiscount,b.Discount, \r\n" +
"'修改应收款：应收金额由'+ convert(varchar(18),a.BChargeSum) + '改为' + convert(varchar(18),b.ChargeSum) + \r\n" +
"'减免金额由'+ convert(varchar(18),a.BDiscount) + '改为' + convert(varchar(18),b.Discount) + \r\n" +
"'实际应收由'+ convert(varchar(18),a.ActualChargeSum) + '改为' + convert(varchar(18),b.ActualChargeSum), \r\n" +
"0,'','', "+DealUserID+" \r\n" +
"from #tmp1 a \r\n" +
"inner join Wygl_Charge_CustomerChargeDetail b with(nolock) on b.ID = a.ID \r\n" +
"where a.ActualChargeSum <> b.ActualChargeSum or a.BChargeSum <> b.ChargeSum or a.BDiscount <> b.Discount \r\n" +
			" if @@Error<>0 \n begin \n" +
		"\t\trollback transaction \n end \n"





			+"insert into Wygl_Charge_DiscountDetail (ChargeDetailID, DiscountType, Discount, UserID, ChargeSource, ChargeSum, ActualChargeSum,Remark) \r\n" +
"select b.ID, b.DiscountType, b.Discount-a.BDiscount, "+DealUserID+", 1, b.ChargeSum, b.ActualChargeSum,'撤销入伙还原减免金额' \r\n" +
"from #tmp1 a \r\n" +
"inner join Wygl_Charge_CustomerChargeDetail b with(nolock) on b.ID = a.ID \r\n" +
"where a.BDiscount <> b.Discount \r\n" +
			" if @@Error<>0 \n begin \n" +
		"\t\trollback transaction \n end \n"






+"drop table #tmp1 \r\n" +
//创建备份记录修改
"insert into #TempTable(ID) \r\n" +
"select ID from Wygl_Charge_CustomerChargeDetail with(nolock) WHERE ID IN(SELECT NewCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID) \r\n"+
"select @IntCount = Count(*) from #TempTable \r\n" +
"select @k = 1 \r\n" +
"while @k <= @IntCount \r\n" +
"begin \r\n" +
"    select top 1 @CustomerChargeDetailID = ID from #TempTable  \r\n" +
"    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail with(nolock) where ID = @CustomerChargeDetailID  \r\n" +
"    select @ModifyDetailInfo = '删除应收款:'  \r\n" +
"    if (@BeforeChargeSum > 0)  \r\n" +
"    begin  \r\n" +
"        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  \r\n" +
"    end    \r\n" +
"    if (@BeforeDiscount > 0)  \r\n" +
"    begin  \r\n" +
"        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  \r\n" +
"    end    \r\n" +
"    if (@BeforeBalance > 0)  \r\n" +
"    begin  \r\n" +
"        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  \r\n" +
"    end    \r\n" +
"    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  \r\n" +
"    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  \r\n" +
"    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + DealUserID + "  \r\n" +
			"\t\tif @@Error<>0 \n" +
		"\t\tbegin \n" +
			"\t\t\trollback transaction \n" +
		"\t\tend \n" +
"    delete from #TempTable where ID = @CustomerChargeDetailID  \r\n" +
"    set @k = @k + 1  \r\n" +
"end  \r\n" +
"drop table #TempTable  \r\n" +

                //删除生成的应收记录
"DELETE FROM Wygl_Charge_CustomerChargeDetail WHERE ID IN(SELECT NewCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID) \r\n" +
"DELETE FROM Wygl_Charge_CustomerChargeDetail_Backup WHERE tenementsalesid=@MaxHistroyID\r\n" +

      " update Wygl_Tenement_ResidentMaster set  IsMoveOut='1' where HouseID="+HouseID+" \n" +
     " update Wygl_Tenement_MoveInMaster set MoveInFlag='1' where HouseID="+HouseID+" \n"+
    " if @@Error<>0 \n begin \n" +
"  rollback transaction \n" +
" end \n" +
" update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'000000000' where HouseID = "+HouseID+" \n if @@Error<>0 \n begin \n  rollback transaction \n end \n" +
" insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n"+
" select HouseID,'入伙撤消',substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8),RoomStatus,getdate(),"+DealUserID+",getDate() from CRM_RoomInfo with(nolock) where HouseID="+HouseID+" \n if @@Error<>0 \n begin \n  rollback transaction \n end \n"
+" commit transaction \r\n";
                
                // The whole revocation is one Execute call; a negative code throws before the
                // cache clear.
                ReturnCode rc = DataSource.Execute(sql, null);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                new HouseInfo().ClearHouseCache(2, 0, SystemUsers.UserID);
            }
            catch (Exception se)
            {
                throw (new Exception(se.Message));
            }
        }
        /// <summary>
        /// 检验入伙审核是否存在
        /// </summary>
        public DataTable IsExitMoveIn(int HouseID)
        {
            try
            {
                // HouseID is an int, so only digits are concatenated into the batch.
                string sql = " if not exists(select 1 from Wygl_Tenement_Sales with(nolock) where HouseID="+HouseID+" and TenementStatus='1') \n begin \n select null as Flag \n end \n" +
                "else \n begin \n" +
                " if not exists(select * from Wygl_Tenement_MoveInMaster with(nolock) where HouseID="+HouseID+" and MoveInFlag='0') \n begin \n" +
                " select null as Flag \n end \n"+
                " else \n begin \n"+
                " select 1  \n end \n" +
                " end \n";
                DataTable table = new DataTable();
                ReturnCode rc = DataSource.Query(sql, null, table);
                if (rc.Code < 0)
                {
                    throw (new Exception(rc.Message));
                }
                return table;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a T-SQL '...' literal, e.g. it's becomes
        /// it''s. A null input returns null, and C# string concatenation turns that into an empty
        /// string, so the SQL gets ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        }
        }
