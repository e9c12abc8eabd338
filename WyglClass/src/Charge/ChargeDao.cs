/*
 * Handles charging for property fees: it queries receivables and payment results, and it posts
 * mobile and POS payments, pre-payments, temporary receivables, payment orders, cancellations and
 * electronic invoices, mostly through stored procedures. Most methods first choose a database. The
 * default DataSource is used when partitioning is off. Otherwise a connection string is found by
 * DBID, by project short name (HttpRuntime.Cache first, then the Wygl_System_SubConnConfig tables)
 * or by order number, and it is decrypted with PublicFuction.Decrypt before use. For the two
 * company IDs tested in several methods, main-database house and customer IDs are first swapped
 * for partition IDs and a DBID. Payment posting alerts the payalert account through MsgInsert,
 * retries after 30-second sleeps on some codes, and may then issue an invoice through
 * BillInputSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Log;
using System.Configuration;
using System.Web;
using System.Threading;
using WyglClass.Charge.Entity;
using WyglClass.House;
using WyglClass.Tenement;

namespace WyglClass.Charge
{
    /// <summary>
    /// Has no fields. Each method builds its own ParameterList, DataTable and SqlConnection, so one
    /// instance can serve any number of calls in any order without carrying state between them.
    /// </summary>
    public class ChargeDao
    {
        /// <summary>
        /// Calls GetCompanyId on every read, so each access costs one database query. The partition
        /// checks in this class read SystemCompany.Company.CompanyID instead.
        /// </summary>
        public long CompanyID
        {
            get { return GetCompanyId(); }
        }

        private long GetCompanyId()
        {
            long compid = 0;
            string sql = "SELECT CompanyID FROM dbo.System_Company";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // The query has no filter or ORDER BY, so with several rows the first row returned
            // supplies the ID. An empty System_Company table leaves the result at 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                compid = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return compid;
        }

        /// <summary>
        /// 收费明细
        /// </summary>
        /// <param name="PrecinctId">项目id</param>
        /// <param name="CustomerID">客户编号</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="IDNumber">证件号</param>
        /// <param name="HouseID">房屋编号</param>
        /// <param name="HouseName">房屋名称</param>
        /// <param name="HouseShortName">房屋简称</param>
        /// <param name="PrecinctShortName">项目简称</param>
        /// <param name="StartDate">起始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BeginChargeDate">起始缴费日期</param>
        /// <param name="EndChargeDate">截止缴费日期</param>
        /// <param name="ChargeItemTypeID">应收类型</param>
        /// <param name="CollectType">费用方式</param>
        /// <param name="IsNew">0:老方法,1:新方法</param>
        /// <param name="IsTemp">是否取临时数据</param>
        public DataTable QueryCharge(long PrecinctId, 
                                   long CustomerID,
                                   string CustomerName,
                                   string IDNumber, 
                                   string HouseID, 
                                   string HouseName,
                                   string HouseShortName,
                                   string PrecinctShortName,
                                   string StartDate, 
                                   string EndDate, 
                                   string BeginChargeDate, 
                                   string EndChargeDate, 
                                   string ChargeItemTypeID, 
                                   string CollectType, 
                                   int UsingDBAccess,
                                   string DBID,
                                   int IsAll,
                                   int IsTemp,
                                   int IsNew,
                                   out int Code)
        {
            // Parameters are added in two stages. The version-specific ones come here, and the
            // shared ones come after the ID remapping below, so @PrecinctId, @CustomerID and
            // @HouseArray carry partition IDs whenever remapping applies.
            ParameterList pl = new ParameterList();
            string ProcName = "";
            // IsNew 1 selects the API procedure and adds @ChargeItemTypeID and @IsTemp. Any other
            // value selects the calc procedure without those two parameters and overwrites
            // CollectType with "5", so the caller's CollectType is ignored on that path.
            if (IsNew == 1)
            {
                pl.addParameter("@ChargeItemTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ChargeItemTypeID));
                pl.addParameter("@IsTemp", SqlDbType.Int, 8, IsTemp);
                ProcName = "Charge_API_BindChargeDetailList";
            }
            else
            {
                CollectType = "5";
                ProcName = "Charge_Calc_BindChargeDetailList";
            }


            DataTable da;
            DataTable  da2;
            DataTable da3;

            // Remapping runs only for the two company IDs tested here, in partitioned mode, and
            // when the caller gave no DBID. The customer row supplies SubCustomerInfoID and DBID,
            // the house row supplies SubHouseID and DBID, and the project row, also read from
            // CRM_Houseinfo, supplies only SubHouseID. The house lookup runs after the customer
            // lookup, so its DBID wins when both find a row.
            if ((SystemCompany.Company.CompanyID ==197 ||SystemCompany.Company.CompanyID==172) && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID)==0)
            {
                if (CustomerID>0)
                {
                    da = GetSubCustomerID(CustomerID);
                    if (da.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(da.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }
                // GetSubHouseID accepts a comma list, but only the first row returned is kept. A
                // HouseID of "11,12" therefore turns into a single partition house ID.
                if (PublicFuction.CNullToStr(HouseID).Length>0)
                {
                    da2 = GetSubHouseID(HouseID);
                    if (da2.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(da2.Rows[0]["SubHouseID"]).ToString();
                        DBID = PublicFuction.CNullToInt(da2.Rows[0]["DBID"]).ToString();
                    }
                }
                if (PrecinctId>0)
                {
                    // The project ID is looked up as a house ID. DBID keeps whatever the customer
                    // or house lookup set.
                    da3 = GetSubHouseID(PublicFuction.CNullToStr(PrecinctId));
                    if (da3.Rows.Count > 0)
                    {
                        PrecinctId = PublicFuction.CNullToInt64(da3.Rows[0]["SubHouseID"]);
                    }
                }
            }

            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, CustomerID);
            pl.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, "");
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 50, IDNumber);
            pl.addParameter("@LastTable", SqlDbType.VarChar, 20, "1");
            // CollectType goes through CNullToInt and back to text, so @CollectType always holds
            // integer text such as "5".
            pl.addParameter("@CollectType", SqlDbType.VarChar, 20, PublicFuction.CNullToInt(CollectType).ToString());
            pl.addParameter("@HouseName", SqlDbType.VarChar, 2000, HouseName);
            pl.addParameter("@HouseShortName", SqlDbType.VarChar, 2000, HouseShortName);
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);
            pl.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(StartDate));
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndDate));
            pl.addParameter("@BeginChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(BeginChargeDate));
            pl.addParameter("@EndChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndChargeDate));
            pl.addParameter("@IsAll", SqlDbType.Int, 8, IsAll);
            // A session user ID that converts to 0 is sent as 1, so the procedure always receives
            // a nonzero user.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, (PublicFuction.CNullToInt64(SystemUsers.UserID) == 0 ? 1 : PublicFuction.CNullToInt64(SystemUsers.UserID)));


            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // A value of 0 runs on the default DataSource. Any other value picks a partition: a
            // positive DBID selects it directly. Without a DBID the caller's short name is tried,
            // then a short name derived from HouseName or HouseShortName. If no name can be found
            // at all, the default DataSource is used.
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    // A DBID with no configuration row is an error, not a reason to fall back to
                    // the default database.
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    if (!string.IsNullOrEmpty(PrecinctShortName))
                    {
                        // HttpRuntime.Cache is only read in this class, never filled. A cached
                        // value is decrypted below exactly like one from SubConnStringRoute, so it
                        // must be stored in the same encrypted form.
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            // The caller's short name had no connection, so the first house path
                            // is tried instead. HouseName takes precedence over HouseShortName. If
                            // both are empty the same name is looked up again and the exception
                            // below follows.
                            if (!string.IsNullOrEmpty(HouseName))
                            {
                                // Takes the project from the first house path. For
                                // "P->B1->101,P->B2->202", the first Split gives "P->B1->101", the
                                // Replace gives "P,B1,101" and the last Split gives "P". The
                                // @PrecinctShortName parameter keeps the caller's value; the
                                // derived name only chooses the connection.
                                PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            else if (!string.IsNullOrEmpty(HouseShortName))
                            {
                                PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }

                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                // Both lookups failed, so the request is rejected rather than sent
                                // to the default database.
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            // Same derivation as above, used when the caller sent no short name at
                            // all.
                            PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        else if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        if (string.IsNullOrEmpty(PrecinctShortName))
                        {
                            // With no name from any source the default database is queried, and
                            // the method returns at once with that run's code.
                            rc = DataSource.RunProc(ProcName, pl, dt);
                            Code = rc.Code;
                            return dt;
                        }
                        else {
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                }
                // A string from the cache, from SubConnStringRouteByDBID or from
                // SubConnStringRoute is decrypted here before the connection is built.
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, ProcName, pl, dt);
            }
            // Code carries the procedure's return code unchanged. Callers decide from it whether
            // the returned rows are a result or an error.
            Code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 查询未交费应收款明细
        /// </summary>
        /// <param name="PrecinctId">项目Id</param>
        /// <param name="CustomerID">客户Id</param>
        /// <param name="UsingDBAccess">1:分区数据库</param>
        /// <param name="CollectType">费用方式</param>
        public DataTable QueryUnPaidChargeByCustomer(long PrecinctId, string CustomerID, int UsingDBAccess, string CollectType, out int Code)
        {
            // PrecinctShortName stays empty unless partitioned mode resolves one, and an empty
            // name sends the call to the default database.
            string PrecinctShortName = "";
            ParameterList pl = new ParameterList();
            // Only the value 1 resolves the short name and swaps CustomerID for its partition ID.
            // Any other nonzero value leaves the short name empty, which routes to the default
            // database further down with the caller's CustomerID unchanged.
            if (UsingDBAccess == 1)
            {
                PrecinctShortName = new HouseInfo().GetPrecinctShortName(PublicFuction.CNullToInt64(PrecinctId));
                CustomerID = new CustomerInfo().GetIDInSubDB(PublicFuction.CNullToInt64(CustomerID)).ToString();
            }
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            // CustomerID is bound as text. In partitioned mode it holds the ID returned by
            // GetIDInSubDB.
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            pl.addParameter("@LastTable", SqlDbType.VarChar, 20, "1");
            pl.addParameter("@CollectType", SqlDbType.VarChar, 20, CollectType);
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            if (UsingDBAccess == 0)
            {
                // Both modes run the calc procedure. CollectType is passed through as given,
                // unlike QueryCharge, where the calc path forces "5".
                rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", pl, dt);
            }
            else
            {
                string connString = string.Empty;
                // An empty name, for example when GetPrecinctShortName finds nothing, means the
                // default database is queried and the method returns right away.
                if (string.IsNullOrEmpty(PrecinctShortName))
                {
                    rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", pl, dt);
                    Code = rc.Code;
                    return dt;
                }
                if (HttpRuntime.Cache[PrecinctShortName] == null)
                {
                    connString = this.SubConnStringRoute(PrecinctShortName);
                }
                else
                {
                    connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                }
                // A short name with no connection string is an error. No fallback name is derived
                // here.
                if (connString == "")
                    throw new Exception("参数[项目简称]未找到对应的分区数据库链接");

                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_Calc_BindChargeDetailList", pl, dt);
            }
            Code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 支付宝缴费
        /// </summary>
        /// <param name="OutTradeNo">订单号</param>
        /// <param name="PrecinctId">项目id</param>
        /// <param name="ContractNo">合同号</param>
        /// <param name="PayAmount">缴费金额</param>
        /// <param name="BillNo">支付宝交易号</param>
        /// <param name="PayDate">缴费日期</param>
        /// <param name="Remark">销账信息</param>
        /// <param name="PreAmount">预存款余额</param>
        /// <param name="SquareTypeID">平帐类型</param>
        /// <param name="IsUsingDBAccess">是否启用分区数据库</param>
        /// <param name="PrecinctShortName">分区数据库信息</param>
        /// <param name="BankBillNo">银行订单号(需要保证唯一性)</param>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo, string dContractNo,decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess,string PrecinctShortName,string ChargeDetailIDList, string DBID, string PayRemark,int PayChannel,long HouseID,long RealDoUserID,out string BankBillNo)
        {

            DataTable da;
            // Same partition remapping as in QueryCharge, but only for the house and the project.
            // The house row also supplies DBID.
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID ==172) && IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (HouseID>0)
                {
                    da = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (da.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(da.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }

                if (PrecinctId>0)
                {
                    DataTable da3 = GetSubHouseID(PublicFuction.CNullToStr(PrecinctId));
                    if (da3.Rows.Count > 0)
                    {
                        PrecinctId = PublicFuction.CNullToInt64(da3.Rows[0]["SubHouseID"]);
                    }
                }                   
            }
            // A non-empty PayRemark is written to the database log before posting, whatever the
            // outcome of the posting.
            if (!string.IsNullOrEmpty(PayRemark)) { Logger logger = new DBLogger(); logger.LogMessage("银联pos支付回执" + PublicFuction.CNullToStr(PayRemark)); }
            ReturnCode rc = new ReturnCode();
            // A new bank bill number is generated on every call and returned through the out
            // parameter. The retry overload generates yet another one, and that one replaces it.
            BankBillNo = GuidTo16String();
            // When BillNo and OutTradeNo are both empty and SquareTypeID is "110", system
            // parameter "3035151025" must convert to 1, or the call throws. The new bank bill
            // number then becomes the order number, and an order with pay type 4 is created first,
            // using the short name as subject and description. OutTradeNo is now filled, so the
            // batch procedure is chosen below.
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string paramValue = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(paramValue) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                OutTradeNo = BankBillNo;
                // AddOrder can throw, for example under its order-interval check, and that ends
                // this call before anything is posted.
                AddOrder("",OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }

            string ProcName = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pl.addParameter("@dContractNo", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dContractNo));
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);            
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            // An empty SquareTypeID is sent as "99".
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, string.IsNullOrEmpty(SquareTypeID)?"99":SquareTypeID);
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);
            // The acting user is RealDoUserID when it is positive, else the session user, else 1.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, RealDoUserID>0?RealDoUserID:(PublicFuction.CNullToInt64(SystemUsers.UserID) == 0 ? 1 : PublicFuction.CNullToInt64(SystemUsers.UserID)));
            DataTable dt = new DataTable();
            // Without OutTradeNo the single posting procedure runs. With one, the batch procedure
            // runs.
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                ProcName = "Charge_API_AlipayCharge";
            }
            else
            {
                ProcName = "Charge_API_AlipayChargeBacth";
            }
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID)>0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if(connString=="")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // With neither DBID nor short name, the default database is used and the
                    // method returns immediately. On this path the alert, retry and invoice steps
                    // below are all skipped.
                    if(string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = DataSource.RunProc(ProcName, pl, dt);
                        return Math.Abs(rc.Code).ToString();
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        connString = this.SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (connString == "")
                        throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, ProcName, pl, dt);
            }
            // Negative codes mean failure. An alert is sent, and then either a delayed retry
            // follows or an error text is returned.
            if (rc.Code < 0)
            {
                // A Remark of "TRADE_FINISHED" suppresses both the alert and the retry. The alert
                // takes the first cell of the first result row as its reason.
                if (Remark != "TRADE_FINISHED")
                {
                    string Summary = "";
                    if (dt.Rows.Count > 0)
                    {
                        Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                    string message = "@订单号=" + OutTradeNo + "@支付流水号" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + (Remark == "TRADE_SUCCESS" ? "交易成功" : Remark) + "@错误码=" + rc.Code.ToString() + "@错误原因=" + Summary + "@销账次数=1";
                    // The alert goes to whichever user holds the account "payalert". MsgInsert
                    // swallows its own errors, so a failed alert does not stop this method.
                    long id = new SystemUsers().GetUserIDByAccount("payalert");
                    MsgInsert("移动支付销账失败预警", message, System.DateTime.Now.ToString("yyyy-MM-dd HH:ss:mm"), id);
                }
                // On -2004 or -2005 the thread sleeps 30 seconds and hands over to the retry
                // overload with Cnum 2; with that overload's further retries, a request can block
                // for about 90 seconds. The retry receives the remapped PrecinctId and DBID but
                // not dContractNo, PayRemark, HouseID or RealDoUserID. If an order was created
                // above, OutTradeNo is already set, so no second order is made.
                if ((rc.Code == -2004 || rc.Code == -2005) && Remark != "TRADE_FINISHED")
                {
                    Thread.Sleep(30000);//等待30秒后再次提交
                    return AlipayCharge(OutTradeNo, PrecinctId, ContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, 2, PayChannel, out BankBillNo);
                }
                else
                {
                    // Other failures return the absolute code with the reason appended. Code -3001
                    // with reason "x" gives "3001#x". With no result row, execution falls through
                    // to the bare absolute code at the end.
                    if (dt.Rows.Count > 0)
                    {
                        string Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                        return Math.Abs(rc.Code).ToString() + "#" + Summary;
                    }
                }
            }
            else
            {
                // On success with an order number, an invoice is attempted when the absolute code
                // is 1000 or 2001 and the project has IsInputBill set. Any exception from
                // invoicing is swallowed, so the payment result is still returned.
                if (PublicFuction.CNullToStr(OutTradeNo) != "")
                {

                    // The partition for invoicing is taken from the short name even when the
                    // connection was chosen by DBID. With an empty short name GetChargeIsInputBill
                    // returns 0 and no invoice is made.
                    int subdbid = SubDBIDRoute(PrecinctShortName);
                    if ((int)Math.Abs(rc.Code) == 1000 || (int)Math.Abs(rc.Code) == 2001)
                    {
                        if (this.GetChargeIsInputBill(PrecinctShortName, subdbid) == 1)
                        {
                            try
                            {
                                this.BillInputSave(PublicFuction.CNullToStr(OutTradeNo), subdbid);
                            }
                            catch (Exception ex) { }
                        }
                    }
                }
            }
            // The absolute value is returned, so callers read success or failure from the number
            // itself, not its sign. -2004 and 2004 both come back as "2004".
            return Math.Abs(rc.Code).ToString();
        }

        /// <summary>
        /// 支付宝缴费(失败时按次数重试)
        /// </summary>
        /// <param name="Cnum">销账次数</param>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, int Cnum, int PayChannel, out string BankBillNo)
        {
            // Repeats the main overload's posting without ID remapping, PayRemark logging,
            // dContractNo or RealDoUserID. Cnum counts the attempt and is used only in the alert
            // text and the retry limit.
            ReturnCode rc = new ReturnCode();
            BankBillNo = GuidTo16String();
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string paramValue = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(paramValue) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                // Reached only on a direct call, because a retry from the main overload always has
                // OutTradeNo filled when an order was created there.
                OutTradeNo = BankBillNo;
                AddOrder("", OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }

            string ProcName = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, string.IsNullOrEmpty(SquareTypeID) ? "99" : SquareTypeID);
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);
            // The acting user is the session user, or 1 when that converts to 0.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, (PublicFuction.CNullToInt64(SystemUsers.UserID) == 0 ? 1 : PublicFuction.CNullToInt64(SystemUsers.UserID)));
            DataTable dt = new DataTable();
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                ProcName = "Charge_API_AlipayCharge";
            }
            else
            {
                ProcName = "Charge_API_AlipayChargeBacth";
            }
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // As in the main overload, no DBID and no short name means one run on the
                    // default database and an immediate return without an alert.
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = DataSource.RunProc(ProcName, pl, dt);
                        return Math.Abs(rc.Code).ToString();
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        connString = this.SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (connString == "")
                        throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, ProcName, pl, dt);
            }
            // Every negative code sends an alert here; there is no TRADE_FINISHED exemption. The
            // message records Cnum as the attempt number.
            if (rc.Code < 0)
            {
                string Summary = "";
                if (dt.Rows.Count > 0)
                {
                    Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                string message = "@订单号=" + OutTradeNo + "@支付流水号=" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + (Remark == "TRADE_SUCCESS" ? "交易成功" : Remark) + "@错误码=" + rc.Code.ToString() + "@错误原因=" + Summary + "@销账次数=" + Cnum;
                long id = new SystemUsers().GetUserIDByAccount("payalert");
                MsgInsert("移动支付销账失败预警", message, System.DateTime.Now.ToString("yyyy-MM-dd HH:ss:mm"), id);
                // Only -2004 is retried, and only while Cnum is below 4. Entering with 2 leads to
                // attempts 3 and 4, so together with the main overload a payment is submitted at
                // most four times, 30 seconds apart. -2005 is not retried at this level.
                if (rc.Code == -2004 && Cnum < 4)
                {
                    Cnum++;
                    Thread.Sleep(30000);//等待30秒后再次提交
                    return AlipayCharge(OutTradeNo, PrecinctId, ContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, Cnum, PayChannel, out BankBillNo);
                }
            }
            // Unlike the main overload, no reason text is appended and no invoice is issued after
            // success.
            return Math.Abs(rc.Code).ToString();
        }

        /// <summary>
        /// 缴费结果查询
        /// </summary>
        public DataTable ChargeResult(string BillNo, long HouseID, string HouseShortName, string HouseName, string PayBeginDate, string PayEndDate, int IsUsingDBAccess, string PrecinctShortName, string CustomerName, int IsAll, string DBID, string RecordCount, string CurIndex, out int Code)
        {
            DataTable da;
            // Only the house ID is remapped, and the house row sets DBID. The customer is filtered
            // by name, not by ID.
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID == 172) && IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (HouseID > 0)
                {
                    da = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (da.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(da.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, HouseShortName);
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 1000, HouseName);
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            pl.addParameter("@PayBeginDate", SqlDbType.VarChar, 10, PayBeginDate);
            pl.addParameter("@PayEndDate", SqlDbType.VarChar, 10, PayEndDate);
            // RecordCount and CurIndex arrive as text and are converted to integers, so empty or
            // non-numeric values become whatever CNullToInt yields.
            pl.addParameter("@RecordCount", SqlDbType.Int, 10, PublicFuction.CNullToInt(RecordCount));
            pl.addParameter("@IsAll", SqlDbType.Int, 0, IsAll);
            pl.addParameter("@CurIndex", SqlDbType.Int, 10, PublicFuction.CNullToInt(CurIndex));
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Routing follows QueryCharge step by step, running Charge_API_ChargeResult on
            // whichever database is chosen.
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeResult", pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    if (!string.IsNullOrEmpty(PrecinctShortName))
                    {
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            if (!string.IsNullOrEmpty(HouseName))
                            {
                                PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            else if (!string.IsNullOrEmpty(HouseShortName))
                            {
                                PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        else if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        if (string.IsNullOrEmpty(PrecinctShortName))
                        {
                            // No short name from any source, so the default database answers and
                            // the method returns with that code.
                            rc = DataSource.RunProc("Charge_API_ChargeResult", pl, dt);
                            Code = rc.Code;
                            return dt;
                        }
                        else
                        {
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_API_ChargeResult", pl, dt);
            }
            Code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 支付宝缴费实时核对
        /// </summary>
        public void CheckAlipayFileResult(PayDetailEntity entity)
        {
            // Runs the check procedure on the default database only.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 100, entity.ContractNo);
            pl.addParameter("@PayAmount", SqlDbType.Decimal, 20, entity.PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, entity.BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, entity.BillDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 20, entity.BankBillNo);

            DataTable dt = new DataTable();
            // The return code and result rows are not passed back to the caller.
            ReturnCode rc = DataSource.RunProc("Charge_API_AlipayCheckCharge", pl, dt);
        }

        /// <summary>
        /// 获取最后一次对文件的核对时间
        /// </summary>
        public DateTime GetLastCheckFileDate()
        {
            // Defaults to the current time when the check table is empty, so a first run treats
            // "now" as the last check.
            DateTime dt = System.DateTime.Now;
            string sql = "SELECT * FROM dbo.Wygl_Charge_AlipayCheck";
            DataTable da = new DataTable();
            DataSource.Query(sql, null, da);
            if (da != null && da.Rows.Count > 0)
            {
                // Only the first row is read, since the query has no filter or ordering.
                dt = PublicFuction.CNullToDate(da.Rows[0]["LastCheckFileDate"]);
            }
            return dt;
        }

        /// <summary>
        /// 获取支付流水号   拼装出16进制的字符串
        /// </summary>
        public string GuidTo16String()
        {
            // Multiplies (byte + 1) over all 16 bytes of a new GUID. The long wraps silently on
            // overflow in C#'s default unchecked context.
            long i = 1;
            Guid g = Guid.NewGuid();
            foreach (byte b in g.ToByteArray())
                i *= ((int)b + 1);
            // Subtracts the current tick count and formats the long as lowercase hex without
            // padding. A positive result gives up to 16 digits, so 1000 - 600 = 400 gives "190". A
            // negative result prints in two's complement as exactly 16 digits, so the text never
            // exceeds the 16-character @BankBillNo parameter.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 预存款检索
        /// </summary>
        public DataTable ChargePrePaymentSearch(long PrecinctID, long CustomerID, long houseID, string houseName, int UsingDBAccess, string DBID, out int code)
        {
            DataTable da,da2;
            // Same remapping as QueryCharge for customer and house. The house row's DBID overrides
            // the customer row's.
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID == 172) && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (CustomerID > 0)
                {
                    da = GetSubCustomerID(CustomerID);
                    if (da.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(da.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }

                if (houseID > 0)
                {
                    da2 = GetSubHouseID(PublicFuction.CNullToStr(houseID));
                    if (da2.Rows.Count > 0)
                    {
                        houseID = PublicFuction.CNullToInt64(da2.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da2.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            



            ParameterList pl = new ParameterList();
            // Parameters carry the partition IDs whenever remapping found rows.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(houseID));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(CustomerID));
            pl.addParameter("@HouseName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(houseName));
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(PrecinctID));

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // The partition is used only in partitioned mode with a nonzero DBID, whether from the
            // caller or from the remapping. Partitioned mode without a DBID queries the default
            // database instead of throwing.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID)==0)
            {
                rc = DataSource.RunProc("Charge_API_GetPrePayment", pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    // A DBID with no configuration row throws rather than falling back.
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_API_GetPrePayment", pl, dt);
            }
            // code is the procedure's return code, passed through unchanged.
            code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 无应收款时，预存款缴费
        /// </summary>
        /// <param name="UsingDBAccess">是否启用分区数据库</param>
        /// <param name="DBID">分区数据库编号</param>
        public ReturnCode ChargePrePaymentSave(long houseID, long customerID, long chargeItemID, decimal balance, string remark, string billNo, int UsingDBAccess, string DBID)
        {
            DataTable da, da2;
            // Same remapping as ChargePrePaymentSearch, with the house row's DBID taking
            // precedence.
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID == 172) && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (customerID > 0)
                {
                    da = GetSubCustomerID(customerID);
                    if (da.Rows.Count > 0)
                    {
                        customerID = PublicFuction.CNullToInt64(da.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }
                if (houseID > 0)
                {
                    da2 = GetSubHouseID(PublicFuction.CNullToStr(houseID));
                    if (da2.Rows.Count > 0)
                    {
                        houseID = PublicFuction.CNullToInt64(da2.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da2.Rows[0]["DBID"]).ToString();
                    }
                }

               
                
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, customerID);
            pl.addParameter("@ChargeItemID", SqlDbType.BigInt, 8, chargeItemID);
            // Balance is sent as a decimal. Its precision and scale are up to the ParameterList
            // and the procedure.
            pl.addParameter("@Balance", SqlDbType.Decimal, 14, balance);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, remark);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, billNo);

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Same routing rule as ChargePrePaymentSearch: the partition is used only when DBID is
            // nonzero.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
            {
                rc = DataSource.RunProc("Charge_API_SavePrePayment", pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_API_SavePrePayment", pl, dt);
            }
            // The ReturnCode is returned as the procedure set it. No error text is copied from the
            // result rows, unlike ChargePayCancel.
            return rc;
        }

        /// <summary>
        /// 支付信息撤销
        /// </summary>
        /// <param name="contractNo">合同号</param>
        /// <param name="userId">用户Id</param>
        public ReturnCode ChargePayCancel(string contractNo, long userId)
        {
            // Runs on the default database only, with no partition routing.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 100, contractNo);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeCancel", pl, dt);
            // On failure the first cell of the first row becomes rc.Summary, so the caller gets a
            // readable reason along with the code.
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return rc;
        }

        /// <summary>
        /// 获取子数据库连接字符串
        /// </summary>
        /// <param name="precinctShortName">项目简称</param>
        public string SubConnStringRoute(string precinctShortName)
        {
            // The main connection string is read from appSettings "ConnectionString" and
            // decrypted, so the lookup always runs on the main database, whatever mode the caller
            // is in.
            string connStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connStr);
            string ConnString = "";
            // Maps the short name to a configuration row. TOP 1 without ORDER BY means that when
            // several project rows match, any one of them may be chosen.
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig
                            WHERE ID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig WHERE PrecinctShortName = @PrecinctShortName
                            )";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ConnString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            // Returns the stored, still encrypted value, which callers decrypt, or "" when nothing
            // matches. The result is not written to HttpRuntime.Cache.
            return ConnString;
        }

        /// <summary>
        /// Same two-table lookup as SubConnStringRoute, but returns the partition's DBID, or 0 when
        /// the short name has no configuration row.
        /// </summary>
        public int SubDBIDRoute(string precinctShortName)
        {
            string connStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connStr);
            int DBID = 0;
            string sql = @"SELECT DBID FROM Wygl_System_SubConnConfig
                            WHERE ID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig WHERE PrecinctShortName = @PrecinctShortName
                            )";
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, pl, dt);
            if(dt.Rows.Count>0){
                DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]);
            }
            return DBID;
        }

        /// <summary>
        /// 分区数据库链接
        /// </summary>
        /// <param name="DBID">分区数据库编号</param>
        private string SubConnStringRouteByDBID(string DBID)
        {
            // Like SubConnStringRoute, this queries the main database. It returns the encrypted
            // string, or "" when no row has this DBID, which every caller here turns into an
            // exception.
            string connStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connStr);
            string ConnString = "";
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ConnString = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return ConnString;
        }

        /// <summary>
        /// 查询收费科目
        /// </summary>
        /// <param name="TypeID">2:停车账单 3:物业账单</param>
        public DataTable QueryChargeItem(long HouseID, string HouseName, string PrecinctShortName, int TypeID, long UserID, int UsingDBAccess, string DBID, out int code)
        {
            // No ID remapping in this method; HouseID is sent as given.
            string connString = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            pl.addParameter("@HouseName", SqlDbType.VarChar, 1000, HouseName);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@TypeID", SqlDbType.Int, 0, TypeID);

            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_QueryChargeItem", pl, dt);
            }
            else
            {
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    // With a positive DBID the procedure runs on that partition immediately. A
                    // missing configuration row throws.
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    rc = DataSource.RunProc(conn, "Charge_API_QueryChargeItem", pl, dt);
                }
                else
                {
                    if (!string.IsNullOrEmpty(PrecinctShortName))
                    {
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            // Unlike QueryCharge, only HouseName is used to derive a fallback
                            // short name.
                            if (!string.IsNullOrEmpty(HouseName))
                            {
                                PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            // The derived name also failed, so the request is rejected.
                            if (connString == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        if (string.IsNullOrEmpty(PrecinctShortName))
                        {
                            // No usable name at all: the default database answers and the method
                            // returns.
                            rc = DataSource.RunProc("Charge_API_QueryChargeItem", pl, dt);
                            code = rc.Code;
                            return dt;
                        }
                        else
                        {
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                connString = this.SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            if (connString == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                            }
                        }
                    }
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    rc = DataSource.RunProc(conn, "Charge_API_QueryChargeItem", pl, dt);
                }
            }
            // code is the procedure's return code, passed through unchanged.
            code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 新增应收款
        /// </summary>
        public ReturnCode ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsSplit, string CustomerName, long ServicesID, int UsingDBAccess, string DBID)
        {
            DataTable da,da2;
            // Same remapping as QueryCharge for customer and house. The house row's DBID overrides
            // the customer row's.
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID == 172) && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (CustomerID > 0)
                {
                    da = GetSubCustomerID(CustomerID);
                    if (da.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(da.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }
                if (HouseID > 0)
                {
                    da2 = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (da2.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(da2.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da2.Rows[0]["DBID"]).ToString();
                    }
                }
            }           
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Parameter building, routing and execution all sit inside this try. Any exception,
            // including a missing partition connection, ends up as code -999.
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                // ShouldChargeDate and OperatorDate are always today in yyyy-MM-dd form. Empty
                // calculation dates default to the same value.
                pl.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, System.DateTime.Now.ToString("yyyy-MM-dd"));
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcStartDate) == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcEndDate) == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : CalcEndDate);
                pl.addParameter("@OperatorDate", SqlDbType.VarChar, 10, System.DateTime.Now.ToString("yyyy-MM-dd"));                
                pl.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pl.addParameter("@BillNumber", SqlDbType.VarChar, 360, BillNumber);
                // SquareTypeID 0 is sent as 1.
                pl.addParameter("@SquareTypeID", SqlDbType.Int, 0, SquareTypeID == 0 ? 1 : SquareTypeID);
                pl.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);
                pl.addParameter("@IsSplit", SqlDbType.Int, 0, IsSplit);
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                pl.addParameter("@ServicesID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ServicesID));
                // The partition is used only in partitioned mode with a nonzero DBID. Otherwise
                // the default database gets the receivable.
                if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
                {
                    rc = DataSource.RunProc("Charge_API_ChargePaymentTempAdd", pl, dt);
                }
                else
                {
                    string connString = string.Empty;
                    if (PublicFuction.CNullToInt(DBID) > 0)
                    {
                        connString = this.SubConnStringRouteByDBID(DBID);
                        if (connString == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    rc = DataSource.RunProc(conn, "Charge_API_ChargePaymentTempAdd", pl, dt);
                }
            }
            catch (Exception ex)
            {
                // GetReplacedMessage rewrites the exception text before it is returned in Summary.
                // -999 marks an exception, as opposed to a code from the procedure.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }

        public DataTable ChargePaymentTempAdd(long HouseID, long CustomerID, long ChargeID, string CalcStartDate, string CalcEndDate, decimal ChargeSum, string BillNumber, string Remark, int SquareTypeID, long UserID, int IsOrder, int IsSplit, string CustomerName, long ServicesID, int UsingDBAccess, string DBID)
        {
            DataTable da, da2;
            if ((SystemCompany.Company.CompanyID == 197 || SystemCompany.Company.CompanyID == 172) && UsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (CustomerID > 0)
                {
                    da = GetSubCustomerID(CustomerID);
                    if (da.Rows.Count > 0)
                    {
                        CustomerID = PublicFuction.CNullToInt64(da.Rows[0]["SubCustomerInfoID"]);
                        DBID = PublicFuction.CNullToInt(da.Rows[0]["DBID"]).ToString();
                    }
                }
                if (HouseID > 0)
                {
                    da2 = GetSubHouseID(PublicFuction.CNullToStr(HouseID));
                    if (da2.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(da2.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(da2.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pl.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, System.DateTime.Now.ToString("yyyy-MM-dd"));
                pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcStartDate) == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : CalcStartDate);
                pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(CalcEndDate) == "" ? System.DateTime.Now.ToString("yyyy-MM-dd") : CalcEndDate);
                pl.addParameter("@OperatorDate", SqlDbType.VarChar, 10, System.DateTime.Now.ToString("yyyy-MM-dd"));
                pl.addParameter("@ChargeSum", SqlDbType.Money, 0, ChargeSum);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pl.addParameter("@BillNumber", SqlDbType.VarChar, 360, BillNumber);
                pl.addParameter("@SquareTypeID", SqlDbType.Int, 0, SquareTypeID == 0 ? 1 : SquareTypeID);
                pl.addParameter("@Remark", SqlDbType.VarChar, 360, Remark);
                // @IsOrder is sent as 1 whatever value the IsOrder argument has.
                pl.addParameter("@IsOrder", SqlDbType.Int, 0, 1);
                pl.addParameter("@IsSplit", SqlDbType.Int, 0, IsSplit);
                pl.addParameter("@CustomerName", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(CustomerName));
                pl.addParameter("@ServicesID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ServicesID));
                if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
                {
                    rc = DataSource.RunProc("Charge_API_ChargePaymentTempAdd", pl, dt);
                }
                else
                {
                    string connString = string.Empty;
                    if (PublicFuction.CNullToInt(DBID) > 0)
                    {
                        // Runs on the partition only when DBID is positive. A missing
                        // configuration row throws and is then turned into -999 by the catch
                        // block.
                        connString = this.SubConnStringRouteByDBID(DBID);
                        if (connString == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                        rc = DataSource.RunProc(conn, "Charge_API_ChargePaymentTempAdd", pl, dt);
                    }
                }
            }
            catch (Exception ex)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            // Returns the procedure's rows. The code and any caught error stay local.
            return dt;
        }

        /// <summary>
        /// 检索临时应收款
        /// </summary>
        public DataTable ChargePaymentTempSearch(long houseID, long CustomerID, string StartDate, string EndDate, out int code)
        {
            // Default database only, with no remapping or routing. Empty dates are passed through
            // CNullToStr.
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 8, CustomerID);
            pl.addParameter("@StartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(StartDate));
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(EndDate));

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargePaymentTempSearch", pl, dt);
            code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 获取收费标准Id
        /// </summary>
        /// <param name="ChargeName">收费标准名称</param>
        public long GetChargeID(string ChargeName)
        {
            // Exact match on ChargeName against the default database. With duplicate names the
            // first returned row's ID is used, and 0 means no match.
            string sql = "SELECT * FROM dbo.Wygl_Charge_ChargeStandard with (nolock)  where ChargeName=@ChargeName";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargeName", SqlDbType.VarChar, 0, ChargeName);
            DataTable da = new DataTable();
            DataSource.Query(sql, pl, da);
            if (da.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(da.Rows[0]["ID"]);
            }
            else
                return 0;
        }

        /// <summary>
        /// 收费标准存在检查
        /// </summary>
        /// <param name="ChargeID">收费标准Id</param>
        public bool CheckChargeStandard(long ChargeID)
        {
            // True when at least one charge standard row has this ID, read on the default database
            // with NOLOCK.
            string sql = "SELECT * FROM dbo.Wygl_Charge_ChargeStandard  with (nolock) where ID=" + ChargeID;
            DataTable da = new DataTable();
            DataSource.Query(sql, null, da);
            if (da.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 应收款科目存在检查
        /// </summary>
        /// <param name="ChargeItemID">应收款科目Id</param>
        public bool CheckChargeItem(long ChargeItemID)
        {
            // True when at least one charge item row has this ID, read on the default database
            // with NOLOCK.
            string sql = "SELECT * FROM dbo.Wygl_Charge_ChargeItem  with (nolock) where ID=" + ChargeItemID;
            DataTable da = new DataTable();
            DataSource.Query(sql, null, da);
            if (da.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取支付订单明细
        /// </summary>
        public DataTable ChargeOrderDetailSearch(long ChargeDetailID,string OrderNo, string DBID, int UsingDBAccess, out int code)
        {
            // Both OrderNo and ChargeDetailID are always sent; the procedure decides which of them
            // filters.
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 1000, OrderNo);
            pl.addParameter("@ChargeDetailID", SqlDbType.BigInt, 8, ChargeDetailID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // In partitioned mode a DBID is expected. Its regional string is used only when DBID
            // is above 0; without one the main database is used.
            if (UsingDBAccess == 0 || PublicFuction.CNullToInt(DBID) == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                // The partition string is decrypted before the connection is built, as elsewhere
                // in this class.
                rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderDetailSearch", pl, dt);
            }
            code = rc.Code;
            return dt;
        }

        /// <summary>
        /// 生成支付宝订单
        /// </summary>
        /// <param name="precinctShortName">项目简称</param>
        /// <param name="contractNos">多几个合同号,号码中间以逗号分隔</param>
        /// <param name="subjectName">商品或科目名称</param>
        /// <param name="orderAddress">订单描述</param>
        /// <param name="orderAmount">订单金额(应收款总金额)</param>
        public ReturnCode AddOrder(string PartnerAccount, string orderNo, string precinctShortName, string contractNos, string subjectName, string orderAddress, decimal orderAmount, byte payType,int isUsingDBAccess)
        {
            // Registers a payment order covering one or more comma-separated contract numbers.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, precinctShortName);
            pl.addParameter("@ContractNos", SqlDbType.VarChar, 0, contractNos);
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 100, orderNo);
            pl.addParameter("@SubjectName", SqlDbType.VarChar, 0, subjectName);
            pl.addParameter("@OrderAddress", SqlDbType.VarChar, 200, orderAddress);
            pl.addParameter("@OrderAmount", SqlDbType.Decimal, 20, orderAmount);
            pl.addParameter("@PayType", SqlDbType.TinyInt, 0, payType);
            pl.addParameter("@PartnerAccount", SqlDbType.VarChar,1000, PartnerAccount);

            ReturnCode rc = new ReturnCode();
            // In non-partitioned mode the procedure runs without a result table and without the
            // interval check below.
            if (isUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_AddOrder", pl);
            }
            else
            {
                string connString = string.Empty;
                DataTable dt = new DataTable();
                // Partitioned mode without a short name also uses the default database, again
                // without the interval check.
                if (string.IsNullOrEmpty(precinctShortName))
                {
                    rc = DataSource.RunProc("Charge_API_AddOrder", pl, dt);
                    return rc;
                }
                // A cache miss with no configuration row throws here. A cached empty string is
                // caught by the check that follows.
                if (HttpRuntime.Cache[precinctShortName] == null)
                {
                    connString = this.SubConnStringRoute(precinctShortName);
                    if (string.IsNullOrEmpty(connString))
                    {
                        throw new Exception("该项目简称为配置连接信息");
                    }
                }
                else
                {
                    connString = HttpRuntime.Cache[precinctShortName].ToString();
                }
                if (connString == "")
                    throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));

                // Looks for an existing order with PayStatus 0 for any of the contract numbers, on
                // the same partition the new order would go to.
                string CurrentOrderDate = this.CheckOrder(contractNos, conn, 0);
                if (CurrentOrderDate != "")
                {
                    // System parameter "3035151015" is read as a number of minutes. If it is
                    // positive and the pending order's UpdateDate plus that many minutes is still
                    // ahead, creation is refused with the remaining wait. An order updated at
                    // 10:00 with a value of 15, checked at 10:05, reports about 10 minutes.
                    string OrderSeconds = new SystemParamValue().getParamValue("3035151015", "1");
                    if (PublicFuction.CNullToInt(OrderSeconds) > 0)
                    {
                        if (PublicFuction.CNullToDate(CurrentOrderDate).AddMinutes(PublicFuction.CNullToInt(OrderSeconds)) > System.DateTime.Now)
                        {
                            TimeSpan ts = PublicFuction.CNullToDate(CurrentOrderDate).AddMinutes(PublicFuction.CNullToInt(OrderSeconds)) - System.DateTime.Now;
                            // The remaining minutes are converted with CNullToInt64, so the figure
                            // shown is whole minutes.
                            string jian = PublicFuction.CNullToInt64(ts.TotalMinutes).ToString();
                            throw new Exception("时间：" + CurrentOrderDate + "  已经产生了一笔支付订单,等待处理;系统设置生成订单间隔" + OrderSeconds + "分钟, 请在" + jian + "分钟后再试");
                        }
                    }
                }

                // Runs only after the interval check passed or found no pending order.
                rc = DataSource.RunProc(conn, "Charge_API_AddOrder", pl, dt);
            }
            return rc;
        }


        /// <summary>
        /// Returns the UpdateDate, formatted "yyyy-MM-dd HH:mm:ss", of one Wygl_Charge_Alipay row
        /// that has a positive OrderID, the given PayStatus and one of the listed contract numbers.
        /// Returns "" when there is none.
        /// </summary>
        public string CheckOrder(string ContractNos, SqlConnection conn, int PayStatus)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractNos", SqlDbType.VarChar, 1000, ContractNos);
            pl.addParameter("@PayStatus", SqlDbType.Int, 8, PayStatus);
            // Matching contract numbers are first copied into a temporary table, which is dropped
            // in the same batch. TOP 1 without ORDER BY returns any matching row, not necessarily
            // the newest.
            string sql = @"  CREATE TABLE #tempContractNo(
     ContractNo		VARCHAR(100)
  )
  INSERT INTO #tempContractNo(ContractNo)
		  select ContractNo from Wygl_Charge_Alipay where ContractNo in (
		SELECT  F1 FROM dbo.f_splitstr(@ContractNos,','))
   select top 1 UpdateDate from  Wygl_Charge_Alipay  a  
   inner join #tempContractNo c on a.ContractNo=c.ContractNo
   where OrderID>0 and PayStatus=@PayStatus
    DROP TABLE #tempContractNo ";
            DataTable da = new DataTable();
            // A null connection queries the default database. AddOrder passes a partition
            // connection.
            if (conn == null)
            {
                DataSource.Query(sql, pl, da);
            }
            else
            {
                DataSource.Query(conn, sql, pl, da);
            }
            if (da.Rows.Count > 0)
            {
                // The date is reformatted so that AddOrder can parse it back with CNullToDate.
                return PublicFuction.CNullToDate(da.Rows[0]["UpdateDate"]).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return "";
        }


        /// <summary>
        /// 获取支付宝订单列表
        /// </summary>
        public DataTable ChargeOrderList(long HouseID, string StartDate, string EndDate, int OrderStatus,int IsUsingDBAccess,string PrecinctShortName,string KeyWord,string HouseShortName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@StartDate", SqlDbType.VarChar, 10, StartDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, PrecinctShortName);
            pl.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, HouseShortName);
            pl.addParameter("@KeyWord", SqlDbType.VarChar, 500, KeyWord);
            pl.addParameter("@OrderStatus", SqlDbType.Int, 0, OrderStatus);
            
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Routing follows QueryCharge, but only HouseShortName is used to derive a fallback
            // short name.
            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderList", pl, dt);
            }
            else
            {
                string connString = string.Empty;                
                if (!string.IsNullOrEmpty(PrecinctShortName))
                {
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        connString = this.SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (connString == "")
                    {
                        if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }

                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(HouseShortName))
                    {
                        PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                    }
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        // No short name from any source, so the default database answers.
                        rc = DataSource.RunProc("Charge_API_ChargeOrderList", pl, dt);
                        return dt;
                    }
                    else
                    {
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderList", pl, dt);
            }
            // Only the rows are returned; the procedure's return code is not reported.
            return dt;
        }

        /// <summary>
        /// 撤销订单
        /// </summary>
        /// <param name="OrderNo">订单Id</param>
        public ReturnCode ChargeOrderCancel(string OrderNo, string DBID, int UsingDBAccess)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
            // Non-partitioned mode uses the default database. Partitioned mode requires a positive
            // DBID and throws otherwise, with no short-name fallback.
            if (UsingDBAccess == 0)
            {
                rc = DataSource.RunProc("Charge_API_ChargeOrderCancel", pl, dt);
                // On failure the first result cell becomes rc.Summary, the same in both branches.
                if (rc.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
            }
            else
            {
                string connString = "";
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                }
                if (connString == "")
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderCancel", pl, dt);
                if (rc.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// 撤销支付信息
        /// </summary>
        /// <param name="OrderNo">订单Id</param>
        public ReturnCode ChargePayCancel(string OrderNo)
        {
            // Cancels by order number on the default database, acting as user ID 1, through the
            // same procedure the contract-number overload uses.
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeCancel", pl, dt);
            if (rc.Code < 0)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return rc;
        }

        /// <summary>
        /// 消息插入接口
        /// </summary>
        /// <param name="PushMessageTitle">标题</param>
        /// <param name="PushMessageContent">内容</param>
        /// <param name="PushDate">时间</param>
        /// <param name="UserID">人员</param>
        public void MsgInsert(string PushMessageTitle, string PushMessageContent, string PushDate, long UserID)
        {
            // Any exception is swallowed, so a failed alert never interrupts the payment methods
            // that call this.
            try
            {
                ParameterList pl = new ParameterList();
                // Title is bound at 20 characters and content at 500.
                pl.addParameter("@Title", SqlDbType.NVarChar, 20, PushMessageTitle);
                pl.addParameter("@Content", SqlDbType.NVarChar, 500, PushMessageContent);
                pl.addParameter("@PushDate", SqlDbType.NVarChar, 500, PushDate);
                pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("System_MobileMsgAdd", pl, dt);
            }
            catch (Exception Ex) { }
        }

        /// <summary>
        /// 按订单打印发票
        /// </summary>
        public DataTable AppPrintBillNo(string OrderNo, string ChargeDetailIDList, string BillTitle, 
                                        string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount,
                                        string KPRUserName, string FHRUserName,
                                        string BillRemark,
                                        string DBID, out int code)
        {
            // code is set to 100 at the start and never changed. Failures are reported by
            // exceptions instead.
            code = 100;
            string chargePaymentID = "";
            string chargePaymentID2 = "";
            bool isBillInputSet = false;
            DataTable dt = new DataTable();
            DataTable dta = new DataTable();
            ReturnCode rc = new ReturnCode();
            ReturnCode rc1 = new ReturnCode();
            ParameterList pl = new ParameterList();
            ParameterList pl1 = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(OrderNo));
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ChargeDetailIDList));
            try
            {
                // Only a DBID above 1 selects a partition; 0 or 1 use the default database.
                if (PublicFuction.CNullToInt(DBID)>1)
                {
                    string connString = this.SubConnStringRouteByDBID(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    rc = DataSource.RunProc(conn, "Charge_API_ChargeOrderDetailSearch", pl, dt);
                }
                else
                {
                    rc = DataSource.RunProc("Charge_API_ChargeOrderDetailSearch", pl, dt);
                }
                // A negative code from the detail search is reported as an unknown order.
                if (rc.Code < 0)
                {
                    throw new Exception("该订单在系统中不存在");
                }
                // With no detail rows and a non-negative code, nothing is invoiced and an empty
                // table is returned.
                if (dt.Rows.Count > 0)
                {
                    // Only the first row's BillNo is checked to detect an order that already has
                    // an invoice.
                    if (PublicFuction.CNullToStr(dt.Rows[0]["BillNo"]) != "")
                    {
                        throw new Exception("该订单已开票，请勿重复开票");
                    }
                    // An empty OrderNo is filled from the first detail row.
                    if (PublicFuction.CNullToStr(OrderNo) == "")
                    {
                        OrderNo = PublicFuction.CNullToStr(dt.Rows[0]["OrderNo"]);
                    }
                    // When system parameter "303534055" equals "1", one invoice is issued per
                    // distinct TaxRate. Otherwise every eligible row goes on a single invoice.
                    if (new SystemParamValue().getParamValue("303534055", "1")=="1")
                    {//分税号开发票
                        // Collects distinct rates in row order. Rates 0.06, 0.09, 0.06 give [0.06,
                        // 0.09], and so two invoices.
                        List<decimal> list = new List<decimal>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            decimal TaxRate = PublicFuction.CNullToDec(dt.Rows[i]["TaxRate"]);
                            if (!list.Contains(TaxRate))
                            {
                                list.Add(TaxRate);
                            }
                        }

                        for (int m = 0; m < list.Count; m++)
                        {
                            // Both ID lists are reset for each rate, so one rate's payments never
                            // carry over to the next invoice.
                            chargePaymentID = "";
                            chargePaymentID2 = "";
                            for (int n = 0; n < dt.Rows.Count; n++)
                            {
                                // A row qualifies when it has a positive ChargePaymentID, matches
                                // this rate and has IsCanBill 1. Rows with a CalcStartDate go to
                                // the first list and rows without one to the second.
                                if (PublicFuction.CNullToInt64(dt.Rows[n]["ChargePaymentID"])>0 && list[m] == PublicFuction.CNullToDec(dt.Rows[n]["TaxRate"]) && PublicFuction.CNullToInt(dt.Rows[n]["IsCanBill"])==1)
                                {
                                    if (PublicFuction.CNullToStr(dt.Rows[n]["CalcStartDate"]) != "")
                                        chargePaymentID = chargePaymentID + PublicFuction.CNullToStr(dt.Rows[n]["ChargePaymentID"]) + ",";
                                    else
                                        chargePaymentID2 = chargePaymentID2 + PublicFuction.CNullToStr(dt.Rows[n]["ChargePaymentID"]) + ",";
                                }
                            }
                            if (chargePaymentID.Length > 0 || chargePaymentID2.Length > 0)
                            {
                                if (chargePaymentID.Length > 0)
                                {
                                    // Drops the trailing comma, so "11,12," becomes "11,12". If
                                    // any of these payments already has IsBillInput 1, the call
                                    // throws instead of issuing a second invoice.
                                    chargePaymentID = chargePaymentID.Substring(0, chargePaymentID.Length - 1);
                                    if (GetIsBillInput(chargePaymentID) == 1)
                                    {
                                        throw new Exception("正在开票中，请勿重复开票");
                                    }
                                }
                                if (chargePaymentID2.Length > 0)
                                {
                                    chargePaymentID2 = chargePaymentID2.Substring(0, chargePaymentID2.Length - 1);
                                }
                                // Only the first list is flagged; payments in the second list are
                                // not marked. The flag is set before the invoice call and cleared
                                // after it, and isBillInputSet lets the catch block clear it if
                                // that call throws.
                                UpdateIsBillInput(chargePaymentID, 1);
                                isBillInputSet = true;
                                BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                                     BillRemark, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), "", "");
                                // Each invoice gets a new GuidTo16String value. dta is overwritten
                                // for each rate, so only the last invoice's table is returned.
                                dta = billTax.DZFPBillInputSave(this.GuidTo16String(), BillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark, chargePaymentID, chargePaymentID2, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), "", "","", 1, PublicFuction.CNullToInt(DBID));
                                UpdateIsBillInput(chargePaymentID, 0);
                                isBillInputSet = false;
                            }
                            else
                            {
                                // With no eligible rows for this rate nothing is invoiced, and the
                                // clear call receives an empty list.
                                UpdateIsBillInput(chargePaymentID, 0);
                            }
                        }
                    }
                    else
                    {//不分税号开发票
                        // Same eligibility and split by CalcStartDate as above, without grouping
                        // by rate.
                        for (int n = 0; n < dt.Rows.Count; n++)
                        {
                            if (PublicFuction.CNullToInt64(dt.Rows[n]["ChargePaymentID"]) > 0 && PublicFuction.CNullToInt(dt.Rows[n]["IsCanBill"]) == 1)
                            {
                                if (PublicFuction.CNullToStr(dt.Rows[n]["CalcStartDate"]) != "")
                                    chargePaymentID = chargePaymentID + PublicFuction.CNullToStr(dt.Rows[n]["ChargePaymentID"]) + ",";
                                else
                                    chargePaymentID2 = chargePaymentID2 + PublicFuction.CNullToStr(dt.Rows[n]["ChargePaymentID"]) + ",";
                            }
                        }
                        if (chargePaymentID.Length > 0 || chargePaymentID2.Length > 0)
                        {
                            if (chargePaymentID.Length > 0)
                            {
                                chargePaymentID = chargePaymentID.Substring(0, chargePaymentID.Length - 1);
                                if (GetIsBillInput(chargePaymentID) == 1)
                                {
                                    throw new Exception("正在开票中，请勿重复开票");
                                }
                            }
                            if (chargePaymentID2.Length > 0)
                            {
                                chargePaymentID2 = chargePaymentID2.Substring(0, chargePaymentID2.Length - 1);
                            }
                            // The same set, invoice and clear sequence as the per-rate path, run
                            // once.
                            UpdateIsBillInput(chargePaymentID, 1);
                            isBillInputSet = true;
                            BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                                     BillRemark, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), "", "");
                            dta = billTax.DZFPBillInputSave(this.GuidTo16String(), BillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, BillRemark, chargePaymentID, chargePaymentID2, PublicFuction.CNullToStr(KPRUserName), PublicFuction.CNullToStr(FHRUserName), "", "","", 1, PublicFuction.CNullToInt(DBID));
                            UpdateIsBillInput(chargePaymentID, 0);
                            isBillInputSet = false;
                        }
                        else
                        {
                            // In single-invoice mode, an order with no eligible payment rows is an
                            // error.
                            UpdateIsBillInput(chargePaymentID, 0);
                            throw new Exception("该订单在系统中未关联明细缴款数据");
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Clears the flag only when this request set it, then throws again with
                // the message only.
                if (isBillInputSet) UpdateIsBillInput(chargePaymentID, 0);
                throw new Exception(ex.Message);
            }
            // Returns the invoice table from BillTax, or an empty table when no invoice was
            // issued.
            return dta;
        }

        /// <summary>
        /// 检查支付订单和支付流水号是否有未缴费的信息
        /// </summary>
        public bool IsOrderRelation(string chargeDetailIds)
        {
            // Returns true unless the minutes parameter is positive and a recent open order
            // already covers one of the charge details.
            bool FalseOrTrue = true;
            string OrderSeconds = new SystemParamValue().getParamValue("3035151015", "1");
            if (PublicFuction.CNullToInt(OrderSeconds) > 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ChargeDetailIds", SqlDbType.VarChar, 1000, chargeDetailIds);
                pl.addParameter("@Minutes", SqlDbType.Int, 8, PublicFuction.CNullToInt(OrderSeconds));
                // An order blocks when OrderStatus is 0 and OrderTime plus the minutes is after
                // now. With 15 minutes, an order placed 10 minutes ago blocks and one placed 20
                // minutes ago does not. Runs on the default database only.
                string sql = @" select 1 from  wygl_charge_Orders o with(nolock)  inner join Wygl_Charge_Alipay  a with(nolock) ON o.ID = a.OrderID  inner join Wygl_Charge_AlipayRelation b with(nolock) ON  a.ID = b.AlipayID  where o.OrderStatus=0  and  DATEADD(MINUTE,@Minutes,OrderTime)>GETDATE()  and  b.ChargeDetailID in (SELECT F1 FROM dbo.f_splitstr(@ChargeDetailIds,',')) ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt.Rows.Count > 0)
                {
                    FalseOrTrue = false;
                }
            }
            return FalseOrTrue;
        }

        /// <summary>
        /// 银联pos支付入账
        /// </summary>
        /// <param name="OutTradeNo">订单号</param>
        /// <param name="PrecinctId">项目id</param>
        /// <param name="ContractNo">合同号</param>
        /// <param name="PayAmount">缴费金额</param>
        /// <param name="BillNo">支付宝交易号</param>
        /// <param name="PayDate">缴费日期</param>
        /// <param name="Remark">销账信息</param>
        /// <param name="PreAmount">预存款余额</param>
        /// <param name="SquareTypeID">平帐类型</param>
        /// <param name="IsUsingDBAccess">是否启用分区数据库</param>
        /// <param name="PrecinctShortName">分区数据库信息</param>
        /// <param name="BankBillNo">银行订单号(需要保证唯一性)</param>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, string ChannelType, string TransId, string PayOrderId, decimal merchantFee, out string BankBillNo)
        {

            // POS variant: always uses the batch procedure, sends extra channel, transaction,
            // pay-order and fee fields, and has no remapping, order creation, retry or invoicing.
            ReturnCode rc = new ReturnCode();        

            BankBillNo = GuidTo16String();
            string ProcName = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);            
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, string.IsNullOrEmpty(SquareTypeID) ? "99" : SquareTypeID);
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@ChannelType", SqlDbType.VarChar, 250, ChannelType);
            pl.addParameter("@TransId", SqlDbType.VarChar, 250, TransId);
            pl.addParameter("@PayOrderId", SqlDbType.VarChar, 250, PayOrderId);
            // merchantFee is bound as a decimal; the 250 here is only the size passed to
            // ParameterList.
            pl.addParameter("@MerchantFee", SqlDbType.Decimal, 250, merchantFee);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, (PublicFuction.CNullToInt64(SystemUsers.UserID) == 0 ? 1 : PublicFuction.CNullToInt64(SystemUsers.UserID)));
            DataTable dt = new DataTable();          
            ProcName = "Charge_API_AlipayChargeBacth";
           

            if (IsUsingDBAccess == 0)
            {
                rc = DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                string connString = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    connString = this.SubConnStringRouteByDBID(DBID);
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // With neither DBID nor short name, the partition is found from the order
                    // number through Wygl_Charge_SubOrders. Only a value above 1 selects a
                    // partition; otherwise the default database runs the posting and the method
                    // returns at once without an alert.
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        int SubDBID= this.SubDBIDRouteByOrderNo(OutTradeNo);
                        if (SubDBID > 1)
                        {
                            connString = this.SubConnStringRouteByDBID(SubDBID.ToString());
                            if (connString == "")
                                throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                        }
                        else
                        {
                            rc = DataSource.RunProc(ProcName, pl, dt);
                            return Math.Abs(rc.Code).ToString();
                        }
                    }
                    else
                    {
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            connString = this.SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            connString = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (connString == "")
                            throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                    }
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                rc = DataSource.RunProc(conn, ProcName, pl, dt);
            }
            // Failures send an alert listing the raw parameters and code, without a reason text,
            // and then return only the absolute code.
            if (rc.Code < 0)
            {
                string message = "@OutTradeNo=" + OutTradeNo + "@BillNo=" + BillNo + "@ContractNo=" + ContractNo + "@ChargeDetailIDList=" + ChargeDetailIDList + "@code=" + rc.Code.ToString();
                long id = new SystemUsers().GetUserIDByAccount("payalert");
                MsgInsert("移动支付销账失败预警", message, System.DateTime.Now.ToString("yyyy-MM-dd HH:ss:mm"), id);
            }
            return Math.Abs(rc.Code).ToString();
        }

        /// <summary>
        /// 是否开通电子发票
        /// </summary>
        public  bool IshavingDzBill(long PrecinctID)
        {
            bool bl = false;
            bl = true;
            return bl;
        }
        /// <summary>
        /// 根据应收款id返回项目ID
        /// </summary>
        public long GetPrecinctID(string ChargeDetailID)
        {
            // Returns the PrecinctID of one of the listed charge details, or 0 when none exists.
            // The comma list is split by dbo.f_splitstr, and TOP 1 without ORDER BY picks any
            // match.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargeDetailID", SqlDbType.VarChar, 8000, ChargeDetailID);
            string s = " select top 1  PrecinctID from Wygl_Charge_CustomerChargeDetail  with (nolock)  where ID in(SELECT F1 FROM dbo.f_splitstr(@ChargeDetailID,','))  ";
            DataSource.Query(s, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }        

        /// <summary>
        /// 根据缴费流水id返回项目ID
        /// </summary>
        public long GetPrecinctID2(string ChargePaymentID)
        {
            // Same lookup as GetPrecinctID, but over payment rows in Wygl_Charge_ChargePayment.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string s = " select top 1  PrecinctID from Wygl_Charge_ChargePayment  with (nolock)  where ID in(SELECT F1 FROM dbo.f_splitstr(@ChargePaymentID,','))  ";
            DataSource.Query(s, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 根据缴费流水id更改IsBillInput字段
        /// </summary>
        public void UpdateIsBillInput(string ChargePaymentID, int IsBillInput)
        {
            // Sets IsBillInput on every listed payment on the default database. AppPrintBillNo
            // sets 1 while an invoice is being issued and 0 afterwards.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            pl.addParameter("@IsBillInput", SqlDbType.Int, 0, IsBillInput);
            string s = " update Wygl_Charge_ChargePayment  set  IsBillInput=@IsBillInput  where ID in(SELECT F1 FROM dbo.f_splitstr(@ChargePaymentID,','))  ";
            DataSource.Execute(s, pl);
        }


        /// <summary>
        /// Returns the highest IsBillInput among the listed payments, so one flagged row makes the
        /// result 1, and NULL flags count as 0. MAX over no matching rows still yields one row
        /// holding NULL, which goes through CNullToInt.
        /// </summary>
        public int GetIsBillInput(string ChargePaymentID)
        {
            int IsBillInput = 0;
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, ChargePaymentID);
            string s = " select Max(isnull(IsBillInput,0)) as IsBillInput FROM Wygl_Charge_ChargePayment  where ID in(SELECT F1 FROM dbo.f_splitstr(@ChargePaymentID,','))  ";
            DataSource.Query(s, pl, dt);
            if (dt.Rows.Count > 0)
            {
                IsBillInput = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return IsBillInput;
        }

        /// <summary>
        /// 获取子数据库HouseID
        /// </summary>
        private DataTable GetSubHouseID(string HouseID)
        {
            // Runs on the default database. The argument may be a single ID or a comma list.
            // Callers read the first row's SubHouseID and DBID to switch to partition IDs.
            string sql = "SELECT * FROM CRM_Houseinfo WHERE ID in (SELECT F1 FROM dbo.f_splitstr(@HouseID,',')) ";
            
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取子数据库CustomerID
        /// </summary>
        private DataTable GetSubCustomerID(long CustomerID)
        {
            // Runs on the default database. Callers read the first row's SubCustomerInfoID and
            // DBID.
            string sql = "SELECT * FROM Wygl_Tenement_CustomerInfo WHERE ID=@CustomerID ";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 开发票接口
        /// </summary>
        public void BillInputSave(string OrderNo,int DBID)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            DataTable da = new DataTable();
            string chargePaymentID = "";
            // An empty order number, or an order with no unbilled payments, leaves the method
            // without issuing anything.
            if (PublicFuction.CNullToStr(OrderNo) != "")
            {
                chargePaymentID = this.GetChargePaymentByOrderNo(OrderNo, DBID);
            }

            //生成发票

            if (chargePaymentID != "")
            {
                string CustomerTaxCode = "";
                string CustomerAddressPhone = "";
                string CustomerBankAccount = "";
                string CustomerName = "";
                string BillRemark = "";
                string MobilePhone = "";
                // DISTINCT can still return several rows when the payments belong to different
                // customers or houses. Only the first row supplies the buyer details. MobilePhone
                // comes from the individual record for CustomerKind 1 and from the group's
                // LinkPhone otherwise.
                string sql = @"SELECT DISTINCT a.CustomerID, b.[CustomerName],c.[HouseName],a.PrecinctID,
 b.CustomerTaxCode,b.CustomerBankAccount,b.CustomerAddressPhone  
  ,CASE WHEN b.CustomerKind=1 THEN ISNULL(f.MobilePhone,'') ELSE ISNULL(gg.LinkPhone,'') END AS MobilePhone FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [Wygl_Tenement_CustomerInfo] b  with (nolock) ON b.[ID] = a.[CustomerID]
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
 left join Wygl_Tenement_IndividualInfo f WITH(NOLOCK) on f.CustomerID =b.ID  left join dbo.Wygl_Tenement_GroupInfo gg WITH(NOLOCK) on gg.CustomerID = b.ID WHERE a.[ID] IN (SELECT F1 FROM dbo.f_splitstr(@ChargePaymentID,','))";
                pl.addParameter("@ChargePaymentID", SqlDbType.VarChar, 8000, chargePaymentID);
                DataTable dt = new DataTable();
                // A DBID above 1 reads from that partition; 0 or 1 read the default database.
                if (DBID > 1)
                {
                    string connString = this.SubConnStringRouteByDBID(DBID.ToString());
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.Query(conn, sql, pl, dt);
                }
                else
                {
                    DataSource.Query(sql, pl, dt);
                }
                // With no row, the buyer fields stay empty and the invoice is still requested.
                if (dt.Rows.Count > 0)
                {
                    CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                    CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                    CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                    CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
                    MobilePhone = PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]);
                }
                BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                    BillRemark, "", "", "", MobilePhone);
                // The customer name serves as the invoice title, and BillRemark is always empty.
                // The returned table is stored in da and not used further.
                da= billTax.DZFPBillInputSave(this.GuidTo16String(), CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,  BillRemark, chargePaymentID, "", "", "","", MobilePhone, "", 1, DBID);
            }
 
        }


        /// <summary>
        /// 根据订单号获取未开票的缴费流水ID
        /// </summary>
        public string GetChargePaymentByOrderNo(string OrderNo,int DBID)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 0, OrderNo);
            // Builds a comma list with FOR XML PATH and STUFF. Payments 11 and 12 produce
            // ",11,12", and STUFF removes the first character to give "11,12". Only payments with
            // SubjectCode '300100', no bill number and not cancelled are included, and they must
            // be linked to a PayStatus 1 record of this order.
            string sql = @" select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock)  where  SubjectCode='300100' and ChargeDetailID in( SELECT DISTINCT ChargeDetailID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE OrderID in (select ID from Wygl_Charge_Orders with (nolock) where OrderNo=@OrderNo)   and PayStatus = 1)) and isnull(billno,'')='' and IsCanceled=0 FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";

            // A DBID above 1 reads from that partition; 0 or 1 read the default database.
            if (DBID > 1)
            {
                string connString = this.SubConnStringRouteByDBID(DBID.ToString());
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn, sql, pl, dt);
            }
            else
            {
                DataSource.Query(sql, pl, dt);
            }
            // The aggregate always returns one row; with no match its value is NULL and passes
            // through CNullToStr.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 查询项目是否启用自助开票
        /// </summary>
        public int GetChargeIsInputBill(string PrecinctShortName, int DBID)
        {
            // Returns 0 without querying when the short name is empty.
            int code = 0;
            string sql = "";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            if (PublicFuction.CNullToStr(PrecinctShortName) != "")
            {
                pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 0, PrecinctShortName);
                // Looks the project up as the CRM_HouseInfo row whose HouseShortName equals the
                // short name and reads its IsInputBill, with NULL counting as 0.
                sql = @" select top 1 isnull(b.IsInputBill,0) from CRM_HouseInfo b with (nolock)  where b.HouseShortName=@PrecinctShortName ";
                // A DBID above 1 uses that partition and throws if it has no connection string; 0
                // or 1 use the default database.
                if (DBID > 1)
                {
                    string connString = this.SubConnStringRouteByDBID(DBID.ToString());
                    if (connString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.Query(conn, sql, pl, dt);
                }
                else
                {
                    DataSource.Query(sql, pl, dt);
                }
                // No matching row leaves the result at 0, so invoicing stays off.
                if (dt.Rows.Count > 0)
                {
                    code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                }
               
            }            
            return code;
        }

        /// <summary>
        /// 获取支付宝订单发票
        /// </summary>
        public DataTable ChargeOrderBill(string OrderNo)
        {
            // Default database only. The procedure's return code is discarded and only the rows
            // are returned.
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 100, OrderNo);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_API_ChargeOrderBill", pl, dt);
            return dt;
        }
        /// <summary>
        /// Gathers the non-cancelled payment IDs and pre-payment detail IDs recorded under one bill
        /// number, code and type. It then reads the buyer details from Bill_BillUsed and passes
        /// everything to BillTax.PostDZFPBillInfo, returning that method's text. All queries use
        /// the default database.
        /// </summary>
        public string PaymentCorrectDZ(string BillNum, string BillCode, string BillType)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            string chargePaymentID = GetChargePaymentID(BillNum, BillCode, BillType);
            string chargePrepaymentDetail = GetChargePreID(BillNum, BillCode, BillType);
            string BillTitle ="";
            string taxRate = "";
            string CustomerTaxCode = "";
            string CustomerAddressPhone = "";
            string CustomerBankAccount = "";
            pl.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            pl.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            string sql = " select BillTitle,Remark,NewBillTitle,CustomerTaxCode,CustomerAddressPhone,CustomerBankAccount from Bill_BillUsed  with (nolock)  where BillNum=@BillNum and  BillCode=@BillCode and BillType=@BillType  ";
            DataSource.Query(sql, pl, dt);
            // With no Bill_BillUsed row, the title and buyer fields stay empty and the post still
            // goes ahead.
            if (dt.Rows.Count > 0)
            {
                BillTitle = PublicFuction.CNullToStr(dt.Rows[0]["BillTitle"]);
                // taxRate takes NewBillTitle, or BillTitle when NewBillTitle is empty, and is
                // passed as the seventh argument of PostDZFPBillInfo.
                taxRate = PublicFuction.CNullToStr(dt.Rows[0]["NewBillTitle"]) == "" ? PublicFuction.CNullToStr(dt.Rows[0]["BillTitle"]) : PublicFuction.CNullToStr(dt.Rows[0]["NewBillTitle"]);
                CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[0]["CustomerTaxCode"]);
                CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[0]["CustomerAddressPhone"]);
                CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[0]["CustomerBankAccount"]);
            }
            BillTax billTax = new BillTax(BillNum, BillCode, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount);
            return  billTax.PostDZFPBillInfo(BillNum,BillCode,BillTitle,"",chargePaymentID,chargePrepaymentDetail,taxRate,CustomerTaxCode,CustomerAddressPhone,CustomerBankAccount,0,"");
        }

        /// <summary>
        /// 试财务总账红冲获取ChargePaymentID
        /// </summary>
        public string GetChargePaymentID(string BillNum, string BillCode,string BillType)
        {
            // Same comma-list technique as GetChargePaymentByOrderNo, over
            // Wygl_Charge_ChargePayment rows matching BillNo, BillCode and BillType. Cancelled
            // rows are skipped, with NULL counting as not cancelled.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            string ChargePaymentID = "";
            pl.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            pl.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            string sql = " select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_ChargePayment  with (nolock)  where BillNo=@BillNum and  BillCode=@BillCode and BillType=@BillType and isnull(IsCanceled,0)=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";

            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                ChargePaymentID = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            // Returns the comma list, or whatever CNullToStr makes of NULL when nothing matches.
            return ChargePaymentID;
        }
        /// <summary>
        /// 试财务总账红冲获取ChargePrepaymentDetail
        /// </summary>
        public string GetChargePreID(string BillNum, string BillCode, string BillType)
        {
            // Same query over Wygl_Charge_PrePaymentDetail, whose bill number column is BillNum.
            // The variable named ChargePaymentID here holds pre-payment detail IDs.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            string ChargePaymentID = "";
            pl.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            pl.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
            string sql = " select stuff((select ','+cast(ID as varchar(100)) from Wygl_Charge_PrePaymentDetail  with (nolock)  where BillNum=@BillNum and  BillCode=@BillCode and BillType=@BillType and isnull(IsCanceled,0)=0 FOR xml PATH('')), 1, 1, '')  as ChargePaymentID ";

            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                ChargePaymentID = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }

            return ChargePaymentID;
        }

        /// <summary>
        /// Looks up an order's partition in Wygl_Charge_SubOrders on the main database and returns
        /// 0 when the order is not listed. The POS overload of AlipayCharge treats any value of 1
        /// or less as the default database.
        /// </summary>
        public int SubDBIDRouteByOrderNo(string OrderNo)
        {
            string connStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connStr);
            int DBID = 0;
            string sql = @"SELECT DBID FROM Wygl_Charge_SubOrders  with(nolock) WHERE OrderNo = @OrderNo ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@OrderNo", SqlDbType.VarChar, 500, OrderNo);
            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                DBID = PublicFuction.CNullToInt(dt.Rows[0]["DBID"]);
            }
            return DBID;
        }
    }
}
