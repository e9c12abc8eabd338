/*
 * Issues an electronic tax invoice for a set of charge payments or prepayments and records the
 * result against those charges. PostDZFPBillInfo reads the invoice-server type from system
 * parameter 3035200605 entry 8 and hands the work to one provider routine. For type 3 that routine
 * is PostDZFPBillInfoCxfServerKp: it loads the bill lines with a stored procedure, builds an
 * order, sends it DES-encrypted to the server, and then polls the query endpoint until the invoice
 * is ready. Once the call succeeds, the dispatcher marks each payment and prepayment with the
 * invoice number and code, then stores the image and PDF links. GetPDF later fetches the PDF link
 * for one stored invoice.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using System.Data.OleDb;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using ICSharpCode.SharpZipLib.Zip;
using BelleRia.Ado;
using BelleRia.Base;
using com.aisino;
using WyglClass.evlaZa;


namespace WyglClass.Charge
{
    public partial class BillTax
    {

        /// <summary>
        /// Builds one order from every row that Charge_Bill_DisplayForDZFP returns and sends it to
        /// cxfServerKpOrderSync.action. It then polls queryElectricKp.action with the server's
        /// request serial and saves the outcome through SaveDzBillInfo. A status other than "0000"
        /// from the first call is logged and thrown as an exception, so nothing is saved in that
        /// case. The class fields YFPDM and YFPHM switch the order to a red invoice; BillRemark,
        /// MobilePhone, the customer fields and the KPR/SKR/FHR user names fill the header.
        /// </summary>
        public QueryElectricKpResult PostDZFPBillInfoCxfServerKp(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID)
        {
            string responsee = string.Empty;
            string json = string.Empty;
            CxfServerKpOrderSync CxfOrderSync = new CxfServerKpOrderSync();
            CxfServerKpOrder Order = new CxfServerKpOrder();
            List<CxfServerKpDetail> Detail = new List<CxfServerKpDetail>();

            CxfServerKpResult result = new CxfServerKpResult();
            QueryElectricKpResult resultQuery = new QueryElectricKpResult();
            HouseTaxInfo houseInfo = new HouseTaxInfo();

            // Prepayment-only requests have no payment IDs, so the seller's tax settings are
            // looked up from the prepayment IDs instead.
            if (BelleRia.Base.PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseInfo = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseInfo = GetHouseTaxSetting(paymentIDs, DBID);
            }
            string key = string.Empty; //appkey
            BelleRia.Ado.SystemParamValue paramValue = new BelleRia.Ado.SystemParamValue();

            // The invoicing location's own key takes priority; the shared key in parameter entry 7
            // is only a fallback. If both are empty, the check below throws.
            key = houseInfo.AppKey; //先获取开票地点的税控key

            if (string.IsNullOrEmpty(key))
            {
                key = paramValue.getParamValue("3035200605", "7"); //发票统一秘钥
            }

            // Both endpoints hang off the same prefix. A missing prefix throws before any database
            // work or HTTP call is made.
            string urlPrefix = paramValue.getParamValue("3035200605", "5"); //获取webapi前缀 税控服务器的值
            string url = "";
            string url2 = "";
            if (!string.IsNullOrEmpty(urlPrefix))
            {
                url = urlPrefix + "/cxfKp/cxfServerKpOrderSync.action";
                url2 = urlPrefix + "/ecOd/queryElectricKp.action";
            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            int BillDDInt = 1;
            string remark = "";

            decimal BillDDHsMoneyTotal = 0;//发票合计不含税总金额
            decimal BillDDSESumTotal = 0; //发票税额总价
            decimal BillDDMoneyTotal2 = 0; //发票累计金额总价
            string kptype = "1";

            string DetailMessage = "";

            System.Data.DataTable dtDisplay = new System.Data.DataTable();
            BelleRia.Base.ReturnCode retCode = new BelleRia.Base.ReturnCode();
            BelleRia.Base.ParameterList returnParameters = new BelleRia.Base.ParameterList();
            // The same four parameters feed the procedure whether it runs on the routed connection
            // or on the default one.
            returnParameters.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            returnParameters.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            returnParameters.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            returnParameters.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);

            //通过路由访问管辖的数据库
            if (DBID > 1)
            {
                // When DBID is above 1, the procedure runs on that database's connection string,
                // which is stored encrypted and decrypted here. PostDZFPBillInfo passes 0, so it
                // always uses the default data source.
                string conn = SubConnStringRouteByDBID(DBID);


                SqlConnection connection = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(conn));

                retCode = BelleRia.DataSource.RunProc(connection, "Charge_Bill_DisplayForDZFP", returnParameters, dtDisplay);

            }
            else
            {
                retCode = BelleRia.DataSource.RunProc("Charge_Bill_DisplayForDZFP", returnParameters, dtDisplay);

            }

            // If the procedure does not report a Code above 0, no detail lines or remark text are
            // built, and the order is still sent with an empty detail list.
            if (retCode.Code > 0)
            {
                for (int i = 0; i < dtDisplay.Rows.Count; i++)
                {
                    DataRow dr = dtDisplay.Rows[i];//判断数据清单 

                    //第一步调用接口开电子发票

                    CxfServerKpDetail OrderDetail = new CxfServerKpDetail();

                    // When an original invoice number (YFPHM) is set, each positive amount is
                    // negated, so every non-zero row ends up negative. A zero row stays at 0 and
                    // keeps BillDDInt at 1.
                    decimal _TotalE = BelleRia.Base.PublicFuction.CNullToDec(dr["BillFund"]);
                    if (_TotalE > 0 && BelleRia.Base.PublicFuction.CNullToStr(YFPHM) != "")
                    {
                        _TotalE = 0 - _TotalE;
                    }
                    // BillDDInt follows the sign of each row, and the three running totals add
                    // the signed rows. Once any row is negative, kptype "2" marks the whole
                    // order as a red (credit) invoice.
                    BillDDInt = 1;
                    if (_TotalE < 0)
                    {
                        BillDDInt = -1;
                        kptype = "2";
                    }

                    // TaxRate is stored as a percentage, so for example 6 becomes "0.06".
                    string taxrate = (BelleRia.Base.PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    // price carries the row's sign and becomes taxamt; price2 is always unsigned
                    // and becomes the unit price. For NotTaxAmount 94.34 and TaxAmount 5.66 on a
                    // red row, this gives num "-1", price "100.00", taxamt "-100.00", taxfreeamt
                    // "-94.34" and tax "-5.66".
                    string price = ((BelleRia.Base.PublicFuction.CNullToDec(dr["NotTaxAmount"]) + BelleRia.Base.PublicFuction.CNullToDec(dr["TaxAmount"])) * BillDDInt).ToString("0.00");
                    string price2 = (BelleRia.Base.PublicFuction.CNullToDec(dr["NotTaxAmount"]) + BelleRia.Base.PublicFuction.CNullToDec(dr["TaxAmount"])).ToString("0.00");

                    // The goods name is the item name plus CalcDate. The date is dropped when
                    // IsShowCalc returns 1 or when CalcDate is "-".
                    OrderDetail.goodsname = BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItemName"]) + BelleRia.Base.PublicFuction.CNullToStr(dr["CalcDate"]);
                    if (IsShowCalc(BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItem"])) == 1)
                    {
                        OrderDetail.goodsname = BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    }
                    //费用明细时间显示为空
                    if (BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["CalcDate"]) == "-")
                    {
                        OrderDetail.goodsname = BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    }

                    // The quantity is always "1" or "-1", so the sign of each line rides on num
                    // while the unit price stays positive.
                    OrderDetail.num = BillDDInt.ToString();
                    OrderDetail.price = price2;
                    OrderDetail.hsbz = "1";//1:含税价  0 不含税
                    OrderDetail.taxrate = taxrate;
                    OrderDetail.spec = "";
                    OrderDetail.unit = "";
                    OrderDetail.spbm = BelleRia.Base.PublicFuction.CNullToStr(dr["GoodsTaxNo"]);//税控编码
                    OrderDetail.zsbm = ""; //税收分类编码
                    OrderDetail.fphxz = "0";
                    OrderDetail.yhzcbs = "0";
                    OrderDetail.zzstsgl = "";
                    OrderDetail.lslbs = "";
                    OrderDetail.taxfreeamt = (BelleRia.Base.PublicFuction.CNullToDec(dr["NotTaxAmount"]) * BillDDInt).ToString("0.00");
                    OrderDetail.tax = (BelleRia.Base.PublicFuction.CNullToDec(dr["TaxAmount"]) * BillDDInt).ToString("0.00");
                    OrderDetail.taxamt = price;

                    Detail.Add(OrderDetail);


                    string sumDegree = "";

                    // Metered rows (UseDegrees above 0) add previous, current and used readings to
                    // the remark. Other rows add area (Amount). Every entry ends with price and
                    // BillFund, where BillFund is unsigned, followed by ";". For example, readings
                    // 1000 and 1120 give
                    // ",上期读数:1000.00,本期读数:1120.00,使用度数:120.00,单价:0.60,金额:72.00;".
                    if (BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["UseDegrees"]) > 0)//抄表有用量
                    {
                        sumDegree = ",上期读数:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["LastReadDegree"]).ToString("0.00") +
                                    ",本期读数:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["CurrentReadDegree"]).ToString("0.00") +
                                    ",使用度数:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["UseDegrees"]).ToString("0.00");
                        if (IsShowCalc(BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItem"])) == 1)
                        {
                            DetailMessage += BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["ChargeItemName"]) +
                                     BelleRia.Base.PublicFuction.CNullToStr(dr["CalcDate"]) + sumDegree + ",单价:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Price"]).ToString("0.00") +
                                     ",金额:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["BillFund"]).ToString("0.00") + ";";
                        }
                        else
                        {
                            DetailMessage += BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["ChargeItemName"]) +
                                   sumDegree + ",单价:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Price"]).ToString("0.00") +
                                   ",金额:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["BillFund"]).ToString("0.00") + ";";
                        }
                    }
                    else
                    {


                        // In this remark text, the date follows the item name only when IsShowCalc
                        // returns 1 and CalcDate is not "-". This is the reverse of the goods-name
                        // rule above.
                        if (BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["CalcDate"]) == "-")
                        {
                            DetailMessage += BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["ChargeItemName"]) +
                                ",面积:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Amount"]).ToString("0.00") +
                                ",单价:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Price"]).ToString("0.00") +
                                ",金额:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["BillFund"]).ToString("0.00") + ";";
                        }
                        else
                        {

                            if (IsShowCalc(BelleRia.Base.PublicFuction.CNullToStr(dr["ChargeItem"])) == 1)
                            {
                                DetailMessage += BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["ChargeItemName"]) +
                                      BelleRia.Base.PublicFuction.CNullToStr(dr["CalcDate"]) +
                                      ",面积:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Amount"]).ToString("0.00") +
                                      ",单价:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Price"]).ToString("0.00") +
                                      ",金额:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["BillFund"]).ToString("0.00") + ";";
                            }
                            else {


                                DetailMessage += BelleRia.Base.PublicFuction.CNullToStr(dtDisplay.Rows[i]["ChargeItemName"]) +
                                         ",面积:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Amount"]).ToString("0.00") +
                                         ",单价:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["Price"]).ToString("0.00") +
                                         ",金额:" + BelleRia.Base.PublicFuction.CNullToDec(dtDisplay.Rows[i]["BillFund"]).ToString("0.00") + ";";
                            }
                        }
                    }

                    // 不含谁额
                    BillDDHsMoneyTotal += BelleRia.Base.PublicFuction.CNullToDec(dr["NotTaxAmount"]) * BillDDInt;
                    //税额
                    BillDDSESumTotal += BelleRia.Base.PublicFuction.CNullToDec(dr["TaxAmount"]) * BillDDInt;
                    //总计
                    BillDDMoneyTotal2 += (BelleRia.Base.PublicFuction.CNullToDec(dr["NotTaxAmount"]) + BelleRia.Base.PublicFuction.CNullToDec(dr["TaxAmount"])) * BillDDInt;

                }
            }

            // The generated remark is used only for payment-based requests without a manual
            // BillRemark. It is the house list, then ";", then the per-row text with its trailing
            // ";" removed. In every other case the remark is BillRemark as it stands.
            if (BelleRia.Base.PublicFuction.CNullToStr(paymentIDs) != "" && BelleRia.Base.PublicFuction.CNullToStr(BillRemark) == "")
            {
                if (DetailMessage != "")
                {
                    DetailMessage = DetailMessage.Substring(0, DetailMessage.Length - 1);
                }

                remark = GetHouseList(paymentIDs, DBID) + ";" + DetailMessage;

            }
            else
            {
                remark = BelleRia.Base.PublicFuction.CNullToStr(BillRemark);
            }


            if (kptype == "2")
            {
                // For a red invoice, the remark is replaced by a reference to the original
                // invoice, with the code zero-padded to 12 digits and the number to 8. For
                // example, code "123" becomes "000000000123".
                remark = "对应正数发票代码:" + BelleRia.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') + "号码:" + BelleRia.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0');

            }

            // The remark is cut to its first 100 characters before it is placed in the order.
            if (remark.Length > 100)
            {
                remark = remark.Substring(0, 100);
            }
            // This writes the shortened phone back into the MobilePhone field, so it stays
            // shortened for any later use of the field.
            if (BelleRia.Base.PublicFuction.CNullToStr(MobilePhone).Length > 13)
            {
                MobilePhone = BelleRia.Base.PublicFuction.CNullToStr(MobilePhone).Substring(0, 13);
            }


            Order.identity = key;
            CxfOrderSync.buyername = BelleRia.Base.PublicFuction.CNullToStr(billTitle);
            CxfOrderSync.taxnum = BelleRia.Base.PublicFuction.CNullToStr(CustomerTaxCode);
            // An empty phone is sent as "1".
            CxfOrderSync.phone = BelleRia.Base.PublicFuction.CNullToStr(MobilePhone) == "" ? "1" : BelleRia.Base.PublicFuction.CNullToStr(MobilePhone);
            CxfOrderSync.address = BelleRia.Base.PublicFuction.CNullToStr(CustomerAddressPhone);
            CxfOrderSync.account = BelleRia.Base.PublicFuction.CNullToStr(CustomerBankAccount);
            CxfOrderSync.orderno = FPQQLSH;
            CxfOrderSync.invoicedate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//开票时间 yyyy-MM-dd HH:mm:ss
            // Clerk, payee and checker each fall back from their configured name to the logged-in
            // user's name when UserID is above 0, and to "admin" otherwise.
            CxfOrderSync.clerk = BelleRia.Base.PublicFuction.CNullToStr(KPRUserName) == "" ? (BelleRia.Ado.SystemUsers.UserID > 0 ? BelleRia.Ado.SystemUsers.UserName : "admin") : BelleRia.Base.PublicFuction.CNullToStr(KPRUserName);
            CxfOrderSync.payee = BelleRia.Base.PublicFuction.CNullToStr(SKRUserName) == "" ? (BelleRia.Ado.SystemUsers.UserID > 0 ? BelleRia.Ado.SystemUsers.UserName : "admin") : BelleRia.Base.PublicFuction.CNullToStr(SKRUserName);
            CxfOrderSync.checker = BelleRia.Base.PublicFuction.CNullToStr(FHRUserName) == "" ? (BelleRia.Ado.SystemUsers.UserID > 0 ? BelleRia.Ado.SystemUsers.UserName : "admin") : BelleRia.Base.PublicFuction.CNullToStr(FHRUserName);
            // All seller fields come from the house tax settings loaded at the start. The bank
            // field is the bank name joined directly to the account number.
            CxfOrderSync.saleaccount = houseInfo.BankName + houseInfo.BankNo;
            CxfOrderSync.salephone = houseInfo.LinkPhone;
            CxfOrderSync.saleaddress = houseInfo.Address;
            CxfOrderSync.saletaxnum = houseInfo.TaxNo;
            CxfOrderSync.kptype = kptype;
            CxfOrderSync.message = remark;
            // fpdm and fphm repeat the original invoice code and number, padded the same way as in
            // the red remark, or are empty for a normal invoice.
            CxfOrderSync.fpdm = BelleRia.Base.PublicFuction.CNullToStr(YFPDM) != "" ? BelleRia.Base.PublicFuction.CNullToStr(YFPDM).PadLeft(12, '0') : "";
            CxfOrderSync.fphm = BelleRia.Base.PublicFuction.CNullToStr(YFPHM) != "" ? BelleRia.Base.PublicFuction.CNullToStr(YFPHM).PadLeft(8, '0') : "";
            CxfOrderSync.tsfs = "-1";
            CxfOrderSync.email = "";
            CxfOrderSync.qdbz = "0";
            CxfOrderSync.qdxmmc = "";
            CxfOrderSync.telephone = "";
            CxfOrderSync.dkbz = "0";
            CxfOrderSync.deptid = "";
            CxfOrderSync.clerkid = "";
            CxfOrderSync.detail = Detail;
            Order.order = CxfOrderSync;

            // logJson is the request JSON with every occurrence of the key replaced by "***", and
            // it is the form written to the request logs. The raw responses are logged unchanged.
            json = Newtonsoft.Json.JsonConvert.SerializeObject(Order);
            string logJson = json.Replace(key, "***");


            // The whole order travels as the DES-encrypted JSON in the "order" query parameter.
            // The response is plain JSON.
            responsee = BelleRia.Base.DoHttpPost.DoPost("", url + "?order=" + new DESDZFP().Encrypt(json));

            result = Newtonsoft.Json.JsonConvert.DeserializeObject<CxfServerKpResult>(responsee);
            dbLog.LogMessage("电子发票开票返回:" + responsee);
            InsertSystemLog("电子发票开票返回:" + responsee);
            // "0000" means the server accepted the order. Its fpqqlsh, not the local FPQQLSH, is
            // what the query below asks about.
            if (result.status == "0000")
            {
                dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + logJson);
                InsertSystemLog("电子发票开票请求:" + url + "?order=" + logJson + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + result.message+ ",发票请求流水号" + result.fpqqlsh);
                //调用发票查询接口

                QueryElectricKp queryKp = new QueryElectricKp();
                queryKp.identity = key;
                List<string> orderno = new List<string>();
                orderno.Add(result.fpqqlsh);
                queryKp.fpqqlsh = orderno;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(queryKp);
                logJson = json.Replace(key, "***");

                //轮询查询接口
                for (int i = 0; i < 11; i++)
                {
                    responsee = BelleRia.Base.DoHttpPost.DoPost("", url2 + "?order=" + new DESDZFP().Encrypt(json));
                    dbLog.LogMessage("电子发票开票返回:" + responsee);
                    InsertSystemLog("电子发票开票返回:" + responsee);
                    resultQuery = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryElectricKpResult>(responsee);
                    // Polling stops once the query succeeds and the first entry's c_status is "2".
                    // A failed attempt sleeps 4 seconds and adds 1 to i inside the loop, on top of
                    // the loop's own increment. This gives at most six queries, at i = 0, 2, 4, 6,
                    // 8 and 10, with up to 24 seconds of sleep, and i = 11 ends the loop after a
                    // hit.
                    if (resultQuery.result == "success" && BelleRia.Base.PublicFuction.CNullToStr(resultQuery.list[0].c_status) == "2")
                    {
                        i = 11;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(4000);
                        i++;
                    }
                }

                // After polling, only the last query's result is logged as success or failure.
                // Either way, the method goes on to save and return it.
                if (resultQuery.result == "success")
                {
                    dbLog.LogMessage("电子发票查询请求:" + url2 + "?order=" + logJson);
                    InsertSystemLog("电子发票查询请求:" + url2 + "?order=" + logJson + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + resultQuery.errorMsg + ",发票请求流水号" + result.fpqqlsh);

                }
                else
                {
                    dbLog.LogMessage("电子发票查询请求:" + url2 + "?order=" + logJson);
                    InsertSystemLog("电子发票查询请求:" + url2 + "?order=" + logJson + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + resultQuery.errorMsg + ",发票请求流水号" + result.fpqqlsh);
                }

            }
            else
            {
                dbLog.LogMessage("电子发票开票请求:" + url + "?order=" + logJson);
                InsertSystemLog("电子发票开票请求:" + url + "?order=" + logJson + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + result.message);
                // The server's message becomes the exception text. PostDZFPBillInfo does not catch
                // it, so it reaches that method's caller.
                throw new Exception(result.message);
            }


            // The caller passes the seller tax number and key on to UpdateCodeJPG, so they are
            // copied onto the returned query result.
            resultQuery.taxNo = houseInfo.TaxNo;
            resultQuery.identity = key;


            //保存电子发票到数据库
            if (resultQuery.result == "success" && (resultQuery.list[0].c_status == "2" || resultQuery.list[0].c_status == "21"))
            {
                // A finished invoice (c_status "2" or "21") is saved with flag 1. Every other
                // accepted order is saved with flag 0, because a status other than "0000" has
                // already thrown.
                SaveDzBillInfo(houseInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
                   result.fpqqlsh, FPQQLSH, houseInfo.TaxNo, key, remark, 1, DBID);
            }
            else if(result.status == "0000") {
                SaveDzBillInfo(houseInfo.PrecinctID, paymentIDs, preIDs, SessionID, billTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount,
               result.fpqqlsh, FPQQLSH, houseInfo.TaxNo, key, remark, 0, DBID);

            }
            // The returned object holds the last poll response, which may still show an unfinished
            // invoice.
            return resultQuery;

        }

        /// <summary>
        /// Fetches the PDF link for an invoice already stored as a Bill_BillUsed row. It does this
        /// with one query call and no polling. It returns the link and writes it to BillPDFUrl when
        /// c_status is "2"; otherwise it throws the server's errorMsg.
        /// </summary>
        public string GetPDF(string Fpqqlsh, long BillUsedID)
        {
            string result = "";
            string responsee = string.Empty;
            string json = string.Empty;
            CxfServerKpOrderSync CxfOrderSync = new CxfServerKpOrderSync();
            CxfServerKpOrder Order = new CxfServerKpOrder();

            CxfServerKpResult resultKp = new CxfServerKpResult();

            QueryElectricKpResult resultQuery = new QueryElectricKpResult();
            HouseTaxInfo houseInfo = new HouseTaxInfo();
            // The tax settings here are looked up by the Bill_BillUsed ID, and the key and URL are
            // resolved the same way as when the invoice is issued.
            houseInfo = GetHouseTaxSetting(BillUsedID);


            string key = string.Empty; //appkey
            BelleRia.Ado.SystemParamValue paramValue = new BelleRia.Ado.SystemParamValue();

            key = houseInfo.AppKey; //先获取开票地点的税控key

            if (string.IsNullOrEmpty(key))
            {
                key = paramValue.getParamValue("3035200605", "7"); //发票统一秘钥
            }

            string urlPrefix = paramValue.getParamValue("3035200605", "5"); //获取webapi前缀 税控服务器的值
            string url = "";

            if (!string.IsNullOrEmpty(urlPrefix))
            {

                url = urlPrefix + "/ecOd/queryElectricKp.action";

            }
            else
            {
                throw new Exception("未设置税控电子开票服务器地址,参数[3035200605]");
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("未设置税控电子开票秘钥");
            }

            dbLog.LogMessage("电子发票查询请求:" + url + "?order=" + json);
            InsertSystemLog("电子发票查询请求:" + url + "?order=" + json);
            // This request type puts the serial in an orderno list, whereas the polling in
            // PostDZFPBillInfoCxfServerKp uses a fpqqlsh list.
            QueryElectricKp2 queryKp = new QueryElectricKp2();
            queryKp.identity = key;
            List<string> orderno = new List<string>();
            orderno.Add(Fpqqlsh);
            queryKp.orderno = orderno;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(queryKp);


            responsee = BelleRia.Base.DoHttpPost.DoPost("", url + "?order=" + new DESDZFP().Encrypt(json));
            dbLog.LogMessage("电子发票开票返回:" + responsee);
            InsertSystemLog("电子发票开票返回:" + responsee);

            resultQuery = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryElectricKpResult>(responsee);

            // Only the first list entry is examined, and only a status of "2" counts as a ready
            // PDF.
            if (resultQuery.result =="success" && BelleRia.Base.PublicFuction.CNullToStr(resultQuery.list[0].c_status) =="2")
            {
                result = resultQuery.list[0].c_url;

                // BillPDFUrl is updated on the default data source, whatever database the invoice
                // was issued against.
                var sql = "update Bill_BillUsed set BillPDFUrl=@BillPDFUrl where ID=@ID";
                BelleRia.Base.ParameterList sqlParameters = new BelleRia.Base.ParameterList();
                sqlParameters.addParameter("@BillPDFUrl", SqlDbType.VarChar, 0, resultQuery.list[0].c_url);
                sqlParameters.addParameter("@ID", SqlDbType.BigInt, 0, BillUsedID);
                BelleRia.DataSource.Execute(sql, sqlParameters);

            }
            else {
                throw new Exception(resultQuery.errorMsg);
            }

           return result;
            
        }


        /// <summary>
        /// 调用电子发票系统
        /// </summary>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillTitle"></param>
        /// <param name="Remark"></param>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle,
                  string Remark, string ChargePaymentID, string ChargePreID, string NewBillTitle
                  , string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {
            // Convenience overload that issues a normal invoice: IsRefunds is 0 and the bank card
            // number is empty.
            return PostDZFPBillInfo(BillNum, BillCode, BillTitle, Remark,
             ChargePaymentID, ChargePreID, NewBillTitle, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, 0, "");
        }

        /// <summary>
        /// Returns an empty string when the invoice is issued and recorded, and the provider's
        /// error text when it is refused. Exceptions from the provider routines propagate. A
        /// billType other than 1, 2, 3 or 5 does nothing and also returns an empty string.
        /// </summary>
        public string PostDZFPBillInfo(string BillNum, string BillCode, string BillTitle, string Remark,
                                       string ChargePaymentID, string ChargePreID, string NewBillTitle
                                       , string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, int IsRefunds, string bankCardNumber)
        {

            // ChargePaymentID is a comma-separated list. CheckCorrect runs on every positive ID
            // before any provider is contacted, so a failure there stops the request before
            // anything is sent.
            string[] BillUsedDetailIDTemp = ChargePaymentID.Split(',');
            for (int i = 0; i < BillUsedDetailIDTemp.Length; i++)
            {
                //先进行判断，抄表是否为最后一次抄表
                if (PublicFuction.CNullToInt64(BillUsedDetailIDTemp[i]) > 0) CheckCorrect(BillUsedDetailIDTemp[i]);
            }
            string txtMessage = "";
            BelleRia.Base.ParameterList returnParameters = new BelleRia.Base.ParameterList();

            System.Data.DataTable dtDisplay = new System.Data.DataTable();
            BelleRia.Ado.SystemParamValue paramValue = new SystemParamValue();
            // Parameter entry 8 selects the provider. Type 3 uses the routine in this file; types
            // 5, 2 and 1 call other provider routines.
            int billType = PublicFuction.CNullToInt( paramValue.getParamValue("3035200605", "8"));//获取发票服务器类型
            if (billType == 3)
            {

                // Each request gets a fresh 16-character serial from GuidTo16String, which is
                // passed to the provider as its order number.
                string FPQQLSH = GuidTo16String();



                // The session ID is empty and DBID is 0 here, so the bill lines come from the
                // default data source.
                QueryElectricKpResult result = PostDZFPBillInfoCxfServerKp(FPQQLSH, NewBillTitle, ChargePaymentID, ChargePreID, "", 0);

                

                // Charges are marked only for a finished invoice, meaning c_status "2" or "21",
                // which matches the flag-1 save in PostDZFPBillInfoCxfServerKp.
                if (result.result == "success" && (result.list[0].c_status == "2" || result.list[0].c_status == "21"))
                {
                    //缴款
                    for (int i = 0; i < BillUsedDetailIDTemp.Length; i++)
                    {
                        if (PublicFuction.CNullToInt64(BillUsedDetailIDTemp[i]) > 0)
                        PaymentCorrect(BillUsedDetailIDTemp[i], Remark, PublicFuction.CNullToStr(result.list[0].c_fphm), PublicFuction.CNullToStr(result.list[0].c_fpdm), GetDZBillType(), IsRefunds, bankCardNumber);
                    }

                    // Prepayment IDs are not checked for positivity the way payment IDs are; every
                    // split entry is passed on.
                    if (ChargePreID.Length > 0)
                    {
                        string[] ReBillIDTemp = ChargePreID.Split(',');

                        for (int i = 0; i < ReBillIDTemp.Length; i++)
                        {
                            // PrePaymentCorrect takes the invoice type before the number and code,
                            // unlike PaymentCorrect, which takes them after.
                            PrePaymentCorrect(ReBillIDTemp[i], Remark, GetDZBillType(), PublicFuction.CNullToStr(result.list[0].c_fphm), PublicFuction.CNullToStr(result.list[0].c_fpdm),IsRefunds, bankCardNumber);
                        }
                    }

                    // Type 3 has no generated code image. UpdateCodeJPG gets the JPG and PDF links
                    // along with the server and local serials, the seller tax number and the key
                    // from the query result.
                    string codeJPG = "";

                    //发票专票编号 普票编号 发票类型
                    UpdateCodeJPG(result.list[0].c_fphm, result.list[0].c_fpdm, GetDZBillType(), codeJPG, PublicFuction.CNullToStr(result.list[0].c_jpg_url), PublicFuction.CNullToStr(result.list[0].c_url), BillTitle, NewBillTitle,result.list[0].c_fpqqlsh, FPQQLSH, result.taxNo, result.identity);


                }
                else
                {
                    // If the query succeeded but the invoice is not finished, the per-invoice
                    // c_resultmsg is returned; otherwise the query's errorMsg is returned.
                    if (result.result == "success")
                        txtMessage = result.list[0].c_resultmsg;
                    else
                        txtMessage = result.errorMsg;
                }



            }
            else if (billType == 5)
            {

                string FPQQLSH = GuidTo16String();

                // Type 5 uses WHPostDZFPBillInfA9 and treats RETURNCODE "0000" as success.
                WyglClass.Charge.WHHZMResponse result = WHPostDZFPBillInfA9(FPQQLSH, NewBillTitle, ChargePaymentID, ChargePreID, "",0);


                if (result.RETURNCODE == "0000")
                {
                    //缴款
                    for (int i = 0; i < BillUsedDetailIDTemp.Length; i++)
                    {
                        if (PublicFuction.CNullToInt64(BillUsedDetailIDTemp[i]) > 0)
                        PaymentCorrect(BillUsedDetailIDTemp[i], Remark, PublicFuction.CNullToStr(result.FP_HM), PublicFuction.CNullToStr(result.FP_DM), GetDZBillType(), IsRefunds, "");
                    }

                    if (ChargePreID.Length > 0)
                    {
                        string[] ReBillIDTemp = ChargePreID.Split(',');

                        for (int i = 0; i < ReBillIDTemp.Length; i++)
                        {
                            PrePaymentCorrect(ReBillIDTemp[i], Remark,  GetDZBillType(), PublicFuction.CNullToStr(result.FP_HM), PublicFuction.CNullToStr(result.FP_DM),IsRefunds, "");
                        }
                    }

                    // Types 5 and 2 have only a PDF link, so the same URL is passed as both the
                    // image and the PDF link.
                    string codeJPG = "";

                    //发票专票编号 普票编号 发票类型
                    UpdateCodeJPG(result.FP_HM, result.FP_DM,  GetDZBillType(), codeJPG, PublicFuction.CNullToStr(result.PDF_URL), PublicFuction.CNullToStr(result.PDF_URL), BillTitle, NewBillTitle);


                }
                else
                {
                    txtMessage = result.RETURNMESSAGE;
                }



            }


            else if (billType == 2)
            {

                string FPQQLSH = GuidTo16String();

                // Type 2 uses PostDZFPBillInfA9 and treats returnCode "0000" as success.
                ReturnElectronice result = PostDZFPBillInfA9(FPQQLSH, NewBillTitle, ChargePaymentID, ChargePreID, "");


                if (result.returnCode == "0000")
                {
                    //缴款
                    for (int i = 0; i < BillUsedDetailIDTemp.Length; i++)
                    {
                        if (PublicFuction.CNullToInt64(BillUsedDetailIDTemp[i]) > 0)
                        PaymentCorrect(BillUsedDetailIDTemp[i], Remark, PublicFuction.CNullToStr(result.FP_HM), PublicFuction.CNullToStr(result.FP_DM), GetDZBillType(), IsRefunds, "");
                    }

                    if (ChargePreID.Length > 0)
                    {
                        string[] ReBillIDTemp = ChargePreID.Split(',');

                        for (int i = 0; i < ReBillIDTemp.Length; i++)
                        {
                            PrePaymentCorrect(ReBillIDTemp[i], Remark,  GetDZBillType(), PublicFuction.CNullToStr(result.FP_HM), PublicFuction.CNullToStr(result.FP_DM), IsRefunds, "");
                        }
                    }

                    string codeJPG = "";

                    //发票专票编号 普票编号 发票类型
                    UpdateCodeJPG(result.FP_HM, result.FP_DM,  GetDZBillType(), codeJPG, PublicFuction.CNullToStr(result.PDF_URL), PublicFuction.CNullToStr(result.PDF_URL), BillTitle, NewBillTitle);


                }
                else
                {
                    txtMessage = result.returnMsg;
                }

            }





            else if (billType == 1)
            {

                string FPQQLSH = GuidTo16String();

                // Type 1 uses the five-argument PostDZFPBillInfo and treats ReturnCode 0 as
                // success. It takes the invoice type from the response rather than from
                // GetDZBillType.
                DZFPResponse result = PostDZFPBillInfo(FPQQLSH, NewBillTitle, ChargePaymentID,
                                ChargePreID, "");

                if (result.ReturnCode == 0)
                {
                    //缴款
                    for (int i = 0; i < BillUsedDetailIDTemp.Length; i++)
                    {
                        if (PublicFuction.CNullToInt64(BillUsedDetailIDTemp[i]) > 0)
                        PaymentCorrect(BillUsedDetailIDTemp[i], Remark, PublicFuction.CNullToStr(result.BillNum), PublicFuction.CNullToStr(result.BillCode), PublicFuction.CNullToStr(result.BillType), IsRefunds, "");
                    }

                    if (ChargePreID.Length > 0)
                    {
                        string[] ReBillIDTemp = ChargePreID.Split(',');

                        for (int i = 0; i < ReBillIDTemp.Length; i++)
                        {
                            PrePaymentCorrect(ReBillIDTemp[i], Remark, PublicFuction.CNullToStr(result.BillType), PublicFuction.CNullToStr(result.BillNum), PublicFuction.CNullToStr(result.BillCode),IsRefunds, "");
                        }
                    }

                    // Only type 1 builds a code image, from the JPG link returned by the provider.
                    string codeJPG = DoCodeJPG(result.BillJPGUrl);

                    //发票专票编号 普票编号 发票类型
                    UpdateCodeJPG(result.BillNum, result.BillCode, result.BillType, codeJPG,
                                PublicFuction.CNullToStr(result.BillJPGUrl),
                                PublicFuction.CNullToStr(result.BillPDFUrl), BillTitle, NewBillTitle);


                }
                else
                {
                    txtMessage = result.ReturnMsg;
                }



            }
          
            // The message is still empty unless one of the branches above set it after a refused
            // request.
            return txtMessage;


        }
    }
}//end of namespace
