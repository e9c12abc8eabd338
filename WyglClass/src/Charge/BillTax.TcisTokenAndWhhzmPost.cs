/*
 * Issues electronic invoices for selected payment or prepayment detail rows, both through a
 * token-based open-platform API and through an XML web-service interface. GetTCISToken fetches the
 * credential object (taxpayer number and pkey), which GetRequeset then puts into a form-style
 * dictionary of buyer, seller and line-item fields. WHPostDZFPBillInfA9 reads the same stored
 * procedure and signs each amount by row. It then builds the invoice XML, Base64-encodes it inside
 * an interface envelope and posts it to the web service, and WHHZMDealResponse turns the reply
 * into a WHHZMResponse. Both paths read shared BillTax state such as YFPHM/YFPDM (original
 * invoice), the customer tax fields, BillRemark and the issuer name fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        #region 公共方法
        /// <summary>
        /// 获取电子发票法人参数
        /// </summary>
        /// <param name="houseTaxInfo"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="billTitle"></param>
        /// <param name="objectResponse"></param>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetRequeset(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, ObjectResponse objectResponse, string SessionID)
        {
            #region 业务处理
            SystemParamValue systemParamValue = new SystemParamValue();
            string endpoint_url = string.Empty;
            string strSpobj = string.Empty;//发票明细Json字符串
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            int state = 1; //正数发票
            string billRemark = "";//发票备注
            decimal dealAmount = 0;//不含税合计
            decimal taxAmount = 0;//税额
            decimal totalAmount = 0;//价税合计
            TCISDZFPRequest TCISDZFPRequest = new TCISDZFPRequest();//创建请求明细类
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);//缴款明细Id集合
            parameterList.addParameter("@SessionID", SqlDbType.VarChar, 0, SessionID);//流水号SessionID
            parameterList.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);//预收款明细IDs
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);//用户ID
            // One row per billable item comes back in dt; if the call fails (Code not above zero)
            // nothing below runs and an empty dictionary is returned to the caller.
            ReturnCode rm = DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameterList, dt);
            if (rm.Code > 0)
            {
                List<Spobj> spObjList = new List<Spobj>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    // BillFund is the row's billed amount, and its sign decides whether the whole
                    // line is treated as a red (negative) line.
                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    // When an original invoice number is set, every positive amount is negated so
                    // the request describes a red reversal of that invoice; amounts that are
                    // already negative stay as they are.
                    if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")//红冲
                    {
                        BillFund = 0 - BillFund;
                    }
                    // state follows the sign of each row.
                    state = 1;
                    if (BillFund < 0) //负数发票悬着红色
                    {
                        state = -1;
                    }
                    // The database stores the rate as a percentage, so a TaxRate of 6 becomes
                    // "0.06" and 13 becomes "0.13".
                    string TaxRateStr = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    Spobj spObjJson = new Spobj();
                    spObjJson.spmc = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    spObjJson.spbm = PublicFuction.CNullToStr(dr["GoodsTaxNo"]); 
                    spObjJson.ggxh = PublicFuction.CNullToStr(dr["CalcDate"]);//计费周期
                    spObjJson.dw = "";
                    spObjJson.sl = PublicFuction.CNullToStr(dr["Amount"]);//数量
                    spObjJson.dj = PublicFuction.CNullToStr(dr["Price"]);//单价
                    // je carries the possibly negated BillFund, while se below is the stored tax
                    // multiplied by state, so a red line gets a negative amount and a negative tax
                    // together.
                    spObjJson.je = BillFund.ToString("0.00");//金额
                    spObjJson.slv = TaxRateStr;
                    spObjJson.se = (PublicFuction.CNullToDec(dr["TaxAmount"]) * state).ToString("0.00");//税额
                    spObjList.Add(spObjJson);

                    #region TCIS电子发票
                    // The totals multiply the stored values by state rather than reading signed
                    // values. Stored NotTaxAmount 94.34 and TaxAmount 5.66 on a red line give
                    // -94.34, -5.66 and a total of -100.00.
                    dealAmount += PublicFuction.CNullToDec(dr["NotTaxAmount"]) * state;//不含税
                    taxAmount += PublicFuction.CNullToDec(dr["TaxAmount"]) * state;//税额
                    totalAmount += (PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * state;//价税合计
                    #endregion
                }
                // The remark is taken from the shared BillRemark property as it stands, without
                // the house list or truncation used in WHPostDZFPBillInfA9.
                billRemark = PublicFuction.CNullToStr(BillRemark);//电子发票备注写入
                // All line items go into one JSON array string, which is sent as the single spobj
                // field.
                strSpobj = JsonConvert.SerializeObject(spObjList);
                #region 请求参数
                dicList.Add("xfnsrsbh", objectResponse.nsrsbh);
                dicList.Add("gfnsrsbh", PublicFuction.CNullToStr(CustomerTaxCode));
                dicList.Add("gfmc", billTitle);
                dicList.Add("gfyhmczh", PublicFuction.CNullToStr(CustomerBankAccount));
                dicList.Add("gfdzdh", PublicFuction.CNullToStr(CustomerAddressPhone));
                // The total is written with the default decimal ToString, not the "0.00" format
                // used on each line.
                dicList.Add("jehj", totalAmount.ToString());//价税合计
                dicList.Add("spobj", strSpobj.ToString());//商品明细
                dicList.Add("phone", "");//传递此字段则优先发短信//手机号
                dicList.Add("email", "");//邮件//传递此字段则优先发邮件
                dicList.Add("wechat", "");//微信//传递此字段则优先推送
                // Issuer fallback order: KPRUserName if non-empty, otherwise the logged-in user's
                // name if non-empty, otherwise "admin". The skr and fhr fields below use the same
                // rule with their own name properties.
                dicList.Add("kpr", PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName));
                dicList.Add("skr", PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName));
                dicList.Add("fhr", PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName));
                dicList.Add("memo", billRemark);
                // pkey comes from the token response returned by GetTCISToken, so that call has to
                // succeed before this dictionary is usable.
                dicList.Add("pkey", objectResponse.pkey);
                dicList.Add("type", "00XX0200");
                dicList.Add("taxType", "1");
                #endregion
                #region MyClass
                // This typed object mirrors the dictionary field for field (taxType is an int here
                // but the string "1" in the dictionary); it is serialized only to produce the log
                // text below.
                TCISDZFPRequest.xfnsrsbh = objectResponse.nsrsbh;
                TCISDZFPRequest.gfnsrsbh = PublicFuction.CNullToStr(CustomerTaxCode);
                TCISDZFPRequest.gfmc = billTitle;
                TCISDZFPRequest.gfyhmczh = PublicFuction.CNullToStr(CustomerBankAccount);
                TCISDZFPRequest.gfdzdh = PublicFuction.CNullToStr(CustomerAddressPhone);
                TCISDZFPRequest.jehj = totalAmount.ToString();//价税合计
                TCISDZFPRequest.spobj = strSpobj.ToString();//商品明细
                TCISDZFPRequest.phone = "";//传递此字段则优先发短信//手机号
                TCISDZFPRequest.email = "";//邮件//传递此字段则优先发邮件
                TCISDZFPRequest.wechat = "";//微信//传递此字段则优先推送
                TCISDZFPRequest.kpr = PublicFuction.CNullToStr(KPRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(KPRUserName);
                TCISDZFPRequest.skr = PublicFuction.CNullToStr(SKRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(SKRUserName);
                TCISDZFPRequest.fhr = PublicFuction.CNullToStr(FHRUserName) == "" ? PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName : PublicFuction.CNullToStr(FHRUserName);
                TCISDZFPRequest.memo = billRemark;
                TCISDZFPRequest.pkey = objectResponse.pkey;
                TCISDZFPRequest.type = "00XX0200";
                TCISDZFPRequest.taxType = 1;
                #endregion
                endpoint_url = JsonConvert.SerializeObject(TCISDZFPRequest);
                // The log line records the title, the payment and prepayment IDs, and the JSON of
                // the request object.
                InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票[开具电子发票]请求报文发票明细:" + endpoint_url);
            }
            #endregion
            return dicList;
        }
        /// <summary>
        /// 获取请求密钥
        /// </summary>
        /// <returns></returns>
        public ObjectResponse GetTCISToken(HouseTaxInfo houseTaxInfo)
        {
            #region 初始化
            // If no token server is configured, this empty object is returned without any HTTP
            // call.
            ObjectResponse returnObject = new ObjectResponse();
            string resultMessage = "";
            string AppID = string.Empty;
            string AppKey = string.Empty;
            SystemParamValue systemParamValue = new SystemParamValue();
            // Credentials on the house tax record take priority; system parameters in group
            // "3035200605" fill in only the ones that are null or empty.
            AppID = houseTaxInfo.AppID;
            AppKey = houseTaxInfo.AppKey;
            if (string.IsNullOrEmpty(AppID))
            {
                AppID = systemParamValue.getParamValue("3035200605", "6");//应用ID
            }
            if (string.IsNullOrEmpty(AppKey))
            {
                AppKey = systemParamValue.getParamValue("3035200605", "7");//应用KEY
            }
            string getokenServer = systemParamValue.getParamValue("3035200605", "5");//开放平台接口getToken
            if (!string.IsNullOrEmpty(getokenServer))
            {
                TCISDZFPResponse tCISDZFPResponse = new TCISDZFPResponse();
                // The token path is appended to the configured base address, so the parameter
                // should hold the base without this path.
                string endpoint_url = getokenServer + "/advSer/getToken";//开放平台接口地址
                Dictionary<string, string> dicList = new Dictionary<string, string>();
                // The form body carries the real secret; the separate request object below exists
                // only for logging.
                dicList.Add("appId", AppID);
                dicList.Add("appSecret", AppKey);
                GetTokenRequest getTokenRequest = new GetTokenRequest();
                getTokenRequest.appId = AppID;
                // For logging, a non-empty secret is replaced by asterisks, and a null or empty
                // one is logged as it is.
                getTokenRequest.appSecret = string.IsNullOrEmpty(AppKey) ? AppKey : "******";
                string tCISDZFPGetTokenJson = JsonConvert.SerializeObject(getTokenRequest);
                InsertSystemLog("url:" + endpoint_url + ",电子发票[获取请求密钥]请求报文:" + tCISDZFPGetTokenJson);
                // Both the request and the raw response are written to the system log around the
                // POST.
                string responsedata = DoHttpPost.DoPost(dicList, endpoint_url);
                InsertSystemLog("url:" + endpoint_url + ",电子发票[获取请求密钥]返回报文:" + responsedata);
                tCISDZFPResponse = JsonConvert.DeserializeObject<TCISDZFPResponse>(responsedata);
                // Success requires code "1" and a non-null map; any other reply throws with the
                // service message, so callers never receive a partial token.
                if (tCISDZFPResponse.code == "1" && tCISDZFPResponse.map != null)
                {
                    returnObject = tCISDZFPResponse.map;
                }
                else
                {
                    throw new Exception("获取电子发票请求密钥失败：" + tCISDZFPResponse.message);
                }
            }
            #endregion
            return returnObject;
        }
        /// <summary>
        /// 电子发票接口[开具电子发票]
        /// 1.缴款数据 预存数据发票开具
        /// </summary>
        /// <param name="FPQQLSH"></param>
        /// <param name="billTitle"></param>
        /// <param name="paymentIDs"></param>
        /// <param name="preIDs"></param>
        /// <param name="SessionID"></param>
        /// <returns></returns>
        public WyglClass.evlaZa.ReturnElectronice PostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            // Forwards to the six-argument overload with 0 as the final argument.
            return PostDZFPBillInfA9(FPQQLSH, billTitle, paymentIDs, preIDs, SessionID, 0);
        }

        /// <summary>
        /// 物业发票对接
        /// </summary>
        /// <param name="FPQQLSH">发票流水号</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">交费明细</param>
        /// <param name="preIDs">预存款明细</param>
        /// <param name="SessionID">交费流水号</param>
        /// <param name="DBID">物业公司代码</param>
        /// <returns></returns>
        public WHHZMResponse WHPostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID)
        {
            string qymc = string.Empty;
            string FPKJ_XMXX = string.Empty;
            string FPQZ_XMXX = string.Empty;

            // With no payment IDs the seller tax settings come from the prepayment rows, otherwise
            // from the payment rows; both lookups take DBID.
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs, DBID);
            }
            int state = 1; //正数发票
            string billRemark = "";//发票备注
            double dealAmount = 0;//不含税
            double taxAmount = 0;//税额
            double totalAmount = 0;//价税合计
            // BDJY becomes "1" as soon as any row is negative and never resets, so one red line
            // makes the whole request a red invoice (KPLX).
            string BDJY = "0";
            string baseRemark = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rm = new ReturnCode();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);//缴款明细Id集合
            parameterList.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);//流水号SessionID
            parameterList.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);//预收款明细IDs
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);//用户ID
            // DBID above 1 routes the procedure to that company's database through a connection
            // built from a decrypted connection string; 0 and 1 use the default data source.
            if (DBID > 1)
            {
                string _strConn = SubConnStringRouteByDBID(DBID);
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(_strConn));
                rm = DataSource.RunProc(conn, "Charge_Bill_DisplayForDZFP", parameterList, dt);
            }
            else
            {
                rm = DataSource.RunProc("Charge_Bill_DisplayForDZFP", parameterList, dt);
            }
            if (rm.Code > 0)
            {//Charge_Bill_DisplayForDZFP
                // Each row appends one FP_KJMX block to the issuing XML, one FPQZ_XMXX block to
                // the signing fragment, and one entry to the plain-text remark.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    decimal BillFund = PublicFuction.CNullToDec(dr["BillFund"]);
                    // As in GetRequeset, a set original invoice number turns positive amounts
                    // negative for a red reversal.
                    if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM) != "")//红冲发票
                    {
                        BillFund = 0 - BillFund;
                    }
                    state = 1;
                    if (BillFund < 0) //负数发票悬着红色
                    {
                        state = -1;
                        BDJY = "1";
                    }
                    string TaxRateStr = (PublicFuction.CNullToDec(dr["TaxRate"]) / 100).ToString("0.00");
                    string SPMC = PublicFuction.CNullToStr(dr["ChargeItemName"]); //项目名称
                    // The item name is prefixed with the tax category name between asterisks:
                    // category "A" and item "B" give "*A*B".
                    string SPMC_SWBMQJ = "*" + PublicFuction.CNullToStr(dr["GoodsTaxName"]) + "*" + PublicFuction.CNullToStr(dr["ChargeItemName"]); //项目名称--税务编码区间
                    string SM = ""; //说明
                    string SL = TaxRateStr; //税率
                    string GGXH = ""; //规格型号
                    string JLDW = ""; //计量单位
                    // Quantity is +1 or -1, so quantity times unit price equals the line amount:
                    // -1 × 94.34 = -94.34 for a red line.
                    double SPSL = double.Parse(state.ToString()); //数量--处理"红字"发票问题，使用state变量
                    // The unit price is the untaxed amount without the sign; rounding to two
                    // decimals through a string before parsing as double keeps each value at two
                    // places.
                    double SPDJ = double.Parse(PublicFuction.CNullToDec(dr["NotTaxAmount"]).ToString("0.00")); //单价
                    double SPJE = double.Parse((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * state).ToString("0.00"));//金额--处理"红字"发票问题，使用state变量
                    string FPHXZ = "0"; //发票行性质 0正常行 1折扣行 2被折扣行
                    // HSJBZ says prices exclude tax, matching SPDJ and SPJE, which are the untaxed
                    // amounts.
                    string HSJBZ = "0"; //含税价标志 0不含税(默认) 1含税
                    double SE = double.Parse((PublicFuction.CNullToDec(dr["TaxAmount"]) * state).ToString("0.00"));//税额--处理"红字"发票问题，使用state变量
                    string SPBM = PublicFuction.CNullToStr(dr["GoodsTaxNo"]); //税收分类编码(商品编码)
                    string ZXBM = ""; //简体中文编码
                    char YHZCBS = '0'; //优惠政策标识 0使用 1不使用
                    string LSLBS = ""; //零税率标识
                    string ZZSTSGL = "";//增值税特殊管理 优惠政策

                    // Rows with a positive usage get meter readings in the remark; other rows show
                    // Amount labelled as area.
                    if (PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]) > 0)
                    {
                        string degreeRemark = ",上期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[i]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[i]["UseDegrees"]).ToString("0.00");
                        // The remark shows BillFund straight from the row, so it has the stored
                        // sign even when the invoice line was negated.
                        baseRemark += PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + degreeRemark + ",单价:" + PublicFuction.CNullToDec(dt.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00");
                    }
                    else
                    {
                        baseRemark += PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToDec(dt.Rows[i]["Amount"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(dt.Rows[i]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]).ToString("0.00");
                    }
                    // A CalcDate of "-" means no billing period, and the entry just ends with ";".
                    if (PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) == "-")
                    {
                        baseRemark += ";";
                    }
                    else
                    {
                        baseRemark += ",周期：" + PublicFuction.CNullToStr(dt.Rows[i]["CalcDate"]) + ";";
                    }

                    // Totals add the already rounded per-row values, so the header sums match the
                    // two-decimal line amounts exactly.
                    dealAmount += double.Parse((PublicFuction.CNullToDec(dr["NotTaxAmount"]) * state).ToString("0.00"));//不含税
                    taxAmount += double.Parse((PublicFuction.CNullToDec(dr["TaxAmount"]) * state).ToString("0.00"));//税额
                    totalAmount += double.Parse(((PublicFuction.CNullToDec(dr["NotTaxAmount"]) + PublicFuction.CNullToDec(dr["TaxAmount"])) * state).ToString("0.00"));//价税合计
                    //电子发票output
                    FPKJ_XMXX += "<FP_KJMX>";
                    FPKJ_XMXX += getXmlNode("SPMC", SPMC_SWBMQJ);
                    FPKJ_XMXX += getXmlNode("SM", SM);
                    FPKJ_XMXX += getXmlNode("SL", SL);
                    FPKJ_XMXX += getXmlNode("GGXH", GGXH);
                    FPKJ_XMXX += getXmlNode("JLDW", JLDW);
                    FPKJ_XMXX += getXmlNode("SPSL", SPSL.ToString());
                    FPKJ_XMXX += getXmlNode("SPDJ", SPDJ.ToString());
                    FPKJ_XMXX += getXmlNode("SPJE", SPJE.ToString());
                    FPKJ_XMXX += getXmlNode("FPHXZ", FPHXZ.ToString());
                    FPKJ_XMXX += getXmlNode("HSJBZ", HSJBZ.ToString());
                    FPKJ_XMXX += getXmlNode("SE", SE.ToString());
                    FPKJ_XMXX += getXmlNode("SPBM", SPBM);
                    FPKJ_XMXX += getXmlNode("ZXBM", ZXBM);
                    FPKJ_XMXX += getXmlNode("YHZCBS", YHZCBS.ToString());
                    FPKJ_XMXX += getXmlNode("LSLBS", LSLBS);
                    FPKJ_XMXX += getXmlNode("ZZSTSGL", ZZSTSGL);
                    FPKJ_XMXX += "</FP_KJMX>";
                    //base64不支持xml中带有大于号，小于号
                    FPQZ_XMXX += "<FPQZ_XMXX>";
                    FPQZ_XMXX += getXmlNode("XMMC", SPMC_SWBMQJ); //项目名称FPKJ_XMXX.SPMC
                    FPQZ_XMXX += getXmlNode("GGXH", GGXH); //规格型号
                    FPQZ_XMXX += getXmlNode("DW", JLDW); //单位
                    FPQZ_XMXX += getXmlNode("XMSL", SPSL.ToString()); //项目数量
                    FPQZ_XMXX += getXmlNode("XMDJ", SPDJ.ToString()); //项目单价
                    FPQZ_XMXX += getXmlNode("XMJE", SPJE.ToString()); //项目金额
                    FPQZ_XMXX += getXmlNode("SL", SL); //税率
                    FPQZ_XMXX += getXmlNode("SE", SE.ToString()); //税额
                    FPQZ_XMXX += getXmlNode("HSBZ", HSJBZ); //含税标志
                    FPQZ_XMXX += getXmlNode("FPHXZ", FPHXZ); //发票行性质
                    FPQZ_XMXX += getXmlNode("SPBM", SPBM); //商品编码
                    FPQZ_XMXX += getXmlNode("YHZCBS", YHZCBS.ToString()); //优惠政策标识
                    FPQZ_XMXX += getXmlNode("LSLBS", LSLBS); //零税率标识
                    FPQZ_XMXX += getXmlNode("ZZSTSGL", ZZSTSGL); //增值税特殊管理
                    FPQZ_XMXX += "</FPQZ_XMXX>";
                }
            }
            // When a payment has no user remark, the remark is the house list, ";", and the
            // per-row details with the final ";" removed.
            if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")//缴费使用 房间列表代替 业主名长了票面显示不全
            {
                if (baseRemark != "") //除去尾部的;
                {
                    baseRemark = baseRemark.Substring(0, baseRemark.Length - 1);
                }
                billRemark = GetHouseList(paymentIDs, DBID) + ";" + baseRemark;

            }
            else
            {
                // Otherwise any house list comes first, followed by the user remark.
                if (PublicFuction.CNullToStr(paymentIDs) != "")	//缴费使用 房间列表代替 业主名长了票面显示不全
                {
                    billRemark = GetHouseList(paymentIDs, DBID) + ";";
                }
                billRemark += PublicFuction.CNullToStr(BillRemark);
            }
            // For a red invoice all of that is replaced by a reference to the original invoice
            // code and number.
            if (BDJY == "1")
            {
                billRemark = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
            // The remark is cut to its first 100 characters, whichever branch built it.
            if (billRemark.Length > 100)
            {
                billRemark = billRemark.Substring(0, 100);
            }
           
            string XSF_MC = houseTaxInfo.CompanyName; //销售方名称
            string XSF_NSRSBH = houseTaxInfo.TaxNo; //销售方纳税人识别号
            string GMF_MC = PublicFuction.CNullToStr(billTitle);//购买方名称
            string GMF_NSRSBH = PublicFuction.CNullToStr(CustomerTaxCode);//购买方纳税人识别号
            string GMF_YHZH = PublicFuction.CNullToStr(CustomerBankAccount);//购买方银行账号
            string GMF_DZDH = PublicFuction.CNullToStr(CustomerAddressPhone);//购买方及地址电话
            // The seller's bank and address fields each join two settings with a single space.
            string XSF_YHZH = houseTaxInfo.BankName + " " + houseTaxInfo.BankNo;// 销售方开户银行账号
            string XSF_DZDH = houseTaxInfo.Address + " " + houseTaxInfo.LinkPhone;// 销售方地址电话
            string FPZL_DM = "51"; //发票种类代码
            string YFP_DM = PublicFuction.CNullToStr(YFPDM); //原发票代码
            string YFP_HM = PublicFuction.CNullToStr(YFPHM); //原发票号码
            string BZ = billRemark; //备注
            // Unlike GetRequeset, the fallback here checks UserID > 0 rather than whether the user
            // name is empty, before falling back to "admin".
            string KPY = PublicFuction.CNullToStr(KPRUserName) == "" ? SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin" : PublicFuction.CNullToStr(KPRUserName);//开票员
            string FHR = PublicFuction.CNullToStr(FHRUserName) == "" ? SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin" : PublicFuction.CNullToStr(FHRUserName); //复核人
            string SKY = PublicFuction.CNullToStr(SKRUserName) == "" ? SystemUsers.UserID > 0 ? SystemUsers.UserName : "admin" : PublicFuction.CNullToStr(SKRUserName);//收款员
            string XMQD = "0"; //清单标志
            // The invoice type follows BDJY: "0" for a normal invoice, "1" once any line was
            // negative.
            string KPLX = BDJY; //开票类型 0正票 1红票
            string TaxPublicQuantify = "18.0"; //编码表版本号


            // The issuing XML carries buyer and seller details, the original invoice reference,
            // the three totals and the FP_KJMX item blocks.
            qymc = "<REQUEST_FPKJ class=\"REQUEST_FPKJ\">";
            qymc += getXmlNode("GHFMC", GMF_MC);
            qymc += getXmlNode("GHF_NSRSBH", GMF_NSRSBH);
            qymc += getXmlNode("FKFKHYH_FKFYHZH", GMF_YHZH);
            qymc += getXmlNode("FKFDZ_FKFDH", GMF_DZDH);
            qymc += getXmlNode("XHFKHYH_SKFYHZH", XSF_YHZH);
            qymc += getXmlNode("XHFDZ_XHFDH", XSF_DZDH);
            qymc += getXmlNode("FPZL_DM", FPZL_DM);
            qymc += getXmlNode("YFP_DM", YFP_DM);
            qymc += getXmlNode("YFP_HM", YFP_HM);
            qymc += getXmlNode("BZ", BZ);
            qymc += getXmlNode("KPY", KPY);
            qymc += getXmlNode("FHR", FHR);
            qymc += getXmlNode("SKY", SKY);
            qymc += getXmlNode("FPQQLSH", FPQQLSH);
            qymc += getXmlNode("KPLX", KPLX);
            // The doubles are written with the default ToString, so a total of 100 appears as
            // "100" and not "100.00".
            qymc += getXmlNode("JSHJ", totalAmount.ToString());
            qymc += getXmlNode("HJJE", dealAmount.ToString());
            qymc += getXmlNode("HJSE", taxAmount.ToString());
            qymc += getXmlNode("BMB_BBH", TaxPublicQuantify);
            qymc += "<FP_KJMXS class=\"FP_KJMX;\" size=\"1\">";
            qymc += FPKJ_XMXX;
            qymc += "</FP_KJMXS>";
            qymc += "</REQUEST_FPKJ>";

            //开票base64处理
            string base64Result = "";
            // The whole issuing XML is Base64-encoded and placed in the envelope's content node
            // below, so its markup doesn't clash with the envelope.
            base64Result = ToBase64String(qymc);
            string billDeliverFPJY = ""; //发票交验串
            // The request time uses the format "yyyy-MM-dd HH:mm:ss fff", which includes
            // milliseconds.
            string diskTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
            billDeliverFPJY = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            billDeliverFPJY += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
            billDeliverFPJY += "<globalInfo>";
            billDeliverFPJY += getXmlNode("appId", "ZZSDZFP");
            billDeliverFPJY += getXmlNode("interfaceCode", "EI.FPKJ.U.EC.INTRA");
            billDeliverFPJY += getXmlNode("userName", XSF_NSRSBH);
            billDeliverFPJY += getXmlNode("passWord", "");
            billDeliverFPJY += getXmlNode("requestCode", "");
            billDeliverFPJY += getXmlNode("requestTime", diskTime);
            billDeliverFPJY += getXmlNode("responseCode", "");
            // The request serial number is also used as the data exchange ID, so the same value
            // identifies both the envelope and the invoice inside it.
            billDeliverFPJY += getXmlNode("dataExchangeId", FPQQLSH);
            billDeliverFPJY += getXmlNode("fjh", "1");//分机号
            billDeliverFPJY += getXmlNode("jqbh", "");
            billDeliverFPJY += "</globalInfo>";
            billDeliverFPJY += "<returnStateInfo>";
            billDeliverFPJY += getXmlNode("returnCode", "0000");
            billDeliverFPJY += getXmlNode("returnMessage", "");
            billDeliverFPJY += "</returnStateInfo>";
            billDeliverFPJY += "<Data>";
            billDeliverFPJY += "<dataDescription>";
            billDeliverFPJY += getXmlNode("zipCode", "0");
            // Zip and encryption flags are both "0", which matches the content being plain Base64
            // of uncompressed XML.
            billDeliverFPJY += getXmlNode("encryptCode", "0");
            billDeliverFPJY += getXmlNode("codeType", "0");
            billDeliverFPJY += "</dataDescription>";
            billDeliverFPJY += getXmlNode("content", base64Result);
            billDeliverFPJY += "</Data>";
            billDeliverFPJY += "</interface>";

            //发票金额  纯文本
            string fpqz = "";
            // This header of request, seller, buyer, issuer and total fields is not sent in the
            // envelope; it goes to WHHZMDealResponse together with the per-item FPQZ_XMXX blocks.
            fpqz = "<REQUEST_FPQZ class=\"REQUEST_FPQZ\">";
            fpqz += getXmlNode("FPQZ_INFO", "U0pMWQIwNgNGUExYAjE=");
            fpqz += "<FPQZ_FPT class=\"FPQZ_FPT\">";
            fpqz += getXmlNode("FPQQLSH", FPQQLSH); //发票请求流水号
            fpqz += getXmlNode("KPLX", KPLX); //开票类型 0正票 1红票
            fpqz += getXmlNode("BMB_BBH", TaxPublicQuantify); //编码表版本号
            fpqz += getXmlNode("QD_BZ", XMQD); //清单标志
            fpqz += getXmlNode("XSF_NSRSBH", XSF_NSRSBH); //销售方纳税人识别号
            fpqz += getXmlNode("XSF_MC", XSF_MC); //销售方名称
            fpqz += getXmlNode("XSF_DZDH", XSF_DZDH); //销售方地址电话
            fpqz += getXmlNode("XSF_YHZH", XSF_YHZH); //销售方银行账号
            fpqz += getXmlNode("GMF_NSRSBH", GMF_NSRSBH); //购买方纳税人识别号
            fpqz += getXmlNode("GMF_MC", GMF_MC); //购买方名称
            fpqz += getXmlNode("GMF_DZDH", GMF_DZDH); //购买方地址电话
            fpqz += getXmlNode("GMF_YHZH", GMF_YHZH); //购买方银行账号
            fpqz += getXmlNode("KPR", KPY); //开票人
            fpqz += getXmlNode("SKR", SKY); //收款人
            fpqz += getXmlNode("FHR", FHR); //复核人
            fpqz += getXmlNode("JSHJ", totalAmount.ToString()); //价税合计

            // The envelope is sent to the web service's eiInterface method, which returns the
            // reply as a string.
            WyglClass.IEInvWebService.IEInvWebService webService = new WyglClass.IEInvWebService.IEInvWebService();
            dbLog.LogMessage("电子发票请求:" + billDeliverFPJY);
            // The full request is logged before the call. A valnetro failure propagates as an
            // exception and no response is processed.
            string sXML = webService.eiInterface(billDeliverFPJY);

            WHHZMResponse returnObject = new WHHZMResponse();
            // The row count goes to the response handler; if the procedure failed, dt is empty and
            // the count is 0.
            int djmx_count = dt.Rows.Count;
            //处理webservice返回json
            WHHZMDealResponse(sXML, returnObject, fpqz, FPQZ_XMXX, XSF_NSRSBH, FPQQLSH, djmx_count, BZ);

            return returnObject;
        }
        #endregion
    }
}
