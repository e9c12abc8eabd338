/*
 * Reads and maintains customer charge-detail (receivable) records. It either calls stored
 * procedures or runs T-SQL batches assembled here, all through DataSource, with values bound
 * through ParameterList. The class keeps no state; the shared input is the current user id, taken
 * from HttpContext.Current.Session["UserID"] or SystemUsers.UserID. In several queries a user id
 * equal to "1" skips the house-permission filters added for everyone else. House scoping uses
 * either recursive CTEs over CRM_HouseInfo ParentID links or LIKE matches on pipe-delimited
 * AncestorID paths. GetPrecinctPermission feeds the paged and unpaged CustomerChargeDetailQuery,
 * and methods returning ReturnCode turn exceptions into Code -999 with the message in Summary.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no fields, so instances are interchangeable and every method builds its own
    /// ParameterList. Any method that reads HttpContext.Current.Session must run inside an ASP.NET
    /// request, because HttpContext.Current is null outside one.
    /// </summary>
    public class CustomerChargeDetail
    {
        public CustomerChargeDetail() { }

        // 查询所有的计费项记录
        public DataTable Query(string whereSql, string orderSql)
        {
            // whereSql is spliced right after "where 1=1 ", so it must be empty or start with a
            // conjunction such as AND. orderSql follows directly and should be empty or an ORDER
            // BY clause. Every join is a LEFT JOIN, so a detail row still appears when its
            // customer, house, standard or meter is missing, with nulls in those columns. Alias y
            // is the detail's own house (HouseName), while e is the house recorded on the customer
            // (MainHouseName). The nolock hints read uncommitted data, so rows from transactions
            // still in progress can show up.
            string sql = @" select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with(nolock)  on  a.MeterID = d.ID 
left join CRM_HouseInfo e with(nolock)  on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with(nolock) on f.id = c.ChargeItemID 
where 1=1 " + whereSql + orderSql;
            DataTable table = new DataTable();
            // The table is returned whatever rt holds; callers see only the rows, not the
            // ReturnCode from DataSource.Query.
            ReturnCode rt = DataSource.Query(sql, null, table);
            return table;
        }

        public DataTable QuerySplitCharge(string ContractID, string ChargeItemTypeID, string EffectDate)
        {
            // Returns the table handed to the Rent_GetSplitChargeDetial call; as in Query, the
            // ReturnCode in rt is not passed back to the caller.
            DataTable rtDT = new DataTable();
            ParameterList pList = new ParameterList();
            // The three string arguments are declared BigInt, DateTime and Int, so each must hold
            // text convertible to its declared type.
            pList.addParameter("@ContractID", SqlDbType.BigInt, 8, ContractID);
            pList.addParameter("@EffectDate", SqlDbType.DateTime, 8, EffectDate);
            pList.addParameter("@ChargeItemTypeID", SqlDbType.Int, 8, ChargeItemTypeID);
            ReturnCode rt = DataSource.RunProc("Rent_GetSplitChargeDetial", pList, rtDT);
            return rtDT;
        }

        /// <summary>
        /// 计算收费
        /// </summary>
        /// <param name="HouseID">房屋</param>
        /// <param name="BeginDate">开始月份</param>
        /// <param name="EndDate">结束月份</param>
        /// <param name="ChargeItemList">收费项</param>
        /// <param name="CustomerID">客户</param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_Administrator(string HouseID, string BeginDate, string EndDate, string ChargeItemList, string CustomerID)
        {
            // Starts with a fresh ReturnCode so the catch block has an object to fill; on success
            // it is replaced by whatever RunProc returns.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                // HouseID and CustomerID go to the procedure as text (VarChar 20 and 36), not as
                // numbers. The two dates go as VarChar(10) strings that this method never parses.
                pList.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, BeginDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, EndDate);
                // The next four values are fixed for this entry point: an empty ShouldChargeDate,
                // CalcType 0, ChargeSource 1 and IsCalc 1. CalcForAdministrator calls the same
                // procedure with IsCalc 0, a single ChargeID instead of ChargeItemList, and a
                // result table.
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, "");
                pList.addParameter("@CalcType", SqlDbType.TinyInt, 0, 0);
                pList.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
                pList.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 1);
                pList.addParameter("@ChargeItemList", SqlDbType.VarChar, 500, ChargeItemList);
                // The acting user comes from the session. If the entry is missing, ToString on
                // null throws NullReferenceException, which the catch below turns into Code -999.
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                mReturnCode = DataSource.RunProc("Charge_Calc_Administrator", pList);
                // Clearing runs only after RunProc returns normally; when it throws, control jumps
                // to the catch and the local list is simply dropped.
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                // Failures are reported rather than rethrown: Summary gets the exception message
                // after PublicFrame.GetReplacedMessage has processed it, and Code becomes -999 so
                // callers can test for it.
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 计算收费
        /// </summary>
        /// <param name="MeterID">表</param>
        /// <param name="MeterTypeArray">表类型合集</param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_Meter(string MeterID, string MeterTypeArray)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@MeterID", SqlDbType.VarChar, 40, MeterID);
                // Only the meter id, the meter-type list and the user vary. CustomerID is empty,
                // all three readings are 0, ShouldChargeDate is 0 and IsCalc is 1. CalcForMeter
                // sends real readings, a customer and a ChargeID with IsCalc 0 to the same
                // procedure.
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 36, "");
                pList.addParameter("@LastReadDegree", SqlDbType.Decimal, 0, 0d);
                pList.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 0, 0d);
                pList.addParameter("@UseDegrees", SqlDbType.Decimal, 0, 0d);
                pList.addParameter("@ShouldChargeDate", SqlDbType.TinyInt, 0, 0);
                // MeterTypeArray is passed as one VarChar(50) string; this method does not split
                // or check it.
                pList.addParameter("@MeterTypeArray", SqlDbType.VarChar, 50, MeterTypeArray);
                pList.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 1);
                // Same session lookup as in Charge_Calc_Administrator; a missing entry ends in
                // Code -999.
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // No result table is passed, so only the ReturnCode comes back to the caller.
                mReturnCode = DataSource.RunProc("Charge_Calc_Meter", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 计算虚拟表
        /// </summary>
        /// <param name="DummyMeterID">虚拟表ID</param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_DummyMeterApportion(string DummyMeterID)
        {
            // Passes the virtual meter id, ChargeSource 1 and the session user to
            // Charge_Calc_DummyMeterApportion and returns its ReturnCode. DummyMeterID is declared
            // BigInt, so it must hold a whole number.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, DummyMeterID);
                pList.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                mReturnCode = DataSource.RunProc("Charge_Calc_DummyMeterApportion", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }

            return mReturnCode;
        }
        public ReturnCode Charge_Calc_DummyMeterApportionForXX(string DummyMeterID)
        {
            // Builds exactly the same three parameters as Charge_Calc_DummyMeterApportion; only
            // the procedure name differs. Keep the two parameter lists in step when either
            // changes.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, DummyMeterID);
                pList.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                mReturnCode = DataSource.RunProc("Charge_Calc_DummyMeterApportionForXX", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }

            return mReturnCode;
        }

        /// <summary>
        /// 月结操作
        /// </summary>
        /// <param name="ShouldChargeDate">月结年月</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_Closing(string ShouldChargeDate,string HouseID)
        {
            // Runs Charge_Calc_Closing for one period and house. Charge_Calc_CancelClosing below
            // sends the same two values to Charge_Calc_ClosingCancel.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                // ShouldChargeDate is declared VarChar(6), so the period text is expected to be at
                // most six characters.
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 6, ShouldChargeDate);
                // HouseID is a string declared BigInt, so it must hold a whole number.
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                mReturnCode = DataSource.RunProc("Charge_Calc_Closing", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 取消月结
        /// </summary>
        /// <param name="ShouldChargeDate">月结年月</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_CancelClosing(string ShouldChargeDate,string HouseID)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 6, ShouldChargeDate);
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                // Unlike most calls here, the session value is passed as the raw object without
                // ToString. A missing entry therefore does not throw at this point; null is what
                // reaches addParameter.
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"]);
                mReturnCode = DataSource.RunProc("Charge_Calc_ClosingCancel", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 修改应收款
        /// </summary>
        /// <param name="ID">收费明细ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeID">标准ID</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldChargeDate">收费日期</param>
        /// <param name="ChargeSum">应收金额</param>
        /// <param name="DiscountType">减免类型</param>
        /// <param name="Discount">减免金额</param>
        /// <param name="IsCheck">是否审核</param>
        /// <param name="CheckUserID">审核人ID</param>
        /// <param name="CheckDate">审核日期</param>
        /// <param name="ChargeSource">计费来源</param>
        /// <param name="LastReadDegree">上次度数</param>
        /// <param name="CurrentReadDegree">本次读数</param>
        /// <param name="UseDegrees">用量</param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailUpdate(long ID, string CustomerID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, double ChargeSum, string DiscountType, double Discount, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, double LastReadDegree, double CurrentReadDegree, double UseDegrees, string Remark)
        {

            // Sends the editable columns of one charge detail, plus the session user, to
            // Charge_Calc_UpdateChargeDetail; any exception becomes Code -999.
            ReturnCode mReturnCode = new ReturnCode();

            try
            {
                ParameterList pList = new ParameterList();
                // ID is a long, but CustomerID and ChargeID are strings declared BigInt, so those
                // two must hold whole numbers.
                pList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                // ChargeSum and the three readings are doubles declared Decimal.
                pList.addParameter("@ChargeSum", SqlDbType.Decimal, 0, ChargeSum);
                pList.addParameter("@DiscountType", SqlDbType.VarChar, 20, DiscountType);
                // Discount (a double) and the ints IsCheck and CheckUserID are declared
                // VarChar(10), as are CheckDate and ChargeSource.
                pList.addParameter("@Discount", SqlDbType.VarChar, 10, Discount);
                pList.addParameter("@IsCheck", SqlDbType.VarChar, 10, IsCheck);
                pList.addParameter("@CheckUserID", SqlDbType.VarChar, 10, CheckUserID);
                pList.addParameter("@CheckDate", SqlDbType.VarChar, 10, CheckDate);
                pList.addParameter("@ChargeSource", SqlDbType.VarChar, 10, ChargeSource);
                pList.addParameter("@LastReadDegree", SqlDbType.Decimal, 0, LastReadDegree);
                pList.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 0, CurrentReadDegree);
                pList.addParameter("@UseDegrees", SqlDbType.Decimal, 0, UseDegrees);
                // The session object goes in unconverted, as in Charge_Calc_CancelClosing.
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"]);
                pList.addParameter("@Remark", SqlDbType.VarChar, 255, Remark);
                mReturnCode = DataSource.RunProc("Charge_Calc_UpdateChargeDetail", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;

        }

        /// <summary>
        /// 添加应收款
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="MeterID">计费表ID</param>
        /// <param name="ChargeID">标准ID</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldChargeDate">收费日</param>
        /// <param name="Price">价格</param>
        /// <param name="Amount">固定费用</param>
        /// <param name="ChargeSum">应收金额</param>
        /// <param name="DiscountType">减免类别</param>
        /// <param name="Discount">减免金额</param>
        /// <param name="Rate">费率</param>
        /// <param name="IsCheck">是否审核</param>
        /// <param name="CheckUserID">审核人ID</param>
        /// <param name="CheckDate">审核日期</param>
        /// <param name="ChargeSource">计费来源</param>
        /// <param name="LastReadDegree">上次读数</param>
        /// <param name="CurrentReadDegree">本次读数</param>
        /// <param name="UseDegrees">用量</param>
        /// <param name="Dynameter">表示数</param>
        /// <param name="UserID">修改人ID</param>
        /// <param name="DateString">DatastringHTML,【页面生成代码用】（统计类别，-1=按年统计，0=按月统计，正整数=按天统计，传入天数）</param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string MeterID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string Price, string Amount, string ChargeSum, string DiscountType, string Discount, string Rate, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, string LastReadDegree, string CurrentReadDegree, string UseDegrees, string Dynameter, string UserID, string DateString)
        {

            // Convenience overload: forwards to the full overload with DummyMeterID null and
            // Remark empty, and passes DateString through as DateStrig.
            return CustomerChargeDetailAdd(HouseID, CustomerID, MeterID, null, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, Price, Amount, ChargeSum, DiscountType, Discount, Rate, IsCheck, CheckUserID, CheckDate, ChargeSource, LastReadDegree, CurrentReadDegree, UseDegrees, Dynameter, UserID, "", DateString);

        }

        /// <summary>
        /// 添加应收款
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="MeterID">计费表ID</param>
        /// <param name="ChargeID">标准ID</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldChargeDate">收费日</param>
        /// <param name="Price">价格</param>
        /// <param name="Amount">固定费用</param>
        /// <param name="ChargeSum">应收金额</param>
        /// <param name="DiscountType">减免类别</param>
        /// <param name="Discount">减免金额</param>
        /// <param name="Rate">费率</param>
        /// <param name="IsCheck">是否审核</param>
        /// <param name="CheckUserID">审核人ID</param>
        /// <param name="CheckDate">审核日期</param>
        /// <param name="ChargeSource">计费来源</param>
        /// <param name="LastReadDegree">上次读数</param>
        /// <param name="CurrentReadDegree">本次读数</param>
        /// <param name="UseDegrees">用量</param>
        /// <param name="Dynameter">表示数</param>
        /// <param name="UserID">修改人ID</param>
        /// <param name="Remark">项目备注</param>
        /// <param name="DateStrig">DatastringHTML,【页面生成代码用】（统计类别，-1=按年统计，0=按月统计，正整数=按天统计，传入天数）</param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailAdd(string HouseID, string CustomerID, string MeterID,string DummyMeterID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string Price, string Amount, string ChargeSum, string DiscountType, string Discount, string Rate, int IsCheck, int CheckUserID, string CheckDate, string ChargeSource, string LastReadDegree, string CurrentReadDegree, string UseDegrees, string Dynameter, string UserID, string Remark, string DateStrig)
        {

            // Inserts one receivable through Charge_Calc_AddChargeDetail. All amounts arrive as
            // strings declared Decimal, so each must hold text convertible to a decimal.
            ReturnCode mReturnCode = new ReturnCode();

            try
            {
                ParameterList pList = new ParameterList();
                // HouseID, MeterID, DummyMeterID and ChargeID are declared BigInt, while
                // CustomerID stays VarChar(36) as in the calculation calls.
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                pList.addParameter("@MeterID", SqlDbType.BigInt, 0, MeterID);
                // DummyMeterID is null when the call comes through the shorter overload.
                pList.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, DummyMeterID);
                pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                pList.addParameter("@Price", SqlDbType.Decimal, 0, Price);
                pList.addParameter("@Amount", SqlDbType.Decimal, 0, Amount);
                pList.addParameter("@ChargeSum", SqlDbType.Decimal, 0, ChargeSum);
                pList.addParameter("@DiscountType", SqlDbType.VarChar, 20, DiscountType);
                pList.addParameter("@Discount", SqlDbType.Decimal, 0, Discount);
                pList.addParameter("@Rate", SqlDbType.Decimal, 0, Rate);
                // IsCheck and CheckUserID are ints declared VarChar(10), matching
                // CustomerChargeDetailUpdate.
                pList.addParameter("@IsCheck", SqlDbType.VarChar, 10, IsCheck);
                pList.addParameter("@CheckUserID", SqlDbType.VarChar, 10, CheckUserID);
                pList.addParameter("@CheckDate", SqlDbType.VarChar, 10, CheckDate);
                pList.addParameter("@ChargeSource", SqlDbType.VarChar, 10, ChargeSource);
                pList.addParameter("@LastReadDegree", SqlDbType.Decimal, 0, LastReadDegree);
                pList.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 0, CurrentReadDegree);
                pList.addParameter("@UseDegrees", SqlDbType.Decimal, 0, UseDegrees);
                pList.addParameter("@Dynameter", SqlDbType.Decimal, 0, Dynameter);
                // Unlike the other write methods, the acting user comes from the UserID argument
                // rather than the session, and it is declared Int rather than BigInt.
                pList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                pList.addParameter("@Remark", SqlDbType.VarChar, 255, Remark);
                pList.addParameter("@DateStrig", SqlDbType.VarChar, 0, DateStrig);
                mReturnCode = DataSource.RunProc("Charge_Calc_AddChargeDetail", pList);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;

        }

        /// <summary>
        /// 计算公摊
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CalcStartDate">书费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="CalcType">计算类型</param>
        /// <param name="ChargeID">标准ID</param>
        /// <param name="dt">公建表</param>
        /// <returns></returns>
        public ReturnCode CalcForAdministrator(string HouseID, string CustomerID, string CalcStartDate, string CalcEndDate, string CalcType, string ChargeID, DataTable dt)
        {
            // Runs Charge_Calc_Administrator with IsCalc 0 and a single ChargeID, and hands the
            // caller's dt to RunProc to receive the procedure's result.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter( "@HouseID", SqlDbType.BigInt, 0, HouseID);
                pList.addParameter( "@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                pList.addParameter( "@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter( "@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter( "@ShouldChargeDate", SqlDbType.VarChar, 10, "");
                // CalcType arrives as a string declared TinyInt, so it must hold a whole number
                // from 0 to 255.
                pList.addParameter( "@CalcType", SqlDbType.TinyInt, 0 ,CalcType);
                pList.addParameter( "@ChargeSource", SqlDbType.TinyInt, 0 ,1);
                pList.addParameter( "@IsCalc", SqlDbType.TinyInt, 0, 0);
                pList.addParameter( "@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pList.addParameter( "@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // The caller owns dt and reads the result from it; the ReturnCode reports the
                // outcome.
                mReturnCode = DataSource.RunProc( "Charge_Calc_Administrator", pList, dt);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                // This method stores the raw exception message, as do CalcForMeter,
                // QueryCustomerCharge, GetCustomerChargeNotes and both GetChargeDebtsBarchNotes.
                // The other ReturnCode methods pass the message through GetReplacedMessage first.
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 计费(单表)
        /// </summary>
        /// <param name="MeterID">表ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="LastReadDegree">上次度数</param>
        /// <param name="CurrentReadDegree">本次度数</param>
        /// <param name="UseDegrees">用量</param>
        /// <param name="ChargeID">标准ID</param>
        /// <param name="dt">数据表</param>
        /// <returns></returns>
        public ReturnCode CalcForMeter(string MeterID, string CustomerID, string LastReadDegree, string CurrentReadDegree, string UseDegrees, string ChargeID, DataTable dt)
        {
            // Calculates one meter for a given customer and charge standard through
            // Charge_Calc_Meter, returning the rows in dt.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter( "@MeterID", SqlDbType.VarChar, 40, MeterID);
                pList.addParameter( "@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                // A blank reading becomes 0. Otherwise Convert.ToDecimal parses with the current
                // culture, so "12.5" gives 12.5, while text such as "abc" throws FormatException
                // and ends as Code -999 below. The same rule applies to the next two readings.
                pList.addParameter( "@CurrentReadDegree", SqlDbType.Decimal, 14, string.IsNullOrEmpty(CurrentReadDegree) ? Convert.ToDecimal(0) : Convert.ToDecimal(CurrentReadDegree));
                pList.addParameter( "@LastReadDegree", SqlDbType.Decimal, 14, string.IsNullOrEmpty(LastReadDegree) ? Convert.ToDecimal(0) : Convert.ToDecimal(LastReadDegree));
                pList.addParameter( "@UseDegrees", SqlDbType.Decimal, 14, string.IsNullOrEmpty(UseDegrees) ? Convert.ToDecimal(0) : Convert.ToDecimal(UseDegrees));
                pList.addParameter( "@ShouldChargeDate", SqlDbType.VarChar, 10, "");
                pList.addParameter( "@ChargeSource", SqlDbType.TinyInt, 0, 1);
                pList.addParameter( "@IsCalc", SqlDbType.TinyInt, 0, 0);
                pList.addParameter( "@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pList.addParameter( "@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // dt receives the procedure's result; unlike Charge_Calc_Meter, CustomerID here is
                // the caller's value, not empty.
                mReturnCode = DataSource.RunProc( "Charge_Calc_Meter", pList, dt);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 获获取可管理房屋
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetPrecinctPermission(long userId)
        {
            // Returns a comma-separated list of house ids, or an empty string when nothing
            // matches. The two callers in this class replace an empty result with "0".
            string ids = string.Empty;
            StringBuilder sb = new StringBuilder();
            // The batch creates #tmp_Precinct, fills it, selects from it and drops it, so the
            // temporary table lasts only for this one batch.
            sb.Append("CREATE TABLE #tmp_Precinct(\r\n");
            sb.Append("HouseID BIGINT\r\n");
            sb.Append(")\r\n");
            sb.Append(";WITH cte AS\r\n");
            sb.Append("(\r\n");
            sb.Append("SELECT ID,ParentID,ResKind FROM dbo.CRM_HouseInfo  with(nolock) WHERE ID IN(\r\n");
            // Anchor rows are the houses assigned to this operator in CRM_OperatorHouse. userId is
            // a long, so AppendFormat writes only digits into the text.
            sb.AppendFormat("select HouseID from CRM_OperatorHouse  with(nolock) where OperatorCode = {0}\r\n", userId);
            sb.Append(")\r\n");
            sb.Append("UNION ALL\r\n");
            // The recursive step walks upward: each row pulls in its parent (b.ID = c.ParentID),
            // so the CTE holds the assigned houses plus all their ancestors. UNION ALL keeps
            // duplicates when two assigned houses share an ancestor.
            sb.Append("SELECT b.ID,b.ParentID,b.ResKind FROM dbo.CRM_HouseInfo b  with(nolock) \r\n");
            sb.Append("INNER JOIN cte c ON b.ID = c.ParentID\r\n");
            sb.Append(")\r\n");
            sb.Append("INSERT INTO #tmp_Precinct\r\n");
            // Only rows with ResKind = 1 survive. Example: assigned house 30 with parent 20
            // (ResKind 1) and grandparent 10 (ResKind 0) yields 20, plus 30 itself if its own
            // ResKind is 1.
            sb.Append("SELECT ID FROM cte WHERE ResKind = 1\r\n");
            sb.Append("select * from #tmp_Precinct\r\n");
            sb.Append("drop table #tmp_Precinct\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // The row check guards the comma trim below, so Substring never runs on an empty
            // string.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each id is converted with PublicFuction.CNullToInt and followed by a comma.
                    // An id that appears several times, through the UNION ALL, is appended several
                    // times.
                    ids += PublicFuction.CNullToInt(dt.Rows[i]["HouseID"]) + ",";
                }
                // Drops the trailing comma: rows 20, 20 and 45 build "20,20,45," and end as
                // "20,20,45".
                ids = ids.Substring(0, ids.Length - 1);
            }
            return ids;
        }

        /// <summary>
        /// 查询缴费明显
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="curPage">当前页</param>
        /// <param name="pageSize">每页显示行数</param>
        /// <param name="total">总行数</param>
        /// <returns></returns>
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID, int curPage, int pageSize, out int total)
        {
            return CustomerChargeDetailQuery(strWhere, HouseID, curPage, pageSize, 0, out total);
        }

        /// <summary>
        /// 查询缴费明显
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="curPage">当前页</param>
        /// <param name="pageSize">每页显示行数</param>
        /// <param name="isChargePaid">是否已付</param>
        /// <param name="total">总行数</param>
        /// <returns></returns>
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID, int curPage, int pageSize, int isChargePaid, out int total)
        {
            // A negative house id is treated as 0, which turns off the house-subtree filter below.
            if (HouseID < 0) { HouseID = 0; }
            string NeedRoleCheck = "";
            // Role probe: @count starts at 1. If any of the user's roles has rows in
            // System_RoleChargeItem, @count becomes the number of the user's roles that have none.
            // Example: roles R1 (has charge items) and R2 (has none) give 1; R1 alone gives 0; no
            // role with charge items leaves 1.
            string sql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock)  where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable isDTable = new DataTable();
            DataSource.Query(sql, pList, isDTable);
            // The probe always ends with one select of @count, so row 0 exists when the query
            // succeeds. A value of 0 means every role of the user is limited to listed charge
            // items, and only then is the charge-item filter added.
            if (PublicFuction.CNullToInt(isDTable.Rows[0][0]) == 0)
            {
                // Filters on d.ID, the charge item joined from the detail's ChargeItemID, keeping
                // only items listed for one of the user's roles. The user id is written directly
                // into the text.
                NeedRoleCheck = @" and d.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }

            StringBuilder strFrom = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            StringBuilder precinctSql = new StringBuilder();
            string ids = string.Empty;
            StringBuilder strSqlTempPrecinct = new StringBuilder();
            // For every user other than "1", GetPrecinctPermission supplies house ids and the
            // script loads them into @TempPrecinct through dbo.f_splitstr. An empty list is
            // replaced by "0" before it is split.
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                ids = GetPrecinctPermission(SystemUsers.UserID);
                ids = ids == "" ? "0" : ids;
                strSqlTempPrecinct.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                strSqlTempPrecinct.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                strSqlTempPrecinct.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + ids + "',','); ");
            }

            // With a positive HouseID, @TempHouse receives that house and all its descendants
            // through a downward recursive CTE (a.parentID = b.id), the opposite direction of the
            // walk in GetPrecinctPermission. The script reads @HouseID, so it must stay after the
            // Declare in strFrom.
            if (HouseID > 0)
            {
                precinctSql.AppendLine("declare @TempHouse table(HouseID bigint)");
                precinctSql.AppendLine(";with cte as (");
                precinctSql.AppendLine("    select ID from crm_houseinfo WITH(NOLOCK) WHERE id=@HouseID");
                precinctSql.AppendLine("    union all");
                precinctSql.AppendLine("    select a.ID from crm_houseInfo a WITH(NOLOCK)");
                precinctSql.AppendLine("    inner join cte b on a.parentID=b.id");
                precinctSql.AppendLine(")");
                precinctSql.AppendLine("insert into @TempHouse(HouseID)");
                precinctSql.AppendLine("select ID from cte");
            }

            // strCount replaces the select list, so the same FROM and WHERE text also yields the
            // total for the out parameter.
            string strCount = @"select count(*)
";
            // strFrom declares @HouseID as text and @UserID as a number, then adds the
            // house-subtree script. The count query and the page query both start with it, so they
            // filter identically.
            strFrom.Append(@"Declare @HouseID varchar(200)
Set @HouseID='" + HouseID + @"'
Declare @UserID BigInt
Set @UserID=" + SystemUsers.UserID + @"
" + precinctSql.ToString());
            sb.Append(strFrom);
            // ROW_NUMBER numbers rows by house order (y.OrderStr), then customer id, then
            // CalcStartDate; paging works on this Num. IsPaid 0 and 1 get their own labels and any
            // other value gets the third. ftype depends on whether the matching move-in row has a
            // GetHouseDate later than 1900-01-01; a missing row or date counts as 1900-01-01.
            sb.Append(@"SELECT * FROM (
SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID,  a.*,case when a.IsPaid = 0 then '未缴清' when a.IsPaid = 1 then '部分缴清' else '已缴清' end 
IsPaidName,case when a.IsCheck = 0 then '否' else '是' end IsCheckName,
case when a.IsClosing = 0 then '未结账' else '已结账' end IsClosingName,case when a.IsEdit=0 then '未' else '已' 
end IsEditName,b.CustomerName,y.HouseName,c.ChargeName,g.HouseName MainHouseName, e.MeterID MeterName,d.ChargeItemTypeID 
,(case when  isnull(mmaster.GetHouseDate,'1900-01-01')>'1900-01-01' then '真实' else '虚拟' end) ftype 
");
            // Each detail links to its customer, standard, charge item (d, used by the role
            // filter), meter, the customer's own house (g) and the move-in row for the same
            // customer and house.
            strSql.Append(@"from Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) 
left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID 
left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID 
left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID 
left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID  
left join Wygl_Tenement_MoveInMaster mmaster WITH(NOLOCK) on mmaster.CustomerID=a.CustomerID and mmaster.HouseID=a.HouseID  
");
            if (HouseID > 0)
            {
                // The inner join to @TempHouse limits details to the chosen subtree, and y is then
                // joined through that table. In both branches the IsDelete check drops details on
                // houses flagged as deleted.
                strSql.AppendLine("inner join @TempHouse hh on hh.HouseID=a.HouseID ");
                strSql.AppendLine("inner join CRM_HouseInfo y WITH(NOLOCK) on hh.HouseID = y.ID and isnull(y.IsDelete,0)=0 \r\n");
            }
            else
            {
                strSql.Append(@"inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0 
");
            }
            // a.PrecinctID must be one of the ids in @TempPrecinct. User "1" gets the no-op Where
            // 1=1 instead, so the AND fragments that follow still attach.
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                strSql.AppendLine(" where a.PrecinctID IN (SELECT PrecinctID FROM @TempPrecinct)");
            }
            else
            {
                strSql.Append(@"Where 1=1
");
            }
            // isChargePaid 1 keeps details whose IsPaid is not 2 and whose calculation period
            // ended before now. The overload without this argument passes 0.
            if (isChargePaid == 1)
            {
                strSql.Append(" AND a.IsPaid <> 2 AND a.CalcEndDate < GETDATE() \r\n");
            }
            // strWhere is spliced in raw, so it must be empty or start with AND. NeedRoleCheck
            // follows it and also starts with "and".
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(strWhere);
            }
            strSql.Append(NeedRoleCheck);
            sb.Append(strSql);
            // Closes the derived table t. The page filter keeps Num in ((curPage-1)*pageSize,
            // curPage*pageSize]. Example: curPage 3 and pageSize 20 give Num 41 to 60; curPage 0
            // gives an empty page.
            sb.Append(" ) t\r\n");
            sb.AppendFormat(@"WHERE t.Num > ({0}-1)*{1} AND t.Num <= {0}*{1} 
", curPage, pageSize);

            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            // Count query: the precinct script, the declarations, select count(*) and the shared
            // FROM/WHERE text, with no paging, so total covers every matching row.
            DataSource.Query(strSqlTempPrecinct.ToString() + strFrom + strCount + strSql, null, dt2);
            // total is the first cell of the count result.
            total = PublicFuction.CNullToInt(dt2.Rows[0][0]);
            // Page query: the same precinct prefix plus the numbered select. @TempPrecinct exists
            // only within one batch, which is why strSqlTempPrecinct is prepended to both queries.
            DataSource.Query(strSqlTempPrecinct.ToString() + sb.ToString(), null, dt1);


            return dt1;
        }

        /// <summary>
        /// 查询缴费明显
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerChargeDetailQuery(string strWhere, int HouseID)
        {
            // Returns every matching detail without paging; a negative HouseID becomes 0 as in the
            // paged overload.
            if (HouseID < 0) { HouseID = 0; }
            StringBuilder sb = new StringBuilder();
            StringBuilder strFrom = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            string ids = string.Empty;
            StringBuilder strSqlTempPrecinct = new StringBuilder();
            // Same precinct list for users other than "1" as in the paged query, prepended to the
            // batch below.
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                ids = GetPrecinctPermission(SystemUsers.UserID);
                ids = ids == "" ? "0" : ids;
                strSqlTempPrecinct.AppendLine("DECLARE @TempPrecinct TABLE (PrecinctID BIGINT)");
                strSqlTempPrecinct.AppendLine("INSERT INTO @TempPrecinct(PrecinctID)");
                strSqlTempPrecinct.AppendLine("SELECT F1 FROM dbo.f_splitstr('" + ids + "',','); ");
            }
            // Same declarations as the paged query but without the @TempHouse script; the house
            // filter here matches AncestorID paths instead.
            strFrom.Append(@"Declare @HouseID varchar(200)
Set @HouseID='" + HouseID + @"'
Declare @UserID BigInt
Set @UserID=" + SystemUsers.UserID + @"
");
            sb.Append(strFrom);
            sb.Append(@"SELECT * FROM (
SELECT ROW_NUMBER() OVER(ORDER BY y.OrderStr,b.ID,a.CalcStartDate) AS Num, A.ID AS CID,  a.*,case when a.IsPaid = 0 then '未缴清' when a.IsPaid = 1 then '部分缴清' else '已缴清' end 
IsPaidName,case when a.IsCheck = 0 then '否' else '是' end IsCheckName,
case when a.IsClosing = 0 then '未结账' else '已结账' end IsClosingName,case when a.IsEdit=0 then '未' else '已' 
end IsEditName,b.CustomerName,y.HouseName,c.ChargeName,g.HouseName MainHouseName,e.MeterID MeterName,d.ChargeItemTypeID 
");
            // The inner join to CRM_OperatorHouse applies to every user, including "1". A detail
            // passes when its house path lies under an operator house, or when the operator house
            // equals the detail's PrecinctID. Example: y path '|1|5|12|' matches operator
            // AncestorID '|1|' with HouseID 5 through '%|1|5|%'. Houses whose AncestorID is '|0|'
            // fail the path test.
            strSql.Append(@"from Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) 
left join Wygl_Tenement_CustomerInfo b WITH(NOLOCK) on a.CustomerID = b.ID 
left join Wygl_Charge_ChargeStandard c WITH(NOLOCK) on a.ChargeID = c.ID 
left join Wygl_Charge_ChargeItem d WITH(NOLOCK) on d.ID = a.ChargeItemID 
left join Wygl_Charge_HouseMeter e WITH(NOLOCK) on e.ID = a.MeterID  
left join CRM_HouseInfo g WITH(NOLOCK) on g.ID = b.HouseID  
inner join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID and isnull(y.IsDelete,0)=0 
INNER JOIN CRM_OperatorHouse z WITH(NOLOCK) ON ((y.AncestorID+CONVERT(VARCHAR(100),y.ID)+'|' like '%'+z.AncestorID + CONVERT(VARCHAR(100),z.HouseID) + '|%' AND y.AncestorID <> '|0|') OR z.HouseID = a.PrecinctID) AND z.OperatorCode = @UserID 
");
            // Users other than "1" are further limited by @TempPrecinct; user "1" gets Where 1=1.
            if (!SystemUsers.UserID.ToString().Equals("1"))
            {
                strSql.AppendLine(" where a.PrecinctID IN (SELECT PrecinctID FROM @TempPrecinct)");
            }
            else
            {
                strSql.Append(@"Where 1=1
");
            }
            if (HouseID > 0)
            {
                // Path match for the chosen house: y.AncestorID '|1|5|' plus ID 12 plus '|' gives
                // '|1|5|12|', which matches '%|5|%' for HouseID 5. The house itself and everything
                // below it pass.
                strSql.Append(@"And (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + @HouseID + '|%')
");
            }
            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere is appended raw and must be empty or begin with AND.
                strSql.Append(strWhere);
            }
            sb.Append(strSql);
            // Closes t with no page filter; Num is still computed and returned as a column.
            sb.Append(" ) t\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strSqlTempPrecinct.ToString() + sb.ToString(), null, dt);
            return dt;
        }
       
        /// <summary>
        /// 查合计缴费明显
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerChargeDetailQuerySum(string strWhere, int HouseID)
        {
            // Totals amount, chargesum, discount and actualchargesum per charge item name and per
            // combination of the three dates.
            string strSql = string.Empty;
            if (HouseID < 0) { HouseID = 0; }
            // The session user id is written into the script text. This method has no try block,
            // so a missing entry surfaces to the caller as NullReferenceException.
            strSql += @"Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
select d.ChargeItemName,a.calcstartdate,a.calcenddate,a.shouldchargedate,sum(amount) amount,sum(chargesum) chargesum,sum(discount) discount,sum(actualchargesum) actualchargesum  
from Wygl_Charge_CustomerChargedetail a  with(nolock) 
left join Wygl_Tenement_CustomerInfo b  with(nolock) on a.CustomerID = b.ID 
inner join Wygl_Charge_ChargeItem d  with(nolock) on d.ID = a.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on e.ID = a.MeterID 
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // Users other than "1" see details whose PrecinctID is one of their
                // CRM_OperatorHouse houses directly, without the ancestor walk used by
                // GetPrecinctPermission.
                strSql += @"where a.PrecinctID in (select HouseID from CRM_OperatorHouse  with(nolock) where operatorcode = @UserID) 
";
            }
            else
            {
                strSql += " Where 1=1 ";
            }
            if (HouseID > 0)
            {
                // Same AncestorID path match as in CustomerChargeDetailQuery: the chosen house and
                // its descendants pass.
                strSql += @" And (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + @HouseID + '|%') 
";
            }
            // strWhere must start with AND and end with whitespace, because "group By" is appended
            // with no leading space.
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql += strWhere;
            }
            strSql += "group By d.ChargeItemName, a.CalcStartDate, a.CalcEndDate, a.ShouldChargeDate";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询客户缴费余额情况
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalance(string strWhere, int HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;
            // Filter values are pulled out of strWhere by name through
            // PublicFrame.GetParaValueByName and bound as parameters. strWhere itself is never
            // spliced into SQL in this method.
            string BeginDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItem = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            BelleRia.Base.ParameterList Parmlist = new BelleRia.Base.ParameterList();

            Parmlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, BeginDate);

            Parmlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, EndDate);

            Parmlist.addParameter("@RealDoDate", System.Data.SqlDbType.VarChar, 20, RealDoDate);

            Parmlist.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);

            // IsOnlyCheck and the charge item go through CNullToInt and CNullToInt64, so the
            // conversion to numbers happens here rather than in the procedure.
            Parmlist.addParameter("@IsOnlyCheck", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOnlyCheck));

            Parmlist.addParameter("@ChargeItemID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItem));

            // This overload sends HouseID as BigInt; the string overload below sends it as
            // VarChar.
            Parmlist.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            Parmlist.addParameter("@PrecinctIDS", System.Data.SqlDbType.VarChar, 0, PrecinctIDS);
            Parmlist.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, CustomerType);
            // UserID goes through CNullToInt64 rather than ToString.
            Parmlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            DataTable blanaceDt = new DataTable();
            // The report comes back in blanaceDt; rtcode is not returned.
            ReturnCode rtcode = DataSource.RunProc("Charge_Report_CustomerPaymentBalance", Parmlist, blanaceDt);
            return blanaceDt;
        }

        /// <summary>
        /// 查询客户缴费余额情况
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalance(string strWhere, string HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;
            string BeginDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItem = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "CustomerType");


            BelleRia.Base.ParameterList Parmlist = new BelleRia.Base.ParameterList();

            Parmlist.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 20, BeginDate);

            Parmlist.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, EndDate);

            Parmlist.addParameter("@RealDoDate", System.Data.SqlDbType.VarChar, 20, RealDoDate);

            Parmlist.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, CustomerName);

            Parmlist.addParameter("@IsOnlyCheck", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOnlyCheck));

            Parmlist.addParameter("@ChargeItemID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItem));

            // Differs from the int overload only here: HouseID is bound as VarChar instead of
            // BigInt.
            Parmlist.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 0, HouseID);
            Parmlist.addParameter("@PrecinctIDS", System.Data.SqlDbType.VarChar, 0, PrecinctIDS);
            Parmlist.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, CustomerType);
            Parmlist.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

            DataTable blanaceDt = new DataTable();
            ReturnCode rtcode = DataSource.RunProc("Charge_Report_CustomerPaymentBalance", Parmlist, blanaceDt);
            return blanaceDt;
        }
        /// <summary>
        /// 查询客户缴费余额情况
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalance(string strWhere, int HouseID, string PrecinctIDS)
        {
            // Forwards with an empty IsOnlyCheck.
            return CustomerPaymentBalance(strWhere, HouseID, "", PrecinctIDS);
        }


        /// <summary>
        /// 查询客户缴费余额情况
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalance(string strWhere, string HouseID, string PrecinctIDS)
        {
            // Forwards with an empty IsOnlyCheck to the string-HouseID overload.
            return CustomerPaymentBalance(strWhere, HouseID, "", PrecinctIDS);
        }

        /// <summary>
        /// 查询客户缴费余额情况（按房间）
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, int HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;
            // Builds one T-SQL batch that assembles a per customer, house and charge item balance
            // report in #temp, adds a total row, returns the kept rows and drops #temp. The filter
            // values come out of strWhere by name.
            string BeginDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItem = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            // Only filter values go into pList. @HouseID and @UserID are declared inside the
            // script text instead, which is why HouseID can be clamped after this point.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            pList.addParameter("@RealDoDate", SqlDbType.VarChar, 20, RealDoDate);
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItem));
            pList.addParameter("@PrecinctIDS", SqlDbType.VarChar, 0, PrecinctIDS);

            if (HouseID < 0) { HouseID = 0; }
            // The columns come from the subqueries below. actualchargesum is z.ChargeSum for
            // details inside the period; chargepaid is d; TotalPaid is m; TotalCharge is i; debt
            // is n. dischargesum is z.actualchargesum minus h, and chargebalance is m minus i
            // minus n. balance starts at the placeholder 99999999999999.00, which the update below
            // overwrites on every row; sumflag 1 marks ordinary rows.
            strSql += @" Declare @HouseID varchar(200) 
            Set @HouseID='" + HouseID + @"' 
            Declare @UserID BigInt 
            Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
            select a.customerid,f.customername,a.houseid, isnull(t.HouseName, g.housename) housename,a.chargeitemid,isnull(j.chargeitemname,'综合预收款') chargeitemname,isnull(z.ChargeSum,0) actualchargesum ,isnull(d.chargepaid,0) chargepaid ,isnull(m.chargepaid,0) TotalPaid,isnull(i.chargepaid,0) TotalCharge,isnull(n.chargepaid,0) debt, 
            isnull(z.actualchargesum,0) - isnull(h.chargepaid,0.00) dischargesum ,99999999999999.00 balance ,isnull(m.chargepaid,0)-isnull(i.chargepaid,0)- isnull(n.chargepaid,0) chargebalance , 1 sumflag 
            ,isnull(m.Discount,0) TotalDiscount  into #temp 
            from  
            ( 
            select distinct a.customerid,a.HouseID,isnull(d.chargeitemid  ,0) chargeitemid   
            from wygl_charge_customerchargedetail a 
            left join wygl_charge_chargestandard d on a.chargeid = d.id 
            left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
";


            // For users other than "1", x matches operator houses above or below the detail's
            // house. x.AncestorID containing '|'+y.id+'|' means y lies above x; y's path
            // containing x.HouseID means x lies above y. The where clause below then requires
            // x.operatorcode to be the user.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
            }

            // where 1=1 lets every optional condition start with "and". This branch yields
            // distinct (customer, house, charge item) triples from charge details, with the item
            // taken from the standard and a null item mapped to 0.
            strSql += " where 1=1   \n";


            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {


                strSql += "   and x.operatorcode = @UserID \n";
            }

            // The name filter is a contains match on @CustomerName; the item filter compares
            // a.ChargeItemID with @ChargeItemID.
            if (CustomerName != "") strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (ChargeItem != "") strSql += " and a.ChargeItemID = @ChargeItemID\n";


            string sWhere = "";

            // CustomerType is scanned for the digits 1 to 6. Each digit present adds a test that
            // the same position of b.CustomerType is '1', and the tests are ORed inside one AND
            // group. Example: "13" gives And ( Substring(b.CustomerType,1,1)='1' OR
            // Substring(b.CustomerType,3,1)='1' ).
            if (CustomerType != "")
            {

                sWhere = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " And ( Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,6,1)='1' ";

                }
                strSql += sWhere + " ) \n";

            }


            // The chosen house and its descendants pass by AncestorID path, as in the other
            // queries.
            if (HouseID > 0)
            {
                strSql += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            // When PrecinctIDS is given, it is split by dbo.f_splitstr and restricts a.PrecinctID.
            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += @" AND a.PrecinctID IN(SELECT F1 FROM dbo.f_splitstr(@PrecinctIDS,',')) ";
            }
            // UNION adds triples from prepayment rows that are not canceled, under the same
            // filters, and removes duplicates. A customer with only a prepayment still gets a row,
            // named by the fixed fallback label when the item id matches no charge item.
            strSql += @" union 
select distinct a.customerid,a.houseid,a.chargeitemid  
from wygl_charge_prepaymentdetail a 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
            }

            strSql += " where 1=1  and isnull(a.IsCanceled,0)  <> 1   \n";


            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {


                strSql += "   and x.operatorcode = @UserID \n";
            }

            if (CustomerName != "") strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (ChargeItem != "") strSql += " and a.ChargeItemID = @ChargeItemID\n";
            sWhere = "";
            if (CustomerType != "")
            {
                sWhere = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " And ( Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,6,1)='1' ";

                }

                strSql += sWhere + " ) \n";


            }

            if (HouseID > 0)
            {
                strSql += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += @" AND a.PrecinctID IN(SELECT F1 FROM dbo.f_splitstr(@PrecinctIDS,',')) ";
            }
            // z sums details whose calcstartdate is on or after @BeginDate and whose calcenddate
            // is on or before @EndDate, per triple.
            strSql += @" ) a 
left join 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum) actualchargesum,sum(a.ChargeSum) ChargeSum ,sum(paidchargesum) paidchargesum,sum(a.actualchargesum - paidchargesum) dischargesum  
from wygl_charge_customerchargedetail a ";
            strSql += @" where calcstartdate >=@BeginDate and calcenddate <=@EndDate  
";
            // IsOnlyCheck "1" adds IsCheck in(1) to z, i and n. Any other value, including the
            // empty string from the shorter overloads, adds nothing; a null IsOnlyCheck would
            // throw on Equals.
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }

            // d sums payments dated from @BeginDate to @RealDoDate that are neither canceled nor
            // IsEnterAccount 2, keyed through the standard's item. h sums such payments whose
            // detail lies inside the period; unlike the other subqueries, it repeats the name and
            // type filters added below.
            strSql += @" group by a.customerid,a.chargeitemid,a.houseid) z on a.customerid = z.customerid and a.HouseID = z.HouseID and a.chargeitemid = z.chargeitemid    
left join  --本计费周期后的已缴金额，即余额  
(select a.chargeitemid,a.customerid ,a.houseid,sum(paidchargesum) chargebalance  
from wygl_charge_customerchargedetail a   
where a.calcstartdate >@EndDate and a.customerid <> 0   
and a.id in ( select distinct chargedetailid from wygl_charge_chargepayment b where a.id = b.chargedetailid and a.customerid = b.customerid and b.realdodate <=@RealDoDate )  
group by a.customerid,a.houseid,a.chargeitemid) c on a.customerid = c.customerid and a.HouseID = c.HouseID and a.chargeitemid = c.chargeitemid   
left join --在某个日期内的本月已缴金额  
(select customerid,a.houseid,isnull(b.chargeitemid,0) chargeitemid,sum(chargepaid) chargepaid from wygl_charge_chargepayment a  
left join wygl_charge_chargestandard b on a.chargeid = b.id  
where realdodate >= @BeginDate and realdodate <=@RealDoDate and  iscanceled = 0  and IsEnterAccount <> 2 
group by customerid,a.houseid,b.chargeItemid) d on a.customerid=d.customerid and a.HouseID = d.HouseID and a.chargeitemid = d.chargeitemid   
left join --已收金额
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid 
from wygl_charge_chargepayment a  
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
left join wygl_charge_customerchargedetail c on a.chargedetailid = c.id 
where iscanceled = 0  and c.calcstartdate >=@BeginDate and c.calcenddate <=@EndDate  
and a.realdodate <=@RealDoDate and a.IsEnterAccount <> 2 
";
            if (CustomerName != "")
                strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (CustomerType != "")
            {
                // This copy of the type filter seeds the group with 1=0 and adds one OR per digit,
                // so "13" gives and ( 1=0 or ...,1,1)='1' or ...,3,1)='1' ). A value holding none
                // of the digits yields and ( 1=0 ), which leaves h empty.
                sWhere = "  and ( 1=0 ";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " or  Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += "or Substring(b.CustomerType,6,1)='1' ";

                }
                strSql += sWhere + " ) \n";


            }


            // m is the cumulative total of payments and discounts up to @RealDoDate, with no lower
            // date bound. i sums paidchargesum of details ending by @EndDate.
            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) h on  a.customerid=h.customerid and a.HouseID = h.HouseID and a.chargeitemid = h.chargeitemid  
left join --累计缴纳金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid ,sum(isnull(a.Discount,0)) Discount  
from wygl_charge_chargepayment a   
 left join wygl_charge_chargestandard b on a.chargeid = b.id 
where iscanceled = 0   
and a.realdodate <=@RealDoDate  and a.IsEnterAccount <> 2 
group by a.customerid,a.houseid,a.chargeitemid) m on  a.customerid=m.customerid and a.HouseID = m.HouseID and a.chargeitemid = 
 m.chargeitemid   
left join --累计已付的金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.paidchargesum) chargepaid  
from wygl_charge_customerchargedetail a    
where a.calcenddate <=@EndDate   
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }
            // n sums actualchargesum minus paidchargesum of details ending by @EndDate; that
            // outstanding amount becomes debt.
            strSql += @"  group by a.customerid,a.houseid,a.chargeitemid) i on  a.customerid=i.customerid and a.HouseID = i.HouseID and a.chargeitemid = 
 i.chargeitemid   
left join --累计历史欠费 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum-a.paidchargesum) chargepaid  
from wygl_charge_customerchargedetail a    
where a.calcenddate <=@EndDate   
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }
            // After the joins, housename prefers the BelongHouseID house from the sales row over
            // the detail's own house. The update sets balance to the prepayment occurbalance total
            // up to @RealDoDate (0 when none) and adds it into chargebalance: m 500, i 300, n 100
            // and prepayment 50 give 100 + 50 = 150. A total row (customerid 2147483647, houseid
            // -1, sumflag 0) sums all #temp rows, including rows the final filter drops. Sorting
            // by sumflag puts the total row first.
            strSql += @"  group by a.customerid,a.houseid,a.chargeitemid) n on  a.customerid=n.customerid and a.HouseID = n.HouseID and a.chargeitemid = 
 n.chargeitemid   
left join  
 wygl_tenement_customerinfo f  on a.customerid = f.id   
left join   
 crm_houseinfo g on a.houseid = g.id  
left join
Wygl_Tenement_Sales s on s.HouseID = a.houseid and s.TenementStatus = 1 and s.BelongHouseID > 0
left join
CRM_HouseInfo t on t.ID = s.BelongHouseID
 left join  
 wygl_charge_chargeitem j on a.chargeitemid = j.id  
 order by g.orderstr  
update #temp set balance = isnull(c.balance,0) , chargebalance = chargebalance + isnull(c.balance,0) 
from #temp a  
left join (select a.customerid,a.HouseID,a.chargeitemid,isnull(sum(occurbalance),0) balance  
from wygl_charge_prepaymentdetail a 
where  isnull(a.IsCanceled,0)  <> 1  and Operatordate <=@RealDoDate  and a.IsEnterAccount <> 2 
and a.customerid in ( select customerid from #temp ) 
group by a.customerid,a.chargeItemid,a.HouseID  
 ) c  
 on a.customerid = c.customerid and a.chargeitemid = c.chargeitemid and a.Houseid = c.HouseID 
insert into #temp  
select 2147483647,'汇总',-1,'-',0,'-',sum(actualchargesum),sum(chargepaid),sum(TotalPaid),sum(TotalCharge),sum(debt),sum(dischargesum),sum(balance),sum(chargebalance),0,sum(TotalDiscount) 
from #temp 
select * from #temp where customerid >= 0 and actualchargesum + chargepaid+TotalPaid+TotalCharge+debt+dischargesum+balance > 0  order by sumflag 
drop table #temp 
";
            DataTable dt = new DataTable();
            // Only the filter values are bound; the user id and house id sit in the script as
            // literals.
            DataSource.Query(strSql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 查询客户缴费余额情况（按房间）
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, string HouseID, string IsOnlyCheck, string PrecinctIDS)
        {
            string strSql = string.Empty;
            // Same report as the int overload, but HouseID may list several comma-separated house
            // ids, and the subtree comes from a recursive CTE instead of an AncestorID match.
            string BeginDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "BeginDate");
            string EndDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "EndDate");
            string CustomerName = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "b_sCustomerName_l");
            string ChargeItem = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "a_iChargeItemID_e");
            string RealDoDate = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "RealDoDate");
            string CustomerType = new BelleRia.PublicFrame().GetParaValueByName(strWhere, "CustomerType");

            // An empty HouseID becomes "0", which turns the house filter off below; a null HouseID
            // would throw on Length.
            if (HouseID.Length <= 0) { HouseID = "0"; }

            ParameterList pList = new ParameterList();
            pList.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
            pList.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            pList.addParameter("@RealDoDate", SqlDbType.VarChar, 20, RealDoDate);
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
            pList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeItem));
            // The id list is bound as @HouseIDs; this script declares no @HouseID variable.
            pList.addParameter("@HouseIDs", SqlDbType.VarChar, 0, HouseID);
            pList.addParameter("@PrecinctIDS", SqlDbType.VarChar, 0, PrecinctIDS);

            strSql += @" Declare @UserID BigInt 
            Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
            ";
            // tmp holds each listed house and all its descendants. A CTE is visible only to the
            // single statement that follows it, here the SELECT ... INTO #temp, so both union
            // branches that test tmp sit inside that statement.
            if (HouseID.Length > 0 && HouseID != "0")
            {
                strSql += @";With tmp As ( 
Select ID From CRM_HouseInfo Where ID IN(SELECT F1 FROM dbo.f_splitstr(@HouseIDs,',')) 
Union All 
Select A.ID From CRM_HouseInfo A 
Inner Join tmp B On A.ParentID=B.ID) 
 ";
            }

            strSql += @" 
select a.customerid,f.customername,a.houseid, isnull(t.HouseName, g.housename) housename,a.chargeitemid,isnull(j.chargeitemname,'综合预收款') chargeitemname,isnull(z.ChargeSum,0) actualchargesum ,isnull(d.chargepaid,0) chargepaid ,isnull(m.chargepaid,0) TotalPaid,isnull(i.chargepaid,0) TotalCharge,isnull(n.chargepaid,0) debt, 
isnull(z.actualchargesum,0) - isnull(h.chargepaid,0.00) dischargesum ,99999999999999.00 balance ,isnull(m.chargepaid,0)-isnull(i.chargepaid,0)- isnull(n.chargepaid,0) chargebalance , 1 sumflag 
,isnull(m.Discount,0) TotalDiscount  into #temp 
from  
( 
select distinct a.customerid,a.HouseID,isnull(d.chargeitemid  ,0) chargeitemid   
from wygl_charge_customerchargedetail a 
left join wygl_charge_chargestandard d on a.chargeid = d.id 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
";


            // Same operator-house match as in the int overload: the operator's house must lie
            // above or below the detail's house.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
            }

            strSql += " where 1=1   \n";


            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {


                strSql += "   and x.operatorcode = @UserID \n";
            }

            if (CustomerName != "") strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (ChargeItem != "") strSql += " and a.ChargeItemID = @ChargeItemID\n";


            string sWhere = "";

            // Same digit-by-digit CustomerType group as in the int overload.
            if (CustomerType != "")
            {

                sWhere = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " And ( Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,6,1)='1' ";

                }
                strSql += sWhere + " ) \n";

            }


            if (HouseID.Length > 0 && HouseID != "0")
            {
                // exists compares tmp.ID, converted to text, with a.HouseID.
                strSql += @"  And exists (select 1 from tmp where  convert(varchar,tmp.ID)=a.HouseID)  
";
            }

            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += @" AND a.PrecinctID IN(SELECT F1 FROM dbo.f_splitstr(@PrecinctIDS,',')) ";
            }
            // Prepayment branch, with the same filters as the charge-detail branch.
            strSql += @" union 
select distinct a.customerid,a.houseid,a.chargeitemid  
from wygl_charge_prepaymentdetail a 
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
";
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += " Left join crm_operatorhouse x on  x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n";
            }

            strSql += " where 1=1  and isnull(a.IsCanceled,0)  <> 1   \n";


            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {

                strSql += "   and x.operatorcode = @UserID \n";
            }

            if (CustomerName != "") strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (ChargeItem != "") strSql += " and a.ChargeItemID = @ChargeItemID\n";
            sWhere = "";
            if (CustomerType != "")
            {
                sWhere = "";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " And ( Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += sWhere.Equals("") ? " And ( " : " OR ";
                    sWhere += " Substring(b.CustomerType,6,1)='1' ";

                }

                strSql += sWhere + " ) \n";


            }

            if (HouseID.Length > 0 && HouseID != "0")
            {
                strSql += @"  And exists (select 1 from tmp where convert(varchar,tmp.ID)=a.HouseID)  
";
            }
            if (!string.IsNullOrEmpty(PrecinctIDS))
            {
                strSql += @" AND a.PrecinctID IN(SELECT F1 FROM dbo.f_splitstr(@PrecinctIDS,',')) ";
            }
            // From here the subqueries z, c, d, h, m, i and n, the balance update, the total row
            // and the final select match the int overload.
            strSql += @" ) a 
left join 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum) actualchargesum,sum(a.ChargeSum) ChargeSum ,sum(paidchargesum) paidchargesum,sum(a.actualchargesum - paidchargesum) dischargesum  
from wygl_charge_customerchargedetail a ";
            strSql += @" where calcstartdate >=@BeginDate and calcenddate <=@EndDate  
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }

            strSql += @" group by a.customerid,a.chargeitemid,a.houseid) z on a.customerid = z.customerid and a.HouseID = z.HouseID and a.chargeitemid = z.chargeitemid    
left join  --本计费周期后的已缴金额，即余额  
(select a.chargeitemid,a.customerid ,a.houseid,sum(paidchargesum) chargebalance  
from wygl_charge_customerchargedetail a   
where a.calcstartdate >@EndDate and a.customerid <> 0   
and a.id in ( select distinct chargedetailid from wygl_charge_chargepayment b where a.id = b.chargedetailid and a.customerid = b.customerid and b.realdodate <=@RealDoDate )  
group by a.customerid,a.houseid,a.chargeitemid) c on a.customerid = c.customerid and a.HouseID = c.HouseID and a.chargeitemid = c.chargeitemid   
left join --在某个日期内的本月已缴金额  
(select customerid,a.houseid,isnull(b.chargeitemid,0) chargeitemid,sum(chargepaid) chargepaid from wygl_charge_chargepayment a  
left join wygl_charge_chargestandard b on a.chargeid = b.id  
where realdodate >= @BeginDate and realdodate <=@RealDoDate and  iscanceled = 0  and IsEnterAccount <> 2 
group by customerid,a.houseid,b.chargeItemid) d on a.customerid=d.customerid and a.HouseID = d.HouseID and a.chargeitemid = d.chargeitemid   
left join --已收金额
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid 
from wygl_charge_chargepayment a  
left join wygl_tenement_customerinfo b on a.customerid = b.id  
left join CRM_HouseInfo y on a.HouseID = y.ID 
left join wygl_charge_customerchargedetail c on a.chargedetailid = c.id 
where iscanceled = 0  and c.calcstartdate >=@BeginDate and c.calcenddate <=@EndDate  
and a.realdodate <=@RealDoDate and a.IsEnterAccount <> 2 
";
            if (CustomerName != "")
                strSql += " and b.customername like '%' + @CustomerName + '%'  \n";
            if (CustomerType != "")
            {
                sWhere = "  and ( 1=0 ";
                if (CustomerType.IndexOf("1") >= 0)
                {
                    sWhere += " or  Substring(b.CustomerType,1,1)='1' ";

                }
                if (CustomerType.IndexOf("2") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,2,1)='1' ";

                }
                if (CustomerType.IndexOf("3") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,3,1)='1' ";

                }
                if (CustomerType.IndexOf("4") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,4,1)='1' ";

                }
                if (CustomerType.IndexOf("5") >= 0)
                {
                    sWhere += " or Substring(b.CustomerType,5,1)='1' ";

                }
                if (CustomerType.IndexOf("6") >= 0)
                {
                    sWhere += "or Substring(b.CustomerType,6,1)='1' ";

                }
                strSql += sWhere + " ) \n";


            }


            strSql += @" group by a.customerid,a.houseid,a.chargeitemid) h on  a.customerid=h.customerid and a.HouseID = h.HouseID and a.chargeitemid = h.chargeitemid  
left join --累计缴纳金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(isnull(a.chargepaid,0)) chargepaid ,sum(isnull(a.Discount,0)) Discount  
from wygl_charge_chargepayment a   
 left join wygl_charge_chargestandard b on a.chargeid = b.id 
where iscanceled = 0   
and a.realdodate <=@RealDoDate  and a.IsEnterAccount <> 2 
group by a.customerid,a.houseid,a.chargeitemid) m on  a.customerid=m.customerid and a.HouseID = m.HouseID and a.chargeitemid = 
 m.chargeitemid   
left join --累计已付的金额 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.paidchargesum) chargepaid  
from wygl_charge_customerchargedetail a    
where a.calcenddate <=@EndDate   
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }
            strSql += @"  group by a.customerid,a.houseid,a.chargeitemid) i on  a.customerid=i.customerid and a.HouseID = i.HouseID and a.chargeitemid = 
 i.chargeitemid   
left join --累计历史欠费 
(select a.chargeitemid,a.customerid,a.houseid,sum(a.actualchargesum-a.paidchargesum) chargepaid  
from wygl_charge_customerchargedetail a    
where a.calcenddate <=@EndDate   
";
            if (IsOnlyCheck.Equals("1"))
            {
                strSql += @"and a.IsCheck in(" + IsOnlyCheck + @") 
";
            }
            strSql += @"  group by a.customerid,a.houseid,a.chargeitemid) n on  a.customerid=n.customerid and a.HouseID = n.HouseID and a.chargeitemid = 
 n.chargeitemid   
left join  
 wygl_tenement_customerinfo f  on a.customerid = f.id   
left join   
 crm_houseinfo g on a.houseid = g.id  
left join
Wygl_Tenement_Sales s on s.HouseID = a.houseid and s.TenementStatus = 1 and s.BelongHouseID > 0
left join
CRM_HouseInfo t on t.ID = s.BelongHouseID
 left join  
 wygl_charge_chargeitem j on a.chargeitemid = j.id  
 order by g.orderstr  
update #temp set balance = isnull(c.balance,0) , chargebalance = chargebalance + isnull(c.balance,0) 
from #temp a  
left join (select a.customerid,a.HouseID,a.chargeitemid,isnull(sum(occurbalance),0) balance  
from wygl_charge_prepaymentdetail a 
where  isnull(a.IsCanceled,0)  <> 1  and Operatordate <=@RealDoDate  and a.IsEnterAccount <> 2 
and a.customerid in ( select customerid from #temp ) 
group by a.customerid,a.chargeItemid,a.HouseID  
 ) c  
 on a.customerid = c.customerid and a.chargeitemid = c.chargeitemid and a.Houseid = c.HouseID 
insert into #temp  
select 2147483647,'汇总',-1,'-',0,'-',sum(actualchargesum),sum(chargepaid),sum(TotalPaid),sum(TotalCharge),sum(debt),sum(dischargesum),sum(balance),sum(chargebalance),0,sum(TotalDiscount) 
from #temp 
select * from #temp where customerid >= 0 and actualchargesum + chargepaid+TotalPaid+TotalCharge+debt+dischargesum+balance > 0  order by sumflag 
drop table #temp 
";
            DataTable dt = new DataTable();
            // Only the filter values and the house list are bound; the user id is a literal in the
            // script.
            DataSource.Query(strSql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 查询客户缴费余额情况（按房间）
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, int HouseID, string PrecinctIDS)
        {
            // Forwards with an empty IsOnlyCheck.
            return CustomerPaymentBalanceByHouse(strWhere, HouseID, "", PrecinctIDS);
        }


        /// <summary>
        /// 查询客户缴费余额情况（按房间）
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public DataTable CustomerPaymentBalanceByHouse(string strWhere, string HouseID, string PrecinctIDS)
        {
            // Forwards with an empty IsOnlyCheck to the string-HouseID overload.
            return CustomerPaymentBalanceByHouse(strWhere, HouseID, "", PrecinctIDS);
        }

        /// <summary>
        /// 删除应收款记录
        /// </summary>
        /// <param name="ID">应收款记录ID集合</param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailDeleteByID(string ID)
        {
            // Deletes the charge details whose ids are listed in ID, comma separated. It first
            // writes one modification record per row through Charge_Charge_ChargeModifyDetailAdd,
            // all inside one transaction in a single batch.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                // The id list is bound as @IDs and split by dbo.f_splitstr twice: once to collect
                // the rows to log, once in the final delete.
                pList.addParameter("@IDs", SqlDbType.VarChar, 0, ID);
                            // Each loop pass takes any id from #TempTable, reads its three amounts
                            // and builds log text only from amounts above 0. Example: ChargeSum
                            // 120, Discount 0 and ActualChargeSum 120 give two entries. It logs
                            // the change to 0, then removes the id from #TempTable so the next top
                            // 1 picks another. If the log call sets @@Error, the transaction rolls
                            // back and the batch returns before deleting anything.
                            string sql = @"declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select ID from Wygl_Charge_CustomerChargeDetail  with(nolock) where ID IN ( SELECT F1 FROM dbo.f_splitstr(@IDs,',') ) 
select @IntCount = Count(*) from #TempTable 
select @k = 1 
 begin transaction 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
			drop table #TempTable 
			return 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete Wygl_Charge_CustomerChargeDetail from  Wygl_Charge_CustomerChargeDetail  where ID IN ( SELECT F1 FROM dbo.f_splitstr(@IDs,',') ) 
 commit transaction 
";
                // The session user id is read while the string is built, so a missing entry throws
                // before Execute and becomes Code -999.
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 删除应收款记录
        /// </summary>
        /// <param name="strWhere">应收款记录ID集合</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public string CustomerChargeDetailDeleteByConditionSQL(string strWhere, int HouseID)
        {
            // Builds the same deletion batch that CustomerChargeDetailDeleteByCondition runs and
            // returns it as text without executing it. Any exception while building it, such as a
            // missing session entry, yields an empty string.
            try
            {
                string strSql = string.Empty;
                string sclSql = string.Empty;

                if (HouseID < 0) { HouseID = 0; }

                // sclSql serves as the filter both for the rows to log and for the final delete,
                // so both pick the same rows. For users other than "1", it joins operator houses
                // above or below the detail's house and ends in where x.operatorcode = @UserID;
                // for user "1", it is Where 1=1.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    sclSql += " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    sclSql += " Where 1=1 ";
                }
                // A positive HouseID narrows the rows to that house and its descendants by
                // AncestorID path; negative values were set to 0 above.
                if (HouseID > 0)
                {
                    sclSql += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
                }
                // strWhere follows raw and must start with AND; it may refer to the aliases a, b,
                // c, d, e and y used in the script's joins.
                if (null != strWhere && !strWhere.Equals(""))
                {
                    sclSql += strWhere;
                }

                // The batch opens the transaction before creating #TempTable and logs each
                // selected row as CustomerChargeDetailDeleteByID does. It then deletes with the
                // same joins plus sclSql. DISTINCT is needed when collecting ids because the
                // operator-house join can match one detail through several operator rows.
                strSql += @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
 begin transaction 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select distinct a.ID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
" + sclSql + @"
select @IntCount = Count(*) from #TempTable 
select @k = 1 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail  WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
			return 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete  Wygl_Charge_CustomerChargeDetail from Wygl_Charge_CustomerChargeDetail a 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
" + sclSql + @"
 commit transaction 
";
                return strSql;
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// 删除应收款记录
        /// </summary>
        /// <param name="strWhere">应收款记录ID集合</param>
        /// <param name="HouseID">房屋ID</param>
        /// <returns></returns>
        public ReturnCode CustomerChargeDetailDeleteByCondition(string strWhere, int HouseID)
        {
            // Executes the same batch text that CustomerChargeDetailDeleteByConditionSQL returns;
            // keep the two in step when either changes.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                string strSql = string.Empty;
                string sclSql = string.Empty;
                if (HouseID < 0) { HouseID = 0; }

                // Same operator-house filter as in CustomerChargeDetailDeleteByConditionSQL, used
                // for both the logged rows and the deleted rows.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                {
                    sclSql += " Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    sclSql += " Where 1=1 ";
                }
                if (HouseID > 0)
                {
                    sclSql += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
                }
                if (null != strWhere && !strWhere.Equals(""))
                {
                    sclSql += strWhere;
                }

                strSql += @" Declare @HouseID varchar(200) 
Set @HouseID='" + HouseID + @"' 
Declare @UserID BigInt 
Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
declare @CustomerChargeDetailID bigint  
declare @ModifyDetailInfo varchar(8000) 
declare @BeforeChargeSum	decimal(18,2)  
declare @BeforeDiscount decimal(18,2) 
declare @BeforeBalance decimal(18,2) 
 begin transaction 
create table #TempTable( 
ID	bigint default 0 
) 
declare @IntCount int, @k int  
insert into #TempTable(ID) 
select distinct a.ID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
" + sclSql + @"
select @IntCount = Count(*) from #TempTable 
select @k = 1 
while @k <= @IntCount 
begin 
    select top 1 @CustomerChargeDetailID = ID from #TempTable  
    select @BeforeChargeSum = ChargeSum,@BeforeDiscount=Discount,@BeforeBalance= ActualChargeSum from Wygl_Charge_CustomerChargeDetail  WITH(NOLOCK) where ID = @CustomerChargeDetailID  
    select @ModifyDetailInfo = '删除应收款:'  
    if (@BeforeChargeSum > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '应收金额由' + convert(varchar(18),@BeforeChargeSum) + '改为0'  
    end    
    if (@BeforeDiscount > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '减免金额由' + convert(varchar(18),@BeforeDiscount) + '改为0'  
    end    
    if (@BeforeBalance > 0)  
    begin  
        select @ModifyDetailInfo = @ModifyDetailInfo + '实际应收由' + convert(varchar(18),@BeforeBalance) + '改为0'  
    end    
    exec Charge_Charge_ChargeModifyDetailAdd @ChargeDetailID=@CustomerChargeDetailID,@BeforeChargeSum=@BeforeChargeSum,@AfterChargeSum=0,  
    @BeforeDiscount=@BeforeDiscount,@AfterDiscount=0,@BeforeBalance=@BeforeBalance,@AfterBalance=0,  
    @ModifyDetailInfo=@ModifyDetailInfo,@BackBalance=0,@BillType='',@BillNum='',@UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"  
		if @@Error<>0 
		begin 
			rollback transaction 
			return 
		end 
    delete from #TempTable where ID = @CustomerChargeDetailID  
    set @k = @k + 1  
end  
drop table #TempTable  
 delete  Wygl_Charge_CustomerChargeDetail from Wygl_Charge_CustomerChargeDetail a 
left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
left join Wygl_Charge_ChargeStandard c  with(nolock) on a.chargeID = c.ID 
left join Wygl_Charge_ChargeItem d  with(nolock) on d.id = c.ChargeItemID 
left join Wygl_Charge_HouseMeter e  with(nolock) on convert(bigint,isnull(e.MeterID,'0')) = a.MeterID  
inner join CRM_HouseInfo y  with(nolock) on a.HouseID = y.ID 
" + sclSql + @"
 commit transaction 
";
                // No parameters are bound; @HouseID and @UserID are set inside the script.
                mReturnCode = DataSource.Execute(strSql, null);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 查询应收
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="SumType"></param>
        /// <param name="Condition"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public ReturnCode QueryCustomerCharge(string HouseID, string SumType, string Condition, DataTable dt)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                // Calls Charge_Calc_Meter with an empty parameter list and the caller's dt,
                // returning the procedure's ReturnCode; a failure stores the raw message with Code
                // -999.
                ParameterList pList = new ParameterList();
                mReturnCode = DataSource.RunProc("Charge_Calc_Meter", pList, dt);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 获取欠费用户列表
        /// </summary>
        /// <param name="HouseID">房屋ID（多个,分隔）（|结尾）</param>
        /// <param name="SumType">统计类型（1=子房屋对业主，2=子房屋对主房屋）</param>
        /// <returns></returns>
        public DataTable GetDebtsCustomer(string strWhere, string strWhereDebt, string HouseID, string SumType, string IsDebt, string IsPaid)
        {
            string strSql = string.Empty;
            // Role probe: ckRole becomes "1" when any role of the session user has a row in
            // System_RoleChargeItem. Details are then limited to those roles' charge items.
            strSql = "select top 1 ChargeItemID from System_RoleChargeItem where roleid in (select roleid from system_roleuser where userid = " + HttpContext.Current.Session["UserID"].ToString() + ")";
            DataTable tDT = new DataTable();
            DataSource.Query(strSql, null, tDT);
            string ckRole = "0";
            if (tDT != null && tDT.Rows.Count > 0)
            {
                ckRole = "1";
            }

            string strSqlWhere = string.Empty;
            string sqlUnion = "";
            string sqlDataJoin = "";
            string sqlDataGroup = "";
            string sqlWhere = "";
            // An empty HouseID becomes "0". The list is bound as @HouseID (VarChar 8000) and split
            // by dbo.f_splitstr.
            if (HouseID.Length <= 0) { HouseID = "0"; }
            ParameterList pList = new ParameterList();
            pList.addParameter("@HouseID", SqlDbType.VarChar, 8000, HouseID);
            // @temp collects CustomerID, HouseID, Orderstr, Flag and ReminderID. Flag 0 marks rows
            // taken from charge details; Flag 1 marks the per-customer rows added for SumType "1".
            strSqlWhere = @" Declare @temp table ( 
CustomerID bigint, 
HouseID bigint ,
Orderstr varchar(200),Flag int, ReminderID bigint )
Declare @UserID BigInt 
Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
";

            // cte holds the listed houses and all their descendants (b.ParentID = c.ID). The
            // select below joins it as y, so only details on those houses qualify, with y's
            // OrderStr used for ordering.
            strSqlWhere += @";WITH cte AS(
                        SELECT ID,ParentID,OrderStr FROM dbo.CRM_HouseInfo with(nolock)  WHERE ID in ( SELECT F1 FROM  dbo.f_splitstr( @HouseID,','))
                        UNION ALL
                        SELECT b.ID,b.ParentID,b.OrderStr FROM cte c
                            INNER JOIN dbo.CRM_HouseInfo b  with(nolock) ON b.ParentID = c.ID
                    ) 
";

            // All three SumType branches append the same insert header and select, so SumType
            // changes only the result shape chosen at the end.
            if (SumType == "1")
            {
                sqlUnion += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                sqlDataJoin += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }
            else if (SumType == "2")
            {
                sqlUnion += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                sqlDataJoin += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }
            else
            {
                sqlUnion += @"insert into @temp ( CustomerID,HouseID,Orderstr,Flag,ReminderID ) 
";
                sqlDataJoin += @"select distinct a.CustomerID,a.HouseID,y.orderstr,0,q.ReminderID from Wygl_Charge_CustomerChargeDetail a  with(nolock) 
";
            }
            // Each detail is paired with its reminder links, so @temp can get one row per
            // reminder, with ReminderID null when there is none.
            sqlDataJoin += @"left join Wygl_Charge_ReminderAndCharge q  with(nolock) on a.ID =q.ChargeDetailID 
";
            sqlDataJoin += @"left join wygl_tenement_customerinfo b  with(nolock) on a.customerid = b.id 
inner JOIN cte y ON y.ID = a.HouseID 
";

            // Only checked details (IsCheck 1) count; IsPaid "0" further requires a
            // ShouldChargeDate before now.
            sqlWhere += @" Where 1=1 and a.IsCheck = 1 ";
            if (IsPaid.Equals("0"))
            {
                sqlWhere += @" and a.ShouldChargeDate < getdate()";
            }
            if (ckRole == "1")
            {
                // With ckRole "1", a detail's charge item must be listed for one of the session
                // user's roles.
                sqlWhere += " and  exists (select 1 from System_RoleChargeItem m   with (nolock) where m.ChargeItemID=a.ChargeItemID and exists (select 1 from system_roleuser  with (nolock) where userid = @UserID and roleid=m.roleid)) \n";
            }
            // strWhereDebt is a second condition set. When it is non-empty and does not already
            // contain strWhere, the base conditions built so far are prefixed to it, before
            // strWhere joins sqlWhere. strWhere must not be null whenever strWhereDebt is
            // non-empty, because string.Contains throws on null. An empty strWhere is contained in
            // any string, so strWhereDebt then stays unprefixed and the union below is skipped.
            if (!string.IsNullOrEmpty(strWhereDebt) && !strWhereDebt.Contains(strWhere))
                strWhereDebt = sqlWhere + strWhereDebt;
            if (null != strWhere && !strWhere.Equals(""))
            {
                sqlWhere += strWhere;

            }

            // With IsDebt "1", a second select with the same joins, filtered by strWhereDebt, is
            // added by UNION. @temp then gets rows matching either condition set, without
            // duplicates.
            if (IsDebt == "1" && strWhereDebt != "" && !strWhereDebt.Contains(strWhere))
            {
                sqlDataGroup = sqlDataGroup + @" union 
" + sqlDataJoin + strWhereDebt;
            }


            // The cte text must come immediately before the insert, because a CTE is visible only
            // to the statement right after it.
            strSql = strSqlWhere + sqlUnion + sqlDataJoin + sqlWhere + sqlDataGroup;
            strSql += @" 
order by y.orderstr 
";
            // For each distinct ReminderID above 0 in @temp, a letter detail row is inserted with
            // the current time, the session user, the fixed codes shown and a follow date one
            // month ahead. The next statement stamps the same values on the letter itself, so
            // every call of this method also writes reminder history.
            strSql += @"insert into Wygl_Charge_ChargeReminderLetterDetail (chargereminderletterid,OperatorDate,ProgressStatus,ReminderType,RejectReasonType,UserID,FollowDate) select ReminderID, GETDATE(), 98,1,1,@UserID,DATEADD(MONTH,1,GETDATE()) from @temp group by " +
                " ReminderID having  ReminderID >0 \n";
            strSql += @"update Wygl_Charge_ChargeReminderLetter " +
                " set LastOperatorDate=GETDATE(), \n";
            strSql += @"LastProgressStatus=98,LastReminderResult=1,LastRejectReasonType=1,LastUserID=@UserID,FollowDate=DATEADD(MONTH,1,GETDATE()) where ID in (select  ReminderID from  @temp where ReminderID>0) " +
                 " \n ";
            // SumType "1" adds one Flag 1 row per customer and reminder, with HouseID 0 and the
            // smallest Orderstr. It then returns one row per customer carrying its largest
            // Orderstr, sorted by it.
            if (SumType == "1")
            {
                strSql += @" insert into @temp (CustomerID,HouseID,Orderstr,Flag,ReminderID) select distinct CustomerID,0,min(Orderstr),1 ,ReminderID from @temp group by CustomerID,ReminderID 
 select  t2.CustomerID,t2.OrderStr from (select t.CustomerID,max(t.OrderStr) as OrderStr from @temp t group by t.CustomerID) t2
order by t2.Orderstr 
";
            }
            else if (SumType == "2")
            {
                // SumType "2" maps each house to its BelongHouseID through wygl_tenement_sales, so
                // houses without a sales row drop out. It returns one row per customer and
                // belonging house, sorted by the order of the customer's recorded house.
                strSql += @"  select t.CustomerID,t.HouseID from (select  a.CustomerID,BelongHouseID HouseID from @temp a,wygl_tenement_sales b  with (nolock)  
 where a.HouseID = b.HouseID  
";
                strSql += @"Group by a.CustomerID ,b.BelongHouseID ) t 
 left join Wygl_Tenement_CustomerInfo c  with(nolock)  on convert(varchar,c.CustomerID)=convert(varchar,t.CustomerID)
 left join CRM_HouseInfo d  with(nolock)  on convert(varchar,d.ID)=convert(varchar,c.HouseID)
 order by d.Orderstr 
";

            }
            else
                strSql += @"   select  CustomerID,HouseID from (select  distinct  CustomerID,HouseID,Orderstr from @temp  ) t order by Orderstr 
";
            DataTable dt = new DataTable();
            // The inserts and updates produce no result sets, so the rows come from the final
            // select chosen above.
            DataSource.Query(strSql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 获取欠费明细（未催办）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="SumType">汇总类别（1=按业主，2=按物业）</param>
        /// <param name="IsCol">是否只显示列表</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldStartDate">收费开始日</param>
        /// <param name="ShouldEndDate">收费结束日</param>
        /// <param name="ChargeID">收费标准</param>
        /// <param name="IsPaid">是否已付</param>
        /// <param name="IsDebt">是否欠费</param>
        /// <param name="RootHouseID">根物业</param>
        /// <param name="IsByCharge">是否根据计费截至物业和客户（1=是，0=否）</param>
        /// <param name="IsButPaid">是否只显示欠款合计大于0的</param>
        /// <param name="IsDiscount">是否显示欠款减免</param>
        /// <param name="IsDeveloper"></param>
        /// <param name="IsMergerCalcDate"></param>
        /// <param name="IsHouseShowFull"></param>
        /// <returns></returns>
        public ReturnCode GetCustomerChargeNotes(string CustomerID, string HouseID, string SumType, string IsCol, string CalcStartDate, string CalcEndDate, string ShouldStartDate, string ShouldEndDate, string ChargeID, string IsPaid, string IsDebt, DataSet ds, string RootHouseID, string IsByCharge, string IsButPaid, string IsDiscount, string IsDeveloper, int IsMergerCalcDate, int IsHouseShowFull)
        {
            // Passes the debt filters to one of two debt-query procedures and hands the caller's
            // DataSet to RunProc for the results.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                // HouseID and RootHouseID are declared BigInt and the flags TinyInt, so each
                // string must hold a number in range. ChargeID is text of up to 2000 characters.
                pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                pList.addParameter("@SumType", SqlDbType.TinyInt, 0, SumType);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter("@ShouldStartDate", SqlDbType.VarChar, 10, ShouldStartDate);
                pList.addParameter("@ShouldEndDate", SqlDbType.VarChar, 10, ShouldEndDate);
                pList.addParameter("@ChargeID", SqlDbType.VarChar, 2000, ChargeID);

                pList.addParameter("@IsPaid", SqlDbType.TinyInt, 0, IsPaid);
                pList.addParameter("@IsDebt", SqlDbType.TinyInt, 0, IsDebt);
                pList.addParameter("@RootHouseID", SqlDbType.BigInt, 0, RootHouseID);
                pList.addParameter("@IsByCharge", SqlDbType.TinyInt, 0, IsByCharge);
                pList.addParameter("@IsButPaid", SqlDbType.TinyInt, 0, IsButPaid);
                pList.addParameter("@IsMergerCalcDate", SqlDbType.TinyInt, 0, IsMergerCalcDate);
                pList.addParameter("@IsHouseShowFull", SqlDbType.TinyInt, 0, IsHouseShowFull);
                pList.addParameter("@IsDiscount", SqlDbType.TinyInt, 0, IsDiscount);
                pList.addParameter("@IsDeveloper", SqlDbType.TinyInt, 0, IsDeveloper);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // IsCol "2" selects Charge_CustomerChargeDebtsQuery_New and sends it IsCol 0; any
                // other value goes unchanged to Charge_CustomerChargeDebtsQuery. @IsCol is added
                // last in both branches, after the shared list.
                if (IsCol == "2")
                {
                    IsCol = "0"; pList.addParameter("@IsCol", SqlDbType.TinyInt, 0, IsCol);
                    mReturnCode = DataSource.RunProc("Charge_CustomerChargeDebtsQuery_New", pList, ds);
                }
                else
                {
                    pList.addParameter("@IsCol", SqlDbType.TinyInt, 0, IsCol);
                    mReturnCode = DataSource.RunProc("Charge_CustomerChargeDebtsQuery", pList, ds);
                }

                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }


        /// <summary>
        /// 获取批量催缴
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="SumType">汇总类别（1=按业主，2=按物业）</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldStartDate">收费开始日</param>
        /// <param name="ShouldEndDate">收费结束日</param>
        /// <param name="ChargeID">收费标准</param>
        /// <param name="IsPaid">是否已付</param>
        /// <param name="IsDebt">是否欠费</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="IsButPaid">是否只显示欠款合计大于0的</param>
        /// <param name="IsDiscount">是否只显示欠款合计大于0的</param>
        /// <param name="IsDeveloper">是否特约</param>
        /// <param name="IsMergerCalcDate">是否合并计费日期</param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public ReturnCode GetChargeDebtsBarchNotes(string HouseID, string SumType, string CalcStartDate, string CalcEndDate, string ShouldStartDate, string ShouldEndDate, string ChargeID, string IsPaid, string IsDebt, string CustomerName, string IsButPaid, string IsDiscount, string IsDeveloper, string IsMergerCalcDate, DataTable dt)
        {
            // Runs Charge_ChargeDebtsBarchQuery into the caller's dt; this overload sends
            // IsDeveloper and IsMergerCalcDate among its filters.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pList.addParameter("@SumType", SqlDbType.TinyInt, 0, SumType);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter("@ShouldStartDate", SqlDbType.VarChar, 10, ShouldStartDate);
                pList.addParameter("@ShouldEndDate", SqlDbType.VarChar, 10, ShouldEndDate);
                pList.addParameter("@ChargeID", SqlDbType.VarChar, 2000, ChargeID);
                pList.addParameter("@IsPaid", SqlDbType.TinyInt, 0, IsPaid);
                pList.addParameter("@IsDebt", SqlDbType.TinyInt, 0, IsDebt);
                pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
                pList.addParameter("@IsButPaid", SqlDbType.TinyInt, 0, IsButPaid);
                pList.addParameter("@IsDiscount", SqlDbType.TinyInt, 0, IsDiscount);
                pList.addParameter("@IsDeveloper", SqlDbType.TinyInt, 0, IsDeveloper);

                pList.addParameter("@IsMergerCalcDate", SqlDbType.TinyInt, 0, IsMergerCalcDate);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());                
                mReturnCode = DataSource.RunProc("Charge_ChargeDebtsBarchQuery", pList, dt);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }


        /// <summary>
        /// 获取批量催缴
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="SumType">汇总类别（1=按业主，2=按物业）</param>
        /// <param name="CalcStartDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ShouldStartDate">收费开始日</param>
        /// <param name="ShouldEndDate">收费结束日</param>
        /// <param name="ChargeID">收费标准</param>
        /// <param name="IsPaid">是否已付</param>
        /// <param name="IsDebt">是否欠费</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="IsButPaid">是否只显示欠款合计大于0的</param>
        /// <param name="IsDiscount">是否只显示欠款合计大于0的</param>
        /// <param name="IsMergerCalcDate">是否合并计费日期</param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public ReturnCode GetChargeDebtsBarchNotes(int IsToExcel, string HouseID, string SumType, string CalcStartDate, string CalcEndDate, string ShouldStartDate, string ShouldEndDate, string ChargeID, string IsPaid, string IsDebt, string CustomerName, string IsButPaid, string IsDiscount, string IsMergerCalcDate, DataTable dt)
        {
            // Same procedure as the overload above, told apart by the leading int IsToExcel. This
            // one sends IsToExcel and adds no IsDeveloper or IsMergerCalcDate parameter, although
            // IsMergerCalcDate is a parameter of the method.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pList.addParameter("@SumType", SqlDbType.TinyInt, 0, SumType);
                pList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                pList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                pList.addParameter("@ShouldStartDate", SqlDbType.VarChar, 10, ShouldStartDate);
                pList.addParameter("@ShouldEndDate", SqlDbType.VarChar, 10, ShouldEndDate);
                pList.addParameter("@ChargeID", SqlDbType.VarChar, 2000, ChargeID);
                pList.addParameter("@IsPaid", SqlDbType.TinyInt, 0, IsPaid);
                pList.addParameter("@IsDebt", SqlDbType.TinyInt, 0, IsDebt);
                pList.addParameter("@CustomerName", SqlDbType.VarChar, 100, CustomerName);
                pList.addParameter("@IsButPaid", SqlDbType.TinyInt, 0, IsButPaid);
                pList.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, IsToExcel);
                pList.addParameter("@IsDiscount", SqlDbType.TinyInt, 0, IsDiscount);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                mReturnCode = DataSource.RunProc("Charge_ChargeDebtsBarchQuery", pList, dt);
                pList.clareParameters();
            }
            catch (Exception ex)
            {
                mReturnCode.Code = -999;
                mReturnCode.Summary = ex.Message;
            }
            return mReturnCode;
        }


        /// <summary>
        /// 查询计费的错误提示
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public DataTable queryErrorLog(string Condition,string TypeID)
        {
            // Returns the session user's calculation error rows, optionally limited to one
            // ChargeItemTypeID and a raw condition, ordered by ID.
            DataTable dt=new DataTable();
            try
            {
                ParameterList pList = new ParameterList();
                // The user id is written into the text, so a missing session entry throws inside
                // the try.
                string sql=@"select *  from  Wygl_Charge_CalcError A  with (nolock) 
 where A.UserID = " + HttpContext.Current.Session["UserID"].ToString() + @" 
";

                // TypeID is bound as @TypeID only when present; otherwise the parameter list stays
                // empty.
                if (null != TypeID && !TypeID.Equals(""))
                {
                    pList.addParameter("@TypeID", SqlDbType.VarChar, 0, TypeID);
                    sql = sql + @" And A.ChargeItemTypeID=@TypeID 
";
                }                              
                // Condition is appended raw after the user filter and must start with AND; blank
                // or whitespace-only text is ignored.
                if (null != Condition && !Condition.Trim().Equals(""))
                {
                    sql+=Condition;                    
                }
                 sql+=" Order By A.ID ";                                
               DataSource.Query(sql,pList,dt);
            }
            catch{}
            // The bare catch swallows every exception, including a missing session entry, so
            // callers get the table as it stood, possibly empty.
            return dt;
        }

        /// <summary>
        /// 计费错误提示增加
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ChargeItem"></param>
        /// <param name="Content"></param>
        /// <returns></returns>
        public ReturnCode CalcErrorAdd(string UserID, string ChargeItem, string Content)
        {
            // Inserts one error row for the given user, with OpDate set to the server's current
            // time and TypeID fixed at 1. ChargeItem is stored in the ChargeItemTypeID column.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pList.addParameter("@ChargeItem", SqlDbType.VarChar, 0, ChargeItem);
                pList.addParameter("@Content", SqlDbType.VarChar, 0, Content);
                string sql=@" Insert into Wygl_Charge_CalcError ( UserID,ChargeItemTypeID,Content,OpDate,TypeID)"+
                                  " values ( @UserID,@ChargeItem,@Content,getdate(),1 )";
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 删除计费错误提示
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode CalcErrorDelete(string UserID)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                // Deletes the user's rows whose ChargeItemTypeID is shorter than four characters.
                // When the column holds text, the inner query left-pads such values with zeros to
                // four characters and keeps those below '1000' by text comparison; for example '7'
                // becomes '0007' and '42' becomes '0042'.
                string sql = @" delete Wygl_Charge_CalcError from  Wygl_Charge_CalcError where ID IN(
  Select ID From (
      Select ID,case 
      When Len(ChargeItemTypeID)=1 Then '000'+ChargeItemTypeID 
      When Len(ChargeItemTypeID)=2 Then '00'+ChargeItemTypeID 
      When Len(ChargeItemTypeID)=3 Then '0'+ChargeItemTypeID 
      Else ChargeItemTypeID End As ChargeItemTypeID , 
      UserID 
      From  Wygl_Charge_CalcError  with(nolock) Where UserID = @UserID And Len(ChargeItemTypeID)<4 
  ) A Where A.ChargeItemTypeID<'1000' 
 )
";
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 删除计费错误提示
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public ReturnCode CalcErrorDelete(string UserID,string TypeID)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pList.addParameter("@TypeID", SqlDbType.VarChar, 0, TypeID);
                // Deletes only this user's rows whose ChargeItemTypeID equals TypeID exactly, with
                // no padding.
                string sql = @" delete Wygl_Charge_CalcError from  Wygl_Charge_CalcError where UserID = @UserID And ChargeItemTypeID=@TypeID ";
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 查询拆分日志信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable querySplitErrorLog(string Condition)
        {
            // Same pattern as queryErrorLog but for Wygl_Charge_SplitError, without nolock or a
            // type filter. Exceptions are swallowed, and Condition must start with AND.
            DataTable dt = new DataTable();
            try
            {
                string sql = @"select *  from  Wygl_Charge_SplitError A 
 where A.UserID = " + HttpContext.Current.Session["UserID"].ToString() + @" 
";
                if (null != Condition && !Condition.Trim().Equals(""))
                {
                    sql += Condition;
                }
                sql += " Order By A.ID ";
                DataSource.Query(sql, null, dt);
            }
            catch { }
            return dt;
        }


        /// <summary>
        /// 增加拆分日志信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Content"></param>
        /// <returns></returns>
        public ReturnCode SplitErrorAdd(string UserID, string Content, string OpType, string IsPreView)
        {
            // Inserts one split-error row; OpType and IsPreView are declared Int, so they must
            // hold whole numbers.
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pList.addParameter("@Content", SqlDbType.VarChar, 0, Content);
                pList.addParameter("@OpType", SqlDbType.Int, 0, OpType);
                pList.addParameter("@IsPreView", SqlDbType.Int, 0, IsPreView);
                string sql = @" Insert into Wygl_Charge_SplitError ( UserID,Content,OpType,IsPreView)" +
                                  " values ( @UserID,@Content,@OpType,@IsPreView)";
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

        /// <summary>
        /// 删除拆分日志信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode SplitErrorDelete(string UserID, string OpType, string IsPreView)
        {
            ReturnCode mReturnCode = new ReturnCode();
            try
            {
                // Removes the user's split-error rows for one OpType and IsPreView pair, the same
                // pair SplitErrorAdd writes.
                ParameterList pList = new ParameterList();
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pList.addParameter("@OpType", SqlDbType.Int, 0, OpType);
                pList.addParameter("@IsPreView", SqlDbType.Int, 0, IsPreView);
                string sql = @" delete from  Wygl_Charge_SplitError where UserID = @UserID and OpType = @OpType and IsPreView= @IsPreView";
                mReturnCode = DataSource.Execute(sql, pList);
            }
            catch (Exception ex)
            {
                mReturnCode.Summary = new BelleRia.PublicFrame().GetReplacedMessage(ex.Message);
                mReturnCode.Code = -999;
            }
            return mReturnCode;
        }

    }
}
