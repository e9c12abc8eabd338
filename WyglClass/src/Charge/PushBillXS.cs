/*
 * Moves charge vouchers between the property database and a remote accounting service over HTTP.
 * GetBillServiceList pages the batches and CreateBill asks a stored procedure to build them.
 * PushBill sends each batch ID as an XML file made by GetXmlFileName, then reads the reply with
 * GetNodeValueFromParentNode. On success it calls the same build procedure again to record the
 * returned voucher reference. DeleteBill removes a batch and unlinks its payments. CancelPushBill
 * posts a JSON reversal built from that stored reference, then clears the push markers.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Xml;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Service;
using System.Web;
using System.Web.Services;
using BelleRia.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// Instances carry no fields of their own; only the two static loggers below are shared by
    /// every instance and request.
    /// </summary>
    public class PushBillXS
    {
        /// <summary>
        /// 推送凭证日志实例
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// Every message in this class is written with identical text to both dbLog and this
        /// operation log.
        /// </summary>
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        #region 账单推送相关方法
        /// <summary>
        /// 获取账单数据列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetBillServiceList(string condition, string pageSize, string currentPage, string voucherType, out int Count)
        {
            // condition must hold at least eight '#'-separated fields in this order: house ID,
            // begin/end date, begin/end paid date, bill type, bill number and NC number. With
            // fewer fields an index past the array end throws, and the string is re-split for each
            // parameter.
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(condition.Split('#')[0]));
            p.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[1]));
            p.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[2]));
            p.addParameter("@BeginPaidDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[3]));
            p.addParameter("@EndPaidDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[4]));
            p.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(condition.Split('#')[5]));
            p.addParameter("@BillNum", SqlDbType.VarChar, 40, PublicFuction.CNullToStr(condition.Split('#')[6]));
            p.addParameter("@NCNo", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(condition.Split('#')[7]));
            // pageSize and currentPage are passed through as the strings received, into Int
            // parameters.
            p.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            p.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);
            p.addParameter("@VoucherType", SqlDbType.Int, 0, voucherType);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // The procedure is expected to return two tables: the rows of the requested page
            // first, then a single cell holding the total row count, which fills Count. The return
            // code in ret is not consulted.
            ReturnCode ret = DataSource.RunProc("Charge_API_GetBillListXS", p, ds);
            dt = ds.Tables[0];
            Count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return dt;
        }

        /// <summary>
        /// 生成推送单据
        /// </summary>
        public int CreateBill(string userid, string sStartDate, string sStopDate, string houseId, int VoucherType, string ChargeArray)
        {
            // AfterPush 0 selects the generation branch of Charge_API_PushSaleBillServiceXS;
            // PushBill calls the same procedure with 1 to record a completed push.
            ParameterList p = new ParameterList();
            p.addParameter("@QueryUserID", SqlDbType.BigInt, 0, userid);
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
            p.addParameter("@AfterPush", SqlDbType.BigInt, 0, 0); //传入标识 0非事中生成单据，1事中生成单据
            // VoucherType 1 sends only a 7-character month taken from sStartDate, and sStopDate
            // and ChargeArray are ignored. Any other value sends a 10-character paid-date range
            // plus ChargeArray.
            if (VoucherType == 1)//应收
            {
                p.addParameter("@ShouldChargeMonth", SqlDbType.VarChar, 7, sStartDate);
            }
            else  //收款
            {
                p.addParameter("@BeginPaidDate", SqlDbType.VarChar, 10, sStartDate);
                p.addParameter("@EndPaidDate", SqlDbType.VarChar, 10, sStopDate);
                // ChargeArray is passed with size 0, so its length comes from the value and a
                // longer list is passed whole.
                p.addParameter("@ChargeArray", SqlDbType.VarChar, 0, ChargeArray);
            }
            p.addParameter("@VoucherType", SqlDbType.Int, 4, VoucherType);
            ReturnCode ret = DataSource.RunProc("Charge_API_PushSaleBillServiceXS", p);
            // The procedure's return code is passed back unchanged; what each code means is
            // decided by the procedure.
            return ret.Code;
        }

        /// <summary>
        /// 推送账单至NC
        /// </summary>
        /// <param name="paramString">按,分割</param>
        public string PushBill(string paramString)
        {
            try
            {
                // A null or empty list returns an empty string, with no logging and no summary.
                if (string.IsNullOrEmpty(paramString))
                {
                    return "";
                }
                ExportUFIDAForWygl upload = new ExportUFIDAForWygl();
                WebHeaderCollection header = new WebHeaderCollection();
                string url = "";

                string ResponseMode = string.Empty;   //NC返回单据结果
                string VoucherNum = string.Empty;  //NC返回单据号
                string infos = string.Empty; //NC返回结果信息（失败原因）

                int Success = 0;  //成功
                int Failure = 0;  //失败
                int sCount = 0;  //总数
                XmlDocument doc = new XmlDocument();
                // Each comma-separated batch ID is pushed and recorded on its own. An exception on
                // any ID jumps to the catch, so with "5,6,7" failing on 6, batch 5 stays recorded
                // as pushed and 7 is never tried.
                string[] arr_Mainid = paramString.Split(',');
                for (int i = 0; i < arr_Mainid.Length; i++)
                {
                    string strId = arr_Mainid[i];
                    ParameterList p = new ParameterList();
                    p.addParameter("@ID", SqlDbType.BigInt, 0, strId);
                    DataTable dt = new DataTable();
                    // Fills dt with the detail rows of one batch. The code reads dt.Rows[0] below,
                    // so an empty result throws and ends the whole loop.
                    ReturnCode ret = DataSource.RunProc("Charge_API_GetBillServiceListXS", p, dt);//获取导出数据
                    doc = new XmlDocument();
                    // The XML is first written to a file under InterfaceFile/Send and then read
                    // back whole as the request body; the file is not removed here.
                    System.IO.StreamReader sr = new System.IO.StreamReader(GetXmlFileName(dt) ?? "", System.Text.Encoding.Default);
                    string data = sr.ReadToEnd();
                    sr.Close();
                    dbLog.LogMessage(string.Format("示例NC单据推送，单据号【{0}】,生成xml完成，开始推送...", PublicFuction.CNullToStr(dt.Rows[0][0])));
                    dbOperationLog.add(string.Format("示例NC单据推送，单据号【{0}】,生成xml完成，开始推送...", PublicFuction.CNullToStr(dt.Rows[0][0])));
                    // The target URL is looked up by the precinct of the batch's first row, so
                    // batches in one call may go to different endpoints.
                    url = upload.GetSetInfoForPrecinct(PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]), "url");
                    // The reply must be well-formed XML; otherwise LoadXml below throws into the
                    // catch and the remaining IDs are skipped.
                    string ReturnMessage = DoPostHttps.DoHttpPost(data, url);  //推送
                    doc = new XmlDocument();
                    doc.LoadXml(ReturnMessage);
                    // SelectSingleNode on the document matches only a root element named
                    // ufinterface, and returns null otherwise.
                    XmlNode root = doc.SelectSingleNode("ufinterface");
                    // ResponseMode becomes "1" only when the reply has at least one resultcode and
                    // every resultcode in it is "1". A root element other than ufinterface yields
                    // no "1".
                    infos = GetNodeValueFromParentNode(root, out ResponseMode, out VoucherNum);
                    dbLog.LogMessage(string.Format("示例NC单据推送，单据号【{0}】,返回信息:{1},返回结果:{2}", PublicFuction.CNullToStr(dt.Rows[0][0]), infos, VoucherNum));
                    dbOperationLog.add(string.Format("示例NC单据推送，单据号【{0}】,返回信息:{1},返回结果:{2}", PublicFuction.CNullToStr(dt.Rows[0][0]), infos, VoucherNum));
                    // Only a "1" result counts as success; a null or any other code from the
                    // helper falls into the failure count.
                    if (ResponseMode == "1")//返回结果为成功则更新账单推送状态
                    {
                        Success++;
                        p = new ParameterList();
                        // AfterPush 1 makes the procedure store VoucherNum as the batch's
                        // ReceiveID, and CancelPushBill later parses that value as JSON. The
                        // parameter caps the value at 1000 characters.
                        p.addParameter("@AfterPush", SqlDbType.BigInt, 0, 1); //传入标识 0非事中生成单据，1事中生成单据
                        p.addParameter("@ReceiveID", SqlDbType.VarChar, 1000, VoucherNum);
                        p.addParameter("@InterfaceID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(dt.Rows[0]["MainID"]));
                        p.addParameter("@VoucherType", SqlDbType.Int, 0, PublicFuction.CNullToInt(dt.Rows[0]["VoucherType"]));
                        DataSource.RunProc("Charge_API_PushSaleBillServiceXS", p);  //更新账单
                    }
                    else
                    {
                        Failure++;
                    }
                    sCount++;
                }
                // sCount always equals Success plus Failure, because each ID that finishes the
                // loop body adds to exactly one of them.
                return "总共推送" + sCount + "条，成功" + Success + "条，失败" + Failure + "条,详情请查看日志！";
            }
            catch (Exception err)
            {
                // The exception message is logged and returned in place of the summary, so counts
                // for batches already pushed are not reported.
                dbLog.LogMessage(string.Format("示例NC单据推送失败，出现异常：{0}", err.Message.ToString()));
                dbOperationLog.add(string.Format("示例NC单据推送失败，出现异常：{0}", err.Message.ToString()));
                return "推送失败，出现异常：" + err.Message;
            }
        }


        /// <summary>
        /// 生成xml文件
        /// </summary>
        public string GetXmlFileName(DataTable dt)
        {
            // MapPath goes through HttpContext.Current, so this needs a live web request, and the
            // folder is resolved relative to the current request's path.
            string FileRoute = System.Web.HttpContext.Current.Server.MapPath("../InterfaceFile/Send/");
            string FileName = "";
            string billtype = "";
            string pk_billtype = "";
            // The first row's VoucherType picks the file prefix and both bill type codes. 1 gives
            // the receivable set (F0XSC/F0); every other value gives the payment set (F2XSC/F2).
            int VoucherType = PublicFuction.CNullToInt(dt.Rows[0]["VoucherType"]);
            if (VoucherType == 1)
            {
                // The timestamp only goes down to seconds. Two pushes of the same type in one
                // second get the same path, and the later writer replaces the file.
                FileName = "示例应收单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billtype = "F0XSC";
                pk_billtype = "F0";
            }
            else
            {
                FileName = "示例收款单" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billtype = "F2XSC";
                pk_billtype = "F2";
            }

            string Path = FileRoute + FileName;

            //回写文件编码
            string titleCharSet = "utf-8";
            // The file is written as UTF-8, and the XML declaration from WriteStartDocument names
            // that encoding.
            XmlTextWriter xtw = new XmlTextWriter(Path, Encoding.GetEncoding(titleCharSet));
            xtw.Formatting = System.Xml.Formatting.Indented;
            xtw.WriteStartDocument();
            // All root attributes are fixed constants except billtype, which depends on the
            // voucher type.
            xtw.WriteStartElement("ufinterface");
            xtw.WriteAttributeString("account", "01");
            xtw.WriteAttributeString("billtype", billtype);
            xtw.WriteAttributeString("filename", "");
            xtw.WriteAttributeString("groupcode", "01");
            xtw.WriteAttributeString("isexchange", "Y");
            xtw.WriteAttributeString("orgcode", "");
            xtw.WriteAttributeString("receiver", "");
            xtw.WriteAttributeString("replace", "Y");
            xtw.WriteAttributeString("roottag", "");
            xtw.WriteAttributeString("sender", "xsc");

            // Each file holds one bill, identified by the batch GUID, and its head is filled only
            // from the first row.
            xtw.WriteStartElement("bill");
            xtw.WriteAttributeString("id", PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchGuid"]));
            xtw.WriteStartElement("billhead");
            xtw.WriteElementString("pk_group", "01");
            xtw.WriteElementString("pk_org", PublicFuction.CNullToStr(dt.Rows[0]["Org_Code"]));
            xtw.WriteElementString("pk_fiorg", PublicFuction.CNullToStr(dt.Rows[0]["Org_Code"]));
            xtw.WriteElementString("sett_org", PublicFuction.CNullToStr(dt.Rows[0]["Org_Code"]));
            xtw.WriteElementString("pk_billtype", pk_billtype);
            xtw.WriteElementString("pk_tradetype", PublicFuction.CNullToStr(dt.Rows[0]["ChargeBillTypeCode"]));
            // billdate, billyear and billperiod all come from the first row's PaymentDate; a
            // payment dated in March gives billperiod "03".
            xtw.WriteElementString("billdate", PublicFuction.CNullToDate(dt.Rows[0]["PaymentDate"]).ToString("yyyy-MM-dd"));
            xtw.WriteElementString("local_money", PublicFuction.CNullToStr(dt.Rows[0]["VoucherBatchAmount"]));
            xtw.WriteElementString("billmaker", PublicFuction.CNullToStr(dt.Rows[0]["VoucherUserAccount"]));
            xtw.WriteElementString("billstatus", "-1");
            xtw.WriteElementString("approvestatus", "-1");
            xtw.WriteElementString("syscode", "0");
            xtw.WriteElementString("src_syscode", "17");
            xtw.WriteElementString("billyear", PublicFuction.CNullToDate(dt.Rows[0]["PaymentDate"]).ToString("yyyy"));
            xtw.WriteElementString("billperiod", PublicFuction.CNullToDate(dt.Rows[0]["PaymentDate"]).ToString("MM"));
            xtw.WriteElementString("effectstatus", "0");
            xtw.WriteElementString("pk_currtype", "CNY");
            xtw.WriteElementString("def30", PublicFuction.CNullToStr(dt.Rows[0]["BankTypeCode"])); //账户类型

            xtw.WriteStartElement("bodys");
            // Every row, the first included, becomes one item, so the head fields above repeat
            // values that also appear in the first item.
            foreach (DataRow dr in dt.Rows)
            {
                xtw.WriteStartElement("item");
                xtw.WriteElementString("scomment", PublicFuction.CNullToStr(dr["Scomment"]));
                xtw.WriteElementString("pk_recpaytype", "007");
                xtw.WriteElementString("pk_org", PublicFuction.CNullToStr(dr["Org_Code"]));
                xtw.WriteElementString("pk_fiorg", PublicFuction.CNullToStr(dr["Org_Code"]));
                xtw.WriteElementString("sett_org", PublicFuction.CNullToStr(dr["Org_Code"]));
                xtw.WriteElementString("recaccount", PublicFuction.CNullToStr(dr["BankAccount"]));
                xtw.WriteElementString("pk_deptid", PublicFuction.CNullToStr(dr["Dep_Code"])); //部门
                xtw.WriteElementString("pk_psndoc", PublicFuction.CNullToStr(dr["VoucherUserAccount"])); //业务员
                xtw.WriteElementString("customer", PublicFuction.CNullToStr(dr["CustomerCode"]));
                xtw.WriteElementString("pk_group", "01");
                xtw.WriteElementString("pk_subjcode", PublicFuction.CNullToStr(dr["ChargeItemCode"]));
                xtw.WriteElementString("contractno", "");   //合同
                xtw.WriteElementString("subjcode", PublicFuction.CNullToStr(dr["SubjectCode"]));
                xtw.WriteElementString("objtype", "0");
                xtw.WriteElementString("pk_balatype", PublicFuction.CNullToStr(dr["SquareTypeCode"]));  //结算方式
                xtw.WriteElementString("def1", PublicFuction.CNullToStr(dr["ChargeDetailCode"])); //收费明细（费用）
                xtw.WriteElementString("def2", PublicFuction.CNullToStr(dr["BusinessCode"])); //业态
                xtw.WriteElementString("def3", PublicFuction.CNullToStr(dr["ChargeItemBusiness"])); //收费事项（费用）
                xtw.WriteElementString("def5", PublicFuction.CNullToStr(dr["TaxCode"])); //税目
                xtw.WriteElementString("def30", PublicFuction.CNullToStr(dr["CustomerType"])); //客户类型
                xtw.WriteElementString("pk_currtype", "CNY");
                xtw.WriteElementString("taxrate", PublicFuction.CNullToStr(dr["TaxRate"])); //税率
                // The tax amount goes under a different element by type: local_tax_cr for type 1
                // and def4 for every other type.
                if (VoucherType == 1)
                {
                    xtw.WriteElementString("local_tax_cr", PublicFuction.CNullToStr(dr["TaxAmount"]));
                }
                else
                {
                    xtw.WriteElementString("def4", PublicFuction.CNullToStr(dr["TaxAmount"])); //税额
                }
                // TotalAmount fills four amount and balance fields, and NotTaxAmount fills two, so
                // each item is sent at full balance.
                xtw.WriteElementString("local_money_cr", PublicFuction.CNullToStr(dr["TotalAmount"]));
                xtw.WriteElementString("money_cr", PublicFuction.CNullToStr(dr["TotalAmount"]));
                xtw.WriteElementString("money_bal", PublicFuction.CNullToStr(dr["TotalAmount"]));
                xtw.WriteElementString("local_money_bal", PublicFuction.CNullToStr(dr["TotalAmount"]));
                xtw.WriteElementString("notax_cr", PublicFuction.CNullToStr(dr["NotTaxAmount"]));
                xtw.WriteElementString("local_notax_cr", PublicFuction.CNullToStr(dr["NotTaxAmount"]));
                xtw.WriteEndElement();
            }
            // These four closing calls end bodys, billhead, bill and ufinterface in that order;
            // bodys sits inside billhead.
            xtw.WriteEndElement();

            xtw.WriteEndElement();

            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.WriteEndDocument();
            xtw.Flush();
            xtw.Close();
            // Returns the full physical path of the file just written, which PushBill then reads
            // back.
            return PublicFuction.CNullToStr(Path);
        }

        /// <summary>
        /// 从父节点中得到子节点中的值
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <returns >返回节点中的值</returns>
        private string GetNodeValueFromParentNode(XmlNode parentNode, out string ResultCode, out string VoucherNum)
        {
            // Scans only the direct children of parentNode, looking up resultcode,
            // resultdescription and content under each child.
            string message = "";
            string code = null;
            // VoucherNum keeps the last content found, so with several children only the final
            // reference survives.
            VoucherNum = "";
            // A null parent, as when the reply's root is not ufinterface, returns an empty message
            // and a null ResultCode.
            if (parentNode != null)
            {
                foreach (XmlNode xn in parentNode.ChildNodes)
                {
                    // Codes "1","1" give "1"; "1","0" give "0"; children with no resultcode at all
                    // leave the code null.
                    XmlNode resultcode = xn.SelectSingleNode("resultcode");
                    if (resultcode != null)
                    {
                        string con = resultcode.InnerText;
                        try
                        {
                            // The first code is taken, and any non-"1" code overrides it, so a
                            // single failing child marks the whole response as failed.
                            if (con != "1" || code == null)
                            {
                                code = con;
                            }
                        }
                        catch
                        {
                        }
                    }
                    XmlNode resultdescription = xn.SelectSingleNode("resultdescription");
                    if (resultdescription != null)
                    {
                        // Each description is appended with a CRLF, so several children give a
                        // multi-line message for the log.
                        message = message + resultdescription.InnerText + "\r\n";
                    }
                    XmlNode content = xn.SelectSingleNode("content");
                    if (content != null)
                    {
                        VoucherNum = content.InnerText;
                    }
                }
            }
            ResultCode = code;
            return message;
        }

        #endregion

        #region 删除中间表推送数据
        /// <summary>
        /// 删除中间表推送数据
        /// </summary>
        public int DeleteBill(string MainID, int VoucherType)
        {
            // The batch's detail rows are deleted first, because their subquery finds the GUID
            // through the main row that the next statement removes.
            ParameterList p = new ParameterList();
            p.addParameter("@MainID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MainID));
            StringBuilder strsql = new StringBuilder();
            strsql.Append(" delete from Wygl_Charge_CW_Interface_Detail  WHERE VoucherBatchGuid =(select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main where ID = @MainID ) \r\n");
            strsql.Append(" delete from Wygl_Charge_CW_Interface_Main  WHERE ID = @MainID \r\n");
            // Type 1 clears VoucherBatchPreID on payments. Other types clear VoucherBatchID on
            // payments, prepayment details and deposit details, so those rows can be gathered into
            // a new batch.
            if (VoucherType == 1)
            {
                strsql.Append(" UPDATE Wygl_Charge_ChargePayment SET VoucherBatchPreID = 0 WHERE VoucherBatchPreID = @MainID \r\n");
            }
            else
            {
                strsql.Append(" UPDATE Wygl_Charge_ChargePayment SET VoucherBatchID = 0 WHERE VoucherBatchID = @MainID \r\n");
                strsql.Append(" UPDATE Wygl_Charge_PrePaymentDetail SET VoucherBatchID = 0 WHERE VoucherBatchID = @MainID \r\n");
                strsql.Append(" UPDATE Wygl_Charge_ChargeDepositDetail SET VoucherBatchID = 0 WHERE VoucherBatchID = @MainID \r\n");
            }
            // All statements go to the database as one command text, and only the resulting Code
            // is returned.
            return DataSource.Execute(strsql.ToString(), p).Code;
        }
        #endregion

        /// <summary>
        /// 取消推送账单至NC
        /// </summary>
        /// <param name="MainID">中间表主ID</param>
        public int CancelPushBill(string MainID)
        {
            // The method returns 1 only when the service answers code "0000"; each other path ends
            // with -1.
            int result = 1;
            try
            {
                // The service address is a stored system parameter with "/service/againstAcc"
                // appended.
                string url = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 160)) + "/service/againstAcc";
                // ReceiveID is the reference that PushBill stored after a successful push; the
                // nolock hint reads it without waiting on row locks.
                string sql = " SELECT ReceiveID,VoucherUserAccount FROM Wygl_Charge_CW_Interface_Main WITH(nolock) WHERE ID = @MainID ";
                ParameterList p = new ParameterList();
                p.addParameter("@MainID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MainID));
                DataTable dt = new DataTable();
                DataSource.Query(sql, p, dt);
                string model = "";
                // An empty ReceiveID, meaning the batch was never recorded as pushed, is logged
                // and marks the result -1.
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[0]["ReceiveID"])))
                {
                    dbLog.LogMessage(string.Format("示例NC单据取消推送失败，出现异常：{0}", "ReceiveID为空"));
                    dbOperationLog.add(string.Format("示例NC单据取消推送失败，出现异常：{0}", "ReceiveID为空"));
                    result = -1;
                }
                model = PublicFuction.CNullToStr(dt.Rows[0]["ReceiveID"]);
                // ReceiveID is read as a JSON object whose pk, billno and pk_voucher fields
                // identify the remote voucher.
                JObject resultJson = (JObject)JsonConvert.DeserializeObject(model);
                // The request body carries those three fields plus billmaker, taken from the
                // batch's VoucherUserAccount.
                string input = "{\"pk\":\"" + PublicFuction.CNullToStr(resultJson["pk"]) + "\",\"billno\":\"" + PublicFuction.CNullToStr(resultJson["billno"]) + "\",\"pk_voucher\":\"" + PublicFuction.CNullToStr(resultJson["pk_voucher"]) + "\",\"billmaker\":\"" + PublicFuction.CNullToStr(dt.Rows[0]["VoucherUserAccount"]) + "\"}";
                string output = DoPostHttps.DoHttpPost(input, url, new WebHeaderCollection());
                dbLog.LogMessage(string.Format("示例NC单据取消推送，单据号【{0}】,发送信息:{1},返回结果:{2}", MainID, input, output));
                dbOperationLog.add(string.Format("示例NC单据取消推送，单据号【{0}】,发送信息:{1},返回结果:{2}", MainID, input, output));
                resultJson = (JObject)JsonConvert.DeserializeObject(output);
                // Only the string "0000" in the reply's code field counts as success; any other
                // value, or a missing code, yields -1.
                if (PublicFuction.CNullToStr(resultJson["code"]) == "0000")
                {
                    result = 1;//处理成功
                }
                else
                {
                    result = -1;//处理失败
                }
                // On success ReceiveID is cleared on the batch. IsPush and NcBillNo are reset on
                // payment, prepayment and deposit rows linked by VoucherBatchID, so they show as
                // not pushed.
                if (result == 1)
                {
                    ParameterList up = new ParameterList();
                    up.addParameter("@MainID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(MainID));
                    StringBuilder strsql = new StringBuilder();
                    strsql.Append(" UPDATE Wygl_Charge_CW_Interface_Detail SET ReceiveID='' WHERE VoucherBatchGuid =(select VoucherBatchGuid from Wygl_Charge_CW_Interface_Main where ID = @MainID ) \r\n");
                    strsql.Append(" UPDATE Wygl_Charge_CW_Interface_Main SET ReceiveID='' WHERE ID = @MainID \r\n");
                    strsql.Append(" UPDATE Wygl_Charge_ChargePayment SET IsPush=0,NcBillNo='' WHERE VoucherBatchID = @MainID \r\n");
                    strsql.Append(" UPDATE Wygl_Charge_PrePaymentDetail SET IsPush=0,NcBillNo='' WHERE VoucherBatchID = @MainID \r\n");
                    strsql.Append(" UPDATE Wygl_Charge_ChargeDepositDetail SET IsPush=0,NcBillNo='' WHERE VoucherBatchID = @MainID \r\n");
                    ReturnCode exemodel = DataSource.Execute(strsql.ToString(), up);
                }
            }
            catch (Exception err)
            {
                // Any exception, including a missing batch row or a reply that is not JSON, is
                // logged and returns -1.
                dbLog.LogMessage(string.Format("示例NC单据取消推送失败，出现异常：{0}", err.Message.ToString()));
                dbOperationLog.add(string.Format("示例NC单据取消推送失败，出现异常：{0}", err.Message.ToString()));
                result = -1;
            }
            return result;
        }


    }
}
