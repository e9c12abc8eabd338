/*
 * Reads and writes tenancy records in Wygl_Tenement_RentMaster and joins them to customer, house,
 * owner-sale and user tables for list, lookup and edit screens. Most reads limit results to houses
 * tied to the session user through crm_operatorhouse, matching on the pipe-delimited AncestorID
 * paths in both directions. Queries go through DataSource.Query or Execute, and any negative
 * ReturnCode is turned into an exception. Registering and stopping a tenancy run the stored
 * procedures Tenement_Rent_Add and Tenement_Rent_Stop, and after a successful call both clear the
 * house cache through HouseInfo.ClearHouseCache. Throughout, rows with IsCeased=1 are read as the
 * active tenancy of a house and rows with IsCeased=0 as past ones.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Has no fields, so each instance is stateless and any method can be called on a fresh
    /// instance in any order. Several methods read HttpContext.Current.Session["UserID"], so they
    /// need an active web request with that session value set.
    /// </summary>
    public class RentInfo
    {
        #region "租赁关系"
        /// <summary> 
        /// 租赁关系，管理操作相关方法
        /// </summary>
        public RentInfo()
        {}
     

        #region 查询
        //查询
        public DataTable Query(int PageSize, int CurrentPage, string Condition, string Orderby)
        {

            // Runs two statements in one batch. The first loads the IDs of every matching row into
            // a temp table whose identity column numbers them 1, 2, 3… in Orderby order. The
            // second selects only the rows whose number falls in the requested page. Condition is
            // appended straight after the closing parenthesis of the EXISTS filter, so it must be
            // empty or begin with a conjunction such as "and".
            StringBuilder StrSql = new StringBuilder();
            StrSql.AppendLine("create table #PageIndex ( IndexID int identity(1,1),iID BigInt)");
            StrSql.AppendLine("insert into #PageIndex(iID)");
           StrSql.AppendLine( "select A.ID from Wygl_Tenement_RentMaster a with(nolock)");
           StrSql.AppendLine(GetJoin());
            // A house e is visible if any operator assignment x lies below it (x's path contains
            // e.id) or at or above it. For example, e with AncestorID '|1|5|' and id 9 gives the
            // full path '|1|5|9|', which matches an assignment with HouseID 5 or 9.
            StrSql.AppendLine("where exists (select 1 from crm_operatorhouse x with(nolock) where (x.AncestorID like '%|'+convert(varchar(20),e.id)+'|%' or e.AncestorID + convert(varchar(20),e.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%') ");
            StrSql.AppendLine("     and x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + ")");
            StrSql.AppendLine(Condition);
            // Orderby is used in both statements. It may only refer to the aliases a, b, c and e,
            // because alias D exists only in the second select.
            StrSql.AppendLine("Order by " + Orderby);
            StrSql.AppendLine("");
            StrSql.AppendLine("select a.*,case a.IsCeased when 1 then '当前' else '历史' end as IsCeasedName, ");
            StrSql.AppendLine("b.CustomerName,B.CustomerID CustomerNum,c.CustomerName RentCustomerName,C.CustomerID RentCustomerNum,e.HouseName ,D.UserName ");
            StrSql.AppendLine("from Wygl_Tenement_RentMaster a with(nolock) ");
            StrSql.AppendLine("left join system_users D with(nolock) on a.OpUserID = D.UserID ");
            // The inner join on #PageIndex keeps only RentMaster rows that passed the filter in
            // the first statement.
            StrSql.AppendLine("     join #PageIndex z on (a.ID=z.iID )");           
           StrSql.AppendLine(GetJoin());
           // CurrentPage is zero-based. With PageSize 20 and CurrentPage 2, the range is 41 to 60,
           // and CurrentPage 0 gives 1 to 20.
           StrSql.AppendLine("where z.IndexId between " + (PageSize * CurrentPage + 1) + " and  " + PageSize * (CurrentPage + 1));
           StrSql.AppendLine("Order by " + Orderby);
           StrSql.AppendLine("");
           StrSql.AppendLine("");
            DataTable dt = new DataTable();
            DataSource.Query(StrSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Uses the same FROM, joins, operator filter and Condition as the first statement of
        /// Query, so the total it returns matches the rows that Query pages through. The same
        /// Condition string should be passed to both methods.
        /// </summary>
        public int QueryCount(string Condition)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.AppendLine( "Select Count(A.ID)  from  Wygl_Tenement_RentMaster a with(nolock)");
            StrSql.AppendLine(GetJoin());
            StrSql.AppendLine("where exists (select 1 from crm_operatorhouse x with(nolock) where (x.AncestorID like '%|'+convert(varchar(20),e.id)+'|%' or e.AncestorID + convert(varchar(20),e.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%') ");
            StrSql.AppendLine("     and x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + ")");
            StrSql.AppendLine(Condition);


            DataTable dt = new DataTable();
            DataSource.Query(StrSql.ToString(), null, dt);
            // COUNT without GROUP BY always returns exactly one row, so reading Rows[0] is safe
            // whenever the query succeeds.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// Supplies the shared joins that define the aliases b (owner customer), c (tenant
        /// customer) and e (house). Query and QueryCount both depend on these alias names.
        /// </summary>
        private string GetJoin()
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.AppendLine("     left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID ");
            StrSql.AppendLine("     left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID ");
            StrSql.AppendLine("     left join crm_houseInfo e with(nolock) on a.HouseID =e.ID");
            return StrSql.ToString();
        }
        /// <summary>
        /// 按房屋ID查找当前或上次租赁关系，有租赁关系的数据显示租赁信息无租赁关系则显示楼盘所有者信息
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable FindRent(int HouseID)
        {
            try
            {
                // Both branches return the columns CustomerName, CustomerNum, HouseName and
                // OldCustomerID, so a caller can read them whether or not an active tenancy
                // exists. With no active tenancy, the tenancy columns are returned as NULL
                // placeholders.
                string StrSql = @" begin 
 if not exists(select 1 from Wygl_Tenement_RentMaster with(nolock) where HouseID=" + HouseID + @" and IsCeased=1) 
 begin 
      select a.CustomerID,b.CustomerID CustomerNum,a.HouseID,null ContractID,null RentCustomerNum,null RentCustomerID,null BeginDate, 
          null RentCustomerName,null IsCeased,null CeaseDate,null Remark,null Cause,b.CustomerName,null PersonCount,null MoveInDate,null Usage,a.HouseID,d.HouseName,a.CustomerID OldCustomerID 
      from Wygl_Tenement_Sales a with(nolock) 
          left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
          left join crm_houseInfo d with(nolock) on a.HouseID =d.ID 
      where a.HouseID=" + HouseID + @" and a.TenementStatus='1' end 
 else 
 begin 
      select --CONVERT(varchar(10),a.BeginDate,120) as BeginDate,CONVERT(varchar(10),a.CeaseDate,120) as CeaseDate,CONVERT(varchar(10),a.MoveInDate,120) as MoveInDate,
          a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,a.HouseID,e.HouseName,d.CustomerID OldCustomerID 
      from Wygl_Tenement_RentMaster a with(nolock) 
              left join Wygl_Tenement_Sales d with(nolock) on a.HouseID = d.HouseID and d.TenementStatus='1' 
              left join Wygl_Tenement_CustomerInfo b with(nolock) on d.CustomerID = b.ID 
             left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID 
             left join crm_houseInfo e with(nolock) on a.HouseID =e.ID 
      where a.HouseID = " + HouseID + @" and a.IsCeased=1 
 end 
 end 
";

                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                // Rethrowing keeps only the message text; the original exception type and stack
                // trace are lost. Every method below that catches and rethrows does the same.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 按HouseID查当前承租客户信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable FindCurrRentIDByHouseID(string HouseID)
        {
            try
            {
                // If a house somehow has more than one active tenancy, this returns one row per
                // tenancy. If RentCustomerID matches no customer, the row's columns are NULL
                // because of the left join.
                string StrSql = @" select b.* from Wygl_Tenement_RentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.RentCustomerID = b.ID 
 where a.HouseID = @HouseID and  a.IsCeased=1 ";

                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                ReturnCode rst = DataSource.Query(StrSql, pl, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }
        /// <summary>
        /// 按条件查租赁关系
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindRent(string HouseID, string Condition)
        {
            try
            {
                // Builds one row per matching tenancy, with display-ready text columns. Dates are
                // formatted as yyyy-mm-dd. A CeaseDate that is empty, or later than 2100-01-01, is
                // shown as an empty string.
                string StrSql = @"select a.ContractID,convert(varchar(10),a.BeginDate,126) as BeginDate,
case when a.CeaseDate >'2100-01-01'  or isnull(a.CeaseDate,'')='' then '' else  convert(varchar(10),a.CeaseDate,126) end CeaseDate,
 b.CustomerName OwnerCustomerName,a.Remark, 
case when b.CustomerKind=1 then 	isnull(b2.HomePhone,'')+' '+isnull(b2.MobilePhone,'')+' '+isnull(b2.WorkPhone,'') else isnull(b3.LinkMobilePhone,'') +' ' +isnull(b3.LinkPhone,'')+' ' +isnull(b3.LinkFax,'') end as OwnerPhone, 
 e.CustomerName RentCustomerName,isnull(y.HouseName,'') HouseName ,
case when e.CustomerKind=1 then isnull(e2.HomePhone,'')+' '+isnull(e2.MobilePhone,'')+' '+isnull(e2.WorkPhone,'') else isnull(e3.LinkMobilePhone,'') +' ' +isnull(e3.LinkPhone,'')+' ' +isnull(e3.LinkFax,'') end as RentPhone,
case when e.CustomerKind=1 then e2.IDNumber else ' ' end RentIDNumber,  case when IsCeased = '1' then '当前租户' when IsCeased = '0' then '历史租户' else '未知' end RentStatusName 
 from Wygl_Tenement_RentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
left join Wygl_Tenement_IndividualInfo b2 with(nolock) on a.CustomerID=b2.CustomerID
left join Wygl_Tenement_GroupInfo b3 with(nolock) on a.CustomerID=b3.CustomerID
left join Wygl_Tenement_CustomerInfo e with(nolock) on a.RentCustomerID = e.ID 
left join Wygl_Tenement_IndividualInfo e2 with(nolock) on a.RentCustomerID=e2.CustomerID 
left join Wygl_Tenement_GroupInfo e3 with(nolock) on a.RentCustomerID=e3.CustomerID
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + "  and isnull(y.isDelete,0)=0 \n";
                ParameterList pl = null;
                // An empty HouseID or "0" means no house filter, and pl then stays null. Otherwise
                // the filter keeps the house itself and every house under it, because the house's
                // full path must contain '|HouseID|'.
                if (HouseID != "" && HouseID != "0")
                {
                    StrSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
                    pl = new ParameterList();
                    pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                }
                // Condition is added after the house filter and before ORDER BY, so it must start
                // with a conjunction and end with whitespace or a newline.
                StrSql += Condition;
              
                StrSql +="Order by y.OrderStr";

                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, pl, dt);
                foreach (DataRow r in dt.Rows)
                {
                    // Phone columns are stored encoded and are decoded here, row by row, before
                    // the table is returned. This happens after the query but before its result
                    // code is checked.
                    r["OwnerPhone"] = CustomerInfo.DecryptLinkPhone(r["OwnerPhone"].ToString());
                    r["RentPhone"] = CustomerInfo.DecryptLinkPhone(r["RentPhone"].ToString());
                }
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 按ID和Status查出租记录
        /// </summary>
        /// <param name="RentID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public DataTable FindRent(int RentID, int Status)
        {
            try
            {
                // Matches both the row ID and the IsCeased flag, so the call returns an empty
                // table when the record exists but has the other status.
                string StrSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,e.HouseName from Wygl_Tenement_RentMaster a with(nolock) 
         left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
        left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID 
        left join crm_houseInfo e with(nolock) on a.HouseID =e.ID 
 where a.ID = " + RentID + " and a.IsCeased=" + Status;
                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 按ID查出租记录
        /// </summary>
        /// <param name="RentID"></param>
        /// <returns></returns>
        public DataTable FindRent(string RentID)
        {
            // The text ID is converted to an int before it is placed in the SQL, so the query
            // receives only a numeric value.
            int rid = PublicFuction.CStrToInt(RentID);
            try
            {
                string StrSql = @" select top 1 a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,e.HouseName from Wygl_Tenement_RentMaster a with(nolock) 
          left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
        left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID 
        left join crm_houseInfo e with(nolock) on a.HouseID =e.ID 
 where a.ID = " + rid;
                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查询相应房屋的倒数第二条租赁记录
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string FindLastRent(string HouseID)
        {
            try
            {
                // The inner query finds the newest ID for the house, and the outer query takes the
                // highest ID that remains. For example, with IDs 5, 9 and 12 the inner query gives
                // 12 and the method returns 9. With zero or one tenancy the outer MAX is NULL.
                string StrSql = @" select Max(ID) from  Wygl_Tenement_RentMaster with(nolock)
where HouseID = @HouseID 
and ID not in (
select  Max(ID) from  Wygl_Tenement_RentMaster with(nolock)
where HouseID = @HouseID )
";

                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                ReturnCode rst = DataSource.Query(StrSql, pl, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                // MAX without GROUP BY always yields one row, so Rows[0] exists even when nothing
                // matched.
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 查询相应房屋的最新租赁关系
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable BindRent(int HouseID)
        {
            try
            {
                // Lists every past tenancy of the house (IsCeased=0), newest ID first. RID repeats
                // the tenant's internal customer ID, next to RentCustomerNum, which holds the
                // tenant's customer code.
                string StrSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID RentCustomerNum,c.CustomerName RentCustomerName,c.ID RID,D.UserName 
 from Wygl_Tenement_RentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID 
 left join system_users D with(nolock) on a.OpUserID = D.UserID " +
                              " where a.HouseID = " + HouseID + " and a.IsCeased=0 order by a.ID desc";
                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary> 租赁关系登记
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="IsMainHouse">是否主房屋，‘1’是，‘0’不是</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="RentCustomerID">承租客户ID</param>
        /// <param name="BeginDate">出租起始时间</param>
        /// <param name="Cause">出租原因</param>
        /// <param name="CeaseDate">结束时间</param>
        /// <param name="Remark">备注</param>
        /// <param name="DealUserID">登记人</param>
        public void AddRent(long CustomerID, long HouseID, string IsMainHouse, string ContractID,
            long RentCustomerID, string BeginDate, string Cause, string CeaseDate, string Remark, long FileID, string SecurityRemark, int DealUserID)
        {
            // Forwards to the full overload with PersonCount 1, empty MoveInDate and Usage, and
            // IsChangeHouseChargeStandardCustomer 1. The ReturnCode is discarded, so a caller of
            // this overload cannot see whether the procedure failed.
            AddRent(CustomerID, HouseID, IsMainHouse, ContractID, RentCustomerID, BeginDate, Cause, CeaseDate, SecurityRemark, Remark, FileID, 1, "", "", DealUserID, 1);
        }
        /// <summary>
        /// Validation and insertion happen in the stored procedure Tenement_Rent_Add. This method
        /// only converts the string dates with CStrToDate, passes every parameter through, and
        /// interprets the result code.
        /// </summary>
        public ReturnCode AddRent(long CustomerID, long HouseID, string IsMainHouse, string ContractID,
            long RentCustomerID, string BeginDate, string Cause, string CeaseDate, string SecurityRemark, string Remark, long FileID, int PersonCount, string MoveInDate, string Usage, int DealUserID, int IsChangeHouseChargeStandardCustomer)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@IsMainHouse", SqlDbType.VarChar, 20, IsMainHouse);
            pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID);
            pl.addParameter("@RentCustomerID", SqlDbType.BigInt, 0, RentCustomerID);
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(BeginDate));
            pl.addParameter("@Cause", SqlDbType.VarChar, 250, Cause);
            pl.addParameter("@CeaseDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(CeaseDate));
            pl.addParameter("@SecurityRemark", SqlDbType.VarChar, 250, SecurityRemark);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@FileID", SqlDbType.BigInt, 64, FileID);
            pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
            pl.addParameter("@MoveInDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(MoveInDate));
            pl.addParameter("@Usage", SqlDbType.NVarChar, 500, Usage);
            pl.addParameter("@PersonCount", SqlDbType.Int, 0, PersonCount);
            pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
            ReturnCode rc = DataSource.RunProc("Tenement_Rent_Add", pl);
            pl.clareParameters();
            // Code -9010 from the procedure gets a readable Summary text for the caller to show,
            // reporting that the tenant does not exist or has been deleted.
            if (rc.Code == -9010)
            {
                rc.Summary = "承租人不存在或已删除";
            }
            // The house cache is cleared only on a positive code, so a failed or zero-result call
            // leaves cached house data as it was.
            if(rc.Code > 0)
            {
                new House.HouseInfo().ClearHouseCache(2, 0L, BelleRia.Ado.SystemUsers.UserID);
            }
            return rc;
        }
        /// <summary>
        /// 修改租赁关系
        /// </summary>
        /// <param name="RentID">租赁关系ID</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="BeginDate">起始日期</param>
        /// <param name="Cause">原因</param>
        /// <param name="CeaseDate">结束日期</param>
        /// <param name="SecurityRemark">安保备注</param>
        /// <param name="Remark">备注</param>
        /// <param name="FileID">文件ID</param>
        /// <param name="PersonCount">人数</param>
        /// <param name="MoveInDate">迁入时间</param>
        /// <param name="Usage">用途</param>
        public void EditRent(long RentID, string ContractID, string BeginDate, string Cause, string CeaseDate, string SecurityRemark, string Remark, long FileID, int PersonCount, string MoveInDate, string Usage)
        {
            try
            {
                // FileID, PersonCount and RentID are numeric and are concatenated directly into
                // the SQL; the text fields are sent as parameters. The date parameters are sent as
                // VarChar, so SQL Server converts the strings when it stores them.
                string StrSql = @" begin transaction 
 update Wygl_Tenement_RentMaster set ContractID=@ContractID,BeginDate=@BeginDate,CeaseDate=@CeaseDate,SecurityRemark=@SecurityRemark,Remark=@Remark,FileID=" + FileID + @", Cause=@Cause 
 ,PersonCount='" + PersonCount + @"',MoveInDate=@MoveInDate, Usage=@Usage    
 where ID=" + RentID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";
                ParameterList pl = new ParameterList();
                // Every null text argument is replaced by an empty string, so no parameter is sent
                // as null.
                pl.addParameter("@ContractID", SqlDbType.VarChar, 100, ContractID ?? "");
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate ?? "");
                pl.addParameter("@CeaseDate", SqlDbType.VarChar, 50, CeaseDate ?? "");
                pl.addParameter("@SecurityRemark", SqlDbType.VarChar, 250, SecurityRemark ?? "");
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark ?? "");
                pl.addParameter("@Cause", SqlDbType.VarChar, 250, Cause ?? "");
                pl.addParameter("@MoveInDate", SqlDbType.VarChar, 50, MoveInDate ?? "");
                pl.addParameter("@Usage", SqlDbType.NVarChar, 500, Usage ?? "");
                ReturnCode rst = DataSource.Execute(StrSql, pl);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 判断请求的销售关系是否为现租户申请的预销售ID
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="SalesID"></param>
        /// <returns></returns>
        public bool IsPreRentOfCurrRent(string HouseID, string SalesID)
        {
            try
            {
                // Finds the newest past tenancy (IsCeased='0') of the house and reports whether
                // its ID equals SalesID.
                string StrSql = @" select max(ID) as ID from Wygl_tenement_RentMaster a with(nolock) 
 where a.HouseID = @HouseID and a.IsCeased='0'";
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                ReturnCode rst = DataSource.Query(StrSql, pl, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                else
                {
                    // MAX without GROUP BY always returns one row, so this branch is always taken.
                    // When there are no past tenancies the ID is DBNull, whose ToString() is an
                    // empty string, so any non-empty SalesID gives false.
                    if (dt.Rows.Count > 0)
                    {
                        return SalesID.Equals(dt.Rows[0]["ID"].ToString()) ? true : false;
                    }
                    else
                    {
                        return false;
                    }
                }

               

            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns "1" when the house has an active tenancy row (IsCeased='1'), and otherwise an
        /// empty string. Callers must therefore compare against those two strings rather than
        /// expect a boolean.
        /// </summary>
        public string IsCurrentRent(string HouseID)
        {
            try
            {
                string StrSql = @" select * from Wygl_tenement_RentMaster a with(nolock) where a.HouseID = @HouseID and a.IsCeased='1'";
                DataTable dt = new DataTable();
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 100, HouseID);
                ReturnCode rst = DataSource.Query(StrSql, pl, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                else
                {
                    if (dt.Rows.Count > 0)
                    {
                        return dt.Rows[0]["IsCeased"].ToString();
                    }
                    else
                    {
                        return "";
                    }
                }



            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 终止租赁关系
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="RentCustomerID"></param>
        /// <param name="Cause"></param>
        /// <param name="CeaseDate"></param>
        /// <param name="Remark"></param>
        public void StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate, string Remark, int DealUserID)
        {
            // Passes CeaseDate as SubletDate as well, leaves the move-out details empty and sets
            // IsStopTransfer to 0.
            StopRent(HouseID, CustomerID, RentCustomerID, Cause, CeaseDate, CeaseDate, Remark, DealUserID, "", "", "", "", 0);
        }
       
        /// <summary>
        /// Same as the overload above, except that the caller chooses IsStopTransfer.
        /// </summary>
        public void StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate, string Remark, int DealUserID, int IsStopTransfer)
        {
            StopRent(HouseID, CustomerID, RentCustomerID, Cause, CeaseDate, CeaseDate, Remark, DealUserID, "", "", "", "", IsStopTransfer);
        }

        /// <summary>
        /// Ending the tenancy and the related updates happen in the stored procedure
        /// Tenement_Rent_Stop. The three date strings go through AddParameter, so blank text
        /// becomes a DateTime NULL rather than a converted default date.
        /// </summary>
        public void StopRent(long HouseID, long CustomerID, long RentCustomerID, string Cause, string CeaseDate,string SubletDate,string Remark,int DealUserID,string NewAddress,string NewContactInfo,string MoveHouseCard,string MoveHouseDate,int IsStopTransfer)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@RentCustomerID", SqlDbType.BigInt, 0, RentCustomerID);
                pl.addParameter("@Cause", SqlDbType.VarChar, 250, Cause);
                AddParameter(pl,"CeaseDate",CeaseDate);
                AddParameter(pl, "SubletDate", SubletDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                pl.addParameter("@IsStopTransfer", SqlDbType.Int, 0, IsStopTransfer);
                AddParameter(pl, "MoveHouseDate", MoveHouseDate);
                rc = DataSource.RunProc("Tenement_Rent_Stop", pl);
                pl.clareParameters();
                // A negative code throws an exception with only the default message, which the
                // catch below rethrows. The procedure's own message is not passed on, and the
                // cache is not cleared in that case.
                if (rc.Code < 0)
                {
                    throw new Exception();
                }
                new House.HouseInfo().ClearHouseCache(2, 0L, BelleRia.Ado.SystemUsers.UserID);
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Adds "@" + Parameter as a DateTime parameter: DBNull when the value is blank or only
        /// whitespace, otherwise the date from CStrToDate. ParameterValue must not be null, because
        /// Trim is called on it first.
        /// </summary>
        private void AddParameter(ParameterList pl, string Parameter,string ParameterValue)
        {
            if (ParameterValue.Trim().Equals(""))
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, DBNull.Value);
            }
            else
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, PublicFuction.CStrToDate(ParameterValue));
            }
        }
        #endregion


        #region 真租赁关系

        /// <summary>
        /// Lists tenant customers that have an active, main-house tenancy, one row per such
        /// tenancy. Rows are limited to the session user's houses unless that user's ID is "1", and
        /// optionally to one house and the houses under it. A negative HouseID is treated as 0,
        /// which means no house filter.
        /// </summary>
        public DataTable RentMasterQuery(string strWhere, int HouseID)
        {
            string strSql = string.Empty;
            if (HouseID < 0)
            { 
                HouseID = 0;
            }
            // HouseID is copied into a varchar variable so it can be concatenated into the LIKE
            // pattern below. The session UserID is stored in @UserID for the operator join.
            strSql += " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n Declare @UserID BigInt \n Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n " +
 " select a.ID CustomerID,a.customername ,b.houseid from  wygl_tenement_customerinfo a with(nolock)  \r\ninner join Wygl_Tenement_RentMaster b with(nolock) on a.id = b.RentCustomerID and b.IsCeased = '1' and b.IsMainHouse = '1' \r\nleft join CRM_HouseInfo y with(nolock) on b.HouseID = y.ID \r\n";
            // Session user "1" skips the operator join entirely and sees every house. The " Where
            // 1=1 " keeps the later " And ..." clauses valid SQL in both branches.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
            }
            else
            {
                strSql += " Where 1=1 ";
            }
            if(HouseID > 0)
            {
                strSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            // strWhere is appended as raw SQL after the other conditions, so it must begin with a
            // conjunction.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By a.customerid  ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        public void DelMeterDegreesOnUpdate(string RentID)
        {
            // The charge-detail ID is captured before the meter rows are deleted, because it can
            // only be found through those rows. If several meter rows share the RentID, the
            // variable keeps one of their values.
            string strSql = @"begin transaction
 declare @CustomerChargeDetailID bigint 
select  @CustomerChargeDetailID =  CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees with(nolock)
 where  RentRecordID =@RentID
delete from Wygl_Charge_HouseMeterDegrees  where RentRecordID = @RentID and IsClosing=0
delete from [Wygl_Charge_CustomerChargeDetail] where ID =@CustomerChargeDetailID
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@RentID", SqlDbType.VarChar, 100, RentID);
                ReturnCode rst = DataSource.Execute(strSql, pl);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Within one transaction, writes the move-out fields and the dates onto the old tenancy.
        /// When NewRentID is given, it also sets the contract number and start date of the new
        /// tenancy.
        /// </summary>
        public void UpdateRent(string OldRentID, string NewRentID, string ContractID, string ContractName, string ContractDate, string NewAddress, string NewContactInfo,string MoveHouseCard,string CeaseDate,string MoveHouseDate,string TransferDate)
        {
            try
            {
                string StrSql = " begin transaction \n update Wygl_tenement_RentMaster set "+
                   " NewAddress=@NewAddress,NewContactInfo=@NewContactInfo,MoveHouseCard=@MoveHouseCard,MoveHouseDate=@MoveHouseDate,CeaseDate=@CeaseDate,SubletDate=@TransferDate \n where ID = @OldRentID \n if @@Error<>0 \n begin \n  rollback transaction \n end \n";
                ParameterList pl = new ParameterList();
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress ?? "");
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo ?? "");
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard ?? "");
                pl.addParameter("@MoveHouseDate", SqlDbType.VarChar, 50, MoveHouseDate ?? "");
                pl.addParameter("@CeaseDate", SqlDbType.VarChar, 50, CeaseDate ?? "");
                pl.addParameter("@TransferDate", SqlDbType.VarChar, 50, TransferDate ?? "");
                pl.addParameter("@OldRentID", SqlDbType.VarChar, 100, OldRentID);
                // The second UPDATE and its three parameters are added together, so the SQL text
                // never refers to a parameter that was not supplied. A null or empty NewRentID
                // updates only the old record.
                if (NewRentID != null && NewRentID.Length > 0)
                {
                    StrSql += @" update Wygl_tenement_RentMaster set ContractID=@ContractID, 
BeginDate=@ContractDate where ID=@NewRentID" + " if @@Error<>0 \n begin \n  rollback transaction \n end \n";
                    pl.addParameter("@ContractID", SqlDbType.VarChar, 100, ContractID ?? "");
                    pl.addParameter("@ContractDate", SqlDbType.VarChar, 50, ContractDate ?? "");
                    pl.addParameter("@NewRentID", SqlDbType.VarChar, 100, NewRentID);
                }
                StrSql += " commit transaction";
                ReturnCode rst = DataSource.Execute(StrSql, pl);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
        #region 获取开发商信息
        /// <summary>
        /// 获取开发商信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetDevelopersInfo(int houseID)
        {
            try
            {
                // Walks up the parentid chain from the given house to its top-level ancestor,
                // whose parentid is '0'. It then returns the lowest-ID customer in that ancestor's
                // DepartmentID whose CustomerType has '1' as its fourth character. For example,
                // with chain 30 → 20 → 10 → 0 the loop ends with @id = 10. A house that is already
                // at the top uses its own ID.
                string StrSql = @"declare @DepartmentID varchar(200) 
 declare @parentid varchar(200) 
 declare @id varchar(200) 
 select @parentid=parentid from CRM_HouseInfo with(nolock) where ID='" + houseID + @"' 
 if @parentid <> '0' 
 begin 
 while @parentid <> '0' 
 begin 
 select @parentid=parentid,@id=id from CRM_HouseInfo with(nolock) where ID=@parentid 
 end 
 end 
 else 
 begin 
 set @id ='" + houseID + @"' 
 end 
 select @DepartmentID = DepartmentID from CRM_HouseInfo with(nolock) where ID=@id 
 select distinct top 1 ID,CustomerName from Wygl_Tenement_CustomerInfo with(nolock) where DepartmentID=@DepartmentID 
 and SUBSTRING(CustomerType,4,1)='1' order by id ";
                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        /// <summary>
        /// 取最后一条租赁信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetLastRentInfo(int HouseID) {
            try
            {
                // Returns the start and end dates of the newest past tenancy (IsCeased=0) by ID,
                // or an empty table if the house has none. The customer joins do not affect the
                // selected columns.
                string StrSql = @" select top 1 a.BeginDate,a.CeaseDate 
 from Wygl_Tenement_RentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join Wygl_Tenement_CustomerInfo c with(nolock) on a.RentCustomerID = c.ID 
 where a.HouseID = "+HouseID+@" and a.IsCeased=0 order by a.ID desc";

                DataTable dt = new DataTable();
                ReturnCode rst = DataSource.Query(StrSql, null, dt);
                if (rst.Code < 0)
                {
                    throw new Exception(rst.Message);
                }
                return dt;
            }

            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
    }
}
