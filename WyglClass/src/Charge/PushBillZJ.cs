/*
 * Sends carried-over voucher batches to an external finance service as receipt XML and writes the
 * outcome back to the database. PushBill takes comma-separated batch IDs and loads each batch's
 * rows with a stored procedure. It then uses reflection to call the public GetEntityType method
 * whose number matches the first row's VoucherType, and every such method hands the rows to
 * PushReceipt. PushReceipt builds the XML (GetReceiptEntity), POSTs it (ReceiptImport), reads
 * resultcode, and records either per-type success or a failure marker. Endpoint and header values
 * come from system parameters, and messages go to two shared static logs.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using System.Xml;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Log;
using System.Net;
using System.IO;

namespace WyglClass.Charge
{
    /// <summary>
    /// 能推送结转单据
    /// </summary>
    public class PushBillZJ
    {
        /// <summary>
        /// Read for every build and send: the header values and the target URL are each fetched by
        /// index under the same parameter group.
        /// </summary>
        SystemParamValue systemParamValue = new SystemParamValue();
        /// <summary>
        /// Static, so all instances share both logs; every log point in this class writes the same
        /// message to both of them.
        /// </summary>
        static ILogger dbLog = new DBLogger();
        static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// 获取结转单服务列表,
        /// </summary>
        /// <param name="condition"> 结转单查询条件</param>
        /// <param name="pageSize"> 每页条数 不分页传递-1</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="voucherType">单据类型</param>
        /// <returns></returns>
        public DataSet GetBillServiceList(string condition, string pageSize, string currentPage, string voucherType)
        {
            // condition must hold at least three '#'-separated parts, in the order house ID, begin
            // date, end date; with fewer parts, the index on Split throws before any query runs.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(condition.Split('#')[0]));
            parameterList.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[1]));
            parameterList.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(condition.Split('#')[2]));
            parameterList.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            parameterList.addParameter("@CurPage", SqlDbType.Int, 0, currentPage);
            parameterList.addParameter("@VoucherType", SqlDbType.Int, 0, voucherType);
            DataSet ds = new DataSet();
            ReturnCode ReturnCode = DataSource.RunProc("Charge_API_GetBillServiceList", parameterList, ds);

            return ds;
        }

        /// <summary>
        /// 创建结转单
        /// </summary>
        /// <param name="userid">发起人</param>
        /// <param name="billType">生成单据类型（交房单，保证金单）</param>
        /// <param name="houseId">房间ID</param>
        /// <param name="beginDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <returns>成功（0）失败（-1，-2，-3）</returns>
        public int CreateBill(string userid, string billType, string houseId, string beginDate, string endDate)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@QueryUserID", SqlDbType.BigInt, 0, userid);
            parms.addParameter("@HouseInfo", SqlDbType.BigInt, 0, houseId);
            parms.addParameter("@BeginDateCurrent", SqlDbType.VarChar, 20, beginDate);
            parms.addParameter("@EndDateCurrent", SqlDbType.VarChar, 20, endDate);

            // BillType is sent only when non-empty; otherwise the parameter is left out of the
            // call entirely.
            if (!string.IsNullOrEmpty(billType))
                parms.addParameter("@BillType", SqlDbType.VarChar, 10, billType);

            // PushReceipt calls this same procedure with @AfterPush set; here it gets the query
            // user, house and date range instead.
            ReturnCode rc = DataSource.RunProc("Charge_API_PushSaleBillServiceZJ", parms);
            return rc.Code;

        }

        /// <summary>
        /// 统一推送接口,还原数据
        /// </summary>
        /// <param name="paramString">单据类型</param>
        /// <returns></returns>
        public string PushBill(string paramString)
        {
            try
            {
                // IDs are processed in order, and an exception for any ID ends the loop, so IDs
                // before it have already been pushed and IDs after it are not attempted.
                string[] ids = paramString.Split(',');
                for (int i = 0; i < ids.Count(); i++) //循环主表ID
                {
                    ParameterList parms = new ParameterList();
                    parms.addParameter("@ID", SqlDbType.BigInt, 0, ids[i]);
                    DataTable ds = new DataTable();
                    ReturnCode rc = DataSource.RunProc("Charge_API_GetBillServiceListZJ", parms, ds);

                    // An ID whose query returns no rows is skipped without logging.
                    if (ds.Rows.Count > 0)
                    {
                        //调用推送接口
                        string SubmitMethod = "GetEntityType" + ds.Rows[0]["VoucherType"];
                        // GetMethod with only a name finds public methods, so the handlers must
                        // stay public and keep this naming. A type with no matching method yields
                        // null here, and Invoke then throws into the catch.
                        System.Reflection.MethodInfo mi = this.GetType().GetMethod(SubmitMethod);

                        object[] objparam = { ds };
                        mi.Invoke(this, objparam);
                    }
                }
                // "1" means every ID was processed without an exception; a rejected push still
                // counts, because PushReceipt records its state in the database rather than
                // returning it here.
                return "1";
            }
            catch (Exception err)
            {
                // Both logs get the message plus the stack trace, while the caller only sees "0".
                dbLog.LogMessage(string.Format("海湾NC推送，调用接口出错，错误原因：{0}", err.Message + "," + err.StackTrace));
                dbOperationLog.add(string.Format("海湾NC推送，调用接口出错，错误原因：{0}", err.Message + "," + err.StackTrace));
                return "0";
            }

        }

        /// <summary>
        /// 删除收款单推送表
        /// </summary>
        /// <param name="voucherBatchGuid">voucherBatchGuid</param>
        /// <returns></returns>
        public int DeleteBill(string voucherBatchGuid)
        {
            StringBuilder strSql = new StringBuilder();
            // Detail rows are deleted before main rows of the same batch GUID; both statements run
            // in one batch with one shared parameter.
            strSql.Append(" delete from Wygl_Charge_CW_Interface_Detail  WHERE VoucherBatchGuid = @VoucherBatchGuid ");
            strSql.Append(" delete from Wygl_Charge_CW_Interface_Main  WHERE VoucherBatchGuid = @VoucherBatchGuid ");
            ParameterList parms = new ParameterList();
            parms.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 100, voucherBatchGuid);
            ReturnCode rc = DataSource.Execute(strSql.ToString(), parms);
            return rc.Code;
        }

        /// <summary>
        /// 收款单
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType1(DataTable ds)
        {
            // All six handlers forward to PushReceipt unchanged, so every voucher type yields the
            // same receipt XML; they exist as reflection targets for PushBill.
            PushReceipt(ds);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="ds"></param>
        public void GetEntityType2(DataTable ds)
        {
            PushReceipt(ds);
        }

        //调整单
        public void GetEntityType3(DataTable ds)
        {
            PushReceipt(ds);
        }

        //入账单
        public void GetEntityType4(DataTable ds)
        {

            PushReceipt(ds);
        }

        //转违约金
        public void GetEntityType5(DataTable ds)
        {
            PushReceipt(ds);
        }
        //发票
        public void GetEntityType6(DataTable ds)
        {
            // This is the highest handler PushBill can reach, while PushReceipt's write-back loop
            // covers VoucherType 1 through 9 within one table.
            PushReceipt(ds);
        }
        /// <summary>
        /// 生成收款单XML
        /// </summary>
        /// <param name="ds"> 结转单明细数据</param>
        /// <returns></returns>
        public string GetReceiptEntity(DataTable ds)
        {
            // The same parameter group is read by index: 1 to 6 and 8 here, and 7 for the URL in
            // ReceiptImport.
            string account = systemParamValue.getParamValue("3035151073", "1");
            string receiver = systemParamValue.getParamValue("3035151073", "2");
            string sender = systemParamValue.getParamValue("3035151073", "3");
            string operatorUser = systemParamValue.getParamValue("3035151073", "4");
            string pk_financeorg = systemParamValue.getParamValue("3035151073", "5");
            string pk_company = systemParamValue.getParamValue("3035151073", "6");
            string billMaker = systemParamValue.getParamValue("3035151073", "8");
            // The header and the single item both come from row 0 only; other rows change nothing
            // in the XML but are used in PushReceipt's write-back. VoucherDate is parsed from its
            // string form and written as yyyy-MM-dd HH:mm:ss in five places. pk_balatype becomes 0
            // when SquareTypeName equals 现金 and 11 for anything else, including empty. An empty
            // table throws at Rows[0].
            string saleOrder = "<?xml version=\"1.0\" encoding='UTF-8'?><ufinterface account=\"" + account + "\" billtype=\"cmprecbill\" filename=\"\" groupcode=\"01\" isexchange=\"Y\" orgcode=\"" + ds.Rows[0]["DepartmentCode"] + "\" receiver=\"\" replace=\"Y\" roottag=\"\" sender=\"" + sender + "\" operator=\"" + operatorUser + "\"><bill id=\"" + ds.Rows[0]["VoucherBatchGuid"] + "\"><billhead><pk_org>" + ds.Rows[0]["DepartmentCode"] + "</pk_org><pk_group>01</pk_group><bill_no></bill_no><trade_type>D4</trade_type><bill_date>" + Convert.ToDateTime(ds.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date><source_flag>2</source_flag><bill_status>-1</bill_status><billmaker>" + billMaker + "</billmaker><billmaker_date>" + Convert.ToDateTime(ds.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</billmaker_date><bill_type>F4</bill_type><billclass>sj</billclass><payman></payman><paystatus>2</paystatus><payway></payway><isreded>N</isreded><creator>" + billMaker + "</creator><objecttype>0</objecttype><pk_customer>0000</pk_customer><isrefused>N</isrefused><recperson>" + billMaker + "</recperson><pk_currtype>CNY</pk_currtype><effect_flag>0</effect_flag><note_no></note_no><def14>" + ds.Rows[0]["VoucherBatchGuid"] + "</def14><def15>" + pk_company + "</def15><def16>云帆收款单</def16><items><item><pk_org>" + ds.Rows[0]["DepartmentCode"] + "</pk_org><pk_group>01</pk_group><pk_account>" + ds.Rows[0]["bankAccount"] + "</pk_account><pk_balatype>" + (ds.Rows[0]["SquareTypeName"].ToString() == "现金" ? 0 : 11) + "</pk_balatype><pk_currtype>CNY</pk_currtype><pk_customer>0000</pk_customer><memo>1</memo><billdetail_no>0</billdetail_no><direction>1</direction><rec_primal>" + ds.Rows[0]["VoucherBatchAmount"] + "</rec_primal><paystatus>2</paystatus><paydate>" + Convert.ToDateTime(ds.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</paydate><objecttype>0</objecttype><bill_type>F4</bill_type><trade_type>D4</trade_type><pk_recproject>112207</pk_recproject><bill_date>" + Convert.ToDateTime(ds.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</bill_date><creationtime>" + Convert.ToDateTime(ds.Rows[0]["VoucherDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "</creationtime><rec_flag>N</rec_flag><billclass>sj</billclass><def1>" + ds.Rows[0]["BussinessCode"] + "</def1><def2>04</def2><def3>" + ds.Rows[0]["AreaCode"] + "</def3></item></items></billhead></bill></ufinterface>";
            return saleOrder;
        }

        /// <summary>
        /// 收款单 业务接口
        /// </summary>
        /// <param name="saleOrder"></param>
        /// <returns></returns>
        public string ReceiptImport(string saleOrder)
        {
            try
            {
                string result = "";
                dbLog.LogMessage(string.Format("海湾NC接口，收款单业务数据接口传递XML：{0}", saleOrder));
                dbOperationLog.add(string.Format("海湾NC接口，收款单业务数据接口传递XML：{0}", saleOrder));

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(saleOrder);

                string url = systemParamValue.getParamValue("3035151073", "7");
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/xml";
                // ContentLength must be the UTF-8 byte count, not the character count, and it must
                // be set before GetRequestStream opens the body.
                req.ContentLength = bytes.Length;

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                // GetResponse throws for error statuses such as 4xx and 5xx, which go to the
                // catch; the non-OK branch only turns other statuses into a plain text message.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();

                // Process the response
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // Something bad happened
                    result = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                }
                else
                {
                    Stream respStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(respStream);
                    // StreamReader decodes the body as UTF-8 by default, matching the request
                    // encoding.
                    result = reader.ReadToEnd();
                    reader.Close();
                    respStream.Close();
                }
                response.Close();

                dbLog.LogMessage(string.Format("海湾NC接口，收款单业务数据接口返回XML：{0}", result));
                dbOperationLog.add(string.Format("海湾NC接口，收款单业务数据接口返回XML：{0}", result));

                return result;
            }
            catch (Exception err)
            {
                dbLog.LogMessage(string.Format("海湾NC接口，收款单业务数据接口出错，错误原因：{0}", err.Message));
                dbOperationLog.add(string.Format("海湾NC接口，收款单业务数据接口出错，错误原因：{0}", err.Message));
                // An empty string signals failure; PushReceipt's LoadXml then throws on it, so the
                // exception surfaces in PushBill's catch.
                return "";
            }
        }


        /// <summary>
        /// 收款单 业务接口
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public string PushReceipt(DataTable ds)
        {
            ParameterList parms = new ParameterList();
            int state = 1;
            // The receipt is built and sent before any database write, so nothing is recorded if
            // building, sending or parsing throws.
            string saleOrder = GetReceiptEntity(ds);
            string result = ReceiptImport(saleOrder);
            #region 检查返回
            XmlDocument xmldoc = new XmlDocument();
            // The reply must be XML containing resultcode and resultdescription elements; only the
            // first of each is read.
            xmldoc.LoadXml(result.Trim());
            XmlNode resultcode = xmldoc.GetElementsByTagName("resultcode")[0];
            XmlNode resultdescription = xmldoc.GetElementsByTagName("resultdescription")[0];

            // Only the exact text 1 counts as success; anything else takes the failure branch.
            if (resultcode.InnerText == "1")
            {
                string[] arrayIDs = new string[1000];
                for (int i = 1; i <= 9; i++) //循环子行
                {
                    // A fresh list is built on each pass because the IDs and type differ per call;
                    // IDPost and VoucherBatchGuid come from row 0 for all of them.
                    parms = new ParameterList();
                    parms.addParameter("@AfterPush", SqlDbType.BigInt, 0, 1);
                    parms.addParameter("@InterfaceID", SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                    parms.addParameter("@ReceiveID", SqlDbType.VarChar, 1000, ds.Rows[0]["VoucherBatchGuid"]);
                    parms.addParameter("@State", SqlDbType.BigInt, 0, state);
                    // Field<long> requires ChargePayID to be a non-null Int64. Example: rows of
                    // types 1, 1 and 3 with IDs 10, 11 and 20 give @IDS "10,11" for i = 1 and "20"
                    // for i = 3, which makes two procedure calls.
                    arrayIDs = ds.Select(" VoucherType = " + i).AsEnumerable().Select(d => d.Field<long>("ChargePayID").ToString()).ToArray();
                    parms.addParameter("@IDS", SqlDbType.VarChar, 8000, string.Join(",", arrayIDs));
                    parms.addParameter("@VoucherType", SqlDbType.Int, 0, i);
                    // Types with no rows are skipped, so the procedure runs once per voucher type
                    // present in the table.
                    if (arrayIDs.Any())
                        DataSource.RunProc("Charge_API_PushSaleBillServiceZJ", parms);
                }
            }
            else
            {
                state = 0;
                parms = new ParameterList();
                parms.addParameter("@AfterPush", SqlDbType.BigInt, 0, 1);
                parms.addParameter("@InterfaceID", SqlDbType.BigInt, 0, ds.Rows[0]["IDPost"]);
                // On rejection, a single call marks the whole batch with State 0 and a ReceiveID
                // prefixed by 失败：, sending no @IDS or @VoucherType.
                parms.addParameter("@ReceiveID", SqlDbType.VarChar, 1000, "失败：" + ds.Rows[0]["VoucherBatchGuid"]);
                parms.addParameter("@State", SqlDbType.BigInt, 0, state);
                ReturnCode rc = DataSource.RunProc("Charge_API_PushSaleBillServiceZJ", parms);
                dbLog.LogMessage(string.Format("海湾NC接口，收款单业务数据接口出错，错误原因：{0}", resultdescription));
                dbOperationLog.add(string.Format("海湾NC接口，收款单业务数据接口出错，错误原因：{0}", resultdescription));
            }
            #endregion
            // Returns "1" when accepted and "0" when rejected; the GetEntityType handlers discard
            // this value.
            return state.ToString();
        }
    }
}
