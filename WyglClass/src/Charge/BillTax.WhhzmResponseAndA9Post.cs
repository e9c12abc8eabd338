/*
 * Handles the XML and service exchanges for electronic invoices: reading an issue reply and
 * sending the follow-up signing request, querying how many invoices remain, and posting an invoice
 * built from billing rows. WHHZMDealResponse parses a reply and appends the returned invoice
 * fields to a request string its caller has already started. It then encrypts and Base64-wraps
 * that string, sends it for signing, and hands the reply to WHHZMSignDealResponse, which unzips
 * and decrypts it to get the PDF link. WHHZMDDRemainder sends an unencrypted query, and
 * WHHZMDRemaindealResponse turns the reply into a count. PostDZFPBillInfA9 reads bill rows from a
 * stored procedure, gives each line a sign, sums the totals, builds the remark and sends the whole
 * object. The private parsers report results as status codes in response objects, while the two
 * public methods have no try block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using System.Data;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data.SqlClient;
using ThoughtWorks.QRCode.Codec;
using ICSharpCode.SharpZipLib.Zip;
using BelleRia.Log;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public partial class BillTax
    {
        /// <summary>
        /// The caller must pass requestStr1 already holding the opening of REQUEST_FPQZ and the
        /// first fields of FPQZ_FPT, since this method only appends the remaining header fields and
        /// closes both elements. Results go into response: RETURNCODE "0000" on full success, "100"
        /// when either the issue reply or the signing reply fails, and "200" with the exception
        /// message when anything throws, including the signing call.
        /// </summary>
        private void WHHZMDealResponse(string responseXml,WHHZMResponse response,string requestStr1,string getDetailXml2,string taxcode,string FPQQLSH,int j,string BZ)
        {
            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.LoadXml(responseXml);
                // SelectSingleNode returns null when a node is absent, so a reply lacking
                // returnStateInfo or returnCode throws here and ends in the "200" branch.
                string returnCode = xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                // The message is Base64-decoded and stored whatever the code is, so the "100" path
                // keeps the server's own message.
                response.RETURNMESSAGE = FromBase64String(xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                if (returnCode == "0000")
                {
                    string contentBase64 = xd.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;
                    // content carries the invoice XML as Base64, and only the decoded text is
                    // logged.
                    string ret=FromBase64String(contentBase64);
                    InsertSystemLog("电子发票返回票据信息报文:" + ret);
                    System.Xml.XmlDocument xd1 = new System.Xml.XmlDocument();
                    xd1.LoadXml(ret);

					// This is set before signing, and a signing failure below overwrites it with
					// "100". Any field read next that is missing throws, and the catch then
					// replaces it with "200".
					response.RETURNCODE = "0000";
					response.RETCODE=xd1.DocumentElement.SelectSingleNode("RETCODE").InnerText ;
					response.FP_DM=xd1.DocumentElement.SelectSingleNode("FP_DM").InnerText ;
					response.FP_HM=xd1.DocumentElement.SelectSingleNode("FP_HM").InnerText ;
					response.KPRQ=xd1.DocumentElement.SelectSingleNode("KPRQ").InnerText ;
					response.HJBHSJE=Convert.ToDouble(xd1.DocumentElement.SelectSingleNode("HJBHSJE").InnerText);
					response.HJSE=Convert.ToDouble(xd1.DocumentElement.SelectSingleNode("HJSE").InnerText);
					response.SSYF=xd1.DocumentElement.SelectSingleNode("SSYF").InnerText ;
					response.FWMW=xd1.DocumentElement.SelectSingleNode("FWMW").InnerText ;
					response.JYM=xd1.DocumentElement.SelectSingleNode("JYM").InnerText ;
					response.SZQM=xd1.DocumentElement.SelectSingleNode("SZQM").InnerText ;
					response.EWM=xd1.DocumentElement.SelectSingleNode("EWM").InnerText ;

					// HJJE in the signing request is filled from the returned HJBHSJE, and HJSE
					// from the returned tax.
					requestStr1 += getXmlNode("HJJE",response.HJBHSJE.ToString());
					requestStr1 += getXmlNode("HJSE",response.HJSE.ToString());
					requestStr1 += getXmlNode("BZ",BZ);
					requestStr1 += getXmlNode("FPZT","0");
					requestStr1 += getXmlNode("JQBH","661701097384");
					requestStr1 += getXmlNode("FP_DM",response.FP_DM);
					requestStr1 += getXmlNode("FP_HM",response.FP_HM);
					requestStr1 += getXmlNode("KPRQ",response.KPRQ);
					// FWMW is written by hand rather than through getXmlNode, with < and >
					// replaced by entities so its text cannot open or close tags in the request.
					requestStr1 += "<FP_MW>" + response.FWMW.Replace("<", "&lt;").Replace(">", "&gt;") + "</FP_MW>";
					requestStr1 += getXmlNode("JYM",response.JYM);
					requestStr1 += getXmlNode("EWM",response.EWM);
					requestStr1 += getXmlNode("PDF_XZFS","3");
                    // This closes the FPQZ_FPT header that the caller opened, then wraps
                    // getDetailXml2 in FPQZ_XMXXS with j as its size attribute, so j has to match
                    // the number of items in getDetailXml2.
                    requestStr1 += "</FPQZ_FPT>";
                    requestStr1 += "<FPQZ_XMXXS size=\"" + j + "\" class=\"FPQZ_XMXX;\">";
					requestStr1 += getDetailXml2;
                    requestStr1 += "</" + "FPQZ_XMXXS" + ">";
                    requestStr1 += "</REQUEST_FPQZ>";

                    string data2 = requestStr1;
                    string taxNo = taxcode;
                    // Keeps the last ten characters of the tax code. For an 18-character code,
                    // Remove(0, 8) drops the first eight. A code shorter than ten gives a negative
                    // count, so Remove throws and the catch reports "200".
                    string fileName = taxNo.Remove(0, taxNo.Length - 10);//文件夹名称
					
					// The base directory, tax code and folder name go to CAEnCode1.
					// WHHZMSignDealResponse derives the same folder name for CADeCode1, so the two
					// derivations have to stay in step.
					byte[] enStream = CAEnCode1(data2, System.AppDomain.CurrentDomain.BaseDirectory, taxNo, fileName);
                    
                    // The encrypted bytes are Base64-encoded so they can sit as text in the
                    // content element below.
                    string contentBase64Str = ToBase64String2(enStream);
                    //签章处理
                    /* 基础信息 */
                    string requestTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
                    // The envelope declares zipCode 0, encryptCode 2 and codeType CA for its
                    // content, where the stock query sends plain Base64 with all three set to 0.
                    // dataExchangeId reuses the caller's FPQQLSH.
                    string signRequestStr = "";
                    signRequestStr = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                    signRequestStr += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
                    signRequestStr += "<globalInfo>";
                    signRequestStr += getXmlNode("terminalCode","1");
                    signRequestStr += getXmlNode("appId","YOUR_APP_ID");
                    signRequestStr += getXmlNode("version","2.0");
                    signRequestStr += getXmlNode("interfaceCode","ECXML.FPQZ.BC.E.INV");
                    signRequestStr += getXmlNode("userName","P0000001");
                    signRequestStr += getXmlNode("passWord","");
                    signRequestStr += getXmlNode("taxpayerId",taxNo);
                    signRequestStr += getXmlNode("authorizationCode","YOUR_AUTHORIZATION_CODE");
                    signRequestStr += getXmlNode("requestCode","YOUR_REQUEST_CODE");
                    signRequestStr += getXmlNode("requestTime",requestTime);
                    signRequestStr += getXmlNode("responseCode","");
                    signRequestStr += getXmlNode("dataExchangeId", FPQQLSH);
                    signRequestStr += "</globalInfo>";
                    signRequestStr += "<returnStateInfo>";
                    signRequestStr += getXmlNode("returnCode","0000");
                    signRequestStr += getXmlNode("returnMessage","");
                    signRequestStr += "</returnStateInfo>";
                    signRequestStr += "<Data>";
                    signRequestStr += "<dataDescription>";
                    signRequestStr += getXmlNode("zipCode","0");
                    signRequestStr += getXmlNode("encryptCode","2");
                    signRequestStr += getXmlNode("codeType","CA");
                    signRequestStr += "</dataDescription>";
                    signRequestStr += getXmlNode("content",contentBase64Str);
                    signRequestStr += "</Data>";
                    signRequestStr += "</interface>";

                    string responseXml2;
					
                    // A new service proxy is created for each call, and the full request is logged
                    // before it is sent.
                    WyglClass.eInvWS.IEInvWebService serv = new WyglClass.eInvWS.IEInvWebService();
                    dbLog.LogMessage("签章请求:" + signRequestStr);
                    responseXml2 = serv.eiInterface(signRequestStr);

                    WHHZMSignResponse response2 = new WHHZMSignResponse();
                    // The signing reply is parsed into its own object. Only PDF_URL is copied back
                    // on success. On failure the earlier "0000" is replaced and the message is set
                    // to fixed text, so the signing server's message is dropped.
                    WHHZMSignDealResponse(responseXml2, response2, taxcode);
                    if (response2.RETURNCODE == "0000")
                    {
                        response.PDF_URL = response2.PDF_URL;
                    }
                    else 
                    {
                        response.RETURNCODE = "100";
                        response.RETURNMESSAGE = "签章失败";
                    }
                }
                else 
                {
                    // The issue reply was not "0000", so no signing happens and RETURNMESSAGE
                    // keeps the decoded message set above.
                    response.RETURNCODE = "100";
                }


            }
            catch(Exception e1)
            {
                // Catches every exception in this method, including XML, conversion, encryption
                // and web-service errors, so the caller always gets a code instead of an
                // exception.
                response.RETURNCODE = "200";
                response.RETURNMESSAGE = e1.Message;
            }
        }
        /// <summary>
        /// Parses the signing reply into response2. Success gives "0000" with FPQQLSH, FP_DM,
        /// FP_HM, PDF_FILE and PDF_URL, a reply code other than "0000" gives "9999", and any
        /// exception gives "200" with its message. taxcode is used only to rebuild the
        /// ten-character folder name.
        /// </summary>
        private void WHHZMSignDealResponse(string responseXml2, WHHZMSignResponse response2, string taxcode)
        {
            try
            {

                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.LoadXml(responseXml2);
                string returnCode = xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response2.RETURNMESSAGE = FromBase64String(xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                if (returnCode == "0000")
                {
					
                    //解密
                    string taxNo = taxcode;
                    // This uses the same last-ten-characters rule as the request side, and a
                    // shorter tax code throws and lands in the "200" branch.
                    string fileName =taxNo.Remove(0, taxNo.Length - 10);//文件夹名称
                    string data2 = xd.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;
                    // Unlike the issue reply, content here is undone in three steps: Base64 to
                    // bytes, then ZipBytes2Bytes, then CADeCode1. The result is read as UTF-8 XML.
                    byte[] ret2 = Convert.FromBase64String(data2);
                    byte [] ret2_1= ZipBytes2Bytes(ret2);
					
					byte[] deStream = CADeCode1(ret2_1, System.AppDomain.CurrentDomain.BaseDirectory, taxNo, fileName);
					
                    String ret = System.Text.Encoding.UTF8.GetString(deStream);
                    InsertSystemLog("电子发票返回票据信息报文:" + ret);
                    System.Xml.XmlDocument xd1 = new System.Xml.XmlDocument();
                    xd1.LoadXml(ret);

                    // Each field is read from the root's direct children. A missing one throws
                    // after RETURNCODE was set to "0000", and the catch then overwrites it with
                    // "200".
                    response2.RETURNCODE = "0000";
                    response2.FPQQLSH = xd1.DocumentElement.SelectSingleNode("FPQQLSH").InnerText;
                    response2.FP_DM = xd1.DocumentElement.SelectSingleNode("FP_DM").InnerText;
                    response2.FP_HM = xd1.DocumentElement.SelectSingleNode("FP_HM").InnerText;
                    response2.PDF_FILE = xd1.DocumentElement.SelectSingleNode("PDF_FILE").InnerText;
                    response2.PDF_URL = xd1.DocumentElement.SelectSingleNode("PDF_URL").InnerText;
                    
                }
                else
                {
                    response2.RETURNCODE = "9999";
                }
            }
            catch(Exception e2)
            {
                response2.RETURNCODE = "200";
				response2.RETURNMESSAGE = e2.Message;
            }
        }
		
		/// <summary>
		/// Asks the service how many invoices remain for the configured tax code and returns that
		/// count. The web-service call and the final conversion are not wrapped in a try block, so
		/// their exceptions reach the caller.
		/// </summary>
		public int WHHZMDDRemainder()
        {
            int retC=0;
            string requestStr1 = "";
            string taxcode = "";
			 string parValue ="";
             // parValue was just set to empty, so the system parameter lookup always runs and
             // supplies the tax code.
             if (string.IsNullOrEmpty(parValue))
             {
                 SystemParamValue objSystemParamValue = new SystemParamValue();
                 parValue = objSystemParamValue.getParamValue("3035200605", "6");
             }
			taxcode=parValue;
           
            // GuidTo16String gives a fresh value on every call, and it is sent as this exchange's
            // dataExchangeId.
            string FPQQLSH = GuidTo16String();
            string requestTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff");
            string downloadXml = "";

            #region downloadXml

            downloadXml = "<REQUEST_COMMON_FPKCCX class=\"REQUEST_COMMON_FPKCCX\">";
            downloadXml += getXmlNode("NSRSBH",taxcode);
            downloadXml += "</" + "REQUEST_COMMON_FPKCCX" + ">";
            string data2 = "";
            #endregion
            // The query is only Base64-encoded, which matches the zipCode, encryptCode and
            // codeType of "0" below. No CA encryption is applied here.
            data2 = ToBase64String(downloadXml);

            requestStr1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            requestStr1 += "<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFP1.0\" >";
            requestStr1 += "<globalInfo>";
            requestStr1 += getXmlNode("appId","ZZSDZFP");
            requestStr1 += getXmlNode("interfaceCode","EI.FPKJKCCX.U.EC.INTRA");
            // userName carries the tax code itself.
            requestStr1 += getXmlNode("userName",taxcode);
            requestStr1 += getXmlNode("passWord","");
            requestStr1 += getXmlNode("requestCode","");
            requestStr1 += getXmlNode("requestTime",requestTime);
            requestStr1 += getXmlNode("responseCode","");
            requestStr1 += getXmlNode("dataExchangeId",FPQQLSH);
            requestStr1 += getXmlNode("fjh","");
            requestStr1 += getXmlNode("jqbh","");
            requestStr1 += "</" + "globalInfo" + ">";
            requestStr1 += "<" + "returnStateInfo" + ">";
            requestStr1 += getXmlNode("returnCode","0000");
            requestStr1 += getXmlNode("returnMessage","");
            requestStr1 += "</" + "returnStateInfo" + ">";
            requestStr1 += "<Data>";
            requestStr1 += "<" + "dataDescription" + ">";
            requestStr1 += getXmlNode("zipCode","0");
            requestStr1 += getXmlNode("encryptCode","0");
            requestStr1 += getXmlNode("codeType","0");
            requestStr1 += "</" + "dataDescription" + ">";
            requestStr1 += getXmlNode("content", data2);
            requestStr1 += "</Data>";
            requestStr1 += "</interface>";

            string  responseXml;

            #region 备案实例
            WyglClass.IEInvWebService.IEInvWebService serv = new WyglClass.IEInvWebService.IEInvWebService();
             dbLog.LogMessage("电子发票请求:" + requestStr1);
            // Uses the fpkccxInterface operation of a different proxy class from the one used for
            // signing.
            responseXml = serv.fpkccxInterface(requestStr1);
            WHHZMRemainderResponse response1 = new WHHZMRemainderResponse();
            WHHZMDRemaindealResponse(responseXml, response1);
            // When the reply fails, SYFPFS is not assigned, so the result depends on what the
            // object already held. Convert.ToInt32 gives 0 for a null string and throws
            // FormatException for non-numeric text.
            retC = Convert.ToInt32(response1.SYFPFS)  ; //可用份数
            #endregion
			
			return retC;

        }
        /// <summary>
        /// Fills response3 with RETURNMSG from the Base64 message and, when the code is "0000",
        /// SYFPFS from the decoded content. Any other code or exception sets RETURNCODE to "0",
        /// with the exception text in RETURNMSG.
        /// </summary>
        private void WHHZMDRemaindealResponse(string responseXml3, WHHZMRemainderResponse response3)
        {
            try
            {
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
                xd.LoadXml(responseXml3);
                string returnCode = xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnCode").InnerText;
                response3.RETURNMSG = FromBase64String(xd.SelectSingleNode("//returnStateInfo").SelectSingleNode("returnMessage").InnerText);
                if (returnCode == "0000")
                {
                    string contentBase64 = xd.SelectSingleNode("//Data").SelectSingleNode("content").InnerText;
                    // This reply's content is plain Base64 XML, with no unzip or decrypt step,
                    // unlike the signing reply.
                    string ret = FromBase64String(contentBase64);
                    InsertSystemLog("电子发票返回票据信息报文:" + ret);
                    System.Xml.XmlDocument xd1 = new System.Xml.XmlDocument();
                    xd1.LoadXml(ret);
                    response3.RETURNCODE = "0000";
                    response3.SYFPFS = xd1.DocumentElement.SelectSingleNode("SYFPFS").InnerText;
                }
                else
                {
                    response3.RETURNCODE = "0";
                }
            }
            catch (Exception e1)
            {
                response3.RETURNCODE = "0";
                response3.RETURNMSG = e1.Message;
            }
        }
		
		//发票开具
		public evlaZa.ReturnElectronice PostDZFPBillInfA9(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID)
		{
            // Builds one invoice from the bill rows returned for paymentIDs or preIDs, posts it
            // through the evlaZa client and returns the service's reply unchanged. Exceptions from
            // the database or the service are not caught.
            string taxcode = string.Empty;
			string JsonStr = string.Empty;
            evlaZa.ElectroniceInfo post = new evlaZa.ElectroniceInfo();
            List<evlaZa.ElectroniceDetail> details = new List<evlaZa.ElectroniceDetail>();
			
			evlaZa.ReturnElectronice response=new evlaZa.ReturnElectronice();
            //查询详单
            HouseTaxInfo info = new HouseTaxInfo();
            // Seller details come from preIDs only when paymentIDs is null or empty, so payment
            // IDs win when both are given.
            if (PublicFuction.CNullToStr(paymentIDs) == "")
            {
                info = GetHouseTaxSetting2(preIDs, DBID);
            }
            else
            {
                info = GetHouseTaxSetting(paymentIDs, DBID);
            }
            int fs = 1;
            string BillBZ = "";
            decimal e_HJSL = 0;
            decimal e_HJSE = 0;
            decimal e_HJJE = 0;
            string fh = "1";
            string detailInfo = "";
            DataTable dt = new DataTable();
            ReturnCode Rt = new ReturnCode();

            ParameterList pRts = new ParameterList();
            pRts.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
            pRts.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
            pRts.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
            pRts.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // A DBID above 1 routes to another database whose connection string is decrypted here.
            // A DBID of 0 or 1 uses the default connection.
            if (DBID > 1)
            {
                string Con = SubConnStringRouteByDBID(DBID);
                SqlConnection cn = new SqlConnection(PublicFuction.Decrypt(Con));
                Rt = DataSource.RunProc(cn, "Charge_Bill_DisplayForDZFP", pRts, dt);
            }
            else
            {
                Rt = DataSource.RunProc("Charge_Bill_DisplayForDZFP", pRts, dt);
            }
            //推送开票明细数据
            if (Rt.Code > 0)
            {
                for (int n = 0; n < dt.Rows.Count; n++)
                {
                    DataRow r = dt.Rows[n];
                    evlaZa.ElectroniceDetail detail = new evlaZa.ElectroniceDetail();
                    decimal BillFund = PublicFuction.CNullToDec(r["BillFund"]);
                    // When YFPHM is non-empty, a positive BillFund is negated, so the row counts
                    // as negative.
                    if (BillFund > 0 && PublicFuction.CNullToStr(YFPHM)!="")
                    {
                        BillFund = 0 - BillFund;
                    }
                    // fs follows the sign of each row. Once any row is negative, fh stays "2"
                    // for the invoice header.
                    fs = 1;
                    if (BillFund < 0)
                    {
                        fs = -1;
                        fh = "2";
                    }
                    // TaxRate is a percentage, so 6 becomes "0.06".
                    string SL = (PublicFuction.CNullToDec(r["TaxRate"]) / 100).ToString("0.00");
                    // Worked case: NotTaxAmount 100, TaxAmount 6 and a negative BillFund give fs
                    // -1, HSJE "-106.00", SLs "106.00", XMSL -1, XMDJ 106 and SE -6, so quantity
                    // times unit price equals XMJE. The sign comes from BillFund, while the
                    // amounts come from the two tax columns.
                    string HSJE = ((PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])) * fs).ToString("0.00");
                    string SLs = (PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])).ToString("0.00");
                    detail.XMMC = PublicFuction.CNullToStr(r["ChargeItemName"]) + PublicFuction.CNullToStr(r["CalcDate"]);
                    detail.DW =  "";
                    detail.GGXH =  "";
                    detail.XMSL = double.Parse(fs.ToString());
                    detail.HSBZ = "1";
                    detail.XMDJ = double.Parse(SLs);
                    detail.XMBM =  "";
                    detail.SPBM =  PublicFuction.CNullToStr(r["GoodsTaxNo"]);
                    detail.ZXBM =  "";
                    detail.YHZCBS = "0";
                    detail.LSLBS =  "";
                    detail.ZZSTSGL =  "";
                    detail.XMJE = double.Parse(HSJE);
                    detail.SL = SL;
                    detail.SE = double.Parse((PublicFuction.CNullToDec(r["TaxAmount"]) * fs).ToString("0.00"));
                    details.Add(detail);
                    // Rows with metered usage describe the last and current reading, the usage,
                    // the price and the amount, and other rows describe area, price and amount.
                    // Each entry ends with ";". The amount printed is the row's stored BillFund,
                    // before any negation.
                    if (PublicFuction.CNullToDec(dt.Rows[n]["UseDegrees"]) > 0)
                    {
                        detailInfo = detailInfo + PublicFuction.CNullToStr(dt.Rows[n]["ChargeItemName"]) + ",上期读数:" + PublicFuction.CNullToDec(dt.Rows[n]["LastReadDegree"]).ToString("0.00") + ",本期读数:" + PublicFuction.CNullToDec(dt.Rows[n]["CurrentReadDegree"]).ToString("0.00") + ",使用度数:" + PublicFuction.CNullToDec(dt.Rows[n]["UseDegrees"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(dt.Rows[n]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[n]["BillFund"]).ToString("0.00") + ";";
                    }
                    else
                    {
						detailInfo = detailInfo + PublicFuction.CNullToStr(dt.Rows[n]["ChargeItemName"]) + ",面积:" + PublicFuction.CNullToDec(dt.Rows[n]["Amount"]).ToString("0.00") + ",单价:" + PublicFuction.CNullToDec(dt.Rows[n]["Price"]).ToString("0.00") + ",金额:" + PublicFuction.CNullToDec(dt.Rows[n]["BillFund"]).ToString("0.00") + ";";
                    }

                    // Totals accumulate with the same sign as each line, so they equal the sum of
                    // the signed line amounts.
                    e_HJSL = e_HJSL + PublicFuction.CNullToDec(r["NotTaxAmount"]) * fs;
                    e_HJSE = e_HJSE + PublicFuction.CNullToDec(r["TaxAmount"]) * fs;
                    e_HJJE = e_HJJE + (PublicFuction.CNullToDec(r["NotTaxAmount"]) + PublicFuction.CNullToDec(r["TaxAmount"])) * fs;
                }
            }
			// The generated remark, made of the house list and then the line descriptions without
			// their final ";", is used only for payment-based bills with an empty BillRemark.
			// Otherwise BillRemark is used, even if it is empty.
			if (PublicFuction.CNullToStr(paymentIDs) != "" && PublicFuction.CNullToStr(BillRemark) == "")
			{
				if (detailInfo != "")
					detailInfo = detailInfo.Substring(0, detailInfo.Length - 1);
				
				BillBZ = GetHouseList(paymentIDs, DBID) + ";" + detailInfo;
			}
			else
			{
				BillBZ = PublicFuction.CNullToStr(BillRemark);
			}
			
            // A negative invoice replaces any remark with a reference built from YFPDM and YFPHM.
            if (fh == "2")
            {
                BillBZ = "对应正数发票代码:" + PublicFuction.CNullToStr(YFPDM) + "号码:" + PublicFuction.CNullToStr(YFPHM);
            }
			
			// The cut is counted in UTF-16 characters, not bytes.
			if (BillBZ.Length > 200)
			{
				BillBZ = BillBZ.Substring(0,200);
			}

            // FPQQLSH serves as both the request serial and the order number DDH.
            post.FPQQLSH =  FPQQLSH;
            post.DDH =  FPQQLSH;
            post.KP_NSRSBH =  info.TaxNo;
            post.KP_NSRMC =  info.CompanyName;
            post.NSRDZDAH = "";
            post.SWJG_DM = "";
            post.DKBZ =  "0";
            post.KPXM =  "";
            post.XHF_NSRSBH =  info.TaxNo;
            post.XHF_MC =  info.CompanyName;
            post.XHF_DZ =  info.Address;
            post.XHF_DH =  info.LinkPhone;
            // Bank name and account number are joined with no separator.
            post.XHF_YHZH =  info.BankName + info.BankNo;//银行账号
            post.GHF_MC =  PublicFuction.CNullToStr(billTitle);
            post.GHF_NSRSBH =  PublicFuction.CNullToStr(CustomerTaxCode);
            post.GHF_DZ =  PublicFuction.CNullToStr(CustomerAddressPhone);
            post.GHF_SF =  "";
            post.GHF_GDDH =  "";
            post.GHF_SJ =  PublicFuction.CNullToStr(MobilePhone);
            post.GHF_EMAIL =  "";
            post.GHFQYLX =  "";
            post.GHF_YHZH =  PublicFuction.CNullToStr(CustomerBankAccount);
			post.HY_DM =  "";
            post.HY_MC =  "";
            // Each signer name falls back from its own field to the logged-in user name, and then
            // to a fixed default.
            post.KPR =  PublicFuction.CNullToStr(KPRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(KPRUserName);
            post.SKR =  PublicFuction.CNullToStr(SKRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin" : SystemUsers.UserName) : PublicFuction.CNullToStr(SKRUserName);
            post.FHR =  PublicFuction.CNullToStr(FHRUserName) == "" ? (PublicFuction.CNullToStr(SystemUsers.UserName) == "" ? "admin1" : SystemUsers.UserName) : PublicFuction.CNullToStr(FHRUserName);
            // This is "1" unless some row was negative, in which case it is "2".
            post.KPLX =  fh;//蓝票或红票
            post.YFP_DM =  PublicFuction.CNullToStr(YFPDM);
            post.YFP_HM =  PublicFuction.CNullToStr(YFPHM);
            post.TSCHBZ = "0";
            post.CZDM =  "10";
            post.CHYY =  "";
            // Totals are rounded to two places through string formatting before they become
            // doubles. Formatting and parsing both use the current culture, so the round trip is
            // consistent.
            post.KPHJJE = double.Parse(e_HJJE.ToString("0.00"));
            post.HJBHSJE =  double.Parse(e_HJSL.ToString("0.00"));
            post.HJSE = double.Parse(e_HJSE.ToString("0.00"));
            post.BMB_BBH =  "12.0";
            post.BZ =  BillBZ;
			
			// The client's details field takes an array, so the list is copied into one element by
			// element.
			evlaZa.ElectroniceDetail[] details1 = new evlaZa.ElectroniceDetail[details.Count];
	          for (int i = 0; i < details.Count; i++)
	          {
		        details1[i] = details[i];
	          }
			  
			post.details = details1;
          
			
            evlaZa.EvlaZaPortTypeClient wsc = new evlaZa.EvlaZaPortTypeClient();
			// The JSON form is only logged, and the client call sends the object itself.
			JsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(post);
            dbLog.LogMessage("电子发票请求:" + JsonStr);
            response = wsc.invEli(post);	
			
            // Both branches log the same request to dbLog and write a system log that differs only
            // in the success or failure text plus returnMsg. The reply is returned either way, so
            // callers must check returnCode.
            if (response.returnCode== "0000")
            {
                //成功记录日志
                dbLog.LogMessage("电子发票请求:" + JsonStr);
                InsertSystemLog("电子发票请求:" + JsonStr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求成功:" + response.returnMsg);
            }     
            else
            {
                //失败记录日志
                dbLog.LogMessage("电子发票请求:" + JsonStr);
                InsertSystemLog("电子发票请求:" + JsonStr + ",流水号:" + FPQQLSH + ",缴款明细ID:" + paymentIDs + ",预收款明细ID:" + preIDs + ",电子发票请求失败:" + response.returnMsg);
            }
			
            return response;
			
		}
    }
}
