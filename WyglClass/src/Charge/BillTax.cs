/*
 * Builds and sends electronic invoice requests, and queries and updates invoice usage records
 * through stored procedures. The search and delete methods parse a '§'/'￡' delimited condition
 * string or an ID, add the session user, run a procedure, and turn any "code|message" result row
 * into the returned ReturnCode. PostDZFPBillInfo chains GetHouseTaxSetting, GetRequesetXml,
 * GetPaymentDetailInfo and GetContentXml to build a Base64-wrapped XML request, then posts it and
 * hands the reply to DealResponse. The customer and reissue fields set by the constructors must be
 * filled before PostDZFPBillInfo runs, because GetPaymentDetailInfo and GetContentXml read them
 * while building the request.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using BelleRia.Service;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        public string CustomerTaxCode;//客户税号
        public string CustomerAddressPhone;//客户地址电话
        public string CustomerBankAccount;//客户银行账号
        public string BillRemark;//发票备注
        public string MobilePhone;//手机
        /// <summary>
        /// Only the reissue constructor sets YFPHM and YFPDM to caller values. GetPaymentDetailInfo
        /// negates positive amounts while YFPHM is non-empty, and GetContentXml sends both fields
        /// as YFP_HM and YFP_DM.
        /// </summary>
        public string YFPHM;
        public string YFPDM;
        /// <summary>
        /// These three names feed the KPR, FHR and SKR nodes. When a name is empty, GetContentXml
        /// uses the logged-in user name instead, and "admin" if that is empty too.
        /// </summary>
        public string KPRUserName;
        public string FHRUserName;
        public string SKRUserName;
        /// <summary>
        /// 构造函数
        /// </summary>
        public BillTax()
        {
            // The three operator names are not assigned here, so GetContentXml uses its fallback
            // names for them.
            YFPHM = "";
            YFPDM = "";
            CustomerTaxCode = "";
            CustomerAddressPhone = "";
            CustomerBankAccount = "";
            BillRemark = "";
            MobilePhone = "";
        }
        /// <summary>
        /// Sets everything needed for a normal invoice. YFPHM stays empty, so amounts keep their
        /// database sign.
        /// </summary>
        public BillTax(string TaxCode, string AddressPhone, string BankAccount, string Remark, string kPRUserName, string fHRUserName, string sKRUserName, string mobilePhone)
        {
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = Remark;
            YFPHM = "";
            YFPDM = "";
            KPRUserName = kPRUserName;
            FHRUserName = fHRUserName;
            SKRUserName = sKRUserName;
            MobilePhone = mobilePhone;
        }
        //电子发票重开构造函数
        public BillTax(string yFPHM, string yFPDM, string TaxCode, string AddressPhone, string BankAccount)
        {
            // Fills only the reissue keys and buyer details. The remark is forced empty and the
            // operator names are left unassigned, so the fallback names apply.
            YFPHM = yFPHM;
            YFPDM = yFPDM;
            CustomerTaxCode = TaxCode;
            CustomerAddressPhone = AddressPhone;
            CustomerBankAccount = BankAccount;
            BillRemark = "";
        }
        /// <summary>
        /// 字符串转为HashTable
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Splits the text into pairs on p_1, then splits each pair into key and value on p_2.
            // For example "Title￡abc§BillCode￡001" becomes {Title: "abc", BillCode: "001"}. Only
            // values are URL-decoded, never keys.
            char[] char1 = { p_1 };
            char[] char2 = { p_2 };
            string[] STR1 = new string[0];
            Hashtable object1 = new Hashtable();
            STR1 = condition_string.Split(char1);
            for (int i = 0; i <= STR1.Length - 1; i++)
            {
                // Every segment must contain p_2. A segment without it, such as an empty trailing
                // segment after a final p_1, makes index [1] throw IndexOutOfRangeException.
                string p_str1 = STR1[i].Split(char2)[0];
                string p_str2 = STR1[i].Split(char2)[1];
                if (need_decode)
                    p_str2 = HttpUtility.UrlDecode(p_str2);
                // A segment with an empty key, such as "￡x", is skipped. Its value has already
                // been decoded but is discarded.
                if (p_str1.Length == 0) continue;
                // Hashtable.Add throws ArgumentException if the same key appears twice in the
                // condition string.
                object1.Add(p_str1, p_str2);
            }
            return object1;
        }

        #region 发票使用查询

        public DataTable BillTaxSearch(string Condition)
        {
            Hashtable object1 = new Hashtable();
            object1 = StringToHashTable(Condition, '§', '￡', true);
            // The session user always replaces any UserID sent in the condition text, so callers
            // cannot query as another user.
            object1["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList parList = new ParameterList();

            parList.addParameter("@Title", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(object1["Title"]));//查询的发票客户名称
            // The page sends the status list joined with '∝'. For example "-2∝-1" reaches the
            // procedure as "-2,-1".
            parList.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(object1["IsCanceled"]).Replace("∝", ",")); //发票非正常使用情况 -2,-1 
            parList.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["BillCode"]));
            parList.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["BeginBillNum"]));
            parList.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["EndBillNum"]));
            // A missing or non-numeric OpUserID reaches the procedure as the result of CNullToInt.
            parList.addParameter("@OpUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(object1["OpUserID"]));
            parList.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(object1["BeginOpDate"]));
            parList.addParameter("@EndOpDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(object1["EndOpDate"]));
            parList.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(object1["UserID"]));
            DataTable mydt = new DataTable();
            // The procedure fills mydt directly. The ReturnCode is not checked, so a failed call
            // returns an empty or partial table.
            ReturnCode rtn = DataSource.RunProc("Charge_Bill_BillTaxSearch", parList, mydt);
            return mydt;
        }

        public DataTable BillTaxDetailSearch(string Condition)
        {
            Hashtable object1 = new Hashtable();
            object1 = StringToHashTable(Condition, '§', '￡', true);
            // As in BillTaxSearch, the session user overrides any UserID in the condition.
            object1["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList parList = new ParameterList();

            parList.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(object1["IsCanceled"]).Replace("∝", ",")); //发票非正常使用情况 -2,-1 
            parList.addParameter("@BillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["BillCode"]));
            parList.addParameter("@BeginBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["BeginBillNum"]));
            parList.addParameter("@EndBillNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["EndBillNum"]));
            parList.addParameter("@DealUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(object1["DealUserID"]));
            parList.addParameter("@BeginUsedDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(object1["BeginUsedDate"]));
            parList.addParameter("@EndUsedDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(object1["EndUsedDate"]));
            parList.addParameter("@BillTaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(object1["BillTaxID"]));
            parList.addParameter("@EmptyBillCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["EmptyBillCode"]));
            parList.addParameter("@BillClass", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(object1["BillClass"]));
            parList.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(object1["UserID"]));
            DataTable mydt = new DataTable();
            ReturnCode rtn = DataSource.RunProc("Charge_Bill_BillTaxDetailSearch", parList, mydt);
            return mydt;
        }



        #endregion

        #region 发票使用删除


        public ReturnCode TaxDelete(string ID)
        {
            DataTable tab = new DataTable();
            ReturnCode rtn = new ReturnCode();
            try
            {
                ParameterList parlist = new ParameterList();
                parlist.addParameter("@BillTaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session user ID is passed as a string to an Int parameter, so conversion is
                // left to the parameter layer.
                parlist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string procName = "Charge_Bill_TaxDelete";

                // The procedure signals a business failure through its first result row rather
                // than through rtn.
                rtn = DataSource.RunProc(procName, parlist, tab);

                #region 删除失败

                if (tab != null && tab.Rows.Count > 0)
                {
                    string pubID = tab.Rows[0][0].ToString();
                    // Failure text has the form "code|message". IndexOf > 0 requires at least one
                    // character before the pipe, so "-1|text" sets Code -1 and Summary "text",
                    // while "|text" or text without a pipe leaves rtn as returned by RunProc. Only
                    // the part up to the second pipe becomes Summary.
                    if (pubID.IndexOf("|") > 0)
                    {
                        rtn.Code = PublicFuction.CNullToInt(pubID.Split('|')[0]);
                        rtn.Summary = pubID.Split('|')[1];
                    }
                }

                #endregion
            }
            catch (Exception err)
            {
                // Any exception, including one from RunProc, is reported as Code -999 with the
                // message passed through GetReplacedMessage.
                rtn.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtn.Code = -999;
            }

            return rtn;
        }
        public ReturnCode TaxDetailDelete(string ID)
        {
            DataTable tab = new DataTable();
            ReturnCode rtn = new ReturnCode();
            try
            {
                ParameterList parlist = new ParameterList();
                parlist.addParameter("@BillTaxDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // Same flow as TaxDelete, but keyed on a detail row ID and calling the
                // detail-delete procedure.
                parlist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string procName = "Charge_Bill_TaxDetailDelete";

                rtn = DataSource.RunProc(procName, parlist, tab);

                #region 删除失败

                if (tab != null && tab.Rows.Count > 0)
                {
                    string pubID = tab.Rows[0][0].ToString();
                    if (pubID.IndexOf("|") > 0)
                    {
                        rtn.Code = PublicFuction.CNullToInt(pubID.Split('|')[0]);
                        rtn.Summary = pubID.Split('|')[1];
                    }
                }

                #endregion
            }
            catch (Exception err)
            {
                rtn.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtn.Code = -999;
            }

            return rtn;
        }
        public ReturnCode TaxSubmitCheck(string ID, string IsSubmitCheck)
        {
            DataTable tab = new DataTable();
            ReturnCode rtn = new ReturnCode();
            try
            {
                ParameterList parlist = new ParameterList();
                parlist.addParameter("@BillTaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // IsSubmitCheck is passed unconverted as a string into a TinyInt parameter. The
                // parsing of the result row matches TaxDelete.
                parlist.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                parlist.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string procName = "Charge_Bill_TaxSubmitCheck";

                rtn = DataSource.RunProc(procName, parlist, tab);

                #region 提交失败

                if (tab != null && tab.Rows.Count > 0)
                {
                    string pubID = tab.Rows[0][0].ToString();
                    if (pubID.IndexOf("|") > 0)
                    {
                        rtn.Code = PublicFuction.CNullToInt(pubID.Split('|')[0]);
                        rtn.Summary = pubID.Split('|')[1];
                    }
                }

                #endregion
            }
            catch (Exception err)
            {
                rtn.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                rtn.Code = -999;
            }

            return rtn;
        }
        #endregion

        public DataTable BillTaxDetailBillDetailSearch(string Condition)
        {
            Hashtable object1 = new Hashtable();
            object1 = StringToHashTable(Condition, '§', '￡', true);
            object1["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            // The detail ID passes through CNullToInt before it is concatenated, so only the
            // resulting integer text enters the query. The session UserID set above is not used in
            // this query.
            string sql = "select * from Bill_BillTaxDetail_BillDetail with (nolock) " + 
                " where BillTaxDetailID = " + PublicFuction.CNullToInt(object1["BillTaxDetailID"]).ToString();

            DataTable mydt = new DataTable();
            DataSource.Query(sql, null, mydt);
            return mydt;
        }
        /// <summary>
        /// 电子发票开票
        /// </summary>
        /// <param name="FPQQLSH">发票请求流水号:先前台解析缴款明细ID到billUsedIDs</param>
        /// <param name="billTitle">发票抬头</param>
        /// <param name="paymentIDs">缴款明细ID</param>
        /// <param name="preIDs">预收款冲抵明细ID</param>
        /// <param name="SessionID">Session记录</param>
        public DZFPResponse PostDZFPBillInfo(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID)
        {
            // ReturnCode starts at -1 and becomes 0 only when GetPaymentDetailInfo succeeds, so
            // the HTTP call below is skipped when building the invoice lines fails.
            DZFPResponse response = new DZFPResponse();
            response.ReturnCode = -1;
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // With no payment IDs, the tax settings are looked up from the prepayment IDs instead.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                houseTaxInfo = GetHouseTaxSetting2(preIDs);
            }
            else
            {
                houseTaxInfo = GetHouseTaxSetting(paymentIDs);
            }
            //组装发票报文 同时只能开一个发票
            string requestXml = GetRequesetXml(houseTaxInfo, paymentIDs, preIDs, billTitle, response, SessionID, FPQQLSH);
            if (response.ReturnCode == 0)
            {
                SystemParamValue systemParamValue = new SystemParamValue();
                // The endpoint URL is read from the system parameter table on every call, under
                // the shown key pair.
                string serverUrl = systemParamValue.getParamValue("3035200605", "5");
                string responseStr = string.Empty;
                try
                {
                    responseStr = DoPostHttps.DoHttpPost(requestXml, serverUrl); //请求接口
                    InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseStr);
                }
                catch(Exception ex)
                {
                    // Only the first post is guarded. If this retry also throws, the exception
                    // leaves the method.
                    System.Threading.Thread.Sleep(2000); //如果URL链接失败，执行重试
                    responseStr = DoPostHttps.DoHttpPost(requestXml, serverUrl); //请求接口
                    InsertSystemLog("发票抬头（重试）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseStr);
                }
                // A second retry runs only when the reply exactly equals this connection-failure
                // text returned by DoHttpPost.
                if (responseStr == "无法连接到远程服务器")
                {
                    System.Threading.Thread.Sleep(2000); //如果URL链接失败，执行重试
                    responseStr = DoPostHttps.DoHttpPost(requestXml, serverUrl); //请求接口
                    InsertSystemLog("发票抬头（重试2）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseStr);
                }
                try
                {
                    XmlDocument responseDoc = new XmlDocument(); //解析请求接口返回的报文
                    // This parse serves only as a check that the reply is XML. The parsed document
                    // is discarded, and on failure one more post is made without parsing its
                    // result again.
                    responseDoc.LoadXml(responseStr);
                }
                catch (Exception ex)
                {
                    System.Threading.Thread.Sleep(2000); //如果URL链接失败，执行重试
                    responseStr = DoPostHttps.DoHttpPost(requestXml, serverUrl); //请求接口
                    InsertSystemLog("发票抬头（重试3）:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票返回报文:" + responseStr);
                }
                // DealResponse receives whatever the last attempt returned, valid or not, and
                // fills response from it.
                DealResponse(responseStr, response);
            }
            return response;
        }
        /// <summary>
        /// 获得请求xml报文
        /// </summary>
        private string GetRequesetXml(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH)
        {
            string RequestCode = string.Empty;
            string RequestSecret = string.Empty;

            SystemParamValue systemParamValue = new SystemParamValue();
            // Credentials come from the house tax setting first. Each empty value falls back
            // separately to its own system parameter.
            RequestCode = houseTaxInfo.AppID;
            RequestSecret = houseTaxInfo.AppKey;
            if (string.IsNullOrEmpty(RequestCode))
            {
                RequestCode = systemParamValue.getParamValue("3035200605", "6");
            }
            if (string.IsNullOrEmpty(RequestSecret))
            {
                RequestSecret = systemParamValue.getParamValue("3035200605", "7");
            }
            string requestXml = string.Empty;

            // The invoice body is built first. On failure it returns an empty string and sets
            // response.ReturnCode, and the envelope is still assembled and logged.
            string buffStr = GetPaymentDetailInfo(houseTaxInfo, paymentIDs, preIDs, billTitle, response, SessionID, FPQQLSH);

            string Base64Buff = ToBase64String(buffStr);
            DateTime timeTemp = DateTime.Now;
            requestXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            requestXml += "<interface version=\"1.0\">";
            requestXml += "<globalInfo>";
            requestXml += this.getXmlNode("appId", "DZFPQZ");
            requestXml += this.getXmlNode("interfaceId", @"");
            requestXml += this.getXmlNode("interfaceCode", "FPKJ");
            requestXml += this.getXmlNode("requestCode", RequestCode);
            requestXml += this.getXmlNode("requestSecret", RequestSecret);
            requestXml += this.getXmlNode("requestTime", timeTemp.ToString("yyyy-MM-dd HH:mm:ss"));
            requestXml += this.getXmlNode("responseCode", "DZFPQZ");
            // siteId comes from GetBW_BillCode for the current system user.
            requestXml += this.getXmlNode("siteId", GetBW_BillCode(SystemUsers.UserID)); //标物编号
            // The exchange ID is RequestCode + "FPKJ" + a 14-digit timestamp + "001", so two
            // requests in the same second with the same code share an ID.
            requestXml += this.getXmlNode("dataExchangeId", RequestCode + "FPKJ" + timeTemp.ToString("yyyyMMddHHmmss") + "001");
            requestXml += @"</globalInfo>";
            requestXml += @"<Data> ";
            requestXml += @"<dataDescription><zipCode>0</zipCode></dataDescription>";
            requestXml += @"<content>";
            requestXml += Base64Buff;
            requestXml += @"</content>";
            requestXml += @"</Data>";
            requestXml += @"</interface>";
            // The secret node is replaced with asterisks before logging. The replacement matches
            // because it is built by the same getXmlNode escaping used in the request.
            string logXml = requestXml.Replace(this.getXmlNode("requestSecret", RequestSecret), this.getXmlNode("requestSecret", "******"));
            InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求报文:" + logXml);
            return requestXml;
        }
        /// <summary>
        /// 获取发票明细报文及其他最后报文数据
        /// </summary>
        private string GetPaymentDetailInfo(HouseTaxInfo houseTaxInfo, string paymentIDs, string preIDs, string billTitle, DZFPResponse response, string SessionID, string FPQQLSH)
        {
            string bufStr = string.Empty;
            string commonXml = string.Empty;
            // This flag follows the sign of each row: a negative row is sent with quantity -1 and
            // negated amounts. Once one row is negative, KPLX stays "1".
            int TaxAmountFlag = 1; //开正票1,开负票-1
            string Remark = "";
            decimal HJJE = 0;
            decimal HJSE = 0;
            decimal JSHJ = 0;
            string KPLX = "0";
            //组织每条明细报文
            DataTable dt = new DataTable();
            ReturnCode reCode = new ReturnCode();
            ParameterList par = new ParameterList();
            // Payment and prepayment ID lists are passed as unlimited-length varchar parameters.
            par.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            par.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            par.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            par.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            reCode = DataSource.RunProc("Charge_Bill_DisplayForDZFP", par, dt);
            // Only a positive procedure code counts as success here. Zero or negative codes are
            // copied into the response.
            if (reCode.Code > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow r = dt.Rows[i];
                    decimal TMP_BillFund = PublicFuction.CNullToDec(r["BillFund"]); //开票金额
                    // In reissue mode (YFPHM set), positive amounts are flipped so that every line
                    // goes out negative.
                    if ((TMP_BillFund > 0) && (PublicFuction.CNullToStr(YFPHM) != ""))
                    {
                        TMP_BillFund = -TMP_BillFund; //电子发票开具负票的特殊处理
                    }
                    // The flag is reset for each row, so quantity and amount signs follow each row
                    // on its own, while KPLX is never reset.
                    TaxAmountFlag = 1;
                    if (TMP_BillFund < 0)
                    {
                        TaxAmountFlag = -1;
                        KPLX = "1"; //开红票
                    }
                    // TaxRate is stored as a percentage. For example 6 becomes "0.06" and 13
                    // becomes "0.13".
                    string TaxRateTemp = (PublicFuction.CNullToDec(r["TaxRate"]) / 100M).ToString("0.00");

                    bufStr += @"<COMMON_FPKJ_XMXX>";
                    bufStr += getXmlNode("FPHXZ", "0");
                    bufStr += getXmlNode("SPBM", PublicFuction.CNullToStr(r["GoodsTaxNo"])); //商品编码
                    bufStr += getXmlNode("ZXBM", @"");
                    bufStr += getXmlNode("YHZCBS", @"");
                    bufStr += getXmlNode("LSLBS", @"");
                    bufStr += getXmlNode("ZZSTSGL", @"");
                    bufStr += getXmlNode("XMMC", PublicFuction.CNullToStr(r["ChargeItemName"]) + PublicFuction.CNullToStr(r["CalcDate"]));
                    bufStr += getXmlNode("DW", @"");
                    bufStr += getXmlNode("GGXH", @"");
                    // For a row with NotTaxAmount 100 and TaxAmount 6 sent negative: XMSL is -1,
                    // XMDJ stays 100.00 unsigned, XMJE is -100.00, and SE is -6.00.
                    bufStr += getXmlNode("XMSL", TaxAmountFlag.ToString());
                    bufStr += getXmlNode("XMDJ", PublicFuction.CNullToDec(r["NotTaxAmount"]).ToString("0.00"));
                    bufStr += getXmlNode("XMJE", (PublicFuction.CNullToDec(r["NotTaxAmount"]) * TaxAmountFlag).ToString("0.00"));
                    bufStr += getXmlNode("SL", TaxRateTemp);
                    bufStr += getXmlNode("SE", (PublicFuction.CNullToDec(r["TaxAmount"]) * TaxAmountFlag).ToString("0.00"));
                    bufStr += @"</COMMON_FPKJ_XMXX>";
                    // Usage details go into Remark only for positive lines. Metered items show
                    // readings and degrees; other items show area and price.
                    if (TaxAmountFlag == 1)
                    {
                        if (PublicFuction.CNullToDec(r["UseDegrees"]) > 0) //使用度数大于0
                        {
                            Remark = Remark + PublicFuction.CNullToStr(r["ChargeItemName"]) + ",上期读数:" + PublicFuction.CNullToDec(r["LastReadDegree"]) + ",本期读数:" + PublicFuction.CNullToDec(r["CurrentReadDegree"]) + ",使用度数:" + PublicFuction.CNullToDec(r["UseDegrees"]) + ",单价:" + PublicFuction.CNullToStr(r["Price"]);
                        }
                        else
                        {
                            Remark = Remark + PublicFuction.CNullToStr(r["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToStr(r["Amount"]) + ",单价:" + PublicFuction.CNullToStr(r["Price"]);
                        }
                    }
                    // This assignment runs after the block above on every row, so Remark ends up
                    // equal to BillRemark before it is passed to GetContentXml as BZ.
                    Remark = PublicFuction.CNullToStr(BillRemark); //备注取页面的值
                    //发票合计使用
                    HJJE = HJJE + PublicFuction.CNullToDec(r["NotTaxAmount"]) * TaxAmountFlag;
                    HJSE = HJSE + PublicFuction.CNullToDec(r["TaxAmount"]) * TaxAmountFlag;
                    JSHJ = JSHJ + (PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])) * TaxAmountFlag;
                }
                //获取开票完整报文
                bufStr = GetContentXml(houseTaxInfo, billTitle, HJJE, HJSE, JSHJ, Remark, bufStr, KPLX, dt.Rows.Count, FPQQLSH);
                InsertSystemLog("发票抬头:" + billTitle + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求报文发票明细:" + bufStr);
                // Success is marked only after the complete content XML has been built and logged.
                response.ReturnCode = 0;
            }
            else
            {
                // On failure, bufStr stays empty and the procedure's code and summary are returned
                // to the caller.
                response.ReturnCode = reCode.Code;
                response.ReturnMsg = reCode.Summary;
            }
            return bufStr;
        }
        /// <summary>
        /// 构造发票开票报文
        /// </summary>
        /// <param name="houseTaxInfo">房产基本信息</param>
        /// <param name="note">备注</param>
        private string GetContentXml(HouseTaxInfo houseTaxInfo, string billTitle, decimal hjje, decimal hjse, decimal jshj, string note, string commonXml, string kplx, int count, string FPQQLSH)
        {
            string contentXml = string.Empty;
            contentXml += @"<REQUEST_COMMON_FPKJ class=""REQUEST_COMMON_FPKJ"">";
            contentXml += getXmlNode("FPQQLSH", FPQQLSH);
            contentXml += getXmlNode("KPLX", kplx); //开票类型：0.蓝票开具 1：红票开具
            contentXml += getXmlNode("BMB_BBH", "");
            contentXml += getXmlNode("ZSFS", "0"); //征税方式：0：普通征税
            contentXml += getXmlNode("XSF_NSRSBH", houseTaxInfo.TaxNo); //小区纳税人识别号
            contentXml += getXmlNode("XSF_MC", houseTaxInfo.CompanyName); //小区名称
            // Seller address and phone are joined with no separator. The bank name and account
            // number below are joined the same way.
            contentXml += getXmlNode("XSF_DZDH", houseTaxInfo.Address + houseTaxInfo.LinkPhone); //地址电话
            contentXml += getXmlNode("XSF_YHZH", houseTaxInfo.BankName + houseTaxInfo.BankNo); //开户行和账号
            contentXml += getXmlNode("GMF_NSRSBH", PublicFuction.CNullToStr(CustomerTaxCode));
            contentXml += getXmlNode("GMF_MC", billTitle);
            contentXml += getXmlNode("GMF_DZDH", PublicFuction.CNullToStr(CustomerAddressPhone));
            contentXml += getXmlNode("GMF_YHZH", PublicFuction.CNullToStr(CustomerBankAccount));
            //未登录时设默认值
            contentXml += this.getXmlNode("KPR", PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName));
            contentXml += this.getXmlNode("SKR", PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName));
            contentXml += this.getXmlNode("FHR", PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName));
            // Both reissue keys are empty for a normal invoice and hold the caller's values only
            // when the reissue constructor was used.
            contentXml += this.getXmlNode("YFP_DM", PublicFuction.CNullToStr(YFPDM));
            contentXml += this.getXmlNode("YFP_HM", PublicFuction.CNullToStr(YFPHM));
            contentXml += getXmlNode("JSHJ", jshj.ToString("0.00")); //发票价税合计金额
            contentXml += getXmlNode("HJJE", hjje.ToString("0.00")); //发票不含税金额
            contentXml += getXmlNode("HJSE", hjse.ToString("0.00")); //发票税额
            contentXml += getXmlNode("KCE", "");
            contentXml += getXmlNode("BZ", note); //备注
            // The size attribute is the number of result rows, which matches the number of
            // line-item nodes appended in GetPaymentDetailInfo.
            contentXml += @"<COMMON_FPKJ_XMXXS class=""COMMON_FPKJ_XMXX"" size=""" + count + @""">";
            contentXml += commonXml;
            contentXml += @"</COMMON_FPKJ_XMXXS>";
            contentXml += @"</REQUEST_COMMON_FPKJ>";
            return contentXml;
        }
        /// <summary>
        /// 生成发票流水号 发票请求流水号只能字母跟数字 且长度最长20位 根据方案生成
        /// </summary>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) across the 16 GUID bytes in a long, letting it wrap on
            // overflow, then subtracts the current ticks. The result is formatted as lowercase
            // hex, which is at most 16 characters and fits the 20-character limit.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 组装xml节点
        /// </summary>
        private string getXmlNode(string nodeName, string nodeValue)
        {
            string tmpStr = "";
            tmpStr = "<" + nodeName + ">";
            // SecurityElement.Escape replaces <, >, &, " and ' with entities, so customer names
            // and remarks cannot break the XML structure.
            tmpStr += System.Security.SecurityElement.Escape(nodeValue);
            tmpStr += "</" + nodeName + ">";
            return tmpStr;
        }
        /// <summary>
        /// 获取开票项目的房产基本信息
        /// </summary>
        private HouseTaxInfo GetHouseTaxSetting(long BillUsedID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("DECLARE @PrecinctID BIGINT");
            // TOP 1 takes the precinct of one payment whose bill number, type and code match the
            // bill-used record. If none matches, @PrecinctID stays NULL and the next query returns
            // no rows.
            strSql.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_ChargePayment a WITH(NOLOCK) inner join bill_billused b with(nolock) on a.Billno=b.BillNum and a.billtype=b.billtype and a.billcode=b.billcode WHERE b.ID=" + BillUsedID);
            // TaxNo is trimmed in SQL. DISTINCT can still return several rows if several settings
            // match, and only the first row is read.
            strSql.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey ");
            strSql.AppendLine("FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            strSql.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            strSql.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            strSql.AppendLine("WHERE h.id=@PrecinctID");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            HouseTaxInfo houseTaxInfo = new HouseTaxInfo();
            // With no matching row, the returned object keeps its default values, so
            // GetRequesetXml falls back to the system-parameter credentials.
            if (dt.Rows.Count > 0)
            {
                houseTaxInfo.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                houseTaxInfo.CompanyName = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                houseTaxInfo.TaxNo = PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                houseTaxInfo.Address = PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                houseTaxInfo.LinkPhone = PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                houseTaxInfo.BankName = PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                houseTaxInfo.BankNo = PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                houseTaxInfo.AppIPAddress = PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                houseTaxInfo.AppID = PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                houseTaxInfo.AppKey = PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
            }
            else
            {
                // The log entry includes the ID and the full SQL text to help trace which lookup
                // found no tax number.
                InsertSystemLog("电子发票返回票据信息报文:未设置税号" + BillUsedID + strSql);
            }
            return houseTaxInfo;
        }
        private HouseTaxInfo GetHouseTaxSetting(string paymentIDs)
        {
            // Delegates to the two-argument overload, passing 0 as its second argument.
            return GetHouseTaxSetting(paymentIDs, 0);
        }
    }
}
