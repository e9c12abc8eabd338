/*
 * Pushes collection, payment-settlement and receivable bills to an external finance web service
 * and passes each result back to the stored procedure that supplied the bill. For each house row
 * with ResKind=1 and IsDataSyncToCW=1, a procedure call returns a header table and a detail table,
 * these fill the service's request objects, the service is called, and the procedure is called
 * again with @NcBillNo and @IsPush added. The int overloads take a connection string and are
 * looped by the list methods over decrypted configured strings; the string overloads handle one
 * precinct and one date, and the three-argument ones repeat those once per day.
 */
using System;
using System.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// 推送票据
    /// </summary>
    public  class PushBill
    {

        /// <summary>
        /// Static logger shared by every instance and every push method. Each accepted bill,
        /// rejected bill and caught exception is written through LogDebugTime, and nothing in this
        /// class reads the log back. It is the only record of exceptions in the int overloads,
        /// because those methods return just 0 or 1 and drop the message.
        /// </summary>
        private static BelleRia.Log.ILogger DBLog = new BelleRia.Log.DBLogger();
        /// <summary>
        /// Static field, initialised once when the class is first used. It reads the
        /// ConnectionString app setting and passes it through Decrypt. If the key is missing,
        /// AppSettings yields null and ToString throws inside the type initializer, so every later
        /// use of the class fails with a TypeInitializationException. That includes the methods
        /// that take their own connection string. It is read by GetParamValue and by the three list
        /// methods, which query their connection strings through it. The ConnStr overloads never
        /// use it.
        /// </summary>
        public static string mainConnStr = BelleRia.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// 推送销售收款单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushCollection(string ConnStr)
        {
            // The result starts at 0, and the only assignment is to 1 after an accepted push.
            // Nothing resets it, so a single accepted bill anywhere in the run returns 1 even if
            // every other push was rejected. When an exception is caught, the method returns
            // whatever value the result held at that moment.
            int ret = 0;
            try
            {
                // Computed once per call at one-second resolution as a 14-digit string. Every
                // precinct and payment type pushed in this run shares it, and it is sent on both
                // the fetch call and the outcome call. Two runs that start within the same second
                // therefore send the same VoucherNo. Only VoucherBatchGuid differs between their
                // pushes.
                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                // A single connection object is handed to every Query and RunProc in the run, for
                // the precinct list, the payment-type list and all fetch and outcome calls.
                // Opening and closing it is left to those DataSource helpers.
                System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(ConnStr);
                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // Column order matters: the loop reads ID by index 0 and the flag by index 1.
                // isnull turns a missing IsSquareTypeID into 0, so a null flag takes the
                // single-push branch and is not treated as an unknown value.
                string strsql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";
                BelleRia.DataSource.Query(sqlCon, strsql, null, dtPrecinct);
                // If no house row matches the filter, nothing is queried or pushed and the method
                // returns 0.
                if (dtPrecinct.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        // Only a flag equal to exactly 1 takes the per-payment-type branch, where
                        // one bill is pushed for each configured payment type. Any other value,
                        // including the 0 produced by isnull, takes the else branch. That branch
                        // pushes one bill for the precinct and sends no @SquareTypeID.
                        if (BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][1]) == 1)//判断是否启动票据类型
                        {
                            // The payment-type list is queried again for every flagged precinct.
                            // ORDER BY OrderId fixes the order of the pushes. Each ParamValue goes
                            // through CNullToInt64 and is sent as @SquareTypeID on both the fetch
                            // call and the outcome call.
                            strsql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";
                            System.Data.DataTable dtIsSquareTypeID = new System.Data.DataTable();
                            BelleRia.DataSource.Query(sqlCon, strsql, null, dtIsSquareTypeID);
                            // If the parameter type has no values, a flagged precinct pushes
                            // nothing at all. The run still moves on to the next precinct.
                            if (dtIsSquareTypeID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtIsSquareTypeID.Rows.Count; j++)
                                {
                                    // A new batch key is made for each precinct and payment-type
                                    // pair. The same key is reused on the outcome call, so both
                                    // procedure calls for one bill carry the same
                                    // VoucherBatchGuid. Example: two flagged precincts with three
                                    // payment types each give six keys and up to twelve procedure
                                    // calls.
                                    string VoucherBatchGuid = GuidTo16String();

                                    // This fetch call carries @UserID fixed at 1, the batch key,
                                    // the precinct ID, the payment type and VoucherNo. Both
                                    // outcome calls below resend the same values and add @NcBillNo
                                    // and @IsPush.
                                    BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                                    parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                    parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);

                                    System.Data.DataSet ds = new System.Data.DataSet();
                                    // The same procedure name serves both the fetch call and the
                                    // two outcome calls. ds receives every result set the
                                    // procedure returns. This code reads only the first two of
                                    // them.
                                    BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage, ds);

                                    // The procedure must return at least two result sets: the
                                    // header first and the detail second. With fewer, this pair is
                                    // skipped silently: no service call, no outcome call and no
                                    // log line, and the loop continues.
                                    if (ds.Tables.Count > 1)
                                    {

                                        // Only the first row of the header table is read. If that
                                        // table is empty, Rows[0] throws IndexOutOfRangeException.
                                        // The catch at the end then ends the whole run, and every
                                        // remaining precinct is left unpushed.
                                        System.Data.DataTable dt = ds.Tables[0];
                                        System.Data.DataTable dt2 = ds.Tables[1];

                                        WyglClass.PushCollectionBillService.PushCollectionBillBz obj = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader ModelHeader = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        // The header is filled from the first header row. Dep_Code
                                        // goes to corp, VoucherAmount is copied to both bbje and
                                        // ybje through CNullToStr, and filldate is the current
                                        // local date as yyyy-MM-dd. fromsys is a fixed literal.
                                        ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                        ModelHeader.filldate = DateTime.Now.ToString("yyyy-MM-dd");//填制日期
                                        ModelHeader.fromsys = "jzwy";//来源系统
                                        ModelHeader.bbje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                        ModelHeader.ybje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                        // If the detail table is empty, the header has been built
                                        // but is never sent. No outcome is passed back either, so
                                        // the bill stays without an @IsPush call in this run.
                                        if (dt2.Rows.Count > 0)
                                        {
                                            // The body array is sized to the detail row count, so
                                            // detail row k becomes element k. Example: three
                                            // detail rows give three bodies in the same order the
                                            // procedure returned them.
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] ModelBody = new WyglClass.PushCollectionBillService.CollectionBillBody[dt2.Rows.Count];
                                            for (int k = 0; k < dt2.Rows.Count; k++)
                                            {
                                                ModelBody[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                                // Each detail column goes through CNullToStr, so
                                                // every field is sent as a string. TotalAmount feeds
                                                // both dfbbje and dfybje, NotTaxAmount feeds both
                                                // dfbbwsje and dfybwsje, and Remark goes to kxlb.
                                                // clientname, currency and bbhl are fixed literals,
                                                // and zjyw is always empty.
                                                ModelBody[k].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["ChargeItemCode"]);//收费项目编码
                                                ModelBody[k].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["SquareTypeName"]);//支付类型
                                                ModelBody[k].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["BankAccount"]);//银行账号
                                                ModelBody[k].dfbbje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方单据金额
                                                ModelBody[k].dfybje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方原币金额
                                                ModelBody[k].kxlb = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["Remark"]);//款项类别
                                                ModelBody[k].clientname = "业主";//客户
                                                ModelBody[k].currency = "人民币";//原币币种
                                                ModelBody[k].bbhl = "1.00";//本币汇率
                                                ModelBody[k].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["DepartmentName"]);//片区
                                                ModelBody[k].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["HouseName"]);//项目
                                                ModelBody[k].zjyw = "";//资金业务往来
                                                ModelBody[k].dfbbwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方本币无税金额
                                                ModelBody[k].dfybwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方原币无税金额
                                                ModelBody[k].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TaxRate"]);//税率
                                            }

                                            obj.CollectionBillBodyBz = ModelBody;
                                            obj.CollectionBillHeaderBz = ModelHeader;

                                            // A new client is built with its parameterless
                                            // constructor for every bill, and the call is
                                            // synchronous. If the service throws, for example on a
                                            // network or SOAP fault, control jumps to the catch.
                                            // The outcome call for this bill is skipped, and so is
                                            // every later precinct in the run.
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient manageService = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse da = manageService.PushCollectionBillBz(obj);

                                            // success is compared as the string "1". Any other
                                            // text, including null, takes the failure branch. If
                                            // the response carries no BillReturnBz, reading
                                            // success throws, and the catch ends the run.
                                            WyglClass.PushCollectionBillService.BillReturn reObj = da.BillReturnBz;

                                            if (reObj.success == "1")
                                            {
                                                // This outcome call resends the fetch call's batch
                                                // key, VoucherNo, precinct and payment type. It also
                                                // passes the service message as @NcBillNo and sets
                                                // @IsPush to 1, so the procedure receives the reply
                                                // text along with the success flag.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage2, ds2);
                                                // The success entry does not name the precinct. Only
                                                // the failure entry includes a HouseName.
                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                                // Setting ret here marks the whole run as
                                                // successful, whatever happens to the other pushes
                                                // in it.
                                                ret = 1;

                                            }
                                            else
                                            {
                                                // This failure outcome is the same call as the
                                                // success outcome except that @IsPush is 0. The
                                                // rejection text still travels as @NcBillNo, so the
                                                // procedure receives the reason along with the
                                                // failure flag. ret is left unchanged.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage2, ds2);
                                                // HouseName is taken from the first detail row. That
                                                // row exists because this block runs only when the
                                                // detail table has rows.
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);

                                            }

                                        }
                                    }

                                }
                            }
                        }
                        else
                        {

                            // This is the unflagged branch: exactly one batch key and one push per
                            // precinct. Neither the fetch call nor the outcome call here sends
                            // @SquareTypeID.
                            string VoucherBatchGuid = GuidTo16String();

                            BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                            parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                            parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                            parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            System.Data.DataSet ds = new System.Data.DataSet();
                            BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage, ds);

                            // Same two-table requirement as the flagged branch. With fewer result
                            // sets, this precinct is skipped without logging.
                            if (ds.Tables.Count > 1)
                            {

                                System.Data.DataTable dt = ds.Tables[0];
                                System.Data.DataTable dt2 = ds.Tables[1];

                                WyglClass.PushCollectionBillService.PushCollectionBillBz obj = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader ModelHeader = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                // The header is built exactly as in the flagged branch. Dep_Code
                                // and VoucherAmount come from the first header row, and an empty
                                // header table throws and ends the run through the catch.
                                ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                ModelHeader.filldate = DateTime.Now.ToString("yyyy-MM-dd");//填制日期
                                ModelHeader.fromsys = "jzwy";//来源系统
                                ModelHeader.bbje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                ModelHeader.ybje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                if (dt2.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] ModelBody = new WyglClass.PushCollectionBillService.CollectionBillBody[dt2.Rows.Count];
                                    // j can be reused here because the payment-type loop that
                                    // declares j does not exist in this branch. Each detail row
                                    // maps to the element with the same index.
                                    for (int j = 0; j < dt2.Rows.Count; j++)
                                    {
                                        ModelBody[j] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                        // The detail-to-body mapping is identical to the flagged
                                        // branch. Any change to it has to be made in both
                                        // branches, and in the dated overload further down, to
                                        // keep the pushed bills consistent.
                                        ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                        ModelBody[j].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["SquareTypeName"]);//支付类型
                                        ModelBody[j].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["BankAccount"]);//银行账号
                                        ModelBody[j].dfbbje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方单据金额
                                        ModelBody[j].dfybje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                        ModelBody[j].kxlb = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["Remark"]);//款项类别
                                        ModelBody[j].clientname = "业主";//客户
                                        ModelBody[j].currency = "人民币";//原币币种
                                        ModelBody[j].bbhl = "1.00";//本币汇率
                                        ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                        ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                        ModelBody[j].zjyw = "";//资金业务往来
                                        ModelBody[j].dfbbwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方本币无税金额
                                        ModelBody[j].dfybwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                        ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率
                                    }

                                    obj.CollectionBillBodyBz = ModelBody;
                                    obj.CollectionBillHeaderBz = ModelHeader;

                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient manageService = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                    // A service exception here has the same effect as in the
                                    // flagged branch. The catch ends the run, and no outcome is
                                    // passed back for this precinct.
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse da = manageService.PushCollectionBillBz(obj);

                                    WyglClass.PushCollectionBillService.BillReturn reObj = da.BillReturnBz;

                                    if (reObj.success == "1")
                                    {
                                        // The success outcome here matches the fetch call of this
                                        // branch, with no @SquareTypeID. It adds the service
                                        // message as @NcBillNo and sets @IsPush to 1.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                        ret = 1;

                                    }
                                    else
                                    {
                                        // The failure outcome differs from the success one only in
                                        // @IsPush 0. The message is still passed so the procedure
                                        // gets the rejection text.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushCollectionBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);

                                    }

                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the queries, the procedures, the table indexing or the web
                // service lands here. The loop is abandoned, the message is logged, and the method
                // returns the current ret. That is 1 if an earlier bill in this run was accepted,
                // otherwise 0.
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);

            }
            return ret;

        }



        /// <summary>
        /// 推送销售付款结算单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushPayment(string ConnStr)
        {
            // The payment-settlement push follows the same return rule. It starts at 0 and becomes
            // 1 after the first accepted bill, with nothing setting it back.
            int ret = 0;
            try
            {
                // As in the collection push, one VoucherNo is shared by every payment bill pushed
                // in this call. It also appears in every outcome call made during the run.
                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(ConnStr);
                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // This is the same house query as the collection push: ID at index 0 and the
                // isnull-defaulted flag at index 1.
                string strsql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";
                BelleRia.DataSource.Query(sqlCon, strsql, null, dtPrecinct);
                if (dtPrecinct.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        // A flag of exactly 1 pushes one payment bill per configured payment type.
                        // Every other value pushes one bill per precinct without @SquareTypeID.
                        if (BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][1]) == 1)//判断是否启动票据类型
                        {
                            // This is the same parameter-type query as in the collection push, run
                            // again for each flagged precinct and ordered by OrderId.
                            strsql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";
                            System.Data.DataTable dtIsSquareTypeID = new System.Data.DataTable();
                            BelleRia.DataSource.Query(sqlCon, strsql, null, dtIsSquareTypeID);
                            if (dtIsSquareTypeID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtIsSquareTypeID.Rows.Count; j++)
                                {
                                    // A new batch key per precinct and payment-type pair, passed
                                    // unchanged to that pair's outcome call.
                                    string VoucherBatchGuid = GuidTo16String();

                                    BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                                    parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                    parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    System.Data.DataSet ds = new System.Data.DataSet();
                                    // The payment procedure is called first to fetch the bill. It
                                    // is called again later with the outcome, under the same
                                    // procedure name.
                                    BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage, ds);

                                    // Fewer than two result sets means this pair is skipped with
                                    // no service call, no outcome call and no log entry.
                                    if (ds.Tables.Count > 1)
                                    {

                                        System.Data.DataTable dt = ds.Tables[0];
                                        System.Data.DataTable dt2 = ds.Tables[1];

                                        WyglClass.PushPaymentBillService.PushPaymentBillBz obj = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader ModelHeader = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        // Only the first header row is used. VoucherAmount goes to
                                        // totle, filldate is today's date, and lrr and docno are
                                        // sent empty. An empty header table throws here and ends
                                        // the run through the catch.
                                        ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                        ModelHeader.filldate = DateTime.Now.ToString("yyyy-MM-dd");//填制日期
                                        ModelHeader.fromsys = "jzwy";//来源系统
                                        ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额
                                        ModelHeader.lrr = "";
                                        ModelHeader.docno = "";
                                        if (dt2.Rows.Count > 0)
                                        {
                                            // One payment body is made per detail row, in order.
                                            // An empty detail table means nothing is sent for this
                                            // pair.
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] ModelBody = new WyglClass.PushPaymentBillService.PaymentBillBody[dt2.Rows.Count];
                                            for (int k = 0; k < dt2.Rows.Count; k++)
                                            {
                                                ModelBody[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                                // digest, staffno, subject, dept and cbzx are always
                                                // sent empty. The remaining fields come from detail
                                                // columns through CNullToStr or are fixed literals.
                                                // Unlike the collection body, TotalAmount and
                                                // NotTaxAmount each fill a single field, amount and
                                                // amountws.
                                                ModelBody[k].digest = "";//摘要
                                                ModelBody[k].staffno = "";//员工工号
                                                ModelBody[k].subject = "";//科目
                                                ModelBody[k].dept = "";//部门
                                                ModelBody[k].cbzx = "";//成本中心
                                                ModelBody[k].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["ChargeItemCode"]);//收费项目编码
                                                ModelBody[k].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["SquareTypeName"]);//支付类型
                                                ModelBody[k].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["BankAccount"]);//银行账号
                                                ModelBody[k].clientname = "业主";//业主
                                                ModelBody[k].currency = "人民币";//原币币种
                                                ModelBody[k].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["DepartmentName"]);//片区
                                                ModelBody[k].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["HouseName"]);//项目
                                                ModelBody[k].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方原币金额
                                                ModelBody[k].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方原币无税金额
                                                ModelBody[k].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TaxRate"]);//税率

                                            }

                                            obj.BzPaymentBillBodys = ModelBody;
                                            obj.BzPaymentBillHeader = ModelHeader;

                                            // A new payment-service client is built per bill. Its
                                            // reply is read from BzPaymentBillReturn, not from
                                            // BillReturnBz as in the collection push.
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient manageService = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse da = manageService.PushPaymentBillBz(obj);

                                            WyglClass.PushPaymentBillService.BillReturn reObj = da.BzPaymentBillReturn;

                                            // Only the string "1" counts as acceptance. A null
                                            // reply object makes this line throw, and the catch
                                            // ends the run.
                                            if (reObj.success == "1")
                                            {
                                                // The success outcome resends the fetch values,
                                                // including @SquareTypeID, and adds the service
                                                // message and @IsPush 1.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                // Two statements share this line: the outcome
                                                // procedure call runs first, and the success log
                                                // entry is written after it.
                                                BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage2, ds2); DBLog.LogDebugTime("推送付款结算单到财务接口成功");
                                                ret = 1;


                                            }
                                            else
                                            {
                                                // The failure outcome is the same call with @IsPush
                                                // 0. ret keeps its earlier value.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage2, ds2);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {

                            // The unflagged payment branch: one batch key and one push per
                            // precinct, with no @SquareTypeID in either procedure call.
                            string VoucherBatchGuid = GuidTo16String();

                            BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                            parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                            parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                            parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            System.Data.DataSet ds = new System.Data.DataSet();
                            BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage, ds);

                            if (ds.Tables.Count > 1)
                            {

                                System.Data.DataTable dt = ds.Tables[0];
                                System.Data.DataTable dt2 = ds.Tables[1];

                                WyglClass.PushPaymentBillService.PushPaymentBillBz obj = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader ModelHeader = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                // The header is filled the same way as in the flagged payment
                                // branch. VoucherAmount is used as totle, and lrr and docno are
                                // empty.
                                ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                ModelHeader.filldate = DateTime.Now.ToString("yyyy-MM-dd");//填制日期
                                ModelHeader.fromsys = "jzwy";//来源系统
                                ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额
                                ModelHeader.lrr = "";
                                ModelHeader.docno = "";
                                if (dt2.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] ModelBody = new WyglClass.PushPaymentBillService.PaymentBillBody[dt2.Rows.Count];
                                    // j is free to reuse here because this branch has no
                                    // payment-type loop. Each body element matches the detail row
                                    // with the same index.
                                    for (int j = 0; j < dt2.Rows.Count; j++)
                                    {
                                        ModelBody[j] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                        ModelBody[j].digest = "";//摘要
                                        ModelBody[j].staffno = "";//员工工号
                                        ModelBody[j].subject = "";//科目
                                        ModelBody[j].dept = "";//部门
                                        ModelBody[j].cbzx = "";//成本中心
                                        ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                        ModelBody[j].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["SquareTypeName"]);//支付类型
                                        ModelBody[j].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["BankAccount"]);//银行账号
                                        ModelBody[j].clientname = "业主";//业主
                                        ModelBody[j].currency = "人民币";//原币币种
                                        ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                        ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                        ModelBody[j].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                        ModelBody[j].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                        ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率

                                    }

                                    obj.BzPaymentBillBodys = ModelBody;
                                    obj.BzPaymentBillHeader = ModelHeader;

                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient manageService = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                    // The synchronous service call. Any exception from it skips
                                    // this precinct's outcome call and every precinct after it.
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse da = manageService.PushPaymentBillBz(obj);

                                    WyglClass.PushPaymentBillService.BillReturn reObj = da.BzPaymentBillReturn;

                                    if (reObj.success == "1")
                                    {
                                        // The success outcome carries no @SquareTypeID, matching
                                        // this branch's fetch call.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                        ret = 1;

                                    }
                                    else
                                    {
                                        // The failure outcome. The rejection message reaches the
                                        // procedure as @NcBillNo, and @IsPush is 0.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushPaymentBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);

                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the payment-settlement prefix, and the method returns
                // the current ret, which is 0 or 1.
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);

            }
            return ret;
        }



        /// <summary>
        /// 推送销售应收单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushReceivable(string ConnStr)
        {

            // The receivable push has no payment-type split. Each matching house row produces
            // exactly one push attempt. ret becomes 1 after the first accepted bill and is never
            // reset.
            int ret = 0;
            try
            {

                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(ConnStr);
                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // Only ID is selected here, because receivables never branch on IsSquareTypeID.
                string strsql = "SELECT  ID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1  ";
                BelleRia.DataSource.Query(sqlCon, strsql, null, dtPrecinct);
                if (dtPrecinct.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        // One batch key per precinct, shared by the fetch call and that precinct's
                        // outcome call.
                        string VoucherBatchGuid = GuidTo16String();

                        BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                        parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                        parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                        parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                        parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);

                        System.Data.DataSet ds = new System.Data.DataSet();
                        // The fetch call has no @SquareTypeID. The receivable procedure must
                        // return the header table first and the detail table second.
                        BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushReceivableBillService", parampackage, ds);

                        if (ds.Tables.Count > 1)
                        {



                            System.Data.DataTable dt = ds.Tables[0];
                            System.Data.DataTable dt2 = ds.Tables[1];

                            WyglClass.PushReceivableBillService.PushReceivableBillBz obj = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader ModelHeader = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            // Only the first header row is read. An empty header table throws, and
                            // the catch ends the run. The header gets corp, today's filldate,
                            // fromsys and totle.
                            ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                            ModelHeader.filldate = DateTime.Now.ToString("yyyy-MM-dd");//填制日期
                            ModelHeader.fromsys = "jzwy";//来源系统
                            ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额

                            if (dt2.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] ModelBody = new WyglClass.PushReceivableBillService.ReceivableBillBody[dt2.Rows.Count];
                                for (int j = 0; j < dt2.Rows.Count; j++)
                                {
                                    ModelBody[j] = new WyglClass.PushReceivableBillService.ReceivableBillBody();
                                    // Remark fills costtype for receivables, where the collection
                                    // body sends Remark as kxlb. jylb is always sent empty. The
                                    // amount fields use TotalAmount and NotTaxAmount through
                                    // CNullToStr.
                                    ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                    ModelBody[j].costtype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["Remark"]);//费用类型
                                    ModelBody[j].clientname = "业主";//业主
                                    ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                    ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                    ModelBody[j].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                    ModelBody[j].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                    ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率
                                    ModelBody[j].jylb = "";
                                }

                                obj.BzReceivableBillBodys = ModelBody;
                                obj.BzReceivableBillHeader = ModelHeader;

                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient manageService = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();
                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse da = manageService.PushReceivableBillBz(obj);

                                // The reply is read from BzReceivableReturn. A null reply throws
                                // when success is read on the next line, and the catch ends the
                                // run.
                                WyglClass.PushReceivableBillService.BillReturn reObj = da.BzReceivableReturn;

                                if (reObj.success == "1")
                                {
                                    // The success outcome: same precinct, batch key and VoucherNo
                                    // as the fetch call, plus the service message and @IsPush 1.
                                    BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                    parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                    parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                    System.Data.DataSet ds2 = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushReceivableBillService", parampackage2, ds2);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");

                                    ret = 1;

                                }
                                else
                                {
                                    // The failure outcome. The message is passed on and @IsPush is
                                    // 0. HouseName for the log comes from the first detail row.
                                    BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                    parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                    parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                    System.Data.DataSet ds2 = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc(sqlCon, "Charge_API_PushReceivableBillService", parampackage2, ds2);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the receivable prefix and falls through to return the
                // current ret.
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
            }

            return ret;

        }


        /// <summary>
        /// 将GUID转换成非数字形式(2^128) GetStringId
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Builds a short hexadecimal batch key. Each of the 16 GUID bytes is raised by one to
            // a factor between 1 and 256, and the factors are multiplied into a long. In the
            // default unchecked context the product wraps modulo 2^64 instead of throwing.
            // Example: leading bytes 1 and 2 give factors 2 and 3, so the running product is 6.
            // The current Ticks value is then subtracted, and the result is formatted as lowercase
            // hex without leading zeros. A negative long prints as 16 two's-complement hex digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracting Ticks makes the key change with time as well as with the GUID. The
            // result is at most 16 characters, which fits the VarChar(50) @VoucherBatchGuid
            // parameter.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }


        /// <summary>
        /// Reads one setting through mainConnStr, so it depends on the static connection string
        /// initialising successfully. Both IDs are numeric, so string.Format inserts only digits
        /// into the query text.
        /// </summary>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {

            System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(mainConnStr);
            string strsql = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(sqlCon, strsql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Returns the first column of the first row, trimmed. If more than one row
                // matches, only the first is used. A DBNull value prints as an empty string, which
                // matches the result when no row is found.
                return dt.Rows[0][0].ToString().Trim();
            }
            else
                return string.Empty;

        }

        #region 定时批量推送
        /// <summary>
        /// 推送销售收款单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushCollectionlist()
        {
            // Scheduled batch entry point. It runs PushCollection once for every connection string
            // configured under the parameter type in the query, skipping ParamValueID 1, in
            // OrderId order.
            int ret = 0;
            int Totalret = 0;
            string strsql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(mainConnStr);
            BelleRia.DataSource.Query(sqlCon, strsql, null, dt);
            if (dt.Rows.Count > 0)
            {

                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    // Each stored ParamValue is decrypted into a connection string, and the whole
                    // collection push runs against that database. A failure in one database is
                    // caught inside PushCollection, so later databases are still processed.
                    string strConnStr = BelleRia.Base.PublicFuction.Decrypt(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[index]["ParamValue"]));
                    ret = PushCollection(strConnStr);
                    Totalret += ret;
                }

                // Since each push returns 0 or 1, the total equals the row count only if every
                // database had at least one accepted bill. Example: results 1, 0, 1 for three rows
                // sum to 2, not 3, so 0 is returned.
                if (Totalret == dt.Rows.Count)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            // Reached when no connection-string row exists, so an empty configuration reports 0,
            // the same as a failure.
            return 0;

        }

        /// <summary>
        /// 推送付款结算单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushPaymentlist()
        {
            // The same batch pattern as the collection list, applied to payment settlement. Each
            // configured database runs PushPayment once, in OrderId order.
            int ret = 0;
            int Totalret = 0;
            string strsql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(mainConnStr);
            BelleRia.DataSource.Query(sqlCon, strsql, null, dt);
            if (dt.Rows.Count > 0)
            {

                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    // Decrypts the stored value into a connection string for this database's
                    // payment push. Exceptions inside PushPayment are logged there and surface
                    // here as 0.
                    string strConnStr = BelleRia.Base.PublicFuction.Decrypt(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[index]["ParamValue"]));
                    ret = PushPayment(strConnStr);
                    Totalret += ret;
                }

                // Returns 1 only when every database reported at least one accepted payment bill.
                // A database whose pushes all failed, or that had nothing to push, makes the batch
                // return 0.
                if (Totalret == dt.Rows.Count)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            return 0;
        }

        /// <summary>
        /// 推送销售应收单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public int PushReceivablelist()
        {
            // The batch receivable push over the same connection-string list, one PushReceivable
            // call per configured database.
            int ret = 0;
            int Totalret = 0;
            string strsql = "SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.SqlClient.SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(mainConnStr);
            BelleRia.DataSource.Query(sqlCon, strsql, null, dt);
            if (dt.Rows.Count > 0)
            {

                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    string strConnStr = BelleRia.Base.PublicFuction.Decrypt(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[index]["ParamValue"]));
                    ret = PushReceivable(strConnStr);
                    Totalret += ret;
                }

                // The sum of 0 and 1 results must equal the row count, so two databases returning
                // 1 and 1 give 1, while 1 and 0 give 0.
                if (Totalret == dt.Rows.Count)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// 推送销售收款单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushCollection(long PrecinctID, string Opdate)
        {
            // The single-precinct collection push. ret stays "0" if nothing is sent. It becomes
            // "1" on acceptance or the formatted failure text on rejection. Each later push in the
            // same call overwrites it, so the last push decides what is returned.
            string ret = "0";
            try
            {
                // One 14-digit VoucherNo is shared by every payment type pushed for this precinct
                // and date.
                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");

                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // PrecinctID is a long, so only digits are appended to the query. The house must
                // still pass ResKind=1 and IsDataSyncToCW=1; otherwise no row is found and "0" is
                // returned.
                string strsql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // This Query overload takes no connection argument, and neither do the RunProc
                // calls below. The dated overloads therefore never use a ConnStr, and the choice
                // of database is left to DataSource.
                BelleRia.DataSource.Query(strsql, null, dtPrecinct);
                if (dtPrecinct.Rows.Count > 0)
                {



                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        // A flag of exactly 1 splits the push by payment type, as in the int
                        // overload. Any other value makes one push without @SquareTypeID.
                        if (BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][1]) == 1)//判断是否启动票据类型
                        {
                            strsql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";
                            System.Data.DataTable dtIsSquareTypeID = new System.Data.DataTable();
                            BelleRia.DataSource.Query(strsql, null, dtIsSquareTypeID);
                            if (dtIsSquareTypeID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtIsSquareTypeID.Rows.Count; j++)
                                {

                                    // A new batch key per payment type, shared by this pair's
                                    // fetch call and outcome call.
                                    string VoucherBatchGuid = GuidTo16String();

                                    BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                                    parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                    parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    // Opdate is sent with size 10, which fits a yyyy-MM-dd string
                                    // such as those built by the date-range overloads. It goes on
                                    // both the fetch call and the outcome call.
                                    parampackage.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                    System.Data.DataSet ds = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage, ds);

                                    if (ds.Tables.Count > 1)
                                    {

                                        System.Data.DataTable dt = ds.Tables[0];
                                        System.Data.DataTable dt2 = ds.Tables[1];

                                        WyglClass.PushCollectionBillService.PushCollectionBillBz obj = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader ModelHeader = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                        // filldate is the requested operation date, not today's
                                        // date, so a past day can be pushed with its own date.
                                        ModelHeader.filldate = Opdate;//填制日期
                                        ModelHeader.fromsys = "jzwy";//来源系统
                                        // bbje and ybje both take VoucherAmount from the first
                                        // header row. An empty header table throws here, and the
                                        // catch returns the failure text.
                                        ModelHeader.bbje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                        ModelHeader.ybje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                        if (dt2.Rows.Count > 0)
                                        {
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] ModelBody = new WyglClass.PushCollectionBillService.CollectionBillBody[dt2.Rows.Count];
                                            for (int k = 0; k < dt2.Rows.Count; k++)
                                            {
                                                ModelBody[k] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                                // The same column mapping as the int collection
                                                // push. TotalAmount and NotTaxAmount each fill two
                                                // fields, and the literal fields are unchanged.
                                                ModelBody[k].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["ChargeItemCode"]);//收费项目编码
                                                ModelBody[k].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["SquareTypeName"]);//支付类型
                                                ModelBody[k].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["BankAccount"]);//银行账号
                                                ModelBody[k].dfbbje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方单据金额
                                                ModelBody[k].dfybje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方原币金额
                                                ModelBody[k].kxlb = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["Remark"]);//款项类别
                                                ModelBody[k].clientname = "业主";//客户
                                                ModelBody[k].currency = "人民币";//原币币种
                                                ModelBody[k].bbhl = "1.00";//本币汇率
                                                ModelBody[k].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["DepartmentName"]);//片区
                                                ModelBody[k].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["HouseName"]);//项目
                                                ModelBody[k].zjyw = "";//资金业务往来
                                                ModelBody[k].dfbbwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方本币无税金额
                                                ModelBody[k].dfybwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方原币无税金额
                                                ModelBody[k].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TaxRate"]);//税率
                                            }

                                            obj.CollectionBillBodyBz = ModelBody;
                                            obj.CollectionBillHeaderBz = ModelHeader;

                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient manageService = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                            // The synchronous collection-service call. An
                                            // exception sends control to the catch, which stops
                                            // the loop and returns the exception text.
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse da = manageService.PushCollectionBillBz(obj);

                                            WyglClass.PushCollectionBillService.BillReturn reObj = da.BillReturnBz;

                                            if (reObj.success == "1")
                                            {
                                                // The success outcome repeats the fetch parameters,
                                                // including @SquareTypeID and @Opdate, and adds the
                                                // message as @NcBillNo with @IsPush 1.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage2, ds2);

                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                                // "1" marks acceptance of this push, but a later
                                                // rejected payment type in the same loop replaces it
                                                // with failure text.
                                                ret = "1";
                                            }
                                            else
                                            {
                                                // The failure outcome is the same call with @IsPush
                                                // 0, so the procedure still receives the date and
                                                // the rejection message.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage2, ds2);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);
                                                // The returned failure text is built from the same
                                                // pieces as the log line: the prefix, the first
                                                // detail row's HouseName and the service message.
                                                ret = "推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message;

                                            }
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {


                            // The unflagged branch pushes one collection bill for the precinct and
                            // date, with no @SquareTypeID.
                            string VoucherBatchGuid = GuidTo16String();

                            BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                            parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                            parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                            parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            // @Opdate is part of this branch's fetch call and both of its outcome
                            // calls.
                            parampackage.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                            System.Data.DataSet ds = new System.Data.DataSet();
                            BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage, ds);

                            if (ds.Tables.Count > 1)
                            {

                                System.Data.DataTable dt = ds.Tables[0];
                                System.Data.DataTable dt2 = ds.Tables[1];

                                WyglClass.PushCollectionBillService.PushCollectionBillBz obj = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader ModelHeader = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                // The header date here is again the requested operation date.
                                ModelHeader.filldate = Opdate;//填制日期
                                ModelHeader.fromsys = "jzwy";//来源系统
                                ModelHeader.bbje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                ModelHeader.ybje = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//单据金额
                                if (dt2.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] ModelBody = new WyglClass.PushCollectionBillService.CollectionBillBody[dt2.Rows.Count];
                                    // j is reusable because this branch has no payment-type loop.
                                    // Each body index matches its detail row.
                                    for (int j = 0; j < dt2.Rows.Count; j++)
                                    {
                                        ModelBody[j] = new WyglClass.PushCollectionBillService.CollectionBillBody();
                                        ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                        ModelBody[j].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["SquareTypeName"]);//支付类型
                                        ModelBody[j].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["BankAccount"]);//银行账号
                                        ModelBody[j].dfbbje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方单据金额
                                        ModelBody[j].dfybje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                        ModelBody[j].kxlb = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["Remark"]);//款项类别
                                        ModelBody[j].clientname = "业主";//客户
                                        ModelBody[j].currency = "人民币";//原币币种
                                        ModelBody[j].bbhl = "1.00";//本币汇率
                                        ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                        ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                        ModelBody[j].zjyw = "";//资金业务往来
                                        ModelBody[j].dfbbwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方本币无税金额
                                        ModelBody[j].dfybwsje = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                        ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率
                                    }

                                    obj.CollectionBillBodyBz = ModelBody;
                                    obj.CollectionBillHeaderBz = ModelHeader;

                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient manageService = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();
                                    // A service exception skips the outcome call, and the catch
                                    // returns the exception text.
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse da = manageService.PushCollectionBillBz(obj);

                                    WyglClass.PushCollectionBillService.BillReturn reObj = da.BillReturnBz;

                                    if (reObj.success == "1")
                                    {
                                        // The success outcome has no @SquareTypeID, matching this
                                        // branch's fetch call, and sends @IsPush 1.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage2, ds2);

                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                        ret = "1";
                                    }
                                    else
                                    {
                                        // The failure outcome passes the rejection message and
                                        // @IsPush 0.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);

                                        // Returns the rejection text instead of "0", so callers
                                        // can show which house failed and why.
                                        ret = "推送销售收款单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is both logged and returned. A caught exception replaces any "1"
                // or failure text already set for earlier payment types.
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);

                ret = "推送销售收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return ret;

        }



        /// <summary>
        /// 推送销售付款结算单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushPayment(long PrecinctID, string Opdate)
        {
            // The single-precinct payment push. It uses the same "0", "1" or failure-text
            // convention as the dated collection push, and the last push in the loop decides the
            // result.
            string ret = "0";
            try
            {
                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");

                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // Only the requested precinct is selected, and only if it passes the ResKind and
                // IsDataSyncToCW filter.
                string strsql = "SELECT  ID,isnull(IsSquareTypeID,0) as IsSquareTypeID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                BelleRia.DataSource.Query(strsql, null, dtPrecinct);
                if (dtPrecinct.Rows.Count > 0)
                {

                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {

                        // A flag of 1 gives one payment bill per payment type. Any other value
                        // gives a single bill without @SquareTypeID.
                        if (BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][1]) == 1)//判断是否启动票据类型
                        {
                            strsql = "SELECT ParamValue from System_ParamValue f with(nolock) where f.ParamTypeID = '30350002' order by OrderId  ";
                            System.Data.DataTable dtIsSquareTypeID = new System.Data.DataTable();
                            BelleRia.DataSource.Query(strsql, null, dtIsSquareTypeID);
                            if (dtIsSquareTypeID.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtIsSquareTypeID.Rows.Count; j++)
                                {

                                    // One batch key per payment type for this precinct and date.
                                    string VoucherBatchGuid = GuidTo16String();

                                    BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                                    parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                    parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    // @Opdate is limited to 10 characters and is sent on the fetch
                                    // call as well as on both outcome calls.
                                    parampackage.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    System.Data.DataSet ds = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage, ds);

                                    if (ds.Tables.Count > 1)
                                    {

                                        System.Data.DataTable dt = ds.Tables[0];
                                        System.Data.DataTable dt2 = ds.Tables[1];

                                        WyglClass.PushPaymentBillService.PushPaymentBillBz obj = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader ModelHeader = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                        // The payment header takes the requested date as filldate.
                                        // VoucherAmount fills totle, and lrr and docno stay empty.
                                        ModelHeader.filldate = Opdate;//填制日期
                                        ModelHeader.fromsys = "jzwy";//来源系统
                                        ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额
                                        ModelHeader.lrr = "";
                                        ModelHeader.docno = "";
                                        if (dt2.Rows.Count > 0)
                                        {
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] ModelBody = new WyglClass.PushPaymentBillService.PaymentBillBody[dt2.Rows.Count];
                                            for (int k = 0; k < dt2.Rows.Count; k++)
                                            {
                                                ModelBody[k] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                                // The empty fields and the column mapping are the
                                                // same as in the int payment push. Changes must be
                                                // copied to every payment-body loop in this class.
                                                ModelBody[k].digest = "";//摘要
                                                ModelBody[k].staffno = "";//员工工号
                                                ModelBody[k].subject = "";//科目
                                                ModelBody[k].dept = "";//部门
                                                ModelBody[k].cbzx = "";//成本中心
                                                ModelBody[k].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["ChargeItemCode"]);//收费项目编码
                                                ModelBody[k].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["SquareTypeName"]);//支付类型
                                                ModelBody[k].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["BankAccount"]);//银行账号
                                                ModelBody[k].clientname = "业主";//业主
                                                ModelBody[k].currency = "人民币";//原币币种
                                                ModelBody[k].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["DepartmentName"]);//片区
                                                ModelBody[k].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["HouseName"]);//项目
                                                ModelBody[k].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TotalAmount"]);//对方原币金额
                                                ModelBody[k].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["NotTaxAmount"]);//对方原币无税金额
                                                ModelBody[k].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[k]["TaxRate"]);//税率
                                            }

                                            obj.BzPaymentBillBodys = ModelBody;
                                            obj.BzPaymentBillHeader = ModelHeader;

                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient manageService = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                            // The synchronous payment-service call. An exception
                                            // jumps to the catch and becomes the returned text.
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse da = manageService.PushPaymentBillBz(obj);

                                            WyglClass.PushPaymentBillService.BillReturn reObj = da.BzPaymentBillReturn;

                                            if (reObj.success == "1")
                                            {
                                                // The success outcome includes @SquareTypeID and
                                                // @Opdate and sets @IsPush to 1.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage2, ds2);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                                ret = "1";

                                            }
                                            else
                                            {
                                                // The failure outcome sends the same values with
                                                // @IsPush 0.
                                                BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                                parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                                parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                                parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                                parampackage2.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtIsSquareTypeID.Rows[j][0]));
                                                parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                                System.Data.DataSet ds2 = new System.Data.DataSet();
                                                BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage2, ds2);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);
                                                // The returned failure text names the first detail
                                                // row's HouseName, followed by the service message.
                                                ret = "推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message;

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {

                            // The unflagged branch pushes one payment bill for the precinct and
                            // date.
                            string VoucherBatchGuid = GuidTo16String();

                            BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                            parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                            parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                            parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            parampackage.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                            System.Data.DataSet ds = new System.Data.DataSet();
                            BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage, ds);

                            if (ds.Tables.Count > 1)
                            {

                                System.Data.DataTable dt = ds.Tables[0];
                                System.Data.DataTable dt2 = ds.Tables[1];

                                WyglClass.PushPaymentBillService.PushPaymentBillBz obj = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader ModelHeader = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                                // The requested operation date is used as the header's fill date.
                                ModelHeader.filldate = Opdate;//填制日期
                                ModelHeader.fromsys = "jzwy";//来源系统
                                ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额
                                ModelHeader.lrr = "";
                                ModelHeader.docno = "";
                                if (dt2.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] ModelBody = new WyglClass.PushPaymentBillService.PaymentBillBody[dt2.Rows.Count];
                                    // One body per detail row, in order. Reusing j is possible
                                    // because this branch has no outer j loop.
                                    for (int j = 0; j < dt2.Rows.Count; j++)
                                    {
                                        ModelBody[j] = new WyglClass.PushPaymentBillService.PaymentBillBody();
                                        ModelBody[j].digest = "";//摘要
                                        ModelBody[j].staffno = "";//员工工号
                                        ModelBody[j].subject = "";//科目
                                        ModelBody[j].dept = "";//部门
                                        ModelBody[j].cbzx = "";//成本中心
                                        ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                        ModelBody[j].paytype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["SquareTypeName"]);//支付类型
                                        ModelBody[j].bankno = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["BankAccount"]);//银行账号
                                        ModelBody[j].clientname = "业主";//业主
                                        ModelBody[j].currency = "人民币";//原币币种
                                        ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                        ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                        ModelBody[j].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                        ModelBody[j].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                        ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率

                                    }

                                    obj.BzPaymentBillBodys = ModelBody;
                                    obj.BzPaymentBillHeader = ModelHeader;

                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient manageService = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse da = manageService.PushPaymentBillBz(obj);

                                    WyglClass.PushPaymentBillService.BillReturn reObj = da.BzPaymentBillReturn;

                                    if (reObj.success == "1")
                                    {
                                        // The success outcome without @SquareTypeID, matching this
                                        // branch's fetch call.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                        ret = "1";

                                    }
                                    else
                                    {
                                        // The failure outcome with @IsPush 0 and the rejection
                                        // message.
                                        BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                        parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                        parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                        parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                        parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                        System.Data.DataSet ds2 = new System.Data.DataSet();
                                        BelleRia.DataSource.RunProc("Charge_API_PushPaymentBillService", parampackage2, ds2);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);
                                        ret = "推送付款结算单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);

                // A caught exception's text becomes the return value, replacing any earlier result
                // from this call.
                ret = "推送付款结算单到财务接口失败,postUrl:" + ex.Message;
            }
            return ret;
        }



        /// <summary>
        /// 推送销售应收单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushReceivable(long PrecinctID, string Opdate)
        {
            // The single-precinct receivable push. It returns "0" when the precinct is filtered
            // out or no bill is sent, "1" on acceptance, or the failure text.
            string ret = "0";
            try
            {

                string VoucherNo = DateTime.Now.ToString("yyyyMMddHHmmss");

                System.Data.DataTable dtPrecinct = new System.Data.DataTable();
                // Only ID is selected, because receivables push one bill per precinct with no
                // payment-type split.
                string strsql = "SELECT  ID FROM dbo.CRM_HouseInfo WHERE  ResKind=1 AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                BelleRia.DataSource.Query(strsql, null, dtPrecinct);
                if (dtPrecinct.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPrecinct.Rows.Count; i++)
                    {
                        string VoucherBatchGuid = GuidTo16String();

                        BelleRia.Base.ParameterList parampackage = new BelleRia.Base.ParameterList();
                        parampackage.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                        parampackage.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                        parampackage.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                        parampackage.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                        // @Opdate accompanies the fetch call and both outcome calls, always sized
                        // 10.
                        parampackage.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                        System.Data.DataSet ds = new System.Data.DataSet();
                        BelleRia.DataSource.RunProc("Charge_API_PushReceivableBillService", parampackage, ds);

                        if (ds.Tables.Count > 1)
                        {



                            System.Data.DataTable dt = ds.Tables[0];
                            System.Data.DataTable dt2 = ds.Tables[1];

                            WyglClass.PushReceivableBillService.PushReceivableBillBz obj = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader ModelHeader = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            ModelHeader.corp = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["Dep_Code"]);//公司代码
                            // The header date is the requested operation date.
                            ModelHeader.filldate = Opdate;//填制日期
                            ModelHeader.fromsys = "jzwy";//来源系统
                            ModelHeader.totle = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["VoucherAmount"]);//总额

                            if (dt2.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] ModelBody = new WyglClass.PushReceivableBillService.ReceivableBillBody[dt2.Rows.Count];
                                for (int j = 0; j < dt2.Rows.Count; j++)
                                {
                                    ModelBody[j] = new WyglClass.PushReceivableBillService.ReceivableBillBody();
                                    ModelBody[j].sfbz = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["ChargeItemCode"]);//收费项目编码
                                    // Remark goes to costtype and jylb is always empty, matching
                                    // the int receivable push.
                                    ModelBody[j].costtype = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["Remark"]);//费用类型
                                    ModelBody[j].clientname = "业主";//业主
                                    ModelBody[j].area = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["DepartmentName"]);//片区
                                    ModelBody[j].project = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["HouseName"]);//项目
                                    ModelBody[j].amount = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TotalAmount"]);//对方原币金额
                                    ModelBody[j].amountws = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["NotTaxAmount"]);//对方原币无税金额
                                    ModelBody[j].taxrate = BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[j]["TaxRate"]);//税率
                                    ModelBody[j].jylb = "";
                                }

                                obj.BzReceivableBillBodys = ModelBody;
                                obj.BzReceivableBillHeader = ModelHeader;

                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient manageService = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();
                                // A synchronous service call. An exception ends the method through
                                // the catch, and no outcome is sent for the bill.
                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse da = manageService.PushReceivableBillBz(obj);

                                WyglClass.PushReceivableBillService.BillReturn reObj = da.BzReceivableReturn;

                                if (reObj.success == "1")
                                {
                                    // The success outcome: the fetch values plus the message as
                                    // @NcBillNo and @IsPush 1.
                                    BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                    parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                    parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);//0失败,1成功

                                    System.Data.DataSet ds2 = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc("Charge_API_PushReceivableBillService", parampackage2, ds2);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");

                                    ret = "1";

                                }
                                else
                                {
                                    // The failure outcome: the same values with @IsPush 0.
                                    BelleRia.Base.ParameterList parampackage2 = new BelleRia.Base.ParameterList();
                                    parampackage2.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    parampackage2.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                                    parampackage2.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, BelleRia.Base.PublicFuction.CNullToInt64(dtPrecinct.Rows[i][0]));
                                    parampackage2.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    parampackage2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, reObj.message);
                                    parampackage2.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    parampackage2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);//0失败,1成功

                                    System.Data.DataSet ds2 = new System.Data.DataSet();
                                    BelleRia.DataSource.RunProc("Charge_API_PushReceivableBillService", parampackage2, ds2);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message);
                                    // Returns the failure text naming the first detail row's
                                    // HouseName, so a single rejection is reported to the caller.
                                    ret = "推送销售应收单到财务接口失败[" + BelleRia.Base.PublicFuction.CNullToStr(dt2.Rows[0]["HouseName"]) + "]：" + reObj.message;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
                // The exception text is both logged and returned.
                ret = "推送销售应收单到财务接口失败,postUrl:" + ex.Message;
            }

            return ret;

        }
        #endregion

        #region 手动按时间批量推送

        /// <summary>
        /// 推送销售收款单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushCollection(long PrecinctID, string BeginDate, string EndDate)
        {
            // Pushes collections for one precinct over an inclusive day range. It returns "0" if
            // the range holds no days.
            string ret = "0";

            // Both bounds are converted with CNullToDate, and EndDate is converted again on every
            // pass. The loop steps one day at a time and includes the end day, so a three-day
            // range makes three calls. If BeginDate falls after EndDate, no call is made. Each day
            // is passed as yyyy-MM-dd, which fits the size-10 @Opdate.
            for (DateTime dt = BelleRia.Base.PublicFuction.CNullToDate(BeginDate); dt <= BelleRia.Base.PublicFuction.CNullToDate(EndDate); dt = dt.AddDays(1))
            {
                // Each call reassigns ret, so the value returned is the result for the end day,
                // whatever earlier days produced. Messages from earlier days remain only in the
                // log.
                ret = PushCollection(PrecinctID, dt.ToString("yyyy-MM-dd"));
            }
            return ret;

        }



        /// <summary>
        /// 推送销售付款结算单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushPayment(long PrecinctID, string BeginDate, string EndDate)
        {
            // The payment-settlement counterpart of the range push, returning "0" when the range
            // contains no days.
            string ret = "0";
            // Inclusive day-by-day loop over the converted bounds. An end date before the start
            // date makes no calls.
            for (DateTime dt = BelleRia.Base.PublicFuction.CNullToDate(BeginDate); dt <= BelleRia.Base.PublicFuction.CNullToDate(EndDate); dt = dt.AddDays(1))
            {
                // Each day runs the dated payment push, and its result replaces the previous
                // day's, so the end day's result is what the caller receives.
                ret = PushPayment(PrecinctID, dt.ToString("yyyy-MM-dd"));
            }
            return ret;
        }

        /// <summary>
        /// 推送销售应收单到财务系统接口
        /// </summary>
        /// <returns></returns>
        public string PushReceivable(long PrecinctID, string BeginDate, string EndDate)
        {
            // The receivable counterpart of the range push. It starts at "0" and keeps that value
            // only if no day is processed.
            string ret = "0";

            // Steps one day at a time from BeginDate through EndDate inclusive, formatting each
            // day as yyyy-MM-dd.
            for (DateTime dt = BelleRia.Base.PublicFuction.CNullToDate(BeginDate); dt <= BelleRia.Base.PublicFuction.CNullToDate(EndDate); dt = dt.AddDays(1))
            {
                // The result of each day's receivable push overwrites ret, so only the last day's
                // outcome is returned.
                ret = PushReceivable(PrecinctID, dt.ToString("yyyy-MM-dd"));
            }
            return ret;

        }
        #endregion


    }
}
