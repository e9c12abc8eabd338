/*
 * Builds collection, receivable and carryover vouchers for a precinct and pushes them to an
 * external finance endpoint as XML. PreCollection has a stored procedure generate a voucher batch
 * for a date range. PushCollection then handles each bill id in turn: it loads the voucher's
 * header and item tables and stores the org code. It has GetXmlFileName write a ufinterface XML
 * file, posts that file's text over HTTPS and records the reply through a stored procedure.
 * GetNodeValueFromParentNode turns the reply into a result code, description and voucher number.
 * Both public methods report status as the string "1" for success, otherwise "0" or an error text.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using System.Security.Cryptography;
using BelleRia.Log;
using System.Web;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no per-instance state; the logger and connection string are static and shared by every
    /// instance.
    /// </summary>
    public class PushBillNORBERIA
    {
        /// <summary>
        /// Every push request, reply, success and failure is written here as a debug-time entry,
        /// alongside the system operation log.
        /// </summary>
        private static ILogger DBLog = new DBLogger();
        /// <summary>
        /// Read and decrypted once, when the class is first used; an absent ConnectionString
        /// setting makes ToString throw inside the static initializer, which surfaces as a
        /// type-initialization failure.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// 收款、应收生成单据接口
        /// </summary>
        /// <param name="PrecinctID">Precinctid</param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="VoucherType"></param>
        /// <returns></returns>
        public string PreCollection(long PrecinctID, string BeginDate, string EndDate, int VoucherType)
        {
            // Stays "0" unless the procedure's first cell is 1, and an exception replaces it with
            // the message text, so callers have to compare against "1" rather than test for
            // something other than "0".
            string Status = "0";
            try
            {
                // Second-resolution timestamp, so two calls within the same second produce the
                // same voucher number.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // The batch key is the hex text from GuidTo16String, sent as a VarChar(50).
                string VoucherBatchGuid = GuidTo16String();
                BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
                paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                paramList.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);
                paramList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
                paramList.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                // Dates are passed as VarChar(10) text, not typed dates, and the procedure parses
                // them.
                paramList.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, BeginDate);
                paramList.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, EndDate);
                paramList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 200, PrecinctID);
                paramList.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, VoucherType);
                DataTable dt = new DataTable();
                // The procedure fills dt; only its first cell is inspected here.
                BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceNORBERIA", paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A first cell that converts to 1 marks success; an empty result or any other
                    // value leaves Status at "0".
                    if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                    {
                        Status = "1";
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and also returned, so the caller sees the message instead
                // of "0".
                DBLog.LogDebugTime("生成单据到财务接口失败,原因:" + ex.Message);
                Status = "生成单据到财务接口失败,原因:" + ex.Message;
            }

            return Status;
        }

        //将guid转为16进制字符串 
        private string GuidTo16String()
        {
            // i accumulates the product of (byte + 1) over all 16 GUID bytes; each factor lies
            // between 1 and 256, so the 64-bit product overflows and, in the default unchecked
            // context, wraps.
            long i = 1;
            byte j;
            Guid gui = Guid.NewGuid();
            byte[] bytes = gui.ToByteArray();

            // The increment clause runs after the body, so j is always assigned from bytes[k]
            // before it is multiplied in; for example, bytes 2 and 3 give i = 3 * 4 = 12.
            for (int k = 0; k < bytes.Length; i *= ((int)j + 1), k++)
            {
                j = bytes[k];
            }
            // Subtracting the current tick count mixes in the time, and {0:x} prints the long as
            // hex; a negative difference prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - System.DateTime.Now.Ticks);
        }
        //写入系统操作日志
        private void InsertSystemLog(String message)
        {
            // Each call creates a new SystemOperationLog and adds one entry.
            SystemOperationLog systemLog = new SystemOperationLog();
            systemLog.add(message);

        }


        /// <summary>
        /// Returns the full path of a freshly written XML file; ds must hold the voucher header in
        /// row 0 of Tables[0] and its item lines in Tables[1], and def9 goes unchanged into the
        /// header (PushCollection passes the org code).
        /// </summary>
        public string GetXmlFileName(DataSet ds, string def9)
        {
            // Resolved against the current request, so this needs an active HttpContext and throws
            // outside a web request.
            string Directory = HttpContext.Current.Server.MapPath("../InterfaceFile/Send/");
            string saveFileName = "";
            string billtype = "";
            string tradetype = "";
            string locationAll = "";//可以到处多个地点

            // An empty Tables[0] makes the Rows[0] reads below throw; an empty Tables[1] still
            // yields a file, with an empty items element.
            DataTable dtMain = ds.Tables[0];
            DataTable dtSub = ds.Tables[1];
            // Vtype 1 and 2 get their own file prefix and trade_type, and any other value falls to
            // the last branch; the later carryover checks test for exactly 3, so a value such as 0
            // gets the last file name but non-carryover content.
            int Vtype = BelleRia.Base.PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]);
            if (Vtype == 1)//已经发生过，的收款
            {
                // Names carry a second-resolution timestamp and the writer creates or overwrites
                // the file, so two writes of the same type within one second share a path.
                saveFileName = "示例客户收款单" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billtype = "cmprecbill_xsc";
                tradetype = "F4";
                locationAll = "F4-Cxx-1";


            }
            else if (Vtype == 2)//应收转
            {
                saveFileName = "示例客户应收单" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billtype = "cmprecbill_xsc";
                tradetype = "F4";
                locationAll = "F4-Cxx-2";
            }
            else
            {
                saveFileName = "示例客户结转单" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml";
                billtype = "cmprecbill_xsc";
                tradetype = "F4";
                locationAll = "F4-Cxx-3";
            }


            string fileFullName = Directory + saveFileName;
            string codeType = "utf-8";
            XmlTextWriter w = new XmlTextWriter(fileFullName, System.Text.Encoding.GetEncoding(codeType));
            string sendtime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // VoucherEndDate becomes bill_date only for carryover (type 3) vouchers; other types
            // use the send time.
            string endTime = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherEndDate"]);

            w.Formatting = Formatting.Indented;
            // Nesting is ufinterface, then bill, then billhead, with items opened inside billhead;
            // the four WriteEndElement calls after the loop close them in reverse order.
            w.WriteStartDocument();
            w.WriteStartElement("ufinterface");
            w.WriteAttributeString("account", "001");
            w.WriteAttributeString("billtype", billtype);
            w.WriteAttributeString("filename", "");
            w.WriteAttributeString("groupcode", "");
            w.WriteAttributeString("isexchange", "Y");
            w.WriteAttributeString("roottag", "");
            w.WriteAttributeString("sender", "xsc");
            w.WriteStartElement("bill");
            w.WriteAttributeString("id", "");
            w.WriteStartElement("billhead");
            w.WriteElementString("pk_org", PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]));
            w.WriteElementString("pk_group", "001");
            w.WriteElementString("source_flag", "2");
            w.WriteElementString("bill_type", tradetype);
            w.WriteElementString("billclass", "sj");
            w.WriteElementString("trade_type", locationAll);
            //结转表头日期
            if (Vtype != 3)
            {
                w.WriteElementString("bill_date", sendtime);
            }
            else
            {
                w.WriteElementString("bill_date", endTime);
            }
            w.WriteElementString("bill_status", "-1");
            w.WriteElementString("billmaker", "99997");
            w.WriteElementString("billmaker_date", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            w.WriteElementString("creator", "99997");
            w.WriteElementString("creationtime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            w.WriteElementString("pk_account", PublicFuction.CNullToStr(dtMain.Rows[0]["BankTypeCode"]));
            w.WriteElementString("def6", PublicFuction.CNullToStr(dtMain.Rows[0]["Dept_Name"]));
            w.WriteElementString("def7", PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd"));
            w.WriteElementString("def8", PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherDate"]).ToString("MM"));
            w.WriteElementString("def9", def9);
            w.WriteElementString("def11", PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]));

            //如果为结转单
            string megJZ = "";
            // For carryover vouchers the Remark decides def12 and the memo wording: text
            // containing the advance-to-receivable marker gives "01" and any other text gives
            // "02".
            if (Vtype == 3)
            {
                if (PublicFuction.CNullToStr(dtMain.Rows[0]["Remark"]).Contains("预收转应收"))
                {
                    w.WriteElementString("def12", "01");
                    megJZ = "预收转应收";

                }
                else
                {
                    w.WriteElementString("def12", "02");
                    megJZ = "应收转收入";
                }

            }
            string vdate = PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
            string sum = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherAmount"]);
            string sums = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeSum"]);
            string houseName = PublicFuction.CNullToStr(dtMain.Rows[0]["HouseName"]);
            // Header memo for non-carryover types is the voucher date, the receipt word,
            // VoucherAmount and house name joined with no separators.
            string meg = vdate + "收" + sum + houseName;


            //结转的备注数据改为结账月的日期  2017-07-12
            if (Vtype != 3)
            {
                w.WriteElementString("memo", meg);
            }
            else
            {
                if (megJZ == "预收转应收")
                {
                    // Carryover memos use the month before VoucherDate, so March gives February of
                    // the same year and January gives December of the prior year; the
                    // advance-to-receivable case shows VoucherAmount, the other ChargeSum, and
                    // Convert.ToDateTime throws on an unparsable date.
                    w.WriteElementString("memo", Convert.ToDateTime(dtMain.Rows[0]["VoucherDate"].ToString()).AddMonths(-1).ToString("yyyy-MM") + megJZ + sum + houseName);
                }
                else
                {
                    w.WriteElementString("memo", Convert.ToDateTime(dtMain.Rows[0]["VoucherDate"].ToString()).AddMonths(-1).ToString("yyyy-MM") + megJZ + sums + houseName);
                }
            }

            w.WriteElementString("pk_currtype", "CNY");
            w.WriteStartElement("items");
            // One item element per sub-row; each repeats header values such as org code, bank
            // account, bill date and trade type.
            foreach (DataRow dr in dtSub.Rows)
            {
                w.WriteStartElement("item");
                w.WriteElementString("pk_org", PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]));
                w.WriteElementString("pk_group", "001");//集团代码
                w.WriteElementString("pk_currtype", "CNY");
                //结转的备注数据改为结账月的日期 2017-07-12
                if (Vtype != 3)
                {
                    // Non-carryover item memos show the row's TotalAmount; of the carryover memos,
                    // only the second kind shows ChargeSum instead.
                    w.WriteElementString("memo", PublicFuction.CNullToDate(dtMain.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd") + "收" + PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["TotalAmount"]) + houseName);
                }
                else
                {

                    if (megJZ == "预收转应收")
                    {
                        w.WriteElementString("memo", Convert.ToDateTime(dtMain.Rows[0]["VoucherDate"].ToString()).AddMonths(-1).ToString("yyyy-MM") + megJZ + PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["TotalAmount"]) + houseName);
                    }
                    else
                    {
                        w.WriteElementString("memo", Convert.ToDateTime(dtMain.Rows[0]["VoucherDate"].ToString()).AddMonths(-1).ToString("yyyy-MM") + megJZ + PublicFuction.CNullToStr(dr["ChargeItemName"]) + PublicFuction.CNullToStr(dr["ChargeSum"]) + houseName);
                    }
                }
                w.WriteElementString("direction", "1");//借方
                w.WriteElementString("billclass", "sj");//收款单
                w.WriteElementString("pk_account", PublicFuction.CNullToStr(dtMain.Rows[0]["BankTypeCode"]));//银行账户
                w.WriteElementString("local_rate", "1.00");//写死
                //如果不是结转单
                if (Vtype != 3)
                {
                    w.WriteElementString("def16", PublicFuction.CNullToStr(dr["Remark"]));
                    w.WriteElementString("rec_primal", PublicFuction.CNullToStr(dr["TotalAmount"]));//原币金额
                    w.WriteElementString("rec_local", PublicFuction.CNullToStr(dr["TotalAmount"]));//本币金额
                }
                else
                {
                    w.WriteElementString("rec_primal", PublicFuction.CNullToStr(dr["TotalAmount"]));//原币金额
                    w.WriteElementString("rec_local", PublicFuction.CNullToStr(dr["TotalAmount"]));//本币金额
                    w.WriteElementString("def6", PublicFuction.CNullToStr(dr["ChargeSum"]));//应收金额
                    // A positive discount is written with a leading minus, so 5.00 becomes
                    // "-5.00"; zero or an already negative value is written unchanged.
                    if (PublicFuction.CNullToDec(dr["Discount"]) > 0)
                    {
                        w.WriteElementString("def20", "-" + PublicFuction.CNullToStr(dr["Discount"]));
                    }
                    else
                    {
                        w.WriteElementString("def20", PublicFuction.CNullToStr(dr["Discount"]));//折扣
                    }
                }
                w.WriteElementString("def8", PublicFuction.CNullToStr(dr["ChargeItemCode"]));//营业费用
                w.WriteElementString("def10", PublicFuction.CNullToStr(dr["CalcDate"]));//计缴日期
                //如果不是结转单
                if (Vtype != 3)
                {
                    // Only non-carryover items get def11 and def12, both from BillUsedDate;
                    // carryover items omit them entirely.
                    w.WriteElementString("def11", PublicFuction.CNullToStr(dr["BillUsedDate"]));//计费开始日期
                    w.WriteElementString("def12", PublicFuction.CNullToStr(dr["BillUsedDate"]));//计费结束日期
                }

                w.WriteElementString("def13", PublicFuction.CNullToStr(dr["RecAccount"]));//银行账户
                w.WriteElementString("def17", PublicFuction.CNullToStr(dr["PostTitle"]));//汇款人
                w.WriteElementString("def18", PublicFuction.CNullToStr(dr["TaxAmount"]));//税额
                w.WriteElementString("def19", PublicFuction.CNullToStr(dr["NotTaxAmount"]));//不含税金额
                w.WriteElementString("zyx22", PublicFuction.CNullToStr(dr["CustomerTax"]));//客户税号

                //结转表头日期
                if (Vtype != 3)
                {
                    w.WriteElementString("bill_date", sendtime);
                }
                else
                {
                    w.WriteElementString("bill_date", endTime);
                }
                w.WriteElementString("bill_type", tradetype);
                w.WriteElementString("trade_type", locationAll);
                w.WriteElementString("creator", "99997");//创建人
                w.WriteElementString("creationtime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//创建时间
                w.WriteEndElement();
            }


            // Closes items, billhead, bill and ufinterface in that order.
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndDocument();
            // Flush and Close have to run before the path is returned, since PushCollection
            // reopens the file to read its text.
            w.Flush();
            w.Close();

            return PublicFuction.CNullToStr(fileFullName);
        }



        /// <summary>
        /// 获取单据xml,并传到NC接口
        /// </summary>
        /// <param name="paramString"></param>
        /// <param name="vType"></param>
        /// <returns></returns>
        public string PushCollection(string paramString, string vType)
        {
            // Ends as the outcome of the last entry that had data: a success sets "1" and a
            // failure sets the error text, each overwriting whatever an earlier entry left.
            string Status = "0";
            // Entries are comma-separated, each in the form billId|orgCode.
            string[] PrecinctIDs = paramString.Split(',');
            // The endpoint URL comes from a system parameter and is read once for all entries.
            string RecieveUrl = new BelleRia.Ado.SystemParamValue().getParamValue("3035151074", "1");
            string ResultDescription = string.Empty; string ResultCode = string.Empty;
            string VoucherNum = string.Empty;

            #region 组织请求str

            if (PrecinctIDs.Length > 0)
            {
                foreach (string id in PrecinctIDs)
                {
                    //按ID进行推送
                    string[] IDs = id.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // Empty pieces are dropped by the split, so an entry with no org-code part, or
                    // an empty paramString, makes these index reads throw; nothing here catches
                    // it, and entries already pushed stay pushed.
                    string Cbillid = IDs[0];
                    string Org_Code = IDs[1];
                    BelleRia.Base.ParameterList paramList = new BelleRia.Base.ParameterList();
                    // The procedure returns the header and item tables that GetXmlFileName expects
                    // for this bill id.
                    paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Cbillid);
                    paramList.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, vType);
                    DataSet dt = new DataSet();
                    BelleRia.DataSource.RunProc("Charge_API_GetBillService", paramList, dt);


                    //取好数据
                    string changeSql = "update Wygl_Charge_CW_Interface_Main set Org_Code=@Org_Code where ID=@ID";
                    BelleRia.Base.ParameterList changeParams = new BelleRia.Base.ParameterList();
                    changeParams.addParameter("@Org_Code", System.Data.SqlDbType.VarChar, 0, Org_Code);
                    changeParams.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Cbillid);

                    // The org code is stored on the interface row before the data check, so it is
                    // updated even when no XML is sent.
                    BelleRia.DataSource.Execute(changeSql, changeParams);

                    XmlDocument doc = new XmlDocument();
                    // With fewer than two tables there is no item table, so the entry is skipped
                    // without changing Status.
                    if (dt.Tables.Count > 1)
                    {
                        doc = new XmlDocument(); //xml
                        //转换xml文件
                        StreamReader objReader = new StreamReader(GetXmlFileName(dt, Org_Code), System.Text.Encoding.Default);

                        // The file GetXmlFileName just wrote is read back whole and sent as the
                        // request body.
                        string strResault = objReader.ReadToEnd();

                        objReader.Close();
                        InsertSystemLog("推送示例客户NC单据到财务接口请求:" + strResault);
                        DBLog.LogDebugTime("推送示例客户NC单据到财务接口请求:" + strResault);

                        // The reply has to be XML, because LoadXml below throws on anything else
                        // and the exception leaves this method.
                        string result = BelleRia.Service.DoPostHttps.DoHttpPost(strResault, RecieveUrl);
                        InsertSystemLog("推送示例客户NC单据到财务接口返回:" + result);
                        DBLog.LogDebugTime("推送示例客户NC单据到财务接口返回:" + result);

                        doc = new XmlDocument(); //xml
                        // A null resolver keeps LoadXml from fetching external resources named in
                        // the reply.
                        doc.XmlResolver = null;
                        doc.LoadXml(result);
                        // If the reply's root is not ufinterface, f is null, the result code
                        // becomes "0" and the failure branch runs.
                        XmlNode f = doc.SelectSingleNode("ufinterface");

                        ResultDescription = GetNodeValueFromParentNode(f, out ResultCode, out VoucherNum);

                        // On success the same procedure name PreCollection uses is called with the
                        // push-result parameters, marking the row pushed and storing the returned
                        // voucher number.
                        if (ResultCode == "1")
                        {
                            //将未添加债权ncbillID记录到单据所在 的Wygl_Charge_CW_Interface_Main表中
                            BelleRia.Base.ParameterList paramList2 = new BelleRia.Base.ParameterList();
                            paramList2.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Cbillid);
                            paramList2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, "推送成功");
                            paramList2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                            paramList2.addParameter("@VoucherNum", System.Data.SqlDbType.VarChar, 0, VoucherNum);
                            DataSet dt2 = new DataSet();
                            BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceNORBERIA", paramList2, dt2);
                            InsertSystemLog("推送示例客户单据到财务接口成功:" + Cbillid);
                            DBLog.LogDebugTime("推送示例客户单据到财务接口成功:" + Cbillid);
                            Status = "1";
                        }
                        else
                        {
                            DataTable dtSub = dt.Tables[1];
                            BelleRia.Base.ParameterList paramList2 = new BelleRia.Base.ParameterList();
                            paramList2.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Cbillid);
                            // The full reply text is stored after the failure marker, and IsPush 0
                            // leaves the row marked unpushed.
                            paramList2.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, "推送失败:" + result);
                            paramList2.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                            DataSet dt2 = new DataSet();
                            BelleRia.DataSource.RunProc("Charge_API_PushCollectionBillServiceNORBERIA", paramList2, dt2);
                            InsertSystemLog("推送示例客户NC单据到财务接口失败：" + result);
                            DBLog.LogDebugTime("推送示例客户NC单据到财务接口失败：" + result);


                            Status = "推送示例客户NC单据到财务接口失败：" + result;

                        }

                    }
                }
            }
            #endregion

            return Status;
        }

        /// <summary>
        /// 获取NC返回的xml数据信息
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="ResultCode"></param>
        /// <param name="VoucherNum"></param>
        /// <returns></returns>
        private string GetNodeValueFromParentNode(XmlNode parentNode, out string ResultCode, out string VoucherNum)
        {
            // Descriptions from every child are joined, each followed by CRLF; VoucherNum keeps
            // the content text of the last child that has one.
            string responseContent = "";
            // The result code starts at "1", but a reply with no resultcode nodes, or a null
            // parentNode, returns "0"; any child whose code is not "1" overrides it, and the
            // last such code wins.
            string resultCode = "1";
            bool codeFound = false;
            VoucherNum = "";
            if (parentNode != null)
            {
                foreach (XmlNode subNode in parentNode.ChildNodes)
                {
                    // Each child of ufinterface is searched separately for its own resultcode,
                    // resultdescription and content nodes.
                    XmlNode resnode = subNode.SelectSingleNode("resultcode");
                    if (resnode != null)
                    {
                        codeFound = true;

                        string result = resnode.InnerText;
                        try
                        {
                            if (result != "1")
                            {
                                resultCode = result;
                            }
                        }
                        catch { }
                    }

                    XmlNode resdesnode = subNode.SelectSingleNode("resultdescription");
                    if (resdesnode != null)
                    {
                        responseContent = responseContent + resdesnode.InnerText + "\r\n";
                    }

                    XmlNode content = subNode.SelectSingleNode("content");
                    if (content != null)
                    {
                        VoucherNum = content.InnerText;
                    }
                }
            }

            ResultCode = codeFound ? resultCode : "0";
            return responseContent;
        }
    }


}
