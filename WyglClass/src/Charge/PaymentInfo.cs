/*
 * Reads and writes the records of a property charging module through the BelleRia DataSource. The
 * list, print and lookup methods each build a fresh ParameterList, run one stored procedure or one
 * inline query, and hand back the filled DataTable. The write methods post payments,
 * cancellations, corrections, bill usage and prepayment balance movements. The SaveBalance
 * overloads build a single transactional T-SQL batch that inserts a prepayment detail row,
 * recomputes the per-customer, per-house, per-charge-item summary row and, when a bill was
 * matched, records the bill usage. No state is kept between calls, but the current user is read
 * from the session in the list methods and from BelleRia.Ado.SystemUsers in the permission checks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Web;
using WyglClass.House;
using WyglClass.Tenement;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WyglClass.Charge
{
    /// <summary>
    /// Data access for receivables, payments, cancellations, corrections and prepayment balances.
    /// Most methods wrap one stored procedure or one query. Several read the current user from the
    /// session or from BelleRia.Ado.SystemUsers, so they need a request context.
    /// </summary>
    public partial class PaymentInfo
    {
        /// <summary>
        /// The class has no fields. Every method builds its own parameters and tables, so one
        /// instance can serve any number of calls in any order.
        /// </summary>
        public PaymentInfo()
        {
        }

        #region 房屋交费

        #region 绑定房屋交费应收款
        /// <summary>
        /// Fills a table with the receivables of one house from Charge_Calc_BindChargeDetailHouse.
        /// The procedure's return code is not examined. A failure reaches the caller only as an
        /// exception, rewrapped as a plain Exception that carries just the original message.
        /// </summary>
        public DataTable BindHouseCharge(long HouseID)
        {
            // The table is created before the call because RunProc fills a table it is given
            // rather than returning one. The caller therefore gets an empty table, not null, when
            // the procedure yields no rows.
            DataTable myTable = new DataTable();

            try
            {
                // A new list per call keeps parameters from one call out of the next, since
                // nothing is shared at class level.
                ParameterList parameter = new ParameterList();
                // A house ID is sent as a bigint, with no session user.
                parameter.addParameter("@HouseID",SqlDbType.BigInt,0,HouseID);
                // RunProc adds the procedure's result rows to myTable. Its ReturnCode is dropped
                // here, unlike in the list methods further down, which throw on a negative code.
                DataSource.RunProc("Charge_Calc_BindChargeDetailHouse",parameter,myTable);
                // The list is cleared after the call. If RunProc throws, control jumps to the
                // catch and this line is not reached.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                
                return myTable;
            }
            catch(Exception ex)
            {
                // Only the message survives. The original exception type and inner details are not
                // passed on, so callers can test only the text.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 绑定客户交费应收款
        /// <summary>
        /// The customer counterpart of BindHouseCharge. It sends one bigint customer ID to
        /// Charge_Calc_BindChargeDetailCustomer and handles results and errors the same way.
        /// </summary>
        public DataTable BindCustomerCharge(long CustomerID)
        {
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                // The ID goes as a bigint with size 0, the same way BindHouseCharge sends its
                // house ID.
                parameter.addParameter("@CustomerID",SqlDbType.BigInt,0,CustomerID);
                // The return code is ignored here as well. Only an exception from RunProc makes
                // this method fail.
                DataSource.RunProc("Charge_Calc_BindChargeDetailCustomer",parameter,myTable);
                parameter.clareParameters();

                // Same null test as in BindHouseCharge, placed after the parameters are cleared.
                if(myTable==null) throw new Exception();
                
                return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps the failure as a plain Exception with the original message.
                throw new Exception(ex.Message);
            }
        }
        #endregion
        #endregion

        #region 根据多个条件返回缴费情况
        public DataTable BindChargeList(string CustomerID,string HouseArray,string ChargeItemID,string ChargerID,string StartDate,string EndDate,string CollectType,string LastTable)
        {
            // ChargerID is accepted but not passed on. This overload gives the same result as the
            // one without it.
            return this.BindChargeList(CustomerID,HouseArray,ChargeItemID,StartDate,EndDate,CollectType,LastTable);
        }

        /// <summary>
        /// The base receivables list. Every filter is sent as varchar text, and empty strings are
        /// passed through unchanged. HouseArray may hold up to 8000 characters so that a long comma
        /// list of houses fits, while the other filters are capped at 20.
        /// </summary>
        public DataTable BindChargeList(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string CollectType,string LastTable)
        {
            // The table is filled in place by RunProc and returned even when it has no rows.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                // CustomerID arrives as text, not as a number, so the caller decides how an absent
                // customer is written.
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                // The widest filter in the call. Text beyond 8000 characters does not fit the
                // declared size.
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@CollectType",SqlDbType.VarChar,20,CollectType);
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);
                // The session must hold UserID; a missing value throws before the procedure runs.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());

                // Here the return code is kept and tested, in contrast to BindHouseCharge and
                // BindCustomerCharge.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailList",parameter,myTable);
                // Only negative codes count as failure. Zero and positive codes return the filled
                // table.
                if(ret.Code<0)
                {
                    // The procedure's own Summary becomes the exception message, so users see the
                    // database's wording.
                    throw new Exception(ret.Summary);
                }

                // The clear runs only on success. A negative code throws first and skips it.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // Rethrows the same exception object, so the Summary text from the failed
                // procedure reaches the caller unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Extends BindChargeList with a paid date, a row list and a house-selection flag, and
        /// sends all three as text.
        /// </summary>
        public DataTable BindChargeListNew(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string CollectType,string LastTable,string PaidDate,string RowArray,string IsSelectHouse)
        {
            // The table is filled by RunProc and is never replaced.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@CollectType",SqlDbType.VarChar,20,CollectType);
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);
                // Capped at 10 characters, which fits a yyyy-MM-dd date exactly. Longer date-time
                // text does not fit.
                parameter.addParameter("@PaidDate",SqlDbType.VarChar,10,PaidDate);                
                // Like HouseArray, RowArray gets 8000 characters so that long lists of row
                // identifiers can be sent.
                parameter.addParameter("@RowArray",SqlDbType.VarChar,8000,RowArray);
                // The flag travels as text of up to 10 characters rather than as a number.
                parameter.addParameter("@IsSelectHouse",SqlDbType.VarChar,10,IsSelectHouse);
                // Same session requirement as BindChargeList. Without a UserID entry in the
                // session the call fails before any database work.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());

                // All BindChargeListNew overloads call the same procedure as BindChargeList and
                // differ only in the extra filters they send.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailList",parameter,myTable);
                // A negative code throws with the procedure's Summary. Other codes return the
                // table.
                if(ret.Code<0)
                {
                    throw new Exception(ret.Summary);
                }

                // Reached only when the call succeeded.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // The caught exception is rethrown unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// Adds a second date pair, BeginChargeDate and EndChargeDate, to the IsSelectHouse
        /// overload. Everything else is sent the same way.
        /// </summary>
        public DataTable BindChargeListNew(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string CollectType,string LastTable,string PaidDate,string RowArray,string IsSelectHouse,string BeginChargeDate,string EndChargeDate)
        {
            // Filled in place by RunProc.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@CollectType",SqlDbType.VarChar,20,CollectType);
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);
                parameter.addParameter("@PaidDate",SqlDbType.VarChar,10,PaidDate);
                parameter.addParameter("@RowArray",SqlDbType.VarChar,8000,RowArray);
                parameter.addParameter("@IsSelectHouse",SqlDbType.VarChar,10,IsSelectHouse);
                // The second date pair is sent alongside StartDate and EndDate, and each is capped
                // at 20 characters of text.
                parameter.addParameter("@BeginChargeDate",SqlDbType.VarChar,20,BeginChargeDate);
                parameter.addParameter("@EndChargeDate",SqlDbType.VarChar,20,EndChargeDate);
                // The session user is added last here. The values sent match the shorter
                // overloads.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());
                // Same procedure as every other BindChargeList and BindChargeListNew overload.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailList",parameter,myTable);
                // Negative codes fail with the Summary.
                if(ret.Code<0)
                {
                    throw new Exception(ret.Summary);
                }

                // Cleared only after success.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// Replaces the IsSelectHouse text flag with an integer IsOut. Callers pick this overload
        /// by passing an int as the last argument.
        /// </summary>
        public DataTable BindChargeListNew(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string CollectType,string LastTable,string PaidDate,string RowArray,int IsOut)
        {
            // Filled in place by RunProc.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@CollectType",SqlDbType.VarChar,20,CollectType);
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);
                // Same 10-character limit on the paid date as the other BindChargeListNew
                // overloads.
                parameter.addParameter("@PaidDate",SqlDbType.VarChar,10,PaidDate);                
                parameter.addParameter("@RowArray",SqlDbType.VarChar,8000,RowArray);
                // IsOut is sent as an integer, unlike IsSelectHouse in the other overloads, which
                // is sent as text.
                parameter.addParameter("@IsOut",SqlDbType.Int,0,IsOut);
                // The session user is still required here.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());
                // Same list procedure. Only the IsOut parameter differs from the IsSelectHouse
                // overload.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailList",parameter,myTable);
                // Negative codes fail with the Summary.
                if(ret.Code<0)
                {
                    throw new Exception(ret.Summary);
                }

                // Cleared only after success.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Lists receivables for splitting. It has no CollectType, PaidDate or RowArray, and calls
        /// a procedure of its own.
        /// </summary>
        public DataTable BindChargeListForSplit(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string LastTable)
        {
            // Filled in place by RunProc.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                // LastTable is the last filter sent before the session user in this overload.
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);                
                // The session user is required here too, so this method must run inside a web
                // request.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());

                // This procedure is used only for splitting receivables.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailListForSplit",parameter,myTable);
                // Failure handling matches the list methods: a negative code throws with the
                // Summary.
                if(ret.Code<0)
                {
                    throw new Exception(ret.Summary);
                }

                // Cleared only after success.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// 根据条件获取收费数据,此接口只用于拆分应收款
        /// </summary>
        /// <param name="CustomerID">收费对象ID</param>
        /// <param name="HouseArray">房屋ID列表</param>
        /// <param name="ChargeItemID">费项ID</param>
        /// <param name="StartDate">交费起始时间</param>
        /// <param name="EndDate">交费结束时间</param>
        /// <param name="LastTable">最近表格,拆分时查找对应应收款信息用的</param>
        /// <param name="BeginChargeDate">计费起始时间</param>
        /// <param name="EndChargeDate">计费结束时间</param>
        public DataTable BindChargeListForSplit(string CustomerID,string HouseArray,string ChargeItemID,string StartDate,string EndDate,string LastTable,string BeginChargeDate,string EndChargeDate)
        {
            // Same flow as the shorter ForSplit overload, with the charge-date pair sent in
            // addition.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseArray",SqlDbType.VarChar,8000,HouseArray);
                parameter.addParameter("@ChargeItemID",SqlDbType.VarChar,20,ChargeItemID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@LastTable",SqlDbType.VarChar,20,LastTable);                
                // In this overload the session user is added before the two charge dates.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@BeginChargeDate",SqlDbType.VarChar,20,BeginChargeDate);
                parameter.addParameter("@EndChargeDate",SqlDbType.VarChar,20,EndChargeDate);

                // The same split procedure as the shorter overload.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailListForSplit",parameter,myTable);
                // Negative codes fail with the Summary.
                if(ret.Code<0)
                {
                    throw new Exception(ret.Summary);
                }

                // Cleared only after success.
                parameter.clareParameters();

                return myTable;
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Print data with the widest set of filters: customer name, paid and closing flags and a
        /// WhereSql fragment of up to 1000 characters, all sent as parameters. UserID is an int
        /// supplied by the caller, not read from the session.
        /// </summary>
        public DataTable PrintDetailColsByMore(string HouseID, string BeginDate, string EndDate, string BeginTime, 
            string EndTime, string ChargeList, int UserID, string PaidCustomerType, string CustomerName, string IsPaid,
            string IsClosing, string WhereSql)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@BeginDate",SqlDbType.VarChar,20,BeginDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@BeginTime",SqlDbType.VarChar,20,BeginTime);
                parameter.addParameter("@EndTime",SqlDbType.VarChar,20,EndTime);
                // ChargeList allows only 100 characters, far less than the 8000 allowed for the
                // house lists above.
                parameter.addParameter("@ChargeList",SqlDbType.VarChar,100,ChargeList);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                parameter.addParameter("@PaidCustomerType",SqlDbType.VarChar,20,PaidCustomerType);
                // Customer names get 200 characters as varchar.
                parameter.addParameter("@CustomerName",SqlDbType.VarChar,200,CustomerName);
                parameter.addParameter("@IsPaid",SqlDbType.VarChar,10,IsPaid);
                parameter.addParameter("@IsClosing",SqlDbType.VarChar,10,IsClosing);
                // The fragment travels as an ordinary varchar parameter, and whatever the
                // procedure does with it happens on the server.
                parameter.addParameter("@WhereSql",SqlDbType.VarChar,1000,WhereSql);
                // The return code is not checked; only a null table is treated as failure.
                DataSource.RunProc("Charge_Calc_PrintDetailCols",parameter,myTable);
                // Cleared after the call. An exception from RunProc skips this.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        #region 打印交费单据
        /// <summary>
        /// Column data for the receivables print. SumType arrives as a string but is sent as an Int
        /// parameter, so it must hold integer text.
        /// </summary>
        public DataTable PrintDetailCols(string HouseID, string BeginDate, string EndDate, string BeginTime, 
            string EndTime, string ChargeList, int UserID, string PaidCustomerType, string SumType)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@BeginDate",SqlDbType.VarChar,20,BeginDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@BeginTime",SqlDbType.VarChar,20,BeginTime);
                parameter.addParameter("@EndTime",SqlDbType.VarChar,20,EndTime);
                parameter.addParameter("@ChargeList",SqlDbType.VarChar,100,ChargeList);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                parameter.addParameter("@PaidCustomerType",SqlDbType.VarChar,20,PaidCustomerType);
                // The string SumType is given an Int type. Text such as "2" fits, while
                // non-numeric text does not.
                parameter.addParameter("@SumType",SqlDbType.Int,0,SumType);
               // PrintType is always 0 from this method.
               parameter.addParameter("@PrintType",SqlDbType.Int,0,0);

                // The same procedure serves PrintDetailRows. The two differ only in the parameters
                // sent, and this one adds the time range, PaidCustomerType, SumType and PrintType.
                DataSource.RunProc("Charge_Calc_PrintShouldChargeDetail",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Row data for the receivables print. It sends only house, date range, charge list and
        /// user to the procedure that PrintDetailCols uses.
        /// </summary>
        public DataTable PrintDetailRows(string HouseID, string BeginDate, string EndDate, string ChargeList, int UserID)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@BeginDate",SqlDbType.VarChar,20,BeginDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@ChargeList",SqlDbType.VarChar,100,ChargeList);
                // The caller's UserID, as an int.
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);

                // No PrintType, SumType or time range is sent here. That is the only difference
                // from PrintDetailCols on the client side.
                DataSource.RunProc("Charge_Calc_PrintShouldChargeDetail",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 欠费打印表头接口
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="BeginDate">交费起始日期</param>
        /// <param name="EndDate">交费结束日期</param>
        /// <param name="BeginTime">起始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="ChargeList">缴费明细ID列表</param>
        /// <param name="UserID">交费人ID</param>
        /// <param name="PaidCustomerType">付款方属性</param>
        /// <param name="SumType">最大欠费金额</param>
        public DataTable PrintArrCols(string HouseID, string BeginDate, string EndDate, string BeginTime, 
            string EndTime, string ChargeList, int UserID, string PaidCustomerType, string SumType)
        {
            // Header data for the arrears print, built the same way as PrintDetailCols but run
            // against Charge_Calc_PrintArrCols.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@BeginDate",SqlDbType.VarChar,20,BeginDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@BeginTime",SqlDbType.VarChar,20,BeginTime);
                parameter.addParameter("@EndTime",SqlDbType.VarChar,20,EndTime);
                parameter.addParameter("@ChargeList",SqlDbType.VarChar,100,ChargeList);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                parameter.addParameter("@PaidCustomerType",SqlDbType.VarChar,20,PaidCustomerType);
                parameter.addParameter("@SumType",SqlDbType.Int,0,SumType);
                // PrintType is fixed at 0 here as well.
                parameter.addParameter("@PrintType",SqlDbType.Int,0,0);
                // A separate procedure from the receivables print, though the parameter set
                // matches PrintDetailCols.
                DataSource.RunProc("Charge_Calc_PrintArrCols",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 欠费打印表中列接口
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="BeginDate">交费起始日期</param>
        /// <param name="EndDate">交费结束日期</param>
        /// <param name="ChargeList">缴费明细ID列表</param>
        /// <param name="UserID">交费人ID</param>
        public DataTable PrintArrRows(string HouseID, string BeginDate, string EndDate, string ChargeList, int UserID)
        {
            // Row data for the arrears print, with the same five parameters as PrintDetailRows.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@BeginDate",SqlDbType.VarChar,20,BeginDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@ChargeList",SqlDbType.VarChar,100,ChargeList);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);

                // The arrears rows come from their own procedure, not from the shared receivables
                // print procedure.
                DataSource.RunProc("Charge_Calc_PrintArrRows",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 根据条件把应收款改成已缴款

        /// <summary>
        /// Marks one receivable row as paid through the stored procedure. A negative code throws
        /// with the procedure's summary.
        /// </summary>
        public void PaymentID(long ID,long CustomerID,long ChargeItemID,decimal DisCount,decimal DelaySum,decimal DelayDisCount,
            string IsPre,decimal PrePay,decimal collPrePay,decimal ThisPay,string BillNo,string BillType,DateTime OperatorDate,
            string SquareTypeID,int UserID,string Remark,string IsPrePayment,string voucherpre,string vouchernum,string voucherpost)
        {
            // The whole payment is sent in one procedure call, so either the procedure records it
            // or an exception reaches the caller. Nothing is returned on success.
            try
            {
                // The parameters are built fresh for each payment.
                ParameterList parameter = new ParameterList();

                // The receivable row is identified by its bigint ID. PaymentFlag instead selects
                // rows by flag and dates.
                parameter.addParameter("@ID",SqlDbType.BigInt,0,ID);
                parameter.addParameter("@CustomerID",SqlDbType.BigInt,0,CustomerID);
                parameter.addParameter("@ChargeItemID",SqlDbType.BigInt,0,ChargeItemID);
                // Amounts go as Decimal with size 0, so precision and scale are left to the
                // library's defaults.
                parameter.addParameter("@DisCount",SqlDbType.Decimal,0,DisCount);
                parameter.addParameter("@DelaySum",SqlDbType.Decimal,0,DelaySum);
                parameter.addParameter("@DelayDisCount",SqlDbType.Decimal,0,DelayDisCount);
                // IsPre and IsPrePayment are both text flags, with 20 and 2 characters allowed
                // respectively.
                parameter.addParameter("@IsPre",SqlDbType.VarChar,20,IsPre);
                parameter.addParameter("@PrePay",SqlDbType.Decimal,0,PrePay);
                parameter.addParameter("@collPrePay",SqlDbType.Decimal,0,collPrePay);
                parameter.addParameter("@ThisPay",SqlDbType.Decimal,0,ThisPay);
                // The bill number allows 40 characters and the bill type 20, the same sizes the
                // list and check methods use.
                parameter.addParameter("@BillNo",SqlDbType.VarChar,40,BillNo);
                parameter.addParameter("@BillType",SqlDbType.VarChar,20,BillType);
                // OperatorDate is a real DateTime here, not date text as in the list methods, so
                // no string conversion happens on the server.
                parameter.addParameter("@OperatorDate",SqlDbType.DateTime,0,OperatorDate);
                parameter.addParameter("@SquareTypeID",SqlDbType.VarChar,20,SquareTypeID);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                parameter.addParameter("@Remark",SqlDbType.VarChar,250,Remark);
                parameter.addParameter("@IsPrePayment",SqlDbType.VarChar,2,IsPrePayment);
                // The voucher number is sent in three parts: a 50-character prefix, a 20-character
                // number and a 50-character suffix.
                parameter.addParameter("@voucherpre",SqlDbType.VarChar,50,voucherpre);
                parameter.addParameter("@vouchernum",SqlDbType.VarChar,20,vouchernum);
                parameter.addParameter("@voucherpost",SqlDbType.VarChar,50,voucherpost);

                ReturnCode ret = new ReturnCode();
                // RunProc is called without a table because only the return code matters for a
                // write.
                ret = DataSource.RunProc("Charge_Calc_ChargePaymentByID",parameter);
                // Negative codes are failures. Zero and positive codes are taken as success.
                if(ret.Code<0)
                {
                    // The procedure's Summary becomes the message the caller sees.
                    throw new Exception(ret.Summary);
                }
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Pays the receivables selected by flag and date range rather than by one ID. Errors are
        /// reported the same way as in PaymentID.
        /// </summary>
        public void PaymentFlag(long CustomerID,long ChargeItemID,long ChargeID,string StartDate,string EndDate,long HouseID,string ShouldChargeDate,string FlagID,decimal DisCount,decimal DelaySum,decimal DelayDisCount,
            string IsPre,decimal PrePay,decimal collPrePay,decimal ThisPay,string BillNo,string BillType,DateTime OperatorDate,
            string SquareTypeID,int UserID,string Remark,string IsPrePayment,string voucherpre,string vouchernum,string voucherpost)
        {
            // Same payment posting as PaymentID, but the rows are chosen by customer, item,
            // charge, house, dates and flag.
            try
            {
                // The parameters are built fresh for each call.
                ParameterList parameter = new ParameterList();

                // No receivable ID is sent. The procedure works from the filters that follow.
                parameter.addParameter("@CustomerID",SqlDbType.BigInt,0,CustomerID);
                parameter.addParameter("@ChargeItemID",SqlDbType.BigInt,0,ChargeItemID);
                parameter.addParameter("@ChargeID",SqlDbType.BigInt,0,ChargeID);
                // StartDate and EndDate are capped at 10 characters here, while the list methods
                // allow 20.
                parameter.addParameter("@StartDate",SqlDbType.VarChar,10,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,10,EndDate);
                parameter.addParameter("@HouseID",SqlDbType.BigInt,0,HouseID);
                // The due date is text of up to 10 characters.
                parameter.addParameter("@ShouldChargeDate",SqlDbType.VarChar,10,ShouldChargeDate);
                // FlagID is text of up to 20 characters and is passed as given.
                parameter.addParameter("@FlagID",SqlDbType.VarChar,20,FlagID);
                parameter.addParameter("@DisCount",SqlDbType.Decimal,0,DisCount);
                parameter.addParameter("@DelaySum",SqlDbType.Decimal,0,DelaySum);
                parameter.addParameter("@DelayDisCount",SqlDbType.Decimal,0,DelayDisCount);
                parameter.addParameter("@IsPre",SqlDbType.VarChar,20,IsPre);
                parameter.addParameter("@PrePay",SqlDbType.Decimal,0,PrePay);
                parameter.addParameter("@collPrePay",SqlDbType.Decimal,0,collPrePay);
                parameter.addParameter("@ThisPay",SqlDbType.Decimal,0,ThisPay);
                parameter.addParameter("@BillNo",SqlDbType.VarChar,40,BillNo);
                parameter.addParameter("@BillType",SqlDbType.VarChar,20,BillType);
                // As in PaymentID, the operation time is a DateTime value.
                parameter.addParameter("@OperatorDate",SqlDbType.DateTime,0,OperatorDate);
                parameter.addParameter("@SquareTypeID",SqlDbType.VarChar,20,SquareTypeID);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                parameter.addParameter("@Remark",SqlDbType.VarChar,250,Remark);
                // IsPrePayment allows 20 characters here but only 2 in PaymentID.
                parameter.addParameter("@IsPrePayment",SqlDbType.VarChar,20,IsPrePayment);
                parameter.addParameter("@voucherpre",SqlDbType.VarChar,50,voucherpre);
                parameter.addParameter("@vouchernum",SqlDbType.VarChar,20,vouchernum);
                parameter.addParameter("@voucherpost",SqlDbType.VarChar,50,voucherpost);

                ReturnCode ret = new ReturnCode();
                // A different procedure from PaymentID, called with the same amount and bill
                // parameters.
                ret = DataSource.RunProc("Charge_Calc_ChargePaymentByFlag",parameter);
                // Negative codes are failures.
                if(ret.Code<0)
                {
                    // The Summary becomes the exception message.
                    throw new Exception(ret.Summary);
                }
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Cancels one payment and reports the outcome as a bool. Database errors still throw, as a
        /// plain Exception with the original message.
        /// </summary>
        public bool PaymentCancel(long PaymentID,string BillFlag,int UserID)
        {
            try
            {
                // The parameters are built fresh for each cancellation.
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@PaymentID",SqlDbType.BigInt,0,PaymentID);
                // BillFlag is text of up to 20 characters and is passed to the procedure as given.
                parameter.addParameter("@BillFlag",SqlDbType.VarChar,20,BillFlag);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                
                ReturnCode ret = new ReturnCode();
                // The same procedure as PaymentCancel2. Only the handling of the return code
                // differs.
                ret = DataSource.RunProc("Charge_Calc_ChargePaymentCancel",parameter);

                // Cleared before the code is tested, so it runs for both true and false outcomes.
                parameter.clareParameters();

                // A negative return code gives false instead of an exception. Use PaymentCancel2
                // when the reason is needed.
                if(ret.Code<0) return false;

                // Reached for zero and positive codes.
                return true;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Lets callers cancel without a remark while still getting the coded error messages.
        /// </summary>
        public void PaymentCancel2(long PaymentID,string BillFlag,int UserID)
        {
            // Cancels with an empty remark.
            PaymentCancel2(PaymentID, BillFlag, UserID, string.Empty);
        }
        /// <summary>
        /// No try/catch here, so database exceptions reach the caller unchanged.
        /// </summary>
        public void PaymentCancel2(long PaymentID,string BillFlag,int UserID,string remark)
        {
            // The parameters are built fresh for each call.
            ParameterList parameter = new ParameterList();

            parameter.addParameter("@PaymentID",SqlDbType.BigInt,0,PaymentID);
            parameter.addParameter("@BillFlag",SqlDbType.VarChar,20,BillFlag);
            // The remark is sent with size 0, unlike the fixed-size text fields elsewhere in the
            // class.
            parameter.addParameter("@Remark",SqlDbType.VarChar,0,remark);
            parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                
            ReturnCode ret = new ReturnCode();
            // The same cancel procedure as PaymentCancel, which adds @Remark here.
            ret = DataSource.RunProc("Charge_Calc_ChargePaymentCancel",parameter);

            if(ret.Code<0)
            {
                // Known negative codes from the cancel procedure are turned into specific
                // messages. Any other negative code falls through to the procedure's own summary.
                // A new code from the procedure needs a branch here to get its own message.
                if (ret.Code == -4)
                {
                    // -4: the payment has already been handed over in the accounts, so it cannot
                    // be reversed.
                    throw new Exception("已交账不允许冲销！");
                }
                else if (ret.Code == -3)
                {
                    // -3: the payment has already been verified, so it cannot be reversed.
                    throw new Exception("已核销不允许冲销！");
                }
                else if (ret.Code == -5)
                {
                    // -5: later payment records must be reversed before this correction can be.
                    throw new Exception("必须先冲销其后的缴款记录才能对冲正进行冲销！");
                }
                else if (ret.Code == -6)
                {
                    // -6: the write-off record must be reversed before the posted charge can be.
                    throw new Exception("必须先冲销销账记录才能进行挂账冲销！");
                }
                else if (ret.Code == -7)
                {
                    // -7: the discount being reversed may not exceed the total discount on the
                    // matching receivable.
                    throw new Exception("冲销的减免金额不能大于对应的应收款的总减免金额！");
                }
                else if (ret.Code == -8)
                {
                    // -8: prepayment carry-forward, refund or transfer records after this one must
                    // be reversed first.
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                }
                else if (ret.Code == -9)
                {
                    // -9: reversing the refund's red entry would leave refunds larger than
                    // payments.
                    throw new Exception("冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！");
                }
                else if (ret.Code == -10)
                {
                    // -10: the matching refund must be reversed before the write-off can be.
                    throw new Exception("必须先冲销其对应的退款业务才能进行销账冲销！");
                }
                else if (ret.Code == -20)
                {
                    // -20: the bill has already produced a tax declaration.
                    throw new Exception("该票据已产生报税单，不允许冲销！");
                }
                else if (ret.Code == -21)
                {
                    // -21: invoices issued under the business-tax-to-VAT rules must be reversed
                    // from the bill query screen, not from paid records.
                    throw new Exception("营改增发票不允许在已缴款中冲销，请到票据查询界面做冲销！");
                }
                else if (ret.Code == -101)
                {
                    // -101: reversing would make the paid amount exceed the receivable. The user
                    // is told to adjust the discount in the receivables adjustment module first.
                    throw new Exception("冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！");
                }
                else if (ret.Code == -102)
                {
                    // -102: the late-payment penalty must be reversed before the principal.
                    throw new Exception("必须先冲销违约金然后才能冲销本金！");
                }
                else if (ret.Code == -555)
                {
                    // -555: the record has a red entry and its charge object has changed.
                    throw new Exception("该记录有红冲记录且已更换收费对象，不允许冲销！");
                }
                else if (ret.Code == -556)
                {
                    // -556: the receivable has already been split.
                    throw new Exception("该应收款已经被拆分，不允许冲销！");
                }
                else if (ret.Code == -557)
                {
                    // -557: the line has a discount that has not yet been approved.
                    throw new Exception("该明细有减免金额尚未审核，不允许冲销！");
                }
                // Reached for every negative code without a branch above, and uses the procedure's
                // own wording.
                throw new Exception(ret.Summary);
            }
        }

        /// <summary>
        /// Cancels a list of bill usages in one procedure call.
        /// </summary>
        public bool PaymentCancelList(string BillUsedList,string BillFlag,int UserID)
        {
            try
            {
                // The parameters are built fresh for each call.
                ParameterList parameter = new ParameterList();

                // The list is sent as text of up to 1000 characters, unchecked on the client.
                parameter.addParameter("@BillUsedList",SqlDbType.VarChar,1000,BillUsedList);
                parameter.addParameter("@BillFlag",SqlDbType.VarChar,20,BillFlag);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);

                // The return code is not checked, so true means only that no exception was raised.
                DataSource.RunProc("Charge_Calc_ChargePaymentCancelList",parameter);
                // Cleared after the call. An exception from RunProc skips it.
                parameter.clareParameters();

                // Returned after any call that did not throw.
                return true;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Posts a correction against an existing payment. The four amounts are sent as given, and
        /// their signs are left for the procedure to handle.
        /// </summary>
        public bool PaymentCorrect(long PaymentID, string SubjectCode,decimal CorrectPaid, decimal CorrectDiscount,
            decimal CorrectDelayPaid,decimal CorrectDelayDiscount, 
            int UserID, string Prefix, string Number, string Postfix, string Flag, 
            string BillType, string BillNo, string Remark)
        {
            // The whole correction goes to the server in one call.
            try
            {
                // The parameters are built fresh for each correction.
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@PaymentID",SqlDbType.BigInt,0,PaymentID);
                // SubjectCode is sent with size 0.
                parameter.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                parameter.addParameter("@CorrectPaid",SqlDbType.Decimal,0,CorrectPaid);
                parameter.addParameter("@CorrectDiscount",SqlDbType.Decimal,0,CorrectDiscount);             
                parameter.addParameter("@CorrectDelayPaid", SqlDbType.Decimal, 0, CorrectDelayPaid);
                parameter.addParameter("@CorrectDelayDiscount", SqlDbType.Decimal, 0, CorrectDelayDiscount);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                // The three number parts are added as Prefix, Postfix, then Number, with 50, 50
                // and 20 characters allowed.
                parameter.addParameter("@Prefix",SqlDbType.VarChar,50,Prefix);
                parameter.addParameter("@Postfix",SqlDbType.VarChar,50,Postfix);
                parameter.addParameter("@Number",SqlDbType.VarChar,20,Number);
                // Flag is a single fixed-width character.
                parameter.addParameter("@Flag",SqlDbType.Char,1,Flag);
                parameter.addParameter("@BillType",SqlDbType.VarChar,20,BillType);
                parameter.addParameter("@BillNo",SqlDbType.VarChar,40,BillNo);
                parameter.addParameter("@Remark",SqlDbType.VarChar,250,Remark);

                // The return code is not checked; true means only that no exception was raised.
                DataSource.RunProc("Charge_Calc_ChargePaymentCorrect",parameter);
                // Cleared after the call.
                parameter.clareParameters();

                // True after any call that did not throw.
                return true;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        #region 根据多个条件返回已收费记录

        public DataTable BindChargePaid(string CustomerID,string HouseID,string ChargeItem,string ChargeID,string StartDate,string EndDate,
            string StartPaid,string EndPaid,string CheckFlag, int PageSize,int CurPage,out int Total)
        {
            // The short overload always uses the main database (UsingDBAccess 0) with precinct 0,
            // IsTemp 0 and no square type.
            return this.BindChargePaid(CustomerID,HouseID,ChargeItem,ChargeID,StartDate,EndDate,StartPaid,EndPaid,CheckFlag, PageSize, CurPage,0,0,0,"",out Total);
        }
        /// <summary>
        /// Paged list of paid records that can run against the main database or a per-precinct
        /// sub-database. The page is returned and the full row count comes back through Total.
        /// </summary>
        public DataTable BindChargePaid(string CustomerID,string HouseID,string ChargeItem,string ChargeID,string StartDate,string EndDate,
            string StartPaid,string EndPaid,string CheckFlag, int PageSize,int CurPage, int UsingDBAccess, long precinctID,
            int IsTemp,string SquareTypeID, out int Total)
        {
            // With UsingDBAccess 1, house and customer IDs greater than 0 are replaced by their
            // IDs in the sub-database before being sent, because the query then runs against that
            // database.
            if (UsingDBAccess == 1)
            {
                // IDs that convert to 0 or less are sent as given and not mapped.
                if (PublicFuction.CNullToInt64(HouseID) > 0)
                {
                    // The house ID is replaced with its ID in the sub-database before it is put
                    // into the parameter list.
                    HouseID = new HouseInfo().GetIDInSubDB(PublicFuction.CNullToInt64(HouseID)).ToString();
                }
                if (PublicFuction.CNullToInt64(CustomerID) > 0)
                {
                    // The customer ID is mapped the same way.
                    CustomerID = new CustomerInfo().GetIDInSubDB(PublicFuction.CNullToInt64(CustomerID)).ToString();
                }
            }

            // A DataSet rather than a DataTable, because the procedure returns two result sets.
            DataSet myTable = new DataSet();

            try
            {
                // Built after any ID mapping, so the mapped IDs are the ones sent.
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@ChargeItem",SqlDbType.VarChar,20,ChargeItem);
                parameter.addParameter("@ChargeID",SqlDbType.VarChar,20,ChargeID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@StartPaid",SqlDbType.VarChar,20,StartPaid);
                parameter.addParameter("@EndPaid",SqlDbType.VarChar,20,EndPaid);
                parameter.addParameter("@CheckFlag",SqlDbType.VarChar,20,CheckFlag);
                // @UserID is fixed to 1 in this overload. The list therefore does not depend on
                // the logged-in user.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,1);
                // Page size and page number go as ints for the procedure's paging.
                parameter.addParameter("@PageSize",SqlDbType.Int,0,PageSize);
                parameter.addParameter("@CurPage",SqlDbType.Int,0,CurPage);
                // SquareTypeID is sent with size 0.
                parameter.addParameter("@SquareTypeID",SqlDbType.VarChar,0,SquareTypeID);

                // The precinct is sent even when UsingDBAccess is 0, where the short overload
                // passes 0.
                parameter.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
                parameter.addParameter("@IsTemp", SqlDbType.Int, 8, IsTemp);

                // Set by whichever branch runs, though its value is not tested afterwards.
                ReturnCode ret = null;
                if (UsingDBAccess == 0)
                {
                    // Runs on the default connection.
                    ret = DataSource.RunProc("Charge_Calc_BindChargePaymentList",parameter,myTable);
                }
                else
                {
                    // Holds the encrypted connection text until it is decrypted.
                    string sqlConn = string.Empty;
                    // The short name is both the cache key and the lookup key for the
                    // sub-connection.
                    string precinctShortName = new HouseInfo().GetPrecinctShortName(precinctID);
                    // Without a short name the query runs on the default connection, even though
                    // UsingDBAccess is 1.
                    if (string.IsNullOrEmpty(precinctShortName)) ret = DataSource.RunProc("Charge_Calc_BindChargePaymentList",parameter,myTable);
                    else
                    {
                    
                    // The precinct's connection string is read from the application cache when
                    // present. Otherwise it is loaded from the sub-connection tables; this path
                    // does not store it in the cache. The stored value is encrypted and is
                    // decrypted before use.
                    if (HttpRuntime.Cache[precinctShortName] == null)
                    {
                        // Loaded from the two configuration tables. An empty result is passed to
                        // Decrypt as it is.
                        sqlConn = this.SubConnStringRoute(precinctShortName);
                    }
                    else sqlConn = HttpRuntime.Cache[precinctShortName].ToString();
                    // The decrypted string builds a new SqlConnection that is handed straight to
                    // RunProc.
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                    // The same procedure and parameters run against the sub-database.
                    ret = DataSource.RunProc(conn,"Charge_Calc_BindChargePaymentList", parameter, myTable);
                    }
                }
                // Cleared after whichever branch ran.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else
                {
                    // The procedure returns two result sets: the page of rows first, then a
                    // single-cell total row count, which is passed back through Total.
                    Total = PublicFuction.CNullToInt(myTable.Tables[1].Rows[0][0]);
                    // The first result set is the requested page.
                    return myTable.Tables[0];
                }
            }
            catch(Exception ex)
            {
                // Rewraps with the message only. A missing second result set also ends up here as
                // an exception.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 获取分库链接
        /// </summary>
        private string SubConnStringRoute(string precinctShortName)
        {
            // Only the first sub-connection mapped to the precinct's short name is used. An empty
            // string is returned when none is configured.
            string conString = "";
            // An inner query picks one SubConnConfigID for the short name, and the outer query
            // reads that config's ConnString.
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig
                            WHERE ID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig  with (nolock) WHERE PrecinctShortName = @PrecinctShortName
                            )";
            // The short name is a parameter of up to 500 characters.
            ParameterList paras = new ParameterList();
            paras.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
            DataTable dt = new DataTable();
            // Failures are not checked here. An unfilled table just leaves the default empty
            // string.
            DataSource.Query(sql, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first row's value is returned still encrypted. BindChargePaid decrypts it.
                conString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            // Empty when nothing matched.
            return conString;
        }

        /// <summary>
        /// Non-paged search that adds name, AutoID and card filters. It returns one table with
        /// every matching row.
        /// </summary>
        public DataTable BindChargePaid(string CustomerID,string HouseID,string ChargeItem,string ChargeID,string StartDate,string EndDate,
            string StartPaid,string EndPaid,string CheckFlag,string CustomerName,string HouseName,string AutoID,string CardID)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@ChargeItem",SqlDbType.VarChar,20,ChargeItem);
                parameter.addParameter("@ChargeID",SqlDbType.VarChar,20,ChargeID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@StartPaid",SqlDbType.VarChar,20,StartPaid);
                parameter.addParameter("@EndPaid",SqlDbType.VarChar,20,EndPaid);
                parameter.addParameter("@CheckFlag",SqlDbType.VarChar,20,CheckFlag);
                // As in the paged overload, @UserID is fixed to 1 here and not taken from the
                // session.
                parameter.addParameter("@UserID",SqlDbType.VarChar,20,1);
                // Name searches get 200 characters each.
                parameter.addParameter("@CustomerName",SqlDbType.VarChar,200,CustomerName);
                parameter.addParameter("@HouseName",SqlDbType.VarChar,200,HouseName);
                parameter.addParameter("@AutoID",SqlDbType.VarChar,50,AutoID);
                // The CardID argument goes to the @SatelliteCardID parameter.
                parameter.addParameter("@SatelliteCardID",SqlDbType.VarChar,50,CardID);

                // The same procedure as the paged overload, called without paging parameters.
                DataSource.RunProc("Charge_Calc_BindChargePaymentList",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Adds a SubjectCode filter and takes the user from the session, so it needs a web
        /// request.
        /// </summary>
        public DataTable BindChargePaid(string CustomerID,string HouseID,string ChargeItem,string ChargeID,string StartDate,string EndDate,
            string StartPaid,string EndPaid,string CheckFlag,string CustomerName,string HouseName,string AutoID,string CardID, string SubjectCode)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();

            try
            {
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@ChargeItem",SqlDbType.VarChar,20,ChargeItem);
                parameter.addParameter("@ChargeID",SqlDbType.VarChar,20,ChargeID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@StartPaid",SqlDbType.VarChar,20,StartPaid);
                parameter.addParameter("@EndPaid",SqlDbType.VarChar,20,EndPaid);
                parameter.addParameter("@CheckFlag",SqlDbType.VarChar,20,CheckFlag);
                // This overload filters by the session user, unlike the two above that send a
                // fixed 1.
                parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@CustomerName",SqlDbType.VarChar,200,CustomerName);
                parameter.addParameter("@HouseName",SqlDbType.VarChar,200,HouseName);
                parameter.addParameter("@AutoID",SqlDbType.VarChar,50,AutoID);
                // The subject code is text of up to 50 characters.
                parameter.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                // CardID again goes to @SatelliteCardID.
                parameter.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);

                // Same procedure, without paging.
                DataSource.RunProc("Charge_Calc_BindChargePaymentList",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The fullest paged search, adding direction, operator, bill number range and square type
        /// filters. Total gets the full row count.
        /// </summary>
        public DataTable BindChargePaid(string CustomerID,string HouseID,string ChargeItem,string ChargeID,string StartDate,string EndDate,
            string StartPaid,string EndPaid,string CheckFlag,string CustomerName,string HouseName,string AutoID,string CardID, string SubjectCode,
            string IsOut,string OperUserID,string OperUserName, string BeginBillNum , string EndBillNum ,string SquareTypeID, int PageSize,int CurPage,out int Total)
        {
            // A DataSet to receive both the page and the count.
            DataSet dataSet = new DataSet();

            try
            {
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID",SqlDbType.VarChar,20,CustomerID);
                parameter.addParameter("@HouseID",SqlDbType.VarChar,20,HouseID);
                parameter.addParameter("@ChargeItem",SqlDbType.VarChar,20,ChargeItem);
                parameter.addParameter("@ChargeID",SqlDbType.VarChar,20,ChargeID);
                parameter.addParameter("@StartDate",SqlDbType.VarChar,20,StartDate);
                parameter.addParameter("@EndDate",SqlDbType.VarChar,20,EndDate);
                parameter.addParameter("@StartPaid",SqlDbType.VarChar,20,StartPaid);
                parameter.addParameter("@EndPaid",SqlDbType.VarChar,20,EndPaid);
                parameter.addParameter("@CheckFlag",SqlDbType.VarChar,20,CheckFlag);
                // Read from the session, so a request with no UserID fails here.
                parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@CustomerName",SqlDbType.VarChar,200,CustomerName);
                parameter.addParameter("@HouseName",SqlDbType.VarChar,200,HouseName);
                parameter.addParameter("@AutoID",SqlDbType.VarChar,50,AutoID);
                parameter.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                parameter.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);

                // IsOut arrives as text and is converted with CNullToInt before being sent as an
                // int.
                parameter.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                // OperUserID is converted the same way.
                parameter.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                // The operator name is NVarChar, the only Unicode text parameter in this call.
                parameter.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                // The bill number range is sent as two 50-character texts.
                parameter.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                parameter.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);

                // The square type is text of up to 50 characters here.
                parameter.addParameter("@SquareTypeID",SqlDbType.VarChar,50,SquareTypeID);

                // Paging values for the procedure.
                parameter.addParameter("@PageSize",SqlDbType.Int,0,PageSize);
                parameter.addParameter("@CurPage",SqlDbType.Int,0,CurPage);

                // The list procedure returns the page and then the count.
                DataSource.RunProc("Charge_Calc_BindChargePaymentList",parameter,dataSet);
                // Cleared after the call.
                parameter.clareParameters();

                if(dataSet==null) throw new Exception();
                else
                {
                    // Total is read from the second result set; the first result set is the page
                    // of rows.
                    Total = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
                    // Only the page is returned. The count has already gone out through Total.
                    return dataSet.Tables[0];
                }
            }
            catch(Exception ex)
            {
                // Rewraps with the message only. A missing count table lands here too.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same parameters and paging as the fullest BindChargePaid, run against
        /// Charge_Calc_BindChargePaymentListChange.
        /// </summary>
        public DataTable BindChargePaidChange(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate,
            string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode,
            string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PageSize, int CurPage, out int Total)
        {
            // A DataSet for the page and the count.
            DataSet dataSet = new DataSet();

            try
            {
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                parameter.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                parameter.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                parameter.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                parameter.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                parameter.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                parameter.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                // Requires UserID in the session.
                parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                parameter.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                parameter.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                parameter.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                parameter.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);

                // Converted to int with CNullToInt, as in BindChargePaid.
                parameter.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                parameter.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                // Unicode operator name, as in BindChargePaid.
                parameter.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                parameter.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                parameter.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);

                parameter.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, SquareTypeID);

                parameter.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                parameter.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);

                // The only difference from BindChargePaid is the procedure name.
                DataSource.RunProc("Charge_Calc_BindChargePaymentListChange", parameter, dataSet);
                // Cleared after the call.
                parameter.clareParameters();

                if (dataSet == null) throw new Exception();
                else
                {
                    // Same two-result-set shape as BindChargePaid, from the "Change" procedure.
                    Total = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
                    // Returns the page.
                    return dataSet.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads one payment row with its bill number and bill type. It can return several rows
        /// when the payment has more than one bill business link.
        /// </summary>
        public DataTable FindChargePaid(long ID)
        {
            // Filled in place by Query.
            DataTable myTable = new DataTable();

            try
            {
               // DelayPaid is ChargePaid minus ShouldPaid. For example, 105 paid against 100 owed
               // gives 5. The joins are left joins, so a payment without a bill still returns a
               // row, with a NULL bill number and type.
               string sql = " select a.ChargePaid-a.ShouldPaid DelayPaid,a.ID,a.CustomerID,a.HouseID,a.MeterID,a.ChargeID,a.ChargeDetailID, \n" +
 " a.IsCanceled,a.RefPaymentID,d.BillNum BillNo,a.SubjectCode,a.PreCharge,a.ChargePaid,a.ShouldPaid,a.DisCount,a.DelaySum, \n" +
 " a.DelayDisCount,a.DelayDate,a.OperatorDate,a.SquareTypeID,a.UserID,a.RealDoDate,a.IsCheck,a.CheckUserID, \n" +
 " a.CheckDate,a.Remark,e.BillType,a.CustomerID \n" +
 " from Wygl_Charge_ChargePayment a  with (nolock) \n" +
 " left join Bill_BillDetailBusiness b  with (nolock) on a.ID=b.BusinessID and b.TableName='Wygl_Charge_ChargePayment' \n" +
 " left join Bill_BillUsedDetail c  with (nolock) on b.BillDetailID=c.ID \n" +
 " left join Bill_BillUsed d  with (nolock) on c.BillUsedID=d.ID \n" +
 " left join Bill_BillInfoDetail e  with (nolock) on d.BillDetailID=e.ID where a.ID=" + ID;

                // No parameters are passed. The ID is part of the SQL text as the number's digits.
                DataSource.Query(sql, null, myTable);

                // The table is always returned, and may be empty when the ID is unknown.
                if (myTable == null) throw new Exception();
                else return myTable;
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Computes PreCharge and DelaySum for the receivable behind one payment ID.
        /// </summary>
        public DataTable FindChargeDetail(long ID)
        {
            // Filled in place by Query.
            DataTable myTable = new DataTable();

            try
            {
                // PreCharge is ChargeSum - Discount - ShouldPaid, and DelaySum is (ActualChargeSum
                // - PaidChargeSum) minus that figure. For example, ChargeSum 100, Discount 10 and
                // ShouldPaid 60 give PreCharge 30. ActualChargeSum 120 and PaidChargeSum 70 then
                // give DelaySum 50 - 30 = 20.
                string sql = "select a.ChargeSum-a.Discount-a.ShouldPaid PreCharge,(a.ActualChargeSum-a.PaidChargeSum)-(a.ChargeSum-a.Discount-a.ShouldPaid) DelaySum \n" +
 " from Wygl_Charge_CustomerChargeDetail a  with (nolock) \n" +
 " left join Wygl_Charge_ChargePayment b  with (nolock) on a.ID=b.ChargeDetailID \n" +
 " where b.ID=" + ID;

                // The WHERE on the left-joined payment keeps only details that have the given
                // payment.
                DataSource.Query(sql, null, myTable);

                // An unmatched ID gives an empty table.
                if (myTable == null) throw new Exception();
                else return myTable;
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 查询发票发表模版
        /// <summary>
        /// Loads one report definition by ID, returning every column of the row.
        /// </summary>
        public DataTable FindReport(string ReportID)
        {
            try
            {
                // A parameterized query, so the ID text is not spliced into the SQL.
                string sql =  "select * from System_ReportDefinition  with (nolock) \n"+
                    " Where ID=@ReportID  \n";		

                DataTable myTable = new DataTable();
                ParameterList paras = new ParameterList();
                // A null report ID is sent as an empty string.
                paras.addParameter("@ReportID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ReportID));
                // Filled in place by Query.
                DataSource.Query(sql,paras,myTable);

                // An unknown ID gives an empty table.
                if(myTable==null) throw new Exception();
                else return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 根据客户交款查询条件查询交款情况 (2004-11-03)
        /// <summary>
        /// 根据客户交款查询条件查询交款情况
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNo">票据号</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CustomerName">交款人</param>
        /// <param name="CustomerID">交款人ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="UserID">收款员ID</param>
        public DataTable BindCustomerPayment(string BillType, string BillNo, string StartDate, string EndDate, string CustomerName, string CustomerID, string HouseID, string UserID)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // The bill number is text of up to 40 characters.
                parameter.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                parameter.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                // IDs arrive as strings but are sent as int parameters, so they must hold integer
                // text.
                parameter.addParameter("@CustomerID", SqlDbType.Int, 0, CustomerID);
                parameter.addParameter("@HouseID", SqlDbType.Int, 0, HouseID);
                parameter.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                // The search runs in one procedure. The return code is not examined.
                DataSource.RunProc("Charge_Calc_BindCustomerPayment", parameter, myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if (myTable == null) throw new Exception();
                else return myTable;
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #endregion 根据客户交款查询条件查询交款情况

        #region 根据条件打印客户缴款查询结果 (2004-11-03)
        /// <summary>
        ///  根据条件打印客户缴款查询结果
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNo">票据号</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CustomerName">交款人</param>
        /// <param name="CustomerID">交款人ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="UserID">收款员ID</param>
        public DataTable PrintCustomerPayment(string BillType, string BillNo, string StartDate, string EndDate, string CustomerName, string CustomerID, string HouseID, string UserID)
        {
            // Takes the same eight filters as BindCustomerPayment, with the same types, for the
            // print procedure.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                parameter.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                parameter.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                // Integer-typed IDs here too, so the text must be numeric.
                parameter.addParameter("@CustomerID", SqlDbType.Int, 0, CustomerID);
                parameter.addParameter("@HouseID", SqlDbType.Int, 0, HouseID);
                parameter.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                // The print uses its own procedure with the same filters as the on-screen search.
                DataSource.RunProc("Charge_Calc_PrintCustomerPayment", parameter, myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if (myTable == null) throw new Exception();
                else return myTable;
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #endregion 根据条件打印客户缴款查询结果

        /// <summary>
        /// 查询已交费用记录
        /// </summary>
        /// <param name="CustomerID">客户Id</param>
        /// <param name="Voucher">凭证号</param>
        /// <param name="OperatorDate">日结时间</param>
        /// <param name="UserID">操作人</param>
        public DataTable BindCustomerPaid(string CustomerID,string Voucher,string OperatorDate,string UserID)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            try
            {
                ParameterList parameter = new ParameterList();
                // Customer and user IDs are sent as int parameters, so they must be integer text.
                parameter.addParameter("@CustomerID",SqlDbType.Int,0,CustomerID);
                // Voucher text allows 120 characters.
                parameter.addParameter("@Voucher",SqlDbType.VarChar,120,Voucher);
                // The closing date goes as text of up to 20 characters.
                parameter.addParameter("@OperatorDate",SqlDbType.VarChar,20,OperatorDate);
                parameter.addParameter("@UserID",SqlDbType.Int,0,UserID);
                // The return code is ignored.
                DataSource.RunProc("Charge_Calc_BindCustomerPaid",parameter,myTable);
                // Cleared after the call.
                parameter.clareParameters();

                if(myTable==null) throw new Exception();
                return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        #region 检查票据情况(BillNum-BillCode绑定模式)
        /// <summary>
        /// 检查票据情况
        /// </summary>
        /// <param name="BillNum">票据号码</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="CustomerID">用户ID</param>
        public string CheckBillNum(string BillNum, string BillType, string CustomerID)
        {
            // Starts empty and is replaced by the return code's text on success.
            string billCode = string.Empty;
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                parameter.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                // The procedure's return code is the answer. No table is read.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_CheckBillNum", parameter);
                parameter.clareParameters();
                // The procedure's return code is the result. Codes below -99 are errors and throw;
                // any other code, including negatives from -1 to -99, is returned as text for the
                // caller to interpret.
                if (ret.Code < -99) throw new Exception(ret.Summary);
                else
                {
                    // For example, a code of 0 returns "0" and -5 returns "-5", while -100 throws
                    // its Summary.
                    billCode = PublicFuction.CNullToStr(ret.Code);
                }
                // Always numeric text when reached.
                return billCode;
            }
            catch (Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// 检查票据情况
        /// </summary>
        /// <param name="BillNum">票据号码</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillCode">票据代码</param>
        /// <param name="CustomerID">客户ID</param>
        public string CheckBillNum(string BillNum, string BillType, string BillCode, string CustomerID)
        {
            // Starts empty and is replaced by the code's text.
            string billCode = string.Empty;
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                parameter.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // The bill code is sent as text of up to 50 characters.
                parameter.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                // Same procedure as the three-argument overload.
                ReturnCode ret = DataSource.RunProc("Charge_Calc_CheckBillNum", parameter);
                parameter.clareParameters();
                // Same result rule as the three-argument overload, with the bill code also sent to
                // the procedure.
                if (ret.Code < -99) throw new Exception(ret.Summary);
                else
                {
                    // For example, a code of 1 gives "1".
                    billCode = PublicFuction.CNullToStr(ret.Code);
                }
                // Numeric text when reached.
                return billCode;
            }
            catch (Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// 检查是否按照收费对象绑定票据
        /// </summary>
        public DataTable CheckNumberOfBillCode(string BillNum, string BillType)
        {
            // Destroyed bills are excluded. Several rows can come back when one number exists
            // under several codes.
            string sql = "SELECT BillNum,BillType, BillCode FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType AND IsDestroy = 0";
            // There is no try/catch, so query errors go straight to the caller.
            DataTable myTable = new DataTable();
            ParameterList paras = new ParameterList();
            paras.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
            paras.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
            // A parameterized query on number and type.
            DataSource.Query(sql, paras, myTable);
            // Empty when no live bill matches.
            return myTable;
        }
        #endregion

        /// <summary>
        /// 检查票据情况
        /// </summary>
        /// <param name="BillNum">票据号码</param>
        /// <param name="BillType">票据类型</param>
        public string CheckBillNumByChargeItemType(string BillNum,string BillType)
        {
            // Holds the procedure's return code.
            ReturnCode ret =new ReturnCode();
            try
            {
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@BillNum",SqlDbType.VarChar,40,BillNum);
                parameter.addParameter("@BillType",SqlDbType.VarChar,20,BillType);
                // Same procedure as CheckBillNum, without customer or bill code.
                ret = DataSource.RunProc("Charge_Calc_CheckBillNum",parameter);
                // Cleared before the code is tested.
                parameter.clareParameters();
                
                // Codes below -99 throw an exception with an empty message here, so the
                // procedure's summary is not passed on.
                if(ret.Code<-99) throw new Exception();
                
                // For example, a code of -3 gives "-3".
                return PublicFuction.CNullToStr(ret.Code);
            }
            catch(Exception ex)
            {
                // For codes below -99, the message here is the default text of an empty Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Records one bill usage through Charge_Bill_AddUsedDetail, the same procedure the
        /// SaveBalance batches call inside their transaction.
        /// </summary>
        public void UpdateBillDetail(long CustomerID,string CustomerName,long ChargeItemID,decimal PrePay,decimal collPrePay,decimal ThisPay,
            string BillNo,string BillType,string UsedDate,long UserID,string Remark)
        {
            try
            {
                // The parameters are built fresh for each call.
                ParameterList parameter = new ParameterList();

                parameter.addParameter("@CustomerID",SqlDbType.BigInt,0,CustomerID);
                // The customer name allows only 40 characters, far fewer than the 200 the search
                // methods allow.
                parameter.addParameter("@CustomerName",SqlDbType.VarChar,40,CustomerName);
                parameter.addParameter("@ChargeItemID",SqlDbType.BigInt,0,ChargeItemID);
                parameter.addParameter("@PrePay",SqlDbType.Decimal,0,PrePay);
                parameter.addParameter("@collPrePay",SqlDbType.Decimal,0,collPrePay);
                parameter.addParameter("@ThisPay",SqlDbType.Decimal,0,ThisPay);
                parameter.addParameter("@BillNo",SqlDbType.VarChar,40,BillNo);
                parameter.addParameter("@BillType",SqlDbType.VarChar,20,BillType);
                // The date text is converted on the client before sending, so its format must be
                // one that CStrToDate accepts.
                parameter.addParameter("@UsedDate",SqlDbType.DateTime,0,PublicFuction.CStrToDate(UsedDate));
                // UserID is a long and is sent as a bigint, while PaymentID sends an int.
                parameter.addParameter("@UserID",SqlDbType.BigInt,0,UserID);
                // The remark allows 40 characters, fewer than the 250 the payment methods allow.
                parameter.addParameter("@Remark",SqlDbType.VarChar,40,Remark);

                ReturnCode ret = new ReturnCode();
                // Only the return code is read.
                ret = DataSource.RunProc("Charge_Bill_AddUsedDetail",parameter);
                // Negative codes are failures.
                if(ret.Code<0)
                {
                    // Throws with the procedure's Summary.
                    throw new Exception(ret.Summary);
                }
            }
            catch(Exception ex)
            {
                // Rethrown unchanged.
                throw ex;
            }
        }

        /// <summary>
        /// Classifies a bill type by its serial rule: 1 for Quantum, 2 for Limit, 0 otherwise.
        /// GetBillCode reads the same two flags to decide whether used bills may be offered.
        /// </summary>
        public int GetBillCategroy(string BillType)
        {
            // The default when there is no rule row or neither flag is "1".
            int ret = 0;

            // Reads every column of the rule, though only Quantum and Limit are used.
            string sql = "SELECT * FROM Bill_BillBookSerailRule  with (nolock) WHERE BillType = @BillType";

            // Filled in place by Query.
            DataTable dt = new DataTable();

            ParameterList paras = new ParameterList();
            // The bill type is passed through CNullToStr before being sent.
            paras.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(BillType));
            // Failures are not checked. An unfilled table just yields 0.
            DataSource.Query(sql, paras, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Quantum is checked first, so a rule with both Quantum and Limit set gives 1.
                // Only the first matching row is read, and 0 means no rule or neither flag set.
                if (PublicFuction.CNullToStr(dt.Rows[0]["Quantum"]).Equals("1"))
                {
                    // For example, Quantum "1" and Limit "1" give 1.
                    ret = 1;
                }
                else if (PublicFuction.CNullToStr(dt.Rows[0]["Limit"]).Equals("1"))
                {
                    // For example, Quantum "0" and Limit "1" give 2.
                    ret = 2;
                }
            }

            // 0, 1 or 2.
            return ret;
        }

        /// <summary>
        /// Returns the page balance of one bill as text, or "0" when it cannot be read.
        /// </summary>
        public string GetBillPageBalance(string BillNum, string BillType, string BillCode)
        {
            // The default for both a missing bill and a failure.
            string result = "0";
            try
            {
                // An inner join, so a used bill with no detail row is treated as missing.
                string sql = @"select b.PageBalance from Bill_BillUsed a with (nolock) 
                                inner join Bill_BillInfoDetail b  with (nolock) on a.BillDetailID = b.ID
                                where a.BillNum = @BillNum and a.BillType = @BillType and a.BillCode = @BillCode";
                DataTable dt = new DataTable();
                ParameterList param = new ParameterList();
                param.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                // BillType is capped at 10 characters here, while the check methods allow 20.
                param.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
                param.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                // The ReturnCode is kept but not tested. Only the row count decides the result.
                var ret=DataSource.Query(sql, param, dt);
                // "0" is returned both when no row matches and when the query throws, so a zero
                // page balance cannot be told apart from a missing bill.
                if (dt.Rows.Count > 0)
                {
                    // A NULL PageBalance becomes the empty string through ToString, not "0".
                    result = dt.Rows[0]["PageBalance"].ToString();
                }
            }
            catch (Exception)
            {
                // Every exception ends here and yields "0".
                result = "0";
            }
            // Text for the caller to parse.
            return result;
        }

        /// <summary>
        /// Lists all bill types in display order.
        /// </summary>
        public DataTable BindBillType()
        {
            // Filled in place by Query.
            DataTable myTable = new DataTable();

            try
            {
                // Bill types come from parameter type 30350005, ordered by OrderID.
                string sql = " select ParamValueID,ParamValueName,ParamValue \n"+
                    " from System_ParamValue  with (nolock) where ParamTypeID='30350005' \n"+
                    " order by OrderID \n";

                // No parameters, because the type ID is a literal in the SQL.
                DataSource.Query(sql,null,myTable);
                // Returned even when empty.
                if(myTable==null) throw new Exception();
                
                // The three columns come back as the query names them.
                return myTable;
            }
            catch(Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 票据类型补录
        /// </summary>
        public DataTable BindBillType2()
        {
            // Returned in every case, filled, partly filled or empty.
            DataTable dt = new DataTable();
            try
            {
                // Bill types without a serial rule show "-" as the short name.
                string sql = @"select a.ParamValueName Label, a.ParamValue Value,isnull(b.SimpleName,'-') as SimpleName 
from System_ParamValue a with (nolock) 
left join Bill_BillBookSerailRule b  with (nolock) on b.BillType = a.ParamValue
where a.ParamTypeID='30350005'
order by a.OrderID";
                // Failures are logged and not thrown. The table is returned empty or partly
                // filled, so the caller cannot see that the load failed.
                var ret = DataSource.Query(sql, null, dt);
                // A negative code is logged with its Summary.
                if (ret.Code < 0)
                {
                    // Logged through DBLogger. The method carries on and returns the table.
                    new BelleRia.Log.DBLogger().LogMessage("获取票据补录信息失败,Method=BindBillType2()," + ret.Summary);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged the same way and not rethrown.
                new BelleRia.Log.DBLogger().LogException("获取票据补录信息失败,Method=BindBillType2()", ex);
            }
            // Callers get rows only when the query succeeded.
            return dt;
        }

        /// <summary>
        /// Same as the full overload with no bank account.
        /// </summary>
        public void SaveBalance(string CustomerID,string HouseID,string ChargeItemID,string SquareTypeID,string SubjectCode,
            decimal OccurBalance,string BillType, string BillNum, string Prefix,string Number,string Postfix,
            string UserID,string Remark,string OperatorDate, string BillCode)
        {
            // Passes an empty PayBankValueID, so no bank lookup is added to the batch.
            SaveBalance(CustomerID, HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, Prefix, Number, Postfix,
                UserID, Remark, OperatorDate, BillCode, "");
        }

        /// <summary>
        /// 预收款语句所用参数
        /// </summary>
        private ParameterList CreateBalanceParameters(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode,
            string BillType, string BillNum, string Prefix, string Number, string Postfix,
            string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID)
        {
            // Every value is converted from null to an empty string and sent as text. The date
            // goes in as @OperatorDateText and is converted inside the SQL.
            ParameterList paras = new ParameterList();
            // Each parameter has size 0 and goes as varchar, including the IDs, which the server
            // converts when comparing.
            paras.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
            paras.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            paras.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargeItemID));
            paras.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SquareTypeID));
            paras.addParameter("@SubjectCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SubjectCode));
            paras.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillType));
            paras.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNum));
            paras.addParameter("@Prefix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Prefix));
            paras.addParameter("@Number", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Number));
            paras.addParameter("@Postfix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Postfix));
            paras.addParameter("@UserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(UserID));
            paras.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
            // The date text is sent under a different name from the @OperatorDate variable the
            // batch declares.
            paras.addParameter("@OperatorDateText", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OperatorDate));
            // The bill code is sent as given. Only the bill lookup in SaveBalance maps "空" to an
            // empty string.
            paras.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode));
            // Sent even when empty. The batch reads it only when the bank lookup was added.
            paras.addParameter("@PayBankValueID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(PayBankValueID));
            // Each caller gets a new list, and the CW overload adds more parameters to it.
            return paras;
        }

        /// <summary>
        /// 预收款交收、退收
        /// </summary>
        /// <param name="PayBankValueID">收款银行ID</param>
        public void SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode,
            decimal OccurBalance, string BillType, string BillNum, string Prefix, string Number, string Postfix,
            string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID)
        {
            // Never assigned below, so the bill usage records '' as its content.
            string CustomerName = "";
            // Stays empty unless the bill lookup finds a row, and its emptiness decides whether
            // bill usage is added.
            string BillInfoID = "";
            // Filled alongside BillInfoID but not used to build the batch.
            string BillDetailID = "";
            // Subject codes 301002 and 301005 reverse the sign of the amount, so the caller passes
            // a positive figure and a negative movement is stored. These two codes also skip the
            // bill lookup, so BillInfoID stays empty and no bill usage is recorded for them.
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005"))
            {
                // For example, an OccurBalance of 30 with subject 301002 is posted as -30.
                OccurBalance *= -1;
            }
            else
            {
                // The lookup runs only when both type and number are non-empty, and an empty bill
                // code is then matched as given.
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    DataTable tmpTab = new DataTable();
                    // A left join, but filtering on b.BillType makes rows without a detail drop
                    // out.
                    string sqlbill = "select a.ID BillInfoID, b.ID BillDetailID, a.IsUsed, a.IsCheck, a.IsDestroy\r\n" +
                        "from Bill_BillUsed a with (nolock) \r\n" +
                        "left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID\r\n"
                        + "where b.BillType = @BillType and a.BillNum = @BillNum and a.BillCode = @BillCode";
                    ParameterList billParas = new ParameterList();
                    billParas.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                    billParas.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                    // "空" is the placeholder GetBillCode returns for an empty bill code. It is
                    // mapped back to an empty string so the lookup matches the stored empty code.
                    billParas.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode == "空" ? "" : BillCode));
                    // Query errors are not checked. An unfilled table leaves BillInfoID empty.
                    DataSource.Query(sqlbill, billParas, tmpTab);
                    // Only the first matching row is used.
                    if (tmpTab.Rows.Count > 0)
                    {
                        DataRow dr = tmpTab.Rows[0];
                        // The bill's ID as text, which turns on the bill usage step in the batch.
                        BillInfoID = dr[0].ToString();
                        BillDetailID = dr[1].ToString();
                        int IsUsed = int.Parse(dr[2].ToString());
                        int IsCheck = int.Parse(dr[3].ToString());
                        int IsDestroy = int.Parse(dr[4].ToString());
                    }
                }
            }

            // The flag is written into the SQL as a bare 1 or 0. It is used in the detail insert
            // and in the "if (1=0)" or "if (0=0)" tests that decide whether FrozenHangSum is
            // updated.
            string IsEnterAccount = "1";
            // Subject code 300135 stores the row with IsEnterAccount 0. Such a row is excluded
            // from the recomputed totals and is accumulated in FrozenHangSum instead.
            if (SubjectCode.Equals("300135")) IsEnterAccount = "0";
            // An empty date becomes today's date as yyyy-MM-dd. The SQL converts @OperatorDateText
            // with convert(datetime, ...), so any text passed here must be in a format the server
            // accepts.
            if (OperatorDate == "")
            {
                // The batch uses the supplied date only when it is earlier than the server's date.
                // For example, yesterday's date is kept as given, while tomorrow's date or today's
                // date is replaced by the current server time.
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            // In the batch, DailyClosingDay is the effective date while the server hour is below
            // the configured closing hour, and the next day otherwise. With a closing hour of 18,
            // a posting at 17:59 falls on the effective date and one at 18:00 falls on the day
            // after. A missing, zero or out-of-range setting becomes 24, so every hour from 0 to
            // 23 stays on the same day.
            ParameterList paras = CreateBalanceParameters(CustomerID, HouseID, ChargeItemID, SquareTypeID, SubjectCode, BillType, BillNum,
                Prefix, Number, Postfix, UserID, Remark, OperatorDate, BillCode, PayBankValueID);

            //获取收款银行对应的收款银行编码和户口名
            string ExSql = @"DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) 
";
            // Bank name and number are looked up only when a bank value ID is given. Otherwise
            // both variables are declared but stay NULL, and the detail row stores NULL for them.
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                // When no parameter row matches, both bank variables stay NULL, just as when no
                // bank ID is given.
                ExSql += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID=25051530 AND ParamValueID=@PayBankValueID \r\n";
            }
            // The batch runs in one transaction, and every write is followed by "if @@error <> 0
            // goto ERROR_HANDLER". A failed step jumps past the commit to the rollback, so the
            // detail row and the summary row are saved together or not at all. The "return" before
            // the label keeps a successful run from reaching the rollback.
            string sql = "begin transaction \r\n" +
"declare @OperatorDate datetime  \r\n" +
"set @OperatorDate = getdate() \r\n" +
"declare @OperatorDate2 datetime  \r\n" +
@"DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
" +"set @OperatorDate2 = convert(datetime,@OperatorDateText)  \r\n" +
"if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
"begin \r\n"+
"    set @OperatorDate = @OperatorDate2  \r\n" +
"end  \r\n" +
"declare @DailyClosingHour int --日结时间 \r\n" +
"declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
"if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
"begin \r\n"+
"     set @DailyClosingHour = 24 \r\n" +
"end \r\n" +
"if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
"begin \r\n"+
"     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
"end \r\n"+
"else "+
"begin \r\n"+
"     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
"end \r\n"+
"--前余额\r\n" +
"declare @BeforeBalance decimal(14,2)\r\n" +
"select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n"+
"--插入\r\n" +
"SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(@ChargeItemID," + OccurBalance + ",@BillType,@BillCode,@BillNum,@HouseID)\r\n" +
"insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo)\r\n" +
"values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + IsEnterAccount + ",@DailyClosingDay,@OperatorDate,@BillType,@BillNum,@Remark,@BillCode,@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo)\r\n" +
"if @@error <> 0 goto ERROR_HANDLER \r\n" +
"declare @BusinessID bigint\r\n" +
"select @BusinessID = SCOPE_IDENTITY()\r\n" +
"--更新\r\n" +
"declare @AddSum decimal(14,2)\r\n" +
"declare @SubtractSum decimal(14,2)\r\n" +
"declare @Balance decimal(14,2)\r\n" +
"select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 \r\n" +
"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))\r\n" +
"	begin\r\n" +
"		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+"+OccurBalance+" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n"+
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end"+
"	end\r\n"+
"else\r\n" +
"	begin\r\n" +
"		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + " where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end"+
"	end\r\n";
            // Bill usage is recorded only when the bill lookup above found a row. It runs inside
            // the same transaction, after @BusinessID is set, so the usage links to the new detail
            // row.
            if (BillInfoID.Length > 0)
            {
                // The bill usage is recorded with Amount 1, and both Price and BillFund set to the
                // posted amount, for example -30 for a reversed 30. It passes the raw
                // @OperatorDateText, not the adjusted date. A negative @BillRet or an error jumps
                // to the rollback, so the detail and summary writes are undone too.
                sql = sql + " declare @BillRet int exec @BillRet = Charge_Bill_AddUsedDetail @BillType=@BillType,@BillNum=@BillNum,@BillCode=@BillCode,@CustomerID=@CustomerID,@HouseID=@HouseID,@ChargeItemID=@ChargeItemID,@ChargeID=0" +
                    ",@SubjectCode=@SubjectCode,@Amount=1,@Price=" + OccurBalance + ",@BillFund=" + OccurBalance + ",@Content='" + CustomerName + "',@TotalRemark=''" +
                    ",@UserID=@UserID,@OperatorDate=@OperatorDateText,@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@BusinessID \r\n if @@error <> 0 or @BillRet < 0 goto ERROR_HANDLER \r\n";
            }
            // Before the commit, the summary row holds sums over entered, uncanceled detail rows.
            // For example, rows of +300 and -100 plus a new -30 give AddSum 300, SubtractSum -130
            // and Balance 170. BeforeBalance is Balance plus FrozenHangSum, or 0 when no summary
            // row exists, and AfterBalance is BeforeBalance plus the amount.
            sql = sql + "commit transaction \r\n";
            // Ends the batch after a successful commit so that the rollback below does not run.
            sql = sql + "return \r\n";
            // The target of every "goto ERROR_HANDLER" in the batch.
            sql = sql + "ERROR_HANDLER: \r\n";
            // Undoes the open transaction, including the detail insert and any summary or bill
            // usage writes.
            sql = sql + "\tROLLBACK TRANSACTION \r\n";

            // ExSql is placed in front so the bank variables are declared in the same batch as the
            // statements that use them.
            BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(ExSql + sql, paras);// 执行SQL操作语句
            // A result code of zero is also treated as failure, not only a negative code.
            if (ret.Code <= 0)
            {
                // The Summary becomes the message. Any code of zero or less reaches this throw.
                throw new Exception(ret.Summary);
            }
        }
        public void SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode,
            decimal OccurBalance, string BillType, string BillNum, string Prefix, string Number, string Postfix,
            string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID,string CalcStartDate,string CalcEndDate, string CW_Code)
        {
            // Never assigned below, so the bill usage content is ''.
            string CustomerName = "";
            // Decides whether bill usage is added, as in the shorter overload.
            string BillInfoID = "";
            // Set by the lookup but not used to build the batch.
            string BillDetailID = "";
            // Same sign rule as the shorter overload: 301002 and 301005 are negated and do not
            // look up a bill.
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005"))
            {
                // For example, 50 with subject 301005 is posted as -50.
                OccurBalance *= -1;
            }
            else
            {
                // The bill lookup is skipped unless both type and number are non-empty.
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    DataTable tmpTab = new DataTable();
                    string sqlbill = "select a.ID BillInfoID, b.ID BillDetailID, a.IsUsed, a.IsCheck, a.IsDestroy\r\n" +
                        "from Bill_BillUsed a with (nolock) \r\n" +
                        "left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID\r\n"
                        + "where b.BillType = @BillType and a.BillNum = @BillNum and a.BillCode = @BillCode";
                    ParameterList billParas = new ParameterList();
                    billParas.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                    billParas.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                    // The "空" placeholder is mapped back to an empty code, as in the shorter
                    // overload.
                    billParas.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode == "空" ? "" : BillCode));
                    // Errors are not checked. No row leaves BillInfoID empty.
                    DataSource.Query(sqlbill, billParas, tmpTab);
                    if (tmpTab.Rows.Count > 0)
                    {
                        DataRow dr = tmpTab.Rows[0];
                        // The ID that turns on the bill usage step.
                        BillInfoID = dr[0].ToString();
                        BillDetailID = dr[1].ToString();
                        int IsUsed = int.Parse(dr[2].ToString());
                        int IsCheck = int.Parse(dr[3].ToString());
                        int IsDestroy = int.Parse(dr[4].ToString());
                    }
                }
            }

            // Written into the SQL as 1 or 0, as in the other overloads.
            string IsEnterAccount = "1";
            // The 300135 rule matches the other overloads, so frozen postings behave the same
            // whatever entry point is used.
            if (SubjectCode.Equals("300135")) IsEnterAccount = "0";
            // An empty date is replaced by today's date. The batch keeps a supplied date only when
            // it is earlier than today.
            if (OperatorDate == "")
            {
                // The date part only, so the batch reads it as midnight.
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            // Starts from the shared parameter list and keeps its parameter names.
            ParameterList paras = CreateBalanceParameters(CustomerID, HouseID, ChargeItemID, SquareTypeID, SubjectCode, BillType, BillNum,
                Prefix, Number, Postfix, UserID, Remark, OperatorDate, BillCode, PayBankValueID);
            // These three parameters are added after the shared list, because only this overload's
            // SQL uses them.
            paras.addParameter("@CalcStartDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcStartDate));
            paras.addParameter("@CalcEndDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcEndDate));
            // @CW_Code only chooses which columns are read. The detail row's CW_Code column gets
            // the looked-up @CW_CodeName, not the value passed in.
            paras.addParameter("@CW_Code", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CW_Code));

            //获取收款银行对应的收款银行编码和户口名
            string ExSql = @"DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) 
";
            // The bank lookup is added only when a bank ID is given.
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                // With no matching row, the bank name and number stay NULL.
                ExSql += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID=25051530 AND ParamValueID=@PayBankValueID \r\n";
            }
            // With CW_Code "2", the code and company code come from CW_Code2 and CompanyCode2.
            // They are read from the house found at segment 3 of the house's ancestor path plus
            // its own ID. For any other value only CW_Code is read, and the company code stays an
            // empty string. If no house matches, both stay empty rather than NULL.
            string sql = "begin transaction \r\n" +
            " DECLARE @CW_CompanyCode VARCHAR(1000) " +
            " SELECT @CW_CompanyCode='' " +
            " DECLARE @CW_CodeName VARCHAR(1000) " +
            " SELECT @CW_CodeName='' " +
            " if(@CW_Code='2') " +
            " begin " +
            " select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2 " +
            " from CRM_HouseInfo with (nolock) where ID in " +
            " (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = @HouseID ) " +
            " end " +
            " else " +
            " begin " +
            " select @CW_CodeName=CW_Code " +
            " from CRM_HouseInfo with (nolock) where ID in " +
            " (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = @HouseID  ) " +
            " end " +
"declare @OperatorDate datetime  \r\n" +
"set @OperatorDate = getdate() \r\n" +
"declare @OperatorDate2 datetime  \r\n" +
@"DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
" + "set @OperatorDate2 = convert(datetime,@OperatorDateText)  \r\n" +
"if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
"begin \r\n" +
"    set @OperatorDate = @OperatorDate2  \r\n" +
"end  \r\n" +
"declare @DailyClosingHour int --日结时间 \r\n" +
"declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
"if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
"begin \r\n" +
"     set @DailyClosingHour = 24 \r\n" +
"end \r\n" +
"if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
"end \r\n" +
"else " +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
"end \r\n" +
"--前余额\r\n" +
"declare @BeforeBalance decimal(14,2)\r\n" +
"select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
"--插入\r\n" +
"SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(@ChargeItemID," + OccurBalance + ",@BillType,@BillCode,@BillNum,@HouseID)\r\n" +
"insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo,CalcStartDate,CalcEndDate,CW_Code,CW_CompanyCode)\r\n" +
"values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + IsEnterAccount + ",@DailyClosingDay,@OperatorDate,@BillType,@BillNum,@Remark,@BillCode,@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,@CalcStartDate,@CalcEndDate,@CW_CodeName,@CW_CompanyCode)\r\n" +
"if @@error <> 0 goto ERROR_HANDLER \r\n" +
"declare @BusinessID bigint\r\n" +
"select @BusinessID = SCOPE_IDENTITY()\r\n" +
"--更新\r\n" +
"declare @AddSum decimal(14,2)\r\n" +
"declare @SubtractSum decimal(14,2)\r\n" +
"declare @Balance decimal(14,2)\r\n" +
"select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 \r\n" +
"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))\r\n" +
"	begin\r\n" +
"		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+" + OccurBalance + " where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end" +
"	end\r\n" +
"else\r\n" +
"	begin\r\n" +
"		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + " where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end" +
"	end\r\n";
            // As in the other overload, bill usage is added only when a bill row was found, and it
            // uses the identity of the detail row just inserted.
            if (BillInfoID.Length > 0)
            {
                // As in the shorter overload, any failure here, including a negative @BillRet,
                // rolls back the whole posting with its CW and calculation dates.
                sql = sql + " declare @BillRet int exec @BillRet = Charge_Bill_AddUsedDetail @BillType=@BillType,@BillNum=@BillNum,@BillCode=@BillCode,@CustomerID=@CustomerID,@HouseID=@HouseID,@ChargeItemID=@ChargeItemID,@ChargeID=0" +
                    ",@SubjectCode=@SubjectCode,@Amount=1,@Price=" + OccurBalance + ",@BillFund=" + OccurBalance + ",@Content='" + CustomerName + "',@TotalRemark=''" +
                    ",@UserID=@UserID,@OperatorDate=@OperatorDateText,@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@BusinessID \r\n if @@error <> 0 or @BillRet < 0 goto ERROR_HANDLER \r\n";
            }
            // Reached only when every write has passed its @@error check. The summary is
            // recomputed just as in the shorter overload, and the CW code columns on the detail
            // row play no part in the sums.
            sql = sql + "commit transaction \r\n";
            // Stops the batch before the rollback label.
            sql = sql + "return \r\n";
            // Every failed step jumps here.
            sql = sql + "ERROR_HANDLER: \r\n";
            // Undoes the whole posting.
            sql = sql + "\tROLLBACK TRANSACTION \r\n";

            // ExSql comes first so that the bank variables exist before the insert reads them.
            BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Execute(ExSql + sql, paras);// 执行SQL操作语句
            // Zero counts as failure here as well.
            if (ret.Code <= 0)
            {
                // Any code of zero or less throws the Summary.
                throw new Exception(ret.Summary);
            }
        }
        #region 获取交费帮助数据
        /// <summary>
        /// 获取交费帮助数据(交款温情提示)
        /// </summary>
        /// <param name="HouseArray">房屋列表</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">交款日期</param>
        public DataTable BindChargeHelp(string CustomerID,string HouseArray, string BeginDate, string EndDate, string PaidDate)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            // There is no try/catch, so parameter or database errors reach the caller as thrown.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            parameter.addParameter("@HouseArray", SqlDbType.VarChar, 8000, HouseArray);
            // The charge item filter is always empty here, so help data covers all charge items.
            parameter.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            // The paid date is capped at 10 characters, as in the list methods.
            parameter.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            // Requires UserID in the session.
            parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

            // One procedure serves all four help methods. They differ only in the parameters sent.
            ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", parameter, myTable);
            // Negative codes are failures.
            if (ret.Code < 0)
            {
                // Throws with the Summary.
                throw new Exception(ret.Summary);
            }
            // The parameters are not cleared. The list is dropped with the method.
            return myTable;
        }

        public DataTable BindChargeHelp(string CustomerID,string HouseArray, string BeginDate, string EndDate, string PaidDate
            , string RowArray)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            parameter.addParameter("@HouseArray", SqlDbType.VarChar, 8000, HouseArray);
            parameter.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            parameter.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            // The row list allows 8000 characters, as in BindChargeListNew.
            parameter.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            // Session user required.
            parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

            // Same help procedure.
            ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", parameter, myTable);
            if (ret.Code < 0)
            {
                // Throws with the Summary.
                throw new Exception(ret.Summary);
            }
            // The filled table.
            return myTable;
        }
        public DataTable BindChargeHelp(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate
            , string RowArray,int IsOut)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            parameter.addParameter("@HouseArray", SqlDbType.VarChar, 8000, HouseArray);
            parameter.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            parameter.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            parameter.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
            // IsOut is the only difference from the RowArray overload.
            parameter.addParameter("@IsOut", SqlDbType.Int, 0, IsOut);
            // Same help procedure.
            ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", parameter, myTable);
            if (ret.Code < 0)
            {
                // Throws with the Summary.
                throw new Exception(ret.Summary);
            }
            // The filled table.
            return myTable;
        }
        public DataTable BindChargeHelpNew(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate
            , string RowArray,string IsSelectHouse)
        {
            // Filled in place by the procedure.
            DataTable myTable = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            parameter.addParameter("@HouseArray", SqlDbType.VarChar, 8000, HouseArray);
            parameter.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            parameter.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            parameter.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            parameter.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            // Session user required.
            parameter.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
            // IsSelectHouse is sent as text, as in BindChargeListNew.
            parameter.addParameter("@IsSelectHouse", SqlDbType.VarChar, 10, IsSelectHouse);
            // Same help procedure, sent IsSelectHouse instead of IsOut.
            ReturnCode ret = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", parameter, myTable);
            if (ret.Code < 0)
            {
                // Throws with the Summary.
                throw new Exception(ret.Summary);
            }
            // The filled table.
            return myTable;
        }
        #endregion

        #region 按应收款汇总交款
        /// <summary>
        /// 是否有修改交费金额的权限
        /// </summary>
        public bool CanModifyThisPay()
        {
            // The result is inverted: it starts true, and holding the right on menu 3035200505
            // through any role makes it false. Having this right removes the ability rather than
            // granting it.
            bool cans = true;
            // Builds SQL that returns a row when any role of the current user has the menu right.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200505' AND RoleID IN(\r\n");
            // The user ID is taken from BelleRia.Ado.SystemUsers, not from the session used by the list
            // methods.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n",BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            // Filled in place by Query.
            DataTable dt = new DataTable();
            // Query errors are not checked. An unfilled table leaves the result true.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // For example, a user in two roles where either holds the right gets false.
                cans = false;
            }
            return cans;
        }

        /// <summary>
        /// 是否有修改交费金额权限(实行)
        /// </summary>
        public bool CanModifyThisPay_sf()
        {
            // Unlike CanModifyThisPay, this check is true only when a role of the current user
            // holds menu 3035200506.
            bool cans = false;
            // Same role-right query shape as CanModifyThisPay, for a different menu ID.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200506' AND RoleID IN(\r\n");
            // The user ID comes from SystemUsers.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n", BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            DataTable dt = new DataTable();
            // Errors leave the result false.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Any returned row grants the right.
                cans = true;
            }
            return cans;
        }

        /// <summary>
        /// 是否有拆分应收款的权限
        /// </summary>
        public bool CanSplitShouldChargeSum()
        {
            // Same inverted rule as CanModifyThisPay: holding menu 3035200510 returns false.
            bool cans = true;
            // Same query shape, for menu 3035200510.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200510' AND RoleID IN(\r\n");
            // The user ID comes from SystemUsers.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            DataTable dt = new DataTable();
            // Errors leave the result true.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Any returned row gives false.
                cans = false;
            }
            return cans;
        }

        /// <summary>
        /// 少交金额是否拆分
        /// </summary>
        public bool CanChargeLessThisPay()
        {
            // Same inverted rule: holding menu 3035200515 returns false and otherwise the method
            // returns true.
            bool cans = true;
            // Same query shape, for menu 3035200515.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200515' AND RoleID IN(\r\n");
            // The user ID comes from SystemUsers.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            DataTable dt = new DataTable();
            // Errors leave the result true.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Any returned row gives false.
                cans = false;
            }
            return cans;
        }
        #endregion

        #region 获取收款票据票据代码
        public string GetBillCode(string billNum, string billType)
        {
            // Stays empty when no live bill matches.
            string billCode = string.Empty;
            // When the bill type's rule has Quantum or Limit set, only unused bills (IsUsed = 0)
            // are offered. Otherwise bills already used may be offered again. In both cases
            // checked, destroyed and changed bills are excluded. An empty code is returned as "空"
            // so it can be shown and selected.
            string sql = @"IF EXISTS(SELECT 1 FROM Bill_BillBookSerailRule  with (nolock) WHERE BillType = @BillType AND (Quantum = 1 OR Limit = 1))
                            BEGIN
	                            SELECT DISTINCT CASE WHEN BillCode = '' THEN '空' ELSE BillCode END as BillCode 
	                            FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                                AND IsUsed = 0 AND IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0
                            END
                            ELSE
                            BEGIN
	                            SELECT DISTINCT CASE WHEN BillCode = '' THEN '空' ELSE BillCode END as BillCode 
	                            FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                                AND  IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0
                            END";
            // Filled in place by Query.
            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            // The bill number allows 40 characters and the bill type only 10.
            paras.addParameter("@BillNum", SqlDbType.VarChar, 40, billNum);
            paras.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            // Errors are not checked. An unfilled table returns "".
            DataSource.Query(sql, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // A single empty code means no code needs choosing, so "" is returned. Several
                // codes, or one non-empty code, are returned as JSON of the table, and that JSON
                // can still contain "空". No matching bill also gives "", the same as a single
                // empty code.
                if (dt.Rows.Count == 1 && PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]).Equals("空"))
                {
                    // For example, one row "空" gives "".
                    billCode = "";
                }
                else
                {
                    // For example, rows "A1" and "空" are both kept and serialized together. This
                    // class is PublicFunction, not the PublicFuction used elsewhere in the class.
                    billCode=PublicFunction.Data2Json(dt);
                }
            }
            // Either "" or a JSON string.
            return billCode;
        }

        public List<string> GetBillCodeList(string billNum, string billType)
        {
            // Empty when nothing matches.
            List<string> billCodeList = new List<string>();
            // This list always requires IsUsed = 0, whatever the bill type's rule, and it returns
            // empty codes as empty strings rather than "空".
            string sql = @"SELECT DISTINCT BillCode FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                            AND IsUsed = 0 AND IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0";
            // Filled in place by Query.
            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            paras.addParameter("@BillNum", SqlDbType.VarChar, 40, billNum);
            paras.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            // Errors are not checked. The list just stays empty.
            DataSource.Query(sql, paras, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // One entry per distinct code, in the order the query returns them.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Reads the first column, which is the only one selected.
                    billCodeList.Add(PublicFuction.CNullToStr(dt.Rows[i][0]));
                }
            }
            // Callers cannot tell an empty list caused by a failure from one where no bill exists.
            return billCodeList;
        }
        #endregion

        #region 判断票据所属会计月是否已经日结，有相应的权限除外
        /// <summary>
        /// 判断票据所属会计月是否已经日结，有相应的权限除外
        /// </summary>
        public string IsBillDayClosed(string BillType, string BillNum, string BillCode)
        {
            // Returned as found, or as an error message.
            string result = string.Empty;
            try
            {
                ParameterList param = new ParameterList();
                param.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // BillNum is capped at 20 characters here, half the 40 used by the other bill
                // methods.
                param.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                param.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                // The user comes from SystemUsers, because the procedure checks this user's
                // rights.
                param.addParameter("@UserID", SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
                DataTable dt = new DataTable();
                // Any error, including a negative return code, is returned as its message text in
                // place of the result. Callers must therefore treat any value other than the
                // expected ones as an error message. With no rows the result is an empty string.
                ReturnCode ret = DataSource.RunProc("Charge_Bill_IsDayClosing", param, dt);
                // Turns a negative code into an exception so that its Summary becomes the result.
                if (ret.Code < 0) throw new System.Exception(ret.Summary);
                // The first cell of the first row, as text.
                if (dt.Rows.Count > 0) result = dt.Rows[0][0].ToString();
            }
            catch (System.Exception ex)
            {
                // The message replaces the result, so the caller gets text in every case.
                result = ex.Message;
            }
            // Either the procedure's first cell, an error message or "".
            return result;
        }
        #endregion

        #region 判断是否允许支付宝扫码交费
        /// <summary>
        /// 判断是否允许支付宝扫码交费
        /// </summary>
        public bool CanAlipayCharge()
        {
            // True only when a role of the current user holds menu 3035200530.
            bool cans = false;
            // Same role-right query shape, for menu 3035200530.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200530' AND RoleID IN(\r\n");
            // The user ID comes from SystemUsers.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            DataTable dt = new DataTable();
            // Filled in place by Query.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                // Any returned row allows the payment.
                cans = true;
            }
            return cans;
        }
        #endregion

        /// <summary>
        /// 只保留能转换为数字的ID，用于拼接IN条件
        /// </summary>
        private string ToIdList(string idList)
        {
            // Each comma-separated item is kept only if it parses as a long, and it is written
            // back in its canonical form. For example, " 12, x,007" becomes "12,7". Only digits
            // and commas can therefore reach the IN list built from the result.
            List<string> ids = new List<string>();
            // Splits on commas only. Items separated by other characters fail to parse and are
            // dropped whole.
            foreach (string item in idList.Split(','))
            {
                long id;
                // The default integer style allows surrounding spaces and a leading sign. So " 12
                // " becomes "12", "+7" becomes "7" and "-5" is kept as "-5".
                if (long.TryParse(item.Trim(), out id))
                {
                    // Writes the parsed value, so leading zeros disappear: "007" becomes "7".
                    ids.Add(id.ToString());
                }
            }
            // An input with no numeric items gives an empty string.
            return string.Join(",", ids.ToArray());
        }

        #region 获取付款银行
        /// <summary>
        /// 获取支付宝、微信账号
        /// </summary>
        public DataTable GetPayBankInfo(string houseArray, string precinctList)
        {
            // Stays empty when both inputs are empty.
            DataTable dt = new DataTable();

            string sql = "";
            // A house list takes precedence over a precinct list. Houses are first reduced to
            // their distinct precinct IDs, taken from the ancestor path, and the bank accounts of
            // those precincts are returned. If both inputs are empty, an empty table is returned.
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Builds text from AncestorID without its first character plus the house's own ID,
                // and takes item 2 of it split on '|' as PrecinctID. For example, an AncestorID of
                // "|1|15|" with ID 300 gives "1|15|300". DISTINCT collapses houses that share a
                // precinct into one entry in the temp table.
                sql += "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // Runs in the same batch as the temp table insert, which is why both statements
                // share one Query call.
                sql += @"select ParamValueName Label,ParamText Value,ParamValueID,fatherParamTypeID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) ORDER BY OrderId ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // Precinct IDs go straight into the IN list after ToIdList.
                sql = "select ParamValueName Label,ParamText Value,ParamValueID,fatherParamTypeID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") ORDER BY OrderId ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            // May be empty.
            return dt;
        }
        /// <summary>
        /// 按上级参数类型获取付款银行
        /// </summary>
        /// <param name="fatherParamTypeID">上级参数类型</param>
        public DataTable GetPayBankInfo(string houseArray, string precinctList,string fatherParamTypeID)
        {
            // Stays empty when both inputs are empty.
            DataTable dt = new DataTable();
            // A single parameter list is shared by both branches.
            ParameterList paras = new ParameterList();
            // A null parent type is sent as an empty string, which matches only the rows without a
            // parent type.
            paras.addParameter("@fatherParamTypeID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(fatherParamTypeID));

            string sql = "";
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Same precinct derivation as the two-argument overload.
                sql += "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // Rows with no parent type, NULL or 0, match any requested parent type, so general
                // accounts are always included along with those for the given type.
                sql += "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) AND (fatherParamTypeID is null or fatherParamTypeID =0 or  fatherParamTypeID=@fatherParamTypeID) ORDER BY OrderId ";
                // The parent-type parameter is bound in this call.
                DataSource.Query(sql, paras, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // Precinct branch with the same parent-type rule.
                sql = "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") AND (fatherParamTypeID is null or fatherParamTypeID =0 or  fatherParamTypeID=@fatherParamTypeID)  ORDER BY OrderId ";
                // Errors are not checked.
                DataSource.Query(sql, paras, dt);
            }
            // May be empty.
            return dt;
        }

        /// <summary>
        /// 获取POS机账号
        /// </summary>
        public DataTable GetPosInfo(string houseArray, string precinctList)
        {
            // Stays empty when both inputs are empty.
            DataTable dt = new DataTable();

            string sql = "";
            // Same house-first rule as GetPayBankInfo, but reads parameter type 25051550. If both
            // inputs are empty, the result is an empty table.
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Same precinct derivation as GetPayBankInfo.
                sql += "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // Returns the label, value and ID of each POS account for the derived precincts.
                sql += "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue  with (nolock) where ParamTypeID = '25051550' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) ORDER BY OrderId ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // Precinct branch for POS accounts.
                sql = "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue with (nolock)  where ParamTypeID = '25051550' and PrecinctID in(" + ToIdList(precinctList) + ") ORDER BY OrderId ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            // May be empty.
            return dt;
        }
        #endregion
        #region 是否允许修改分摊方式
        /// <summary>
        /// 修改交费的分摊方式
        /// </summary>
        public bool CanModifyTax()
        {
            // True only when a role of the current user holds menu 3035200535.
            bool cans = false;
            // Same role-right query shape, for menu 3035200535.
            System.Text.StringBuilder relTable = new System.Text.StringBuilder();
            relTable.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200535' AND RoleID IN(\r\n");
            // The user ID comes from SystemUsers.
            relTable.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n", BelleRia.Ado.SystemUsers.UserID);
            relTable.Append(")\r\n");
            DataTable dt = new DataTable();
            // Filled in place by Query.
            DataSource.Query(relTable.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                // Any returned row allows the change.
                cans = true;
            }
            return cans;
        }
        #endregion
        #region 保存预收款并获取预收款id
        /// <summary>
        /// 保存预收款并获取预收款id
        /// </summary>
        public long SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode,
            decimal OccurBalance, string Prefix, string Number, string Postfix,
            string UserID, string Remark, string OperatorDate)
        {
            // Returned as 0 unless the batch's final select yields an ID.
            long PrePaymentDetailID = 0;
            // Never filled in this overload, so the batch never records bill usage.
            string BillInfoID = "";
            // Declared but not read.
            string BillDetailID = "";
            // Declared but not read here.
            string CustomerName = "";

            // Written into the SQL as a bare 1 or 0.
            string IsEnterAccount = "1";
            // Subject 300135 gives IsEnterAccount 0, as in the other overloads.
            if (SubjectCode.Equals("300135")) IsEnterAccount = "0";
            // An empty date is replaced by today's date.
            if (OperatorDate == "")
            {
                // Date part only.
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            // No bill is attached in this overload. Bill type, number and code are passed as empty
            // strings, and the tax lookup also receives empty bill values.
            ParameterList paras = CreateBalanceParameters(CustomerID, HouseID, ChargeItemID, SquareTypeID, SubjectCode, "", "",
                Prefix, Number, Postfix, UserID, Remark, OperatorDate, "", "");

            // Bank variables are declared but never set, so the detail row gets NULL bank name and
            // number.
            string ExSql = @"DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) 
";
            // Unlike the other SaveBalance overloads, these statements do not filter on
            // IsDevelopers. Rows with any IsDevelopers value are therefore included in the before
            // balance and in the recomputed totals.
            string sql = "begin transaction \r\n" +
"declare @OperatorDate datetime  \r\n" +
"set @OperatorDate = getdate() \r\n" +
"declare @OperatorDate2 datetime  \r\n" +
@"DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
" + "set @OperatorDate2 = convert(datetime,@OperatorDateText)  \r\n" +
"if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
"begin \r\n" +
"    set @OperatorDate = @OperatorDate2  \r\n" +
"end  \r\n" +
"declare @DailyClosingHour int --日结时间 \r\n" +
"declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
"if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
"begin \r\n" +
"     set @DailyClosingHour = 24 \r\n" +
"end \r\n" +
"if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
"end \r\n" +
"else " +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
"end \r\n" +
"--前余额\r\n" +
"declare @BeforeBalance decimal(14,2)\r\n" +
"select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
"--插入\r\n" +
"SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(@ChargeItemID," + OccurBalance + ",'','','',@HouseID)\r\n" +
"insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo)\r\n" +
"values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + IsEnterAccount + ",@DailyClosingDay,@OperatorDate,'','',@Remark,'',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo)\r\n" +
"if @@error <> 0 goto ERROR_HANDLER \r\n" +
"declare @BusinessID bigint\r\n" +
"select @BusinessID = SCOPE_IDENTITY()\r\n" +
"--更新\r\n" +
"declare @AddSum decimal(14,2)\r\n" +
"declare @SubtractSum decimal(14,2)\r\n" +
"declare @Balance decimal(14,2)\r\n" +
"select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
"select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 \r\n" +
"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))\r\n" +
"	begin\r\n" +
"		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+" + OccurBalance + " where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end" +
"	end\r\n" +
"else\r\n" +
"	begin\r\n" +
"		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))\r\n" +
"     if @@error <> 0 goto ERROR_HANDLER \r\n if (" + IsEnterAccount + "=0)  	begin\r\n" +
			"	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + " where CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n	end" +
"	end\r\n";
            // The new detail ID is selected before the commit so that it comes back as the query's
            // result set. On the error path this select is never reached.
            sql = sql + "select  @BusinessID as BusinessID ";

            // Runs after the select, so the ID row is produced inside the transaction.
            sql = sql + "commit transaction \r\n";
            // Stops before the rollback label.
            sql = sql + "return \r\n";
            // Target of every failed @@error check.
            sql = sql + "ERROR_HANDLER: \r\n";
            // Undoes the whole posting, and no ID row is produced.
            sql = sql + "\tROLLBACK TRANSACTION \r\n";
            // Receives the select's single row.
            DataTable ResultDo = new DataTable();
            // Query is used instead of Execute because this overload needs the returned row.
            BelleRia.Base.ReturnCode ret = BelleRia.DataSource.Query(ExSql + sql, paras,ResultDo);// 执行SQL操作语句
            // Any code of zero or less throws.
            if (ret.Code <= 0)
            {
                // Throws with the Summary.
                throw new Exception(ret.Summary);
            }
            // When no row comes back, the method returns 0, so 0 means no ID was obtained.
            if (ResultDo.Rows.Count > 0)
            {
                // For example, a new detail row with identity 9001 returns 9001.
                PrePaymentDetailID = BelleRia.Base.PublicFuction.CNullToInt64(ResultDo.Rows[0][0]);
            }

            // The new detail ID, or 0.
            return PrePaymentDetailID;
        }
        #endregion
        #region 查询房屋外部单位编码
        /// <summary>
        /// 查询房屋外部单位编码
        /// </summary>
        public DataTable GetHouseCW_Code(string houseArray, string precinctList)
        {
            // Stays empty when both inputs are empty.
            DataTable dt = new DataTable();

            string sql = "";
            // Codes are read from the precinct rows, not the houses themselves. CompanyCode and
            // CompanyName are always returned as empty columns.
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Same precinct derivation as GetPayBankInfo.
                sql += "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // Returns both code sets, CW_Code with CW_Name and CW_Code2 with CW_Name2, plus
                // CompanyCode2 and CompanyName2.
                sql += "select CW_Code,CW_Code2,CW_Name,CW_Name2,CompanyCode2,CompanyName2, '' CompanyCode,'' CompanyName from CRM_HouseInfo  with (nolock) where ID IN(SELECT PrecinctID FROM #TempPrecint)  ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // Precinct branch that reads the same columns directly by ID.
                sql = "select CW_Code,CW_Code2,CW_Name,CW_Name2,CompanyCode2,CompanyName2, '' CompanyCode,'' CompanyName  from CRM_HouseInfo  with (nolock) where ID in(" + ToIdList(precinctList) + ")  ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            // One row per matched precinct.
            return dt;
        }
        #endregion
        #region 获取是否进行数据转换
        /// <summary>
        /// 获取是否进行数据转换
        /// </summary>
        public int GetIsDataSyncToCW(string houseArray)
        {
            // The default returned when nothing matches.
            int IsDataSyncToCW = 0;
            // Stays empty when the house list is empty.
            DataTable dt = new DataTable();
            // Left empty when the house list is empty.
            string sql = "";
            // There is no precinct-list branch. Only houses are accepted.
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Same precinct derivation as GetPayBankInfo.
                sql += "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // Reads the flag from the precinct rows.
                sql += "select IsDataSyncToCW from CRM_HouseInfo  with (nolock) where ID IN(SELECT PrecinctID FROM #TempPrecint)  ";
                // Errors are not checked.
                DataSource.Query(sql, null, dt);
            }
            // Only the first precinct's flag is used when the houses span several precincts. An
            // empty house list or no match gives 0.
            if (dt.Rows.Count > 0)
            {
                // Converted with CNullToInt.
                IsDataSyncToCW = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            // 0 unless a precinct row was read.
            return IsDataSyncToCW;
        }
        #endregion

        #region 获取费项账户性质
        /// <summary>
        /// 获取费项账户性质
        /// </summary>
        /// <param name="chargeitemID">费项ID</param>
        public int GetChargeItemAccountKind(string chargeitemID)
        {
            // The default when nothing is found.
            int ChargeItemAccountKind = 0;
            // Stays empty when the ID is empty.
            DataTable dt = new DataTable();
            // Set only when an ID is given.
            string sql = "";
            if (!string.IsNullOrEmpty(chargeitemID))
            {
                // A parameterized lookup by ID.
                sql = "select ChargeItemAccountKind from Wygl_Charge_ChargeItem  with (nolock) where ID = @ID";
                // The list is built only on this path.
                ParameterList paras = new ParameterList();
                // The ID is sent as varchar of up to 50 characters and compared with the ID column
                // on the server.
                paras.addParameter("@ID", SqlDbType.VarChar, 50, chargeitemID);
                // Errors are not checked.
                DataSource.Query(sql, paras, dt);
            }
            // 0 is returned when the ID is empty or no charge item matches.
            if (dt.Rows.Count > 0)
            {
                // Converted with CNullToInt.
                ChargeItemAccountKind = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            // 0 unless a row was read.
            return ChargeItemAccountKind;
        }
        #endregion
        /// <summary>
        /// 获取交款方式
        /// </summary>
        public DataTable GetPayModelSelect()
        {
            // Filled in place by Query.
            DataTable myTable = new DataTable();

            try
            {
                // Payment methods whose value is "0" are left out of the list.
                string sql = @"select ParamValue,ParamValueName from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350002'  and ParamValue not in ('0') order by OrderId";

                // No parameters are needed, because the type ID is a literal.
                DataSource.Query(sql, null, myTable);
                // Returned even when empty.
                if (myTable == null) throw new Exception();

                // Payment methods in OrderId order.
                return myTable;
            }
            catch (Exception ex)
            {
                // Rewraps with the message only.
                throw new Exception(ex.Message);
            }
        }

    }//class
}
