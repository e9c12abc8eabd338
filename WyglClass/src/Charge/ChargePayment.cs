/*
 * Reads and writes charge payment records through the DataSource helper for the signed-in user,
 * whose ID comes from the web session or from SystemUsers. List queries build one T-SQL batch as
 * text, with HouseID and UserID set inside the batch as variables, then attach caller filters and
 * an ORDER BY. Write methods either run stored procedures or, in CustomerChargeDetailAdd, send one
 * transaction batch that adds a charge detail, its audit entry, a payment and a bill link.
 * QueryChargePayment depends on ConditionToDict to turn a packed condition string into
 * stored-procedure parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// Has no fields, so every method builds its own SQL and parameter list and calls DataSource
    /// directly.
    /// </summary>
    public class ChargePayment
    {
        public ChargePayment()
        {
        }

        /// <summary>
        /// Lists payments that are not marked out (p.IsOut = 0), newest realdoDate first. It first
        /// works out whether the user's roles limit which charge items may be seen. HouseID above
        /// zero limits rows to that house and every house below it; ServicesID adds a LIKE match on
        /// the linked service number and must not be null. Unlike the IsOut overload, it also
        /// returns CalclDate as two yyyyMMdd dates joined by '-'.
        /// </summary>
        public DataTable ChargePaymentQuery(string strWhere, int HouseID, string ServicesID)
        {
            string strSql = string.Empty;
            string temp = string.Empty;
            string TempTable = string.Empty;
            //加入权限控制
            string StandardRoleWhere = "";
            // The role check returns 1 when none of the user's roles has rows in
            // System_RoleChargeItem. Otherwise it returns the number of the user's roles that have
            // no such rows. Example: a user holds two roles and both have charge-item rows, so the
            // count is 0; if one role has none, the count is 1.
            strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser WITH(NOLOCK) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem WITH(NOLOCK) )
end	
select @count as NeedRoleCheck";
            ParameterList pl= new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
             DataTable dt = new DataTable();
             DataSource.Query(strSql, pl, dt);
             // Only a count of 0 turns on the charge-item filter, so a single role without
             // charge-item rows lifts the limit for the user.
             if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
             {
                 // This clause refers to alias d, so it only works when appended to the main query
                 // below, and it carries the user ID as literal text.
                 StandardRoleWhere = " and d.ID in (select ChargeItemID from System_RoleChargeItem WITH(NOLOCK) where roleid in (select roleid from system_roleuser WITH(NOLOCK) where userid = " + SystemUsers.UserID + ")) \n";
             }

            // Clears the text of the role query so the main query starts empty; dt still holds the
            // role result until it is replaced below.
            strSql = "";
            // Clamping negatives to 0 makes them mean "no house filter", the same as 0.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            if (HouseID > 0)
            {
                // The recursive CTE starts at the chosen house and repeatedly adds rows whose
                // ParentID is already in the set, so it collects the whole subtree. The leading
                // semicolon ends the earlier Set statement, which a WITH clause needs.
                TempTable = @" ;with cte as (
	                            select ID,ParentID,HouseName from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID
	                            union all
	                            select b.ID,b.ParentID,b.HouseName from CRM_HouseInfo b WITH(NOLOCK) 
		                        inner join cte c on b.ParentID = c.ID
                             )
";
                // An inner join to the CTE drops every payment whose HouseID is outside the
                // subtree.
                temp = " inner join cte y on y.ID = a.HouseID \r\n";
            }
            else
            {
                // With no house chosen, a left join only supplies HouseName and removes no rows.
                temp = " left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID \r\n";
            }
            // @HouseID and @UserID are declared in the batch text because the parameter list sent
            // with this query holds at most @ServicesID. The session UserID is read with ToString,
            // so a missing session value throws here.
            strSql = strSql +
                " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n"
                + " Declare @UserID BigInt \n Set @UserID="
                + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n"
                + TempTable
                + @"select  A.ID AS CID, b.CustomerName,y.HouseName,e.MeterID,c.ChargeName,g.SubjectName,h.ParamValueName,f.UserName,case when a.IsCheck = 0 then '否' else  '是' end IsCheckName ,i.UserName CheckUserName,a.*,isnull(q.ServicesID ,'') as ServicesID, CONVERT(VARCHAR(8), p.CalcStartDate,112)+'-'+CONVERT(VARCHAR(8),p.CalcEndDate,112) as CalclDate
 from Wygl_Charge_ChargePayment a WITH(NOLOCK) 
 left join wygl_tenement_customerinfo b WITH(NOLOCK) on a.customerid = b.id 
 left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.chargeID = c.ID 
 left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.id = c.ChargeItemID 
 left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
 left join System_Users f WITH(NOLOCK) on f.UserID = a.UserID 
 left join Wygl_Charge_SysSubject g WITH(NOLOCK) on g.SubjectCode  = a.SubjectCode 
 left join system_paramvalue h WITH(NOLOCK) on h.ParamValue = a.SquareTypeID    and h.ParamTypeID = '30350002' 
 left join System_Users i WITH(NOLOCK) on i.UserID = a.CheckUserID 
 " + temp + @" left join Wygl_Charge_CustomerChargeDetail p WITH(NOLOCK) on p.ID = a.ChargeDetailID 
 left join Wygl_Charge_Business_RefDetail s WITH(NOLOCK) on s.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' and ReferID = p.ID and BusinessTableName = 'SR_Services'
 left join SR_Services q on q.ID = s.BusinessID";

            // Only the session UserID "1" skips the operator-house check; every other user is
            // checked unless a house is chosen.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                if (!(HouseID > 0))
                {
                    // Without a house, a row is kept only if crm_operatorhouse links the user to
                    // that row's PrecinctId.
                    strSql = strSql + @" Where exists (select HouseID from crm_operatorhouse WITH(NOLOCK) where operatorcode = @UserId and HouseID = a.PrecinctId) and p.IsOut = 0 
";
                }
                else
                {
                    strSql = strSql + " where p.IsOut = 0 ";
                }
            }
            else
            {
                // Because p.IsOut is tested in WHERE, a payment whose charge detail finds no match
                // in p drops out, even though p is left joined.
                strSql = strSql + " Where 1=1 and p.IsOut = 0 ";
            }
            ParameterList servicesParams = null;
            // An empty ServicesID adds no filter and leaves the parameter list null.
            if (ServicesID.Length > 0)
            {
                strSql = strSql + " and q.ServicesID like '%' + @ServicesID + '%'\n";
                servicesParams = new ParameterList();
                servicesParams.addParameter("@ServicesID", SqlDbType.VarChar, 200, ServicesID);
            }

            // strWhere comes after a WHERE that already has a condition, so it has to start with a
            // connective such as " and".
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;

            }
            // The role filter goes after the caller's conditions and before ORDER BY, which must
            // stay the last part of the text.
            strSql += StandardRoleWhere;
            strSql += " Order By a.realdoDate desc ";
            // A new table replaces the one that held the role result.
            dt = new DataTable();
            DataSource.Query(strSql, servicesParams, dt);
            return dt;
        }

        /// <summary>
        /// Works like the first overload but skips the role check and has no CalclDate column. It
        /// filters on the given IsOut value, which is written into the SQL as a number, instead of
        /// a fixed 0.
        /// </summary>
        public DataTable ChargePaymentQuery(string strWhere, int HouseID, string ServicesID, int IsOut)
        {
            string strSql = string.Empty;
            string temp = string.Empty;
            string TempTable = string.Empty;
            // Negative house IDs become 0, which means no house filter.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            if (HouseID > 0)
            {
                // Gathers the chosen house and all of its descendants through ParentID; the
                // leading semicolon ends the earlier Set statement.
                TempTable = @" ;with cte as (
	                            select ID,ParentID,HouseName from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID
	                            union all
	                            select b.ID,b.ParentID,b.HouseName from CRM_HouseInfo b WITH(NOLOCK) 
		                        inner join cte c on b.ParentID = c.ID
                             ) 
";
                // The inner join keeps only payments on houses inside the subtree.
                temp = " inner join cte y on y.ID = a.HouseID \r\n";
            }
            else
            {
                // Left join used only to show HouseName when no house is chosen.
                temp = " left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID \r\n";
            }
            // The batch declares its own @HouseID and @UserID because only @ServicesID is passed
            // as a real parameter.
            strSql = strSql +
                " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n"
                + " Declare @UserID BigInt \n Set @UserID="
                + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n"
                + TempTable
                + @"select A.ID AS CID, b.CustomerName,y.HouseName,e.MeterID,c.ChargeName,g.SubjectName,h.ParamValueName,f.UserName,case when a.IsCheck = 0 then '否' else  '是' end IsCheckName ,i.UserName CheckUserName,a.*,isnull(q.ServicesID ,'') as ServicesID
 from Wygl_Charge_ChargePayment a WITH(NOLOCK) 
 left join wygl_tenement_customerinfo b WITH(NOLOCK) on a.customerid = b.id 
 left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.chargeID = c.ID 
 left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.id = c.ChargeItemID 
 left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
 left join System_Users f WITH(NOLOCK) on f.UserID = a.UserID 
 left join Wygl_Charge_SysSubject g WITH(NOLOCK) on g.SubjectCode  = a.SubjectCode 
 left join system_paramvalue h WITH(NOLOCK) on h.ParamValue = a.SquareTypeID    and h.ParamTypeID = '30350002' 
 left join System_Users i WITH(NOLOCK) on i.UserID = a.CheckUserID 
 " + temp + @" left join Wygl_Charge_CustomerChargeDetail p WITH(NOLOCK) on p.ID = a.ChargeDetailID 
 left join Wygl_Charge_Business_RefDetail s WITH(NOLOCK) on s.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' and ReferID = p.ID and BusinessTableName = 'SR_Services'
 left join SR_Services q WITH(NOLOCK) on q.ID = s.BusinessID";

            // Only session UserID "1" skips the operator-house check.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                if (!(HouseID > 0))
                {
                    // Without a house, rows are limited to precincts linked to the user in
                    // crm_operatorhouse.
                    strSql = strSql + @" Where exists (select HouseID from crm_operatorhouse WITH(NOLOCK) where operatorcode = @UserId and HouseID = a.PrecinctId)  
";
                }
                else
                {
                    // "1=1" gives later " and ..." clauses a condition to follow.
                    strSql = strSql + " where 1=1 ";
                }
            }
            else
            {
                strSql = strSql + " Where 1=1 ";
            }
            ParameterList servicesParams = null;
            // Reading Length means ServicesID must not be null; an empty string adds no filter.
            if (ServicesID.Length > 0)
            {
                strSql = strSql + " and q.ServicesID like '%' + @ServicesID + '%'\n";
                servicesParams = new ParameterList();
                servicesParams.addParameter("@ServicesID", SqlDbType.VarChar, 200, ServicesID);
            }

            // The IsOut test on p is added after the WHERE, so rows with no matching charge detail
            // are dropped.
            strSql = strSql + " and p.IsOut = " + IsOut + "\r\n";

            // Caller conditions go before ORDER BY and have to start with a connective such as "
            // and".
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;

            }
            strSql += " Order By a.realdoDate desc ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, servicesParams, dt);
            return dt;
        }

        /// <summary>
        /// Passes a temporary payment entry to the Charge_Charge_ChargePaymentTempAdd procedure.
        /// Any exception, including int.Parse failing on a non-numeric ID, comes back as Code -999
        /// with a summary message instead of being thrown.
        /// </summary>
        public ReturnCode ChargePaymentTempAdd(string HouseID, string CustomerID, string MeterID, string ChargeItemID, string ChargeID,
            string ShouldChargeDate, string CalcStartDate, string CalcEndDate, string OperatorDate, string Price, string Amount,
            string ChargeSum, string SquareTypeID, string BillNo, string BillType, string Remark)
        {
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // The five ID strings go through int.Parse, so each has to be an integer in Int32
                // range even though the parameter type is BigInt.
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, int.Parse(HouseID));
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, int.Parse(CustomerID));
                pl.addParameter("@MeterID", SqlDbType.BigInt, 0, int.Parse(MeterID));
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, int.Parse(ChargeItemID));
                pl.addParameter("@ChargeID", SqlDbType.BigInt, 0, int.Parse(ChargeID));
                pl.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pl.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate);
                pl.addParameter("@Price", SqlDbType.Money, 0, Price);
                pl.addParameter("@Amount", SqlDbType.Money, 0, Amount);
                pl.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, SquareTypeID);
                pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
                pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
                // The user ID comes from the session, not from the caller.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                pl.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);
                result = DataSource.RunProc("Charge_Charge_ChargePaymentTempAdd", pl);
            }
            catch (Exception ex)
            {
                // GetReplacedMessage turns the exception text into the summary shown to the
                // caller.
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            return result;
        }

        /// <summary>
        /// Records a charge and its payment in one transaction. The new charge detail is already
        /// checked and paid, with Price equal to ChargeSum, Amount 1, and MeterID 0. All three
        /// dates on the detail are OperatorDate. A modify-detail audit row, a payment row under
        /// subject 300100 and a bill link are then added. Failures that reach C# come back as Code
        /// -999.
        /// </summary>
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string ChargeItemID, string ChargeID,
                                                  string OperatorDate,
                                                  string ChargeSum, string SquareTypeID, string BillNo, string BillType, string Remark)
        {
            ReturnCode result = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // Unlike ChargePaymentTempAdd, the IDs are passed as strings and converted by the
                // parameter layer, not by int.Parse.
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@ChargeItemIDValue", SqlDbType.BigInt, 0, ChargeItemID);
                pl.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pl.addParameter("@OperatorDate", SqlDbType.VarChar, 30, OperatorDate);
                pl.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, SquareTypeID);
                pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
                pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
                // A size of -1 is passed for Remark, which with SqlDbType.VarChar means
                // varchar(max).
                pl.addParameter("@Remark", SqlDbType.VarChar, -1, Remark);

                string SqlCmd = "";
                // The batch must run in this order: the detail row supplies SCOPE_IDENTITY for the
                // audit entry and the payment, and the payment identity feeds the bill link. The
                // session user ID is inlined as CheckUserID, as the audit user and as the payment
                // UserID. The detail row's own Remark is left empty; @Remark goes only on the
                // payment and the bill link.
                SqlCmd = " Begin Transaction  \n insert into Wygl_Charge_CustomerChargeDetail ( CustomerID	, \n HouseID		,MeterID		,ChargeItemID,ChargeID	,ShouldChargeDate, \n CalcStartDate   ,CalcEndDate	, Price		,Amount		, \n ChargeSum	,Discount	,DelaySum	,DelayDays	,DelayDate, \n DelayDiscount	,ActualChargeSum	,Rate,IsCheck		,CheckUserID	, \n CheckDate	,PaidChargeSum	,IsPaid		,PaidDate	, \n ChargeSource	,PaidCustomerType, \n LastReadDegree	,CurrentReadDegree,UseDegrees	,Dynameter	, \n IsClosing	,Remark		 \n ) \n values (  \n" +

"@CustomerID,@HouseID,0,@ChargeItemIDValue,@ChargeID,@OperatorDate,@OperatorDate,@OperatorDate,@ChargeSum" +
",1,@ChargeSum,0,0,0,'', 0,@ChargeSum ,1,1," + System.Web.HttpContext.Current.Session["UserID"].ToString() + ", getdate(),@ChargeSum,2,getdate(), 4,0, 0,0,0,0, 0,'') \n if ( @@rowcount < 0 )  \nBegin  \n 	Rollback transaction   \nEnd  \n declare @ID bigint \n"
+
"select @ID = SCOPE_IDENTITY()" +
@"
declare @CustomerChargeDetailID bigint
declare @AfterChargeSum	decimal(18,2) 
declare @AfterDiscount decimal(18,2)
declare @AfterBalance decimal(18,2)
declare @ModifyDetailInfo varchar(8000)
select @CustomerChargeDetailID = @ID
select @AfterChargeSum = ChargeSum,@AfterDiscount=Discount,@AfterBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where ID = @CustomerChargeDetailID
select @ModifyDetailInfo = '新增应收款:'
if (@AfterChargeSum > 0)
begin
select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额' + convert(varchar(18),@AfterChargeSum)
end
if (@AfterDiscount > 0)
begin
select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额' + convert(varchar(18),@AfterDiscount)
end
if (@AfterBalance > 0)
begin
select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收' + convert(varchar(18),@AfterBalance)
end
exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=0,@AfterChargeSum=@AfterChargeSum,
@BeforeDiscount=0,@AfterDiscount=@AfterDiscount,@BeforeBalance=0,@AfterBalance=@AfterBalance,
@ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() +
@"
if @@Error <> 0
begin
Rollback transaction
return
end
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
" +

@" Insert Into Wygl_Charge_ChargePayment ( CustomerID,HouseID,ChargeID,ChargeDetailID,BillNo,SubjectCode,PreCharge,ChargePaid,ShouldPaid,DisCount,DelaySum,DelayDisCount,OperatorDate,SquareTypeID,UserID,Remark,IsCheck,DailyClosingDay)
 values ( @CustomerID,@HouseID,@ChargeID,@ID ,@BillNo,300100,@ChargeSum," +
"@ChargeSum,@ChargeSum,0,0,0,@OperatorDate,@SquareTypeID," +
System.Web.HttpContext.Current.Session["UserID"].ToString() + ",@Remark,0,@DailyClosingDay ) \n if ( @@rowcount < 0 )  \nBegin  \n 	Rollback transaction   \nEnd  \n declare @collChargePaymentID bigint , @ChargeItemID bigint  \n"
+
" select @collChargePaymentID = SCOPE_IDENTITY()\r\n select @ChargeItemID = ChargeItemID from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID = @ChargeID" +
"\n	exec Charge_Bill_AddDetailBusiness @ChargeItemID= @ChargeItemID ,@BillNo=@BillNo,@BillType=@BillType" +
",@SubjectCode='300100',@BusinessID=@collChargePaymentID,@Remark=@Remark\n Commit transaction \n ";
                // Execute sends the whole batch at once, so its statements run in a single round
                // trip.
                result = DataSource.Execute(SqlCmd, pl);
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
            }
            return result;
        }

        /// <summary>
        /// 获取预缴费的明细
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="IsUse"></param>
        /// <returns></returns>
        public DataTable GetLastPreOperInfo(string CustomerID, string HouseID, string ChargeItemID, string IsUse)
        {
            // Returns at most one row: the newest (highest ID) prepayment detail for this
            // customer, house and item that is not cancelled; a NULL IsCanceled counts as not
            // cancelled.
            string SqlCmd = @"SELECT top 1 * FROM Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE CustomerID = @CustomerID AND HouseID = @HouseID AND ChargeItemID = @ChargeItemID AND ISNULL(IsCanceled,0) != 1 ORDER BY ID DESC";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            // When IsUse is "1", the lookup uses ChargeItemID 0 instead of the given item.
            pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, IsUse.Equals("1") ? "0" : ChargeItemID);
            DataTable dt = new DataTable();
            DataSource.Query(SqlCmd, pl, dt);
            return dt;
        }

        /// <summary>
        /// Runs the automatic prepayment procedure for one customer, house and item over a period.
        /// The first cell of the procedure's result comes back as ResultBalance, or "" when there
        /// are no rows or the call fails.
        /// </summary>
        public ReturnCode ChargePreAuto(string CustomerID, string HouseID, string ChargeItemID, string CalcDate, string IsUse,
            string IsEnough, out string ResultBalance, string OperDate,string IsAutoDelay)
        {
            ReturnCode result = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                // CalcDate has to look like "start-end", the same yyyyMMdd-yyyyMMdd layout as the
                // CalclDate column above. With no '-', index 1 throws and the catch returns -999.
                string CalcStartDate = CalcDate.Split('-')[0];
                string CalcEndDate = CalcDate.Split('-')[1];
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 8, CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 8, CalcEndDate);
                pl.addParameter("@IsUse", SqlDbType.TinyInt, 0, IsUse);
                pl.addParameter("@IsEnough", SqlDbType.TinyInt, 0, IsEnough);
                pl.addParameter("@IsAutoDelay", SqlDbType.TinyInt, 0, IsAutoDelay);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                // Joins the date part of OperDate with the current clock time. Substring(11, 8)
                // takes "HH:mm:ss" out of "yyyy-MM-dd HH:mm:ss". So for OperDate "2020-05-01" at
                // 14:30:05 the value is that date at 14:30:05.
                pl.addParameter("@OperDate", SqlDbType.DateTime, 0, Convert.ToDateTime(OperDate + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Substring(11, 8)));
                // CompanyID 172 uses a different procedure; every other company uses the standard
                // one.
                if (SystemCompany.Company.CompanyID == 172)
                {
                    result = DataSource.RunProc("Charge_Calc_ChargePrePaymentAuto_ELRALOR", pl, dt);
                }
                else
                {
                    result = DataSource.RunProc("Charge_Calc_ChargePrePaymentAuto", pl, dt);
                }
                if (dt != null && dt.Rows.Count > 0)
                    ResultBalance = dt.Rows[0][0].ToString();
                else ResultBalance = "";
                // Clears the parameter list once the call has finished with it.
                pl.clareParameters();
            }
            catch (Exception ex)
            {
                result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                result.Code = -999;
                // An out parameter has to be assigned on every path, so the catch sets it to "".
                ResultBalance = "";
            }
            return result;
        }

        /// <summary>
        /// 欠款催款信息查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable QueryChargeReminderLetter(string strWhere, int HouseID)
        {
            // Builds the reminder-letter query for customers who bought or rent a house. Houses
            // are matched by their stored ancestor path, and no parameters are sent because the
            // values are written into the batch.
            string strSql = string.Empty;
            // Negative house IDs become 0, meaning no house filter.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            strSql = strSql +
                " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + "' \n"
                + " Declare @UserID BigInt \n Set @UserID="
                + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n"
                + @"select b.CustomerName,d.Housename,e.ParamValueName ReminderResult,f.ParamValueName RejectReasonType,g.ParamValueName ProgressStatus,
h.UserName DealUserName,
a.* 
from Wygl_Charge_ChargeReminderLetter a WITH(NOLOCK)  
inner join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID 
inner join (  
	select CustomerID from Wygl_Tenement_Sales a WITH(NOLOCK)  
    inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID = b.ID ";
            // The house test goes into the join's ON clause. It builds the path ancestorid + id +
            // '|' and looks for '|HouseID|'. Example: ancestorid "|1|5|" and id 9 give "|1|5|9|",
            // which matches HouseID 1, 5 or 9, so the house and every house below it qualify.
            if (HouseID > 0)
            {
                strSql += @" 	and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            //权限控制
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // For users other than "1", a house is kept if it lies above one of the user's
                // operator houses (its id is in that house's AncestorID) or at or below one (the
                // operator house ID is in its path). The WHERE on x.operatorcode drops rows the
                // left join did not match.
                strSql += @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%' 
  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
where  x.operatorcode = @UserID
";
            }
            // UNION adds rent customers to sale customers and removes duplicate CustomerIDs, so
            // each customer joins once.
            strSql += @"		Union  
		select RentCustomerID from Wygl_Tenement_RentMaster a WITH(NOLOCK)  
      inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID = b.ID ";
            // The same ancestor-path house filter as in the sales branch.
            if (HouseID > 0)
            {
                strSql += @"		and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            //权限控制
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // The same operator-house check as in the sales branch, since each side of the
                // UNION needs its own WHERE.
                strSql += @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%' 
  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
where  x.operatorcode = @UserID
";
            }
            // The final WHERE 1=1 lets strWhere be added as " and ..." clauses.
            strSql += @") c on a.CustomerID = c.CustomerID 
inner join CRM_HouseInfo d WITH(NOLOCK) on d.ID = b.HouseID  
left  join System_ParamValue e WITH(NOLOCK) on e.ParamTypeID = '30352506' and e.ParamValue = a.ReminderResult 
left  join System_ParamValue f WITH(NOLOCK) on f.ParamTypeID = '30352507' and f.ParamValue = a.RejectReasonType 
left  join System_ParamValue g WITH(NOLOCK) on g.ParamTypeID = '30352505' and g.ParamValue = a.ProgressStatus 
left  join System_Users h WITH(NOLOCK) on h.UserID = a.UserID 
where 1=1  
";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;

            }
            strSql += " Order By  d.OrderStr ,a.OperatorDate ";
            DataTable dt = new DataTable();
            // No parameter list is needed because @HouseID and @UserID are declared inside the
            // batch.
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询代收费信息
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable QueryChargePayment(string condition)
        {
            // Runs the Charge_Payment_Sum1 procedure with values from the packed condition string.
            // Only BeginBillNum, EndBillNum, BillType, IsOppose and IsFromClosing fall back to ""
            // when missing. Every other key has to be present or the indexer throws, and an empty
            // condition gives a null dictionary that fails on first use.
            Dictionary<string, string> conditionDict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginBillNum", SqlDbType.VarChar, 20, conditionDict.ContainsKey("BeginBillNum") ? conditionDict["BeginBillNum"] : "");
            pl.addParameter("@EndBillNum", SqlDbType.VarChar, 20, conditionDict.ContainsKey("EndBillNum") ? conditionDict["EndBillNum"] : "");
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, conditionDict.ContainsKey("BillType") ? conditionDict["BillType"] : "");
            pl.addParameter("@IsOppose", SqlDbType.VarChar, 10, conditionDict.ContainsKey("IsOppose") ? conditionDict["IsOppose"] : "");
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, conditionDict["BeginDate"]);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, conditionDict["EndDate"]);
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, conditionDict["CalcStartDate"]);
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, conditionDict["CalcEndDate"]);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 10, conditionDict["HouseID"]);
            pl.addParameter("@ChargeArray", SqlDbType.VarChar, -1, conditionDict["ChargeArray"]);
            pl.addParameter("@ChargeStandardArray", SqlDbType.VarChar, -1, conditionDict["ChargeStandardArray"]);
            pl.addParameter("@BillCheckStatus", SqlDbType.VarChar, 3, conditionDict["BillCheckStatus"]);
            pl.addParameter("@FinanceCheckStatus", SqlDbType.VarChar, 10, conditionDict["FinanceCheckStatus"]);
            pl.addParameter("@OpUserID", SqlDbType.VarChar, 5, conditionDict["OpUserID"]);
            // The querying user comes from SystemUsers, not from the condition string.
            pl.addParameter("@QueryUserID", SqlDbType.VarChar, 5, SystemUsers.UserID.ToString());
            pl.addParameter("@AccountBook", SqlDbType.VarChar, 6, conditionDict["AccountBook"]);
            pl.addParameter("@ClosingBeginDate", SqlDbType.VarChar, 10, conditionDict["ClosingBeginDate"]);
            pl.addParameter("@ClosingEndDate", SqlDbType.VarChar, 10, conditionDict["ClosingEndDate"]);
            pl.addParameter("@ShouldBeginDate", SqlDbType.VarChar, 10, conditionDict["ShouldBeginDate"]);
            pl.addParameter("@ShouldEndDate", SqlDbType.VarChar, 10, conditionDict["ShouldEndDate"]);
            pl.addParameter("@IsFromClosing", SqlDbType.VarChar, 2, conditionDict.ContainsKey("IsFromClosing") ? conditionDict["IsFromClosing"] : "");
            pl.addParameter("@SquareTypeIDArray", SqlDbType.VarChar, 100, conditionDict["SquareTypeIDArray"]);
            pl.addParameter("@IsEnterAccountArray", SqlDbType.VarChar, 100, conditionDict["IsEnterAccountArray"]);
            pl.addParameter("@ReportContentArray", SqlDbType.VarChar, 100, conditionDict["ReportContentArray"]);
            pl.addParameter("@RoomStatus", SqlDbType.VarChar, 1000, conditionDict["RoomStatus"]);
            pl.addParameter("@Precincts", SqlDbType.VarChar, 8000, conditionDict["Precincts"]);
            pl.addParameter("@CheckBeginDate", SqlDbType.VarChar, 10, conditionDict["CheckBeginDate"]);
            pl.addParameter("@CheckEndDate", SqlDbType.VarChar, 10, conditionDict["CheckEndDate"]);
            pl.addParameter("@DailyClosingBeginDate", SqlDbType.VarChar, 10, conditionDict["DailyClosingBeginDate"]);
            pl.addParameter("@DailyClosingEndDate", SqlDbType.VarChar, 10, conditionDict["DailyClosingEndDate"]);
            pl.addParameter("@DepositSubjectCode", SqlDbType.VarChar, 100, conditionDict["DepositSubjectCode"]);
            pl.addParameter("@DealUserID", SqlDbType.VarChar, 2000, conditionDict["DealUserID"]);
            // IsCalPreCharge is passed as text into an Int parameter, so its value has to be a
            // numeric string.
            pl.addParameter("@IsCalPreCharge", SqlDbType.Int, 0, conditionDict["IsCalPreCharge"]);
            pl.addParameter("@BeginMoveInDate", SqlDbType.VarChar, 10, conditionDict["BeginMoveInDate"]);
            pl.addParameter("@EndMoveInDate", SqlDbType.VarChar, 10, conditionDict["EndMoveInDate"]);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_Payment_Sum1", pl, dt);
            return dt;
        }

        /// <summary>
        /// 将Condition转换成键值对格式
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private Dictionary<string, string> ConditionToDict(string condition)
        {
            // Splits "key∝value" pairs separated by '§', so "BillType∝1§HouseID∝5" becomes
            // BillType → "1" and HouseID → "5". A repeated key keeps its last value. A pair
            // without '∝', such as one left by a trailing '§', makes keyValue[1] throw. Text after
            // a second '∝' is dropped. A null or empty condition returns null.
            Dictionary<string, string> result = null;
            if (!string.IsNullOrEmpty(condition))
            {
                result = new Dictionary<string, string>();
                string[] keyList = condition.Split(new char[] { '§' });
                foreach (string key in keyList)
                {
                    string[] keyValue = key.Split(new char[] { '∝' });
                    result[keyValue[0]] = keyValue[1];
                }
            }

            return result;
        }

        /// <summary>
        /// 收款页面打开前，通过该方法检查最近一次收款的时间
        /// </summary>
        /// <returns>
        /// 当前日期和最近一次收款时间相差大于3天，返回1，否则返回0
        /// </returns>
        public int GetCurrentPaymentInfo()
        {
            // The batch always returns one row, so reading Rows[0] is safe. Only non-cancelled
            // payments count, and the latest is the one with the highest ID, not the latest
            // OperatorDate.
            int result = 0;
            StringBuilder sby = new StringBuilder();
            sby.AppendLine("declare @EndTime DATETIME,@Hours DECIMAL(18,2)");
            sby.AppendLine("SELECT TOP 1 @EndTime=OperatorDate FROM dbo.Wygl_Charge_ChargePayment WITH(NOLOCK) WHERE IsCanceled=0 ORDER BY ID DESC");
            // DATEDIFF in hours divided by 24 must go over 3. For example, 73 hours gives 3.04 and
            // returns 1, while exactly 72 gives 3 and returns 0. With no payments, @EndTime is
            // NULL, the test is unknown and the ELSE branch returns 0.
            sby.AppendLine("SELECT @Hours = DATEDIFF(HOUR,@EndTime,GETDATE())");
            sby.AppendLine("IF((@Hours/24) > 3)");
            sby.AppendLine("BEGIN");
            sby.AppendLine(" SELECT 1");
            sby.AppendLine("END");
            sby.AppendLine("ELSE");
            sby.AppendLine("BEGIN");
            sby.AppendLine(" SELECT 0");
            sby.AppendLine("END");
            DataTable dt = new DataTable();
            DataSource.Query(sby.ToString(), null, dt);
            if (dt != null)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return result;
        }
    }
}
