/*
 * Reads and changes the residence records of houses by building T-SQL text and running it through
 * DataSource. The lookups return a DataTable of resident rows joined with customer and house
 * names. AddResident, StopResident and CancleResident each run one transaction. That transaction
 * changes the resident row, a one-character flag in the master customer's CustomerType and one in
 * the house's RoomStatus, then appends a CRM_RoomStatusDetail history row. IsMoveOut carries the
 * resident state: '0' current, '1' moved out, '2' as set by CancleResident. Each method rethrows
 * any failure as a plain Exception that carries only the original message.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Web.SessionState;
using System.Web;
using System.Web.Security;
using WyglClass.Tenement;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 房产居住者操作
    /// </summary>
    public class ResidentInfo
    {
        /// <summary>
        /// Holds no state; each method builds and runs its own SQL batch, so instances can be
        /// created per call.
        /// </summary>
        public ResidentInfo()
        {
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b. A null value stays null, and when it is concatenated into the command
            // it adds nothing, giving two adjacent quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 绑定居住者信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable FindResident(int HouseID)
        {
            try
            {
                // The server picks one of three result shapes. If the house has no sale row with
                // TenementStatus='1', only its ID and name come back. If it has such a sale but no
                // current resident (IsMoveOut='0'), the sale's customer is returned as both
                // resident and master, with null dates. Otherwise the current resident rows are
                // returned with their customer and master names. Callers therefore get different
                // column sets per case. HouseID is an int, so it is concatenated without quoting.
                string CmdText = @" if not exists(select * from Wygl_Tenement_Sales with(nolock) where HouseID=" + HouseID + @" and TenementStatus='1') 
 begin 
      select ID as houseID,HouseName  from CRM_HouseInfo with(nolock) where ID= " + HouseID + @" 
 end 
else 
 begin 
  if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where HouseID=" + HouseID + @" and IsMoveOut='0') 
  begin 
      select a.CustomerID,a.HouseID,b.CustomerID CustomerNum,b.CustomerName,null MoveInDate,null MoveOutDate,null Remark,a.CustomerID MasterCustomerID, 
          b.CustomerID MasterCustomerNum,b.CustomerName MasterCustomerName,d.ID as  HouseID,d.HouseName 
      from Wygl_Tenement_Sales a with(nolock) 
          left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID 
          left join CRM_HouseInfo d on d.ID=" + HouseID + @" 
      where a.HouseID=" + HouseID + @" and a.TenementStatus='1' end 
 else 
 begin 
      select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum, 
c.CustomerName MasterCustomerName,d.ID as  HouseID,d.HouseName from Wygl_Tenement_ResidentMaster a with(nolock) 
          left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID 
          left join Wygl_Tenement_CustomerInfo c on a.MasterCustomerID = c.ID 
          left join CRM_HouseInfo d on d.ID=" + HouseID + @" 
 where a.HouseID = " + HouseID + @" and a.IsMoveOut='0' 
 end 
 end 
";

                DataTable dt = new DataTable();
                // DataSource.Query fills dt in place. A negative Code means failure, and its
                // Message becomes the exception text.
                ReturnCode code = DataSource.Query(CmdText, null, dt);
                if (code.Code < 0) throw new Exception(code.Message);
                return dt;
            }
            catch (Exception E)
            {
                // Wrapping in a new Exception keeps only the message, so callers see neither the
                // original exception type nor its stack trace.
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 居住者管理房产查询
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindResident(string HouseID, string Condition)
        {
            try
            {
                // Returns residents of houses visible to the logged-in operator. A
                // crm_operatorhouse row matches when either side's pipe-delimited AncestorID path
                // contains the other's ID, so the house lies under an operator house or above one.
                // The session UserID is inserted unquoted, so it has to be numeric text, and a
                // missing session entry throws on ToString. A null isDelete counts as not deleted.
                // One resident can match several room or operator rows, so it can appear more than
                // once.
                string CmdText = @" select a.*,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + @" and  isnull(y.isDelete,0)=0 
";
                // An empty HouseID or "0" means no house filter. Otherwise the house's full path
                // must contain '|HouseID|'. For example, AncestorID '|1|5|' plus ID 12 plus '|'
                // gives '|1|5|12|', so HouseID 5 selects house 12 along with every other house
                // under 5.
                if (HouseID != "" && HouseID != "0")
                {
                    CmdText += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + SqlText(HouseID) + "|%' ) \n";
                }
                // Condition is appended as is after the WHERE clause, so it has to be empty or
                // begin with its own And/Or.
                CmdText += Condition;
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(CmdText, null, dt);
                if (code.Code < 0) throw new Exception(code.Message);
                return dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 居住者管理房产查询
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindResident(string projectID, string HouseID, string Condition)
        {
            try
            {
                // Uses the same joins as the two-argument overload, but DISTINCT collapses the
                // repeated rows those joins produce, and there is no isDelete filter.
                string CmdText = @" select DISTINCT a.*,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + @" 
";
                // projectID is comma-separated; each entry becomes one path test, and all tests
                // are ORed inside a single parenthesised group. For example, "3,7" gives ((path
                // like '%|3|%') OR (path like '%|7|%')). A null projectID throws here.
                string[] projectIDS = projectID.Split(',');
                CmdText += "And (";
                for (int i = 0; i < projectIDS.Length; i++)
                {
                    // Only the first test goes without OR, so the group begins with a valid
                    // predicate.
                    if (i == 0)
                    {
                        CmdText += string.Format("(y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", SqlText(projectIDS[i]));
                    }
                    else
                    {
                        CmdText += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", SqlText(projectIDS[i]));
                    }
                }
                if (HouseID != "" && HouseID != "0")
                {
                    // HouseID widens the match rather than narrowing it: it is ORed in as one more
                    // path test. It is skipped when it already equals one of the project IDs as
                    // exact text, so "07" and "7" count as different.
                    if (!Array.Exists(projectIDS, element => element.Equals(HouseID)))
                    {
                        CmdText += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", SqlText(HouseID));
                    }
                }
                // Closes the group opened before the loop, so the ORed tests act together as one
                // condition ANDed with the operator filter.
                CmdText += " )";

                // Condition follows the closing parenthesis, so it is combined with the whole
                // group and has to begin with its own And/Or.
                CmdText += Condition;
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(CmdText, null, dt);
                if (code.Code < 0) throw new Exception(code.Message);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 居住者列表明细，多用于查看明细
        /// </summary>
        /// <param name="ResidentID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public DataTable FindResident(int ResidentID, string Status)
        {
            try
            {
                // Fetches one resident row by primary key, and only while its IsMoveOut equals
                // Status. A mismatched status yields an empty table. For example, Status "1" adds
                // IsMoveOut='1'.
                string CmdText = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum,c.CustomerName MasterCustomerName ,d.HouseName 
 from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.MasterCustomerID = c.ID 
 left join Crm_houseInfo d with(nolock) on a.HouseID =d.ID 
 where a.ID = " + ResidentID + @" and IsMoveOut='" + SqlText(Status) + "'";

                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(CmdText, null, dt);
                if (code.Code < 0) throw new Exception(code.Message);
                return dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 绑定居住者列表
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable BindResident(int HouseID)
        {
            try
            {
                // Lists a house's moved-out history, i.e. rows with IsMoveOut='1'. Rows marked '2'
                // by CancleResident are left out. OpUserID is joined to system_users to show who
                // recorded each row.
                string CmdText = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum,c.CustomerName MasterCustomerName,D.UserName from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.MasterCustomerID = c.ID 
 left join system_users D with(nolock) on a.OpUserID = D.UserID  where a.HouseID = " + HouseID + " and a.IsMoveOut='1'";
                DataTable dt = new DataTable();
                ReturnCode code = DataSource.Query(CmdText, null, dt);
                if (code.Code < 0) throw new Exception(code.Message);
                return dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 新增或更新居住者
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="MasterCustomerID"></param>
        /// <param name="MoveInDate"></param>
        /// <param name="MoveOutDate"></param>
        /// <param name="Remark"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        public void AddResident(long CustomerID, long HouseID, long MasterCustomerID, string MoveInDate, string MoveOutDate, string Remark, long FileID, int DealUserID)
        {
            // With xact_abort on, a runtime error rolls back the whole batch. The new-stay branch
            // stores OpUserID from SystemUsers.UserID, while the history row uses DealUserID, and
            // it writes no MoveOutDate. substring(x,1,2)+'1'+substring(x,4,5) sets the third
            // CustomerType character and keeps characters 4–8: '00000000' becomes '00100000'. The
            // RoomStatus expression sets the fourth character and keeps 5–10. Characters beyond
            // those are dropped. The history's original status is rebuilt by putting '0' back at
            // position four. In the update branch, original and new status are identical.
            try
            {
                //该客户是否存在居住记录

                //存在则为二次入住，更新入住信息
                //不存在则为新增加入住信息,并把居住者表中该房产的其它人的状态全部置为1
                string CmdText = @" set xact_abort on 
 begin transaction 
 if not exists (select * from Wygl_Tenement_ResidentMaster with(nolock) where CustomerID=" + CustomerID + @" and HouseID=" + HouseID + @" and IsMoveOut='0') 
 begin 
 update Wygl_Tenement_ResidentMaster set IsMoveOut='1' where HouseID=" + HouseID + @" and IsMoveOut='0' 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 insert into Wygl_Tenement_ResidentMaster(CustomerID,HouseID,MasterCustomerID,MoveInDate,Remark,IsMoveOut,FileID,OpUserID) 
 values(" + CustomerID + "," + HouseID + "," + MasterCustomerID + ",'" + SqlText(MoveInDate) + "','" + SqlText(Remark) + @"','0'," + FileID + @"," + SystemUsers.UserID + @") 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'1'+substring(CustomerType,4,5) where ID=" + MasterCustomerID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6) where HouseID = " + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'入住新增',substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + ",'" + SqlText(MoveInDate) + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 end 
 else 
 begin 
 update Wygl_Tenement_ResidentMaster set MoveInDate='" + SqlText(MoveInDate) + "',MoveOutDate='" + SqlText(MoveOutDate) + "',Remark='" + SqlText(Remark) + @"',FileID=" + FileID + @" 
 where CustomerID=" + CustomerID + @" and HouseID=" + HouseID + @" and IsMoveOut='0' 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6) where HouseID = " + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'入住更新',RoomStatus,RoomStatus,getdate()," + DealUserID + ",'" + SqlText(MoveInDate) + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 end 
 commit transaction";

                // Execute runs the whole batch in one call; a negative Code is raised as an
                // exception before the cache is touched.
                ReturnCode code = DataSource.Execute(CmdText);
                if (code.Code < 0) throw new Exception(code.Message);
                // Reached only after a successful Execute, so cached house data is cleared only
                // when the room status really changed.
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0, SystemUsers.UserID);
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 编辑入住日期
        /// </summary>
        /// <param name="MoveInDate"></param>
        public void EditResident(long ResidentID, string MoveInDate, string MoveOutDate, string Remark, long FileID)
        {
            try
            {
                // Edits dates, remark and file by resident row ID, whatever its IsMoveOut state.
                // It logs an '入住更新' history row whose original and new RoomStatus are the same,
                // taking the user from the session UserID. The WHERE on b.ID makes the left join
                // behave as an inner join. It does not change CustomerType and does not clear the
                // house cache.
                string CmdText = @" set xact_abort on 
 begin transaction 
 update Wygl_Tenement_ResidentMaster set MoveInDate='" + SqlText(MoveInDate) + "',MoveOutDate='" + SqlText(MoveOutDate) + "',Remark='" + SqlText(Remark) + @"',FileID=" + FileID + @" 
 where ID=" + ResidentID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select a.HouseID,'入住更新',a.RoomStatus,a.RoomStatus,getdate()," + HttpContext.Current.Session["UserID"].ToString() + ",'" + SqlText(MoveInDate) + "' from CRM_RoomInfo a with(nolock) left join Wygl_Tenement_ResidentMaster b with(nolock) on a.HouseID=b.HouseID where b.ID=" + ResidentID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";

                ReturnCode code = DataSource.Execute(CmdText);
                if (code.Code < 0) throw new Exception(code.Message);
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 截止入住
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="MoveOutDate"></param>
        public void StopResident(long CustomerID, long HouseID, long MasterCustomerID, string MoveOutDate, string Remark, long FileID, int DealUserID)
        {
            try
            {
                // Marks the current stay IsMoveOut='1' with its move-out date, then sets the
                // fourth RoomStatus character to '0'. The third CustomerType character of the
                // master returns to '0' only when no current resident row still names that master.
                // The history row's original status is rebuilt with '1' at position four. An empty
                // MoveOutDate makes the history SubjectDate GETDATE(), while the resident row
                // receives the empty text.
                string CmdText = @" set xact_abort on 
 begin transaction 
 update Wygl_Tenement_ResidentMaster set Remark='" + SqlText(Remark) + @"',FileID=" + FileID + ",IsMoveOut='1',MoveOutDate='" + SqlText(MoveOutDate) + @"' 
 where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" and IsMoveOut='0' 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where MasterCustomerID=" + MasterCustomerID + @" and IsMoveOut='0') 
 begin 
 update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'0'+substring(CustomerType,4,5) where ID=" + MasterCustomerID + @" 
 end 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6) where HouseID = " + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
declare @MoveOutDate datetime set @MoveOutDate= case when '" + SqlText(MoveOutDate) + @"'='' then GETDATE() else '" + SqlText(MoveOutDate) + @"' end insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'入住搬出',substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + " , @MoveOutDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";

                ReturnCode code = DataSource.Execute(CmdText);
                if (code.Code < 0) throw new Exception(code.Message);
                // Runs after the move-out commits, so cached house data no longer shows the room
                // as occupied.
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0, SystemUsers.UserID);
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        /// <summary>
        /// 撤销入住
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="MasterCustomerID"></param>
        /// <param name="MoveOutDate"></param>
        /// <param name="Remark"></param>
        public void CancleResident(long CustomerID, long HouseID, long MasterCustomerID, string MoveOutDate, string Remark, long FileID, int DealUserID)
        {
            try
            {
                // Matches StopResident step for step except that it sets IsMoveOut='2' and logs
                // '撤销入住', which keeps the cancelled stay out of BindResident's history list.
                string CmdText = @" set xact_abort on 
 begin transaction 
 update Wygl_Tenement_ResidentMaster set Remark='" + SqlText(Remark) + @"',FileID=" + FileID + ",IsMoveOut='2',MoveOutDate='" + SqlText(MoveOutDate) + @"' 
 where CustomerID=" + CustomerID + " and HouseID=" + HouseID + @" and IsMoveOut='0' 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where MasterCustomerID=" + MasterCustomerID + @" and IsMoveOut='0') 
 begin 
 update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'0'+substring(CustomerType,4,5) where ID=" + MasterCustomerID + @" 
 end 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6) where HouseID = " + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
declare @MoveOutDate datetime set @MoveOutDate= case when '" + SqlText(MoveOutDate) + @"'='' then GETDATE() else '" + SqlText(MoveOutDate) + @"' end insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) 
 select HouseID,'撤销入住',substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + " , @MoveOutDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";

                ReturnCode code = DataSource.Execute(CmdText);
                if (code.Code < 0) throw new Exception(code.Message);
                // Cleared only after the batch committed, as in the other status-changing methods.
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0, SystemUsers.UserID);
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
    }
}
