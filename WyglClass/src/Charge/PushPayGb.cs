/*
 * Pushes payment records and payment-plan entries from the local charge tables to a remote
 * property-billing API over form-encoded HTTP POST, and deletes them there again. Each push method
 * fetches the project list through GetHouseNames, queries local rows for each project and sends
 * one request per row. The token, vendor id and expiry are static, shared by all instances, and
 * refreshed through GetToken whenever the token is empty or past its expiry. Successful creates
 * set IsGbPush=1 on the local row so later queries filtered on IsGbPush=0 skip it. Every request
 * and response is written through AddLog, with credentials masked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using BelleRia.Base;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using BelleRia;
using System.Security.Cryptography;
using System.Web;
using System.Runtime.Serialization.Json;
using BelleRia.Log;
namespace WyglClass.Charge
{
    /// <summary>
    /// Instance methods read and write the static token, vendor and expiry fields, so every
    /// instance shares one login state.
    /// </summary>
    public class PushPayGb
    {
        /// <summary>
        /// Absolute local time at which access_token stops being used. It starts as
        /// DateTime.MinValue, so the first expiry check always calls GetToken.
        /// </summary>
        private static DateTime expires_in;

        /// <summary>
        /// Shared logger for the start, end and error messages of each push run.
        /// </summary>
        private static ILogger dbLog = new BelleRia.Log.DBLogger();

        /// <summary>
        /// Second shared sink that receives the same run messages as dbLog.
        /// </summary>
        private static BelleRia.Ado.SystemOperationLog dbOperationLog = new BelleRia.Ado.SystemOperationLog();
        /// <summary>
        /// HTTP POST方式请求数据  
        /// </summary>
        /// <param name="json">POST的数据</param>
        /// <param name="url">URL.</param>
        /// <returns></returns>
        public static string GbHttpPost(string json, string url)
        {
            // Stays empty only if no branch below assigns it, which cannot happen. Callers always
            // get either the response body or an error text.
            string result = "";

            // The body is always UTF-8 encoded, and ContentLength is set from this byte count
            // rather than from the string length.
            byte[] data = Encoding.UTF8.GetBytes(json);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentLength = data.Length;
                // The API reads its fields as form data. Callers therefore pass "key=value&..."
                // strings here despite the parameter name json.
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = request.GetRequestStream())//获取写入流
                {
                    stream.Write(data, 0, data.Length);//写入指定的字节数组
                }
                // HttpWebRequest throws WebException for protocol errors such as status 4xx/5xx.
                // In practice the non-OK branch below covers only responses that come back without
                // an exception.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();//json接收
                // A non-OK status is turned into a message string instead of an exception. Callers
                // then try to parse that text as JSON.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string str = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    result = str;
                }
                else
                {
                    Stream stream = response.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream);
                    result = streamReader.ReadToEnd();
                    streamReader.Close();
                    stream.Close();
                }
                // Closing the response releases the connection back to the pool. This is reached
                // only when GetResponse succeeded.
                response.Close();
            }
            catch (WebException wex)
            {
                // Network and HTTP failures are returned as the exception message, not thrown.
                // Example: a timeout returns its message text, so JsonConvert fails on it in the
                // caller and that caller's catch turns it into "0|" plus the parse error.
                result = wex.Message;
            }
            catch (System.Exception ex)
            {
                result = ex.Message;
            }
            // Logs URL, request body and result together. AddLog masks the secret, code and token
            // values before storing the line.
            string log = string.Format("接口调用:{0},{1},{2}", url, json, result);
            AddLog(log);
            return result;
        }

        /// <summary>
        /// HTTP POST方式请求数据  
        /// </summary>
        /// <param name="json">POST的数据</param>
        /// <param name="url">URL.</param>
        /// <param name="encode">返回内容的编码</param>
        /// <returns></returns>
        public static string GbHttpPost(string json, string url, Encoding encode)
        {
            // Unlike the other overload there is no try/catch, so any network or HTTP error
            // propagates to the caller.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // This overload labels the body as XML while still encoding it as UTF-8. Only the
            // response is read with the caller's encoding.
            request.ContentType = "text/xml";

            //转成网络流
            byte[] buf = Encoding.UTF8.GetBytes(json);
            request.ContentLength = buf.Length;
            // The request stream must be closed before GetResponse, otherwise the request body is
            // not completed.
            Stream stream = request.GetRequestStream();
            stream.Write(buf, 0, buf.Length);
            stream.Close();
            //发送
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // 当StatusCode为OK时，GetResponseStream可以得到一个包含响应的流。subset指定编码格式
            StreamReader reader = new StreamReader(response.GetResponseStream(), encode);
            // Decodes the response with the caller-supplied encoding, so a wrong encoding garbles
            // non-ASCII text without raising an error.
            string result = reader.ReadToEnd();//获取返回结果
            reader.Close();

            string log = string.Format("接口调用:{0},{1},{2}", url, json, result);
            AddLog(log);
            return result;
        }




        /// <summary>
        /// Exchanges the configured client id, code and secret for an access token. It stores the
        /// token, vendor id and expiry in the static fields. On an unparseable or null response it
        /// returns without changing them, so callers keep using the old token.
        /// </summary>
        public void GetToken()
        {
            string result = string.Empty;
            // The trailing "?" lets the parameters below be appended directly to the URL as a
            // query string.
            string url = urlPath + "/jfej/openapi/jzwy/OAuth/accessToken?";


            // The credentials travel in the URL, not in the body. AddLog masks them because the
            // logged line includes the URL.
            string param = string.Format("client_id={0}&code={1}&client_secret={2}&grant_type=authorization_code", client_id, code, client_secret);
            string json = "";
            // Posts an empty body; everything the token endpoint needs is in the query string
            // built above.
            string re = GbHttpPost(json, url + param);

            ResponsePushLogn result1 = null;
            // A malformed body, such as an error message from GbHttpPost, is swallowed here and
            // leaves result1 null.
            try { result1 = JsonConvert.DeserializeObject<ResponsePushLogn>(re); }
            catch (JsonException) { }
            // JsonConvert returns null for an empty string, which covers an empty response as well
            // as a parse failure.
            if (result1 == null)
                return;

            access_token = result1.access_token;
            vendor_id = result1.vendor_id;
            // Expiry is now plus the returned lifetime in seconds. Example: an expires_in of 7200
            // makes the token count as expired two hours after this call.
            expires_in = DateTime.Now.AddSeconds(PublicFuction.CNullToInt64(result1.expires_in));


        }
        /// <summary>
        /// 获取小区列表
        /// </summary>
        /// <returns></returns>
        public ResponsePushHouses GetHouseNames()
        {
            // Refreshes the token first if none is held yet or the stored expiry has passed.
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetToken();
            }
            string url = urlPath + "/jfej/openapi/jzwy/newwindows/property/queryCommunitys";
            // Each API call sends app_key, access_token, a URL-encoded "yyyy-MM-dd HH:mm:ss"
            // timestamp and a URL-encoded param_json. Here param_json only carries the vendor id,
            // for example {"vendor_id":15} when vendor_id is 15.
            string param = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode("{\"vendor_id\":" + vendor_id + "}");

            // The parameter string is sent as the request body here, not in the URL as in
            // GetToken.
            string re = GbHttpPost(param, url);
            // The caller reads projectID from each entry of data, so a response without data leads
            // to an exception in the caller's loop.
            ResponsePushHouses result1 = JsonConvert.DeserializeObject<ResponsePushHouses>(re);
            return result1;
        }

        /// <summary>
        /// 删除缴费单推送
        /// </summary>
        /// <returns></returns>
        public string DelBill1()
        {

            // Any exception in the run, including a JSON failure on one row, ends the whole run
            // and returns "0|" plus the message.
            try
            {
                // The remote project list decides which local PrecinctID values are queried.
                ResponsePushHouses houses = GetHouseNames();

                // The window runs from yesterday at 00:00 up to, but not including, today at
                // 00:00. A run on day D therefore covers only day D-1.
                string beginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                string endDate = DateTime.Now.ToString("yyyy-MM-dd");

                string re = "";


                // Null data makes the foreach below throw, which the outer catch reports as "0|"
                // plus the message.
                List<DataInfo> dataInfos = houses.data;

                dbLog.LogMessage(string.Format("古北物业系统缴费单删除推送接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业系统缴费单删除推送接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));


                // With isAdmin set to "2" here, the else branch builds the query that runs.
                string isAdmin = "2";
                foreach (DataInfo item in dataInfos)
                {
                    StringBuilder cmdString = new StringBuilder();
                    ParameterList queryParameters = new ParameterList();
                    queryParameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, item.projectID);
                    if (isAdmin == "1")
                    {
                        cmdString.Append(" select a.BillNo,a.ChargeDetailID,a.PrecinctID,a.HouseID");
                        cmdString.Append(" from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append(" inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append(" inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID	");
                        cmdString.Append(" inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        cmdString.Append(" where a.PrecinctID=@PrecinctID  and  a.SubjectCode in ('300120')  and a.ChargeItemID in (" + ChargeItemIDS + ") and a.RealDoDate >='2019-01-01'  and a.RealDoDate < '" + endDate + "'  group by a.BillNo ,a.ChargeDetailID,a.PrecinctID,a.HouseID");
                    }
                    else
                    {
                        // For subject code 300125 the bill number of the referenced payment
                        // (RefPaymentID) is reported instead of the row's own. The order key built
                        // below then matches the key used when that referenced bill was created.
                        cmdString.Append(" select case when a.SubjectCode ='300125' then ref.BillNo else a.BillNo end BillNo,a.ChargeDetailID,a.PrecinctID,a.HouseID");
                        cmdString.Append(" from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append(" inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append(" inner join Wygl_Charge_ChargePayment ref WITH(NOLOCK) on a.RefPaymentID= ref.ID");
                        cmdString.Append(" inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID	");
                        cmdString.Append(" inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        // Selects only subject code 300120 rows for the configured charge items
                        // whose RealDoDate falls in yesterday's window. Grouping returns one row
                        // per bill, charge detail, precinct and house combination.
                        cmdString.Append(" where a.PrecinctID=@PrecinctID  and  a.SubjectCode in ('300120')  and a.ChargeItemID in (" + ChargeItemIDS + ") and a.RealDoDate >='" + beginDate + "' and a.RealDoDate < '" + endDate + "'   group by a.BillNo ,ref.BillNo,a.ChargeDetailID,a.PrecinctID,a.HouseID,a.SubjectCode");

                    }
                    DataTable dt = new DataTable();
                    // The precinct id is passed as a parameter. The charge item list and dates are
                    // spliced into the SQL text as they stand.
                    DataSource.Query(cmdString.ToString(), queryParameters, dt);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            RequestPushDelPayEntity entity = new RequestPushDelPayEntity();
                            entity.vendor_id = vendor_id;
                            // The order key is PrecinctID, HouseID and BillNo joined with no
                            // separator. Example: precinct 12, house 345, bill B01 gives
                            // "12345B01". CreateBill1 builds the same key, so this delete
                            // addresses the order it created.
                            entity.vendor_pay_order_sn = dt.Rows[i]["PrecinctID"].ToString() + dt.Rows[i]["HouseID"].ToString() + dt.Rows[i]["BillNo"].ToString();
                            entity.projectID = dt.Rows[i]["PrecinctID"].ToString();
                            // Checked before each request because a long run can outlive the
                            // token's lifetime.
                            if (access_token == string.Empty || expires_in < DateTime.Now)
                            {
                                GetToken();
                            }

                            string urlP = urlPath + "/jfej/openapi/jzwy/newwindows/property/deletePropertyPayOrderOff";
                            string json = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(entity));
                            // The previous response is overwritten, so after the loop re holds at
                            // most the last response that was not cleared.
                            re = GbHttpPost(json, urlP);

                            // The response must be JSON with success and fail_msg. A plain error
                            // string from GbHttpPost makes this throw and ends the run.
                            EntityCode result1 = JsonConvert.DeserializeObject<EntityCode>(re);

                            // A rejected delete is only logged. Nothing local is marked, and the
                            // loop moves on to the next row.
                            if (!result1.success)
                            {
                                dbLog.LogMessage(string.Format("古北物业系统缴费单删除推送接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                dbOperationLog.add(string.Format("古北物业系统缴费单删除推送接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                            }
                            else
                            {
                            }
                            // A run still going when the local hour is 6 stops here and returns
                            // that row's raw response. The remaining rows and projects are
                            // skipped, and no end message is logged.
                            if (DateTime.Now.Hour == 6)
                            {
                                return re;
                            }
                            // Cleared after each row, so a run that finishes normally returns an
                            // empty string.
                            re = "";



                        }

                    }
                }

                dbLog.LogMessage(string.Format("古北物业系统缴费单删除接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业系统缴费单删除接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));

                // Normal completion returns the empty string cleared above, not a response body.
                return re;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("古北物业系统缴费单删除接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("古北物业系统缴费单删除接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                // The "0|" prefix marks a failed run to the caller; success returns either an
                // empty string or a raw response.
                return "0|" + ex.Message;
            }
        }

        /// <summary>
        /// 缴费单创建推送
        /// </summary>
        /// <returns></returns>
        public string CreateBill1()
        {

            try
            {
                // Takes the same steps as DelBill1: the remote project list drives per-project
                // local queries.
                ResponsePushHouses houses = GetHouseNames();

                string beginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                string endDate = DateTime.Now.ToString("yyyy-MM-dd");

                string re = "";


                List<DataInfo> dataInfos = houses.data;

                dbLog.LogMessage(string.Format("古北物业系统缴费单创建推送接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业系统缴费单创建推送接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));


                foreach (DataInfo item in dataInfos)
                {
                    StringBuilder cmdString = new StringBuilder();
                    ParameterList queryParameters = new ParameterList();
                    queryParameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, item.projectID);
                    // isfirst is the static value read once at type load. Changing the parameter
                    // later has no effect here until the process restarts.
                    if (isfirst == "1")
                    {

                        // Returns one row per bill and house, with the summed ChargePaid and the
                        // earliest RealDoDate from subquery d. Only rows that are not cancelled,
                        // not marked IsAlipayCharge and not yet pushed (IsGbPush=0) are included.
                        cmdString.Append(" select a.BillNo,sum(a.ChargePaid) ChargePaidSum,d.RealDoDate,a.PrecinctID,a.HouseID");
                        cmdString.Append(" from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append(" inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append(" inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID	");
                        // The derived table d finds the earliest RealDoDate for each BillNo and
                        // HouseID under the same filters. It is joined back on both columns, so
                        // each summed bill gets a single order date.
                        cmdString.Append(" left join(");
                        cmdString.Append("    select RealDoDate,BillNo,HouseID  from (");
                        cmdString.Append(" 	    select min(RealDoDate) RealDoDate,a.BillNo,a.HouseID from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append("        inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append("        inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID");
                        cmdString.Append("        inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        cmdString.Append("        where a.PrecinctID=@PrecinctID  and  a.IsCanceled = 0 and a.IsAlipayCharge = 0 and a.IsGbPush =0 and a.SubjectCode not in ('300120') and a.ChargeItemID in (" + ChargeItemIDS + ") and b.CalcStartDate >='2019-01-01'    ");
                        cmdString.Append("        group by a.BillNo,a.HouseID) g");
                        cmdString.Append(" )d on d.BillNo=a.BillNo  and d.HouseID=a.HouseID");
                        cmdString.Append(" inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        // With isfirst "1" there is no RealDoDate window, so all unpushed rows for
                        // the configured items are sent. Unpushed rows whose request failed are
                        // picked up again on later runs.
                        cmdString.Append(" where a.PrecinctID=@PrecinctID  and  a.IsCanceled = 0 and a.IsAlipayCharge = 0 and a.IsGbPush =0 and a.SubjectCode not in ('300120') and a.ChargeItemID in (" + ChargeItemIDS + ") and b.CalcStartDate >='2019-01-01'    group by a.BillNo ,d.RealDoDate,a.PrecinctID,a.HouseID");
                    }
                    else
                    {
                        // Same shape as the query above, but both the outer query and subquery d
                        // are limited to yesterday's RealDoDate window.
                        cmdString.Append(" select a.BillNo,sum(a.ChargePaid) ChargePaidSum,d.RealDoDate,a.PrecinctID,a.HouseID");
                        cmdString.Append(" from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append(" inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append(" inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID	");
                        cmdString.Append(" left join(");
                        cmdString.Append("    select RealDoDate,BillNo,HouseID  from (");
                        cmdString.Append(" 	    select min(RealDoDate) RealDoDate,a.BillNo,a.HouseID from Wygl_Charge_ChargePayment a WITH(NOLOCK)");
                        cmdString.Append("        inner join Wygl_Charge_CustomerChargeDetail b WITH(NOLOCK) on b.ID = a.ChargeDetailID");
                        cmdString.Append("        inner join Wygl_Charge_ChargeItem c WITH(NOLOCK) on c.ID = a.ChargeItemID");
                        cmdString.Append("        inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        // Because d also uses the window, its minimum RealDoDate is the earliest
                        // date inside yesterday's window, not over the whole bill.
                        cmdString.Append("        where a.PrecinctID=@PrecinctID  and  a.IsCanceled = 0 and a.IsAlipayCharge = 0 and a.IsGbPush =0 and a.SubjectCode not in ('300120') and a.ChargeItemID in (" + ChargeItemIDS + ") and a.RealDoDate >='" + beginDate + "' and a.RealDoDate < '" + endDate + "' and b.CalcStartDate >='2019-01-01'  ");
                        cmdString.Append("        group by a.BillNo,a.HouseID) g");
                        cmdString.Append(" )d on d.BillNo=a.BillNo  and d.HouseID=a.HouseID");
                        cmdString.Append(" inner join Bill_BillDetailBusiness l WITH(NOLOCK) on l.TableName = 'Wygl_Charge_ChargePayment' and l.BusinessID = a.ID");
                        cmdString.Append(" where a.PrecinctID=@PrecinctID  and  a.IsCanceled = 0 and a.IsAlipayCharge = 0 and a.IsGbPush =0 and a.SubjectCode not in ('300120') and a.ChargeItemID in (" + ChargeItemIDS + ") and a.RealDoDate >='" + beginDate + "' and a.RealDoDate < '" + endDate + "'  and b.CalcStartDate >='2019-01-01' group by a.BillNo ,d.RealDoDate,a.PrecinctID,a.HouseID");
                    }
                    DataTable dt = new DataTable();
                    DataSource.Query(cmdString.ToString(), queryParameters, dt);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            RequestPushPayEntity entity = new RequestPushPayEntity();
                            entity.vendor_id = vendor_id;
                            // Same key layout as in DelBill1, so a later delete finds this order.
                            entity.vendor_pay_order_sn = dt.Rows[i]["PrecinctID"].ToString() + dt.Rows[i]["HouseID"].ToString()+ dt.Rows[i]["BillNo"].ToString();
                            // A fixed source value sent with every created order.
                            entity.datasource = 3;
                            // Rounded to two decimals. Example: a summed 100.456 is sent as
                            // 100.46.
                            entity.actual_amount = Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["ChargePaidSum"].ToString()), 2);
                            // The date from d is sent through DataRow.ToString, so its text
                            // follows the current culture's DateTime format.
                            entity.order_date = dt.Rows[i]["RealDoDate"].ToString();
                            entity.projectID = dt.Rows[i]["PrecinctID"].ToString();
                            
                            // The stored procedure receives the mode, the window and the bill and
                            // house, so its line items cover the same rows as the summary above.
                            ParameterList parameterList = new ParameterList();
                            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, item.projectID);
                            parameterList.addParameter("@Isfirst", System.Data.SqlDbType.VarChar, 10, isfirst);
                            parameterList.addParameter("@BeginRealDoDate", System.Data.SqlDbType.VarChar, 10, beginDate);
                            parameterList.addParameter("@EndRealDoDate", System.Data.SqlDbType.VarChar, 10, endDate);
                            // BillNo and HouseID are declared as VarChar with size 10, so longer
                            // values are cut to that length.
                            parameterList.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 10, dt.Rows[i]["BillNo"].ToString());
                            parameterList.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 10, dt.Rows[i]["HouseID"].ToString());
                            DataTable dataTable = new DataTable();
                            // The result table must have the columns GetSaleOrderEntity reads; a
                            // missing column throws and ends the run.
                            ReturnCode returnCode = DataSource.RunProc("Charge_API_GetPayServiceListGB", parameterList, dataTable);

                            // The line items keep each payment id. After a successful create those
                            // ids are used to mark the payments as pushed.
                            List<RequestPushPayDetailEntity> saleOrder = GetSaleOrderEntity(dataTable);
                            entity.items = saleOrder;
                          

                            // Checked after the database work and before the HTTP request, so the
                            // token is valid when the request is sent.
                            if (access_token == string.Empty || expires_in < DateTime.Now)
                            {
                                GetToken();
                            }

                            string urlP = urlPath + "/jfej/openapi/jzwy/newwindows/property/createPropertyPayOrderOff";
                            string json = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(entity));
                            re = GbHttpPost(json, urlP);

                            EntityCode result1 = JsonConvert.DeserializeObject<EntityCode>(re);

                            // On failure nothing is marked, so the payments keep IsGbPush=0.
                            if (!result1.success)
                            {
                                dbLog.LogMessage(string.Format("古北物业系统缴费单创建推送接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                dbOperationLog.add(string.Format("古北物业系统缴费单创建推送接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                            }
                            else
                            {
                                //判断完成
                                foreach (RequestPushPayDetailEntity item1 in saleOrder)
                                {
                                    ParameterList updateParameters = new ParameterList();
                                    updateParameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, item1.id);
                                    // Each line item's payment row gets IsGbPush=1 individually.
                                    // This removes it from both query modes on later runs.
                                    DataSource.Execute("update Wygl_Charge_ChargePayment set IsGbPush=1 where id = @ID", updateParameters);

                                }
                            }
                            // A run still going at local hour 9 returns this row's raw response
                            // and skips the rest of the run, including the end log.
                            if (DateTime.Now.Hour == 9)
                            {
                                return re;
                            }
                            re = "";


                        }

                    }
                }
                dbLog.LogMessage(string.Format("古北物业系统缴费单创建推送接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业系统缴费单创建推送接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                // Normal completion returns the empty string left by the last reset.
                return re;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("古北物业系统缴费单创建推送接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("古北物业系统缴费单创建推送接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                // Failure is reported as "0|" plus the exception message, after logging the
                // message and stack trace.
                return "0|" + ex.Message;
            }
        }




        /// <summary>
        /// 新增缴费计划信息
        /// </summary>
        /// <returns></returns>
        public string CreateBill2(string projectID, int billYear,string houseID)
        {
            // Pushes every checked plan entry for one precinct, one house and one bill year.
            // DelBill2 calls it after a delete, and for checked groups, to send those entries
            // again.
            try
            {
                // Computed but not used by the query below; the filter here is the bill year.
                string beginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                string endDate = DateTime.Now.ToString("yyyy-MM-dd");
                
                string re = "";

                dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));




                StringBuilder cmdString = new StringBuilder();
                // year and month are cut from the text of AccountBook: the first four characters
                // and characters five and six. Example: an AccountBook of 123405 gives year "1234"
                // and month "05".
                cmdString.Append(" select a.id,a.PrecinctID,b.HouseName as PrecinctName,a.HouseID,c.HouseName,a.CustomerID,ci.CustomerName,a.ChargeItemID,cct.ChargeItemName,a.ChargeSum, a.AccountBook,SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4) as year, SUBSTRING(CONVERT(varchar(10),a.AccountBook),5 ,2) as month");
                cmdString.Append(" from Wygl_Charge_CustomerChargeDetail a WITH (NOLOCK) ");
                cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.PrecinctID = b.ID");
                cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo c WITH(NOLOCK) ON a.HouseID = c.ID");
                cmdString.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo  ci with(nolock) on ci.ID = a.CustomerID");
                cmdString.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeItem cct WITH(NOLOCK) ON a.ChargeItemID = cct.ID");

                // Matches the year by comparing text with billYear's decimal form. Unlike
                // CreateBillFirst, this does not filter on IsGbPush, so already pushed entries are
                // sent again.
                cmdString.Append(" where a.PrecinctID=@PrecinctID and a.HouseID=@HouseID and  a.IsCheck = 1 and SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4)='" + billYear + "'  and a.ChargeItemID in (" + ChargeItemIDS + ") and a.CalcStartDate >='2019-01-01' ");
                cmdString.Append(" order by c.OrderStr asc");
                ParameterList queryParameters = new ParameterList();
                // Precinct and house are declared BigInt but supplied as strings; the
                // ParameterList call receives them as passed.
                queryParameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, projectID);
                queryParameters.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseID);
                DataTable dt = new DataTable();
                DataSource.Query(cmdString.ToString(), queryParameters, dt);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        RequestPushCustomerChargeDetailEntity entity = new RequestPushCustomerChargeDetailEntity();
                        entity.vendor_id = vendor_id;
                        entity.projectID = dt.Rows[i]["PrecinctID"].ToString();
                        entity.projectName = dt.Rows[i]["PrecinctName"].ToString();
                        entity.houseID = dt.Rows[i]["HouseID"].ToString();
                        entity.houseName = dt.Rows[i]["HouseName"].ToString();
                        entity.customerID = dt.Rows[i]["CustomerID"].ToString();
                        entity.customerName = dt.Rows[i]["CustomerName"].ToString();
                        // The pay item key is "4-", the entry id and "-1". Example: id 88 gives
                        // "4-88-1". GetSaleOrderEntity builds the same form from ChargeDetailID,
                        // linking payment lines to these plan entries.
                        entity.vendor_pay_item_sn = "4-" + dt.Rows[i]["id"].ToString() + "-1";
                        // Negative sums are sent as positive amounts. Example: a ChargeSum of
                        // -12.3456 becomes 12.35.
                        entity.billAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(dt.Rows[i]["ChargeSum"].ToString())), 2);
                        // The two-character month text becomes a number, so "05" is sent as 5.
                        entity.billMonth = PublicFuction.CNullToInt(dt.Rows[i]["month"].ToString());
                        entity.billYear = PublicFuction.CNullToInt(dt.Rows[i]["year"].ToString());
                        entity.vendor_project_no = dt.Rows[i]["ChargeItemID"].ToString();
                        entity.vendor_project_name = dt.Rows[i]["ChargeItemName"].ToString();
                        entity.groupID = dt.Rows[i]["CustomerID"].ToString();

                        // vendor_id was copied into the entity above, before this refresh. A token
                        // fetched here only affects vendor_id for later rows.
                        if (access_token == string.Empty || expires_in < DateTime.Now)
                        {
                            GetToken();
                        }

                        string urlP = urlPath + "/jfej/openapi/jzwy/newwindows/property/createPropertyPamentBill";
                        string json = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(entity));
                        re = GbHttpPost(json, urlP);

                        // A non-JSON response throws here and goes to the catch, ending the method
                        // with "0|" plus the message.
                        EntityCode result1 = JsonConvert.DeserializeObject<EntityCode>(re);

                        if (!result1.success)
                        {
                            dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                            dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                        }
                        else
                        {
                            // A successful push marks this detail row with IsGbPush=1, which
                            // CreateBillFirst's IsGbPush=0 filter then skips.
                            ParameterList updateParameters = new ParameterList();
                            updateParameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, dt.Rows[i]["id"].ToString());
                            DataSource.Execute("update Wygl_Charge_CustomerChargeDetail set IsGbPush=1 where id = @ID", updateParameters);
                            //判断完成

                        }
                        // Unlike the payment pushes, re is cleared before the hour check, so the
                        // early return yields an empty string.
                        re = "";
                        // Work still running at local hour 6 stops here without the end log.
                        if (DateTime.Now.Hour == 6)
                        {
                            return re ;
                        }
                    }

                }


                dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                // Always empty here, since re is cleared after each row.
                return re;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return "0|" + ex.Message;
            }
        }
        /// <summary>
        /// Sends every checked, unpushed, nonzero plan entry for each remote project, but only
        /// while parameter 7 reads "1". Otherwise it returns an empty string without calling the
        /// API.
        /// </summary>
        public string CreateBillFirst()
        {
           

                try
                {
                    string re = "";


                    BelleRia.Ado.SystemParamValue systemParamValue = new BelleRia.Ado.SystemParamValue();
                    // The local isfirst hides the static field of the same name. This method reads
                    // the parameter again on each call, while CreateBill1 uses the value cached at
                    // type load.
                    string isfirst = systemParamValue.getParamValue("3035158080", "7");
                    dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口是否首次推送1是：{0}", isfirst));
                    // Any value other than "1", including empty, skips the push and returns the
                    // empty re.
                    if (isfirst == "1")
                    {


                        // The project list is fetched only in the "1" case, so no token request
                        // happens otherwise.
                        ResponsePushHouses houses = GetHouseNames();

                        string beginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                        string endDate = DateTime.Now.ToString("yyyy-MM-dd");



                        List<DataInfo> dataInfos = houses.data;

                        dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口首次，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                        dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口首次，自动推送开始，时间：{0}", DateTime.Now.ToString()));





                        foreach (DataInfo item in dataInfos)
                        {
                            StringBuilder cmdString = new StringBuilder();
                            cmdString.Append(" select a.id,a.PrecinctID,b.HouseName as PrecinctName,a.HouseID,c.HouseName,a.CustomerID,ci.CustomerName,a.ChargeItemID,cct.ChargeItemName,a.ChargeSum, a.AccountBook,SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4) as year, SUBSTRING(CONVERT(varchar(10),a.AccountBook),5 ,2) as month");
                            cmdString.Append(" from Wygl_Charge_CustomerChargeDetail a WITH (NOLOCK) ");
                            cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.PrecinctID = b.ID");
                            cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo c WITH(NOLOCK) ON a.HouseID = c.ID");
                            cmdString.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo  ci with(nolock) on ci.ID = a.CustomerID");
                            cmdString.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeItem cct WITH(NOLOCK) ON a.ChargeItemID = cct.ID");

                            // No date window is applied. Zero-sum entries and entries already
                            // marked IsGbPush=1 are excluded, so repeated runs only send what has
                            // not succeeded yet.
                            cmdString.Append(" where a.PrecinctID=@PrecinctID and  a.IsCheck = 1 and a.IsGbPush =0 and a.ChargeItemID in (" + ChargeItemIDS + ") and a.CalcStartDate >='2019-01-01' and a.ChargeSum<>0 ");
                            cmdString.Append(" order by c.OrderStr asc");
                            ParameterList queryParameters = new ParameterList();
                            queryParameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, item.projectID);
                            DataTable dt = new DataTable();
                            DataSource.Query(cmdString.ToString(), queryParameters, dt);
                            if (dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    RequestPushCustomerChargeDetailEntity entity = new RequestPushCustomerChargeDetailEntity();
                                    entity.vendor_id = vendor_id;
                                    entity.projectID = dt.Rows[i]["PrecinctID"].ToString();
                                    entity.projectName = dt.Rows[i]["PrecinctName"].ToString();
                                    entity.houseID = dt.Rows[i]["HouseID"].ToString();
                                    entity.houseName = dt.Rows[i]["HouseName"].ToString();
                                    entity.customerID = dt.Rows[i]["CustomerID"].ToString();
                                    entity.customerName = dt.Rows[i]["CustomerName"].ToString();
                                    // Same "4-<id>-1" key as CreateBill2, so the same entry pushed
                                    // by either method carries the same key.
                                    entity.vendor_pay_item_sn = "4-" + dt.Rows[i]["id"].ToString() + "-1";
                                    entity.billAmount = Math.Round(Math.Abs(PublicFuction.CNullToDec(dt.Rows[i]["ChargeSum"].ToString())), 2);
                                    entity.billMonth = PublicFuction.CNullToInt(dt.Rows[i]["month"].ToString());
                                    entity.billYear = PublicFuction.CNullToInt(dt.Rows[i]["year"].ToString());
                                    entity.vendor_project_no = dt.Rows[i]["ChargeItemID"].ToString();
                                    entity.vendor_project_name = dt.Rows[i]["ChargeItemName"].ToString();
                                    entity.groupID = dt.Rows[i]["CustomerID"].ToString();

                                    if (access_token == string.Empty || expires_in < DateTime.Now)
                                    {
                                        GetToken();
                                    }

                                    string urlP = urlPath + "/jfej/openapi/jzwy/newwindows/property/createPropertyPamentBill";
                                    string json = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(entity));
                                    re = GbHttpPost(json, urlP);

                                    EntityCode result1 = JsonConvert.DeserializeObject<EntityCode>(re);

                                    if (!result1.success)
                                    {
                                        dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口首次，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                        dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口首次，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                    }
                                    else
                                    {
                                        ParameterList updateParameters = new ParameterList();
                                        updateParameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, dt.Rows[i]["id"].ToString());
                                        // Marks the entry as pushed so the next run with isfirst
                                        // "1" skips it.
                                        DataSource.Execute("update Wygl_Charge_CustomerChargeDetail set IsGbPush=1 where id = @ID", updateParameters);
                                        //判断完成

                                    }
                                    re = "";
                                    // At local hour 9 the run stops after this row and returns an
                                    // empty string.
                                    if (DateTime.Now.Hour == 9)
                                    {
                                        return re;
                                    }
                                }

                            }
                        }

                        dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口首次，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                        dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口首次，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                        return re;

                    }
                    else
                    {
                        // Returned when isfirst is not "1"; it is the empty string set at the top.
                        return re;
                    }
                }
                catch (Exception ex)
                {
                    dbLog.LogMessage(string.Format("古北物业新增缴费计划信息接口首次，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                    dbOperationLog.add(string.Format("古北物业新增缴费计划信息接口首次，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                    return "0|" + ex.Message;
                }
            
        }





        /// <summary>
        /// 删除缴费计划信息
        /// </summary>
        /// <returns></returns>
        public string DelBill2()
        {

            try
            {
                // Uses the same per-project pattern: the remote project list drives local queries.
                ResponsePushHouses houses = GetHouseNames();

                string beginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                string endDate = DateTime.Now.ToString("yyyy-MM-dd");

                string re = "";


                List<DataInfo> dataInfos = houses.data;

                dbLog.LogMessage(string.Format("古北物业删除缴费计划信息接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业删除缴费计划信息接口，自动推送开始，时间：{0}", DateTime.Now.ToString()));


                // With isAdmin set to "2" here, the grouped query in the else branch is the one
                // that runs.
                string isAdmin = "2";

                foreach (DataInfo item in dataInfos)
                {
                    StringBuilder cmdString = new StringBuilder();
                    ParameterList queryParameters = new ParameterList();
                    queryParameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, item.projectID);
                    if (isAdmin == "1")
                    {
                        cmdString.Append(" select a.id,a.PrecinctID,SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4) as year");
                        cmdString.Append(" from Wygl_Charge_CustomerChargeDetail a WITH (NOLOCK) ");
                        cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.PrecinctID = b.ID");
                        cmdString.Append(" LEFT JOIN dbo.CRM_HouseInfo c WITH(NOLOCK) ON a.HouseID = c.ID");
                        cmdString.Append(" LEFT JOIN dbo.Wygl_Tenement_CustomerInfo  ci with(nolock) on ci.ID = a.CustomerID");
                        cmdString.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeItem cct WITH(NOLOCK) ON a.ChargeItemID = cct.ID");
                        cmdString.Append(" where a.PrecinctID=@PrecinctID  and a.ChargeItemID in (" + ChargeItemIDS + ") and a.CheckDate >='2019-01-01' and a.CheckDate < '" + endDate + "' and a.CheckDate > '1900-01-01' ");
                        cmdString.Append(" order by c.OrderStr asc");
                    }
                    else
                    {
                        // Returns one row per house, account-book year and IsCheck value, not per
                        // entry. A house and year holding both checked and unchecked entries
                        // therefore produces two rows.
                        cmdString.Append(" select SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4) as year,a.HouseID,a.PrecinctID,a.IsCheck");
                        cmdString.Append(" from Wygl_Charge_CustomerChargeDetail a WITH (NOLOCK) ");
                        // Selects entries whose CheckDate falls in yesterday's window.
                        // CalcStartDate is limited to the same cut-off used by the create queries.
                        cmdString.Append(" where a.PrecinctID=@PrecinctID and a.ChargeItemID in (" + ChargeItemIDS + ") and a.CheckDate >='" + beginDate + "' and a.CheckDate < '" + endDate + "' and a.CheckDate > '1900-01-01' and a.CalcStartDate >='2019-01-01' ");
                        // The GROUP BY repeats the SUBSTRING expression because the alias year
                        // cannot be used in GROUP BY.
                        cmdString.Append(" group by a.HouseID,SUBSTRING(CONVERT(varchar(10),a.AccountBook),1 ,4),a.PrecinctID,a.IsCheck   ");

                    }
                    DataTable dt = new DataTable();
                    DataSource.Query(cmdString.ToString(), queryParameters, dt);
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            RequestPushCustomerChargeDetailDeleteEntity entity = new RequestPushCustomerChargeDetailDeleteEntity();
                            entity.vendor_id = vendor_id;
                            entity.projectID = dt.Rows[i]["PrecinctID"].ToString();
                            entity.billYear = PublicFuction.CNullToInt(dt.Rows[i]["year"].ToString());
                            entity.houseID = dt.Rows[i]["HouseID"].ToString();
                            // Checked groups skip the delete and are re-sent through CreateBill2
                            // for that house and year.
                            if (dt.Rows[i]["IsCheck"].ToString()=="1")
                            {
                                // CreateBill2's return value is ignored. Its own failures only
                                // appear in the logs it writes.
                                CreateBill2(entity.projectID, entity.billYear, entity.houseID);
                            }
                            else
                            {
                                // Token checks happen only on the delete path; CreateBill2 runs
                                // its own checks.
                                if (access_token == string.Empty || expires_in < DateTime.Now)
                                {
                                    GetToken();
                                }
                                string urlP = urlPath + "/jfej/openapi/jzwy/newwindows/property/deletePropertyPamentBill";
                                string json = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + HttpUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + "&param_json=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(entity));
                                // The delete request identifies its target by vendor, project,
                                // house and bill year, not by single entries.
                                re = GbHttpPost(json, urlP);

                                EntityCode result1 = JsonConvert.DeserializeObject<EntityCode>(re);

                                if (!result1.success)
                                {
                                    dbLog.LogMessage(string.Format("古北物业删除缴费计划信息接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                    dbOperationLog.add(string.Format("古北物业删除缴费计划信息接口，数据传输接口出错，错误原因：{0}", result1.fail_msg));
                                }
                                else
                                {
                                    // After a successful delete the house and year are rebuilt
                                    // remotely from the entries still checked locally.
                                    CreateBill2(entity.projectID, entity.billYear, entity.houseID);
                                    //判断完成

                                }
                            }

                            // re is cleared before the hour check, so every return from this
                            // method except the catch yields an empty string.
                            re = "";
                            if (DateTime.Now.Hour == 6)
                            {
                                return re;
                            }


                        }

                    }
                }
                dbLog.LogMessage(string.Format("古北物业删除缴费计划信息接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                dbOperationLog.add(string.Format("古北物业删除缴费计划信息接口，自动推送结束，时间：{0}", DateTime.Now.ToString()));
                return re;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("古北物业删除缴费计划信息接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("古北物业删除缴费计划信息接口，调用接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return "0|" + ex.Message;
            }
        }


        /// <summary>
        /// Turns the stored procedure's result into the line items of a payment order. An empty
        /// table gives an empty list, which CreateBill1 still sends as items.
        /// </summary>
        public List<RequestPushPayDetailEntity> GetSaleOrderEntity(DataTable ds)
        {
            List<RequestPushPayDetailEntity> saleOrder = new List<RequestPushPayDetailEntity>();
            if (ds.Rows.Count > 0)
            {
                for (int i = 0; i < ds.Rows.Count; i++)
                {
                    RequestPushPayDetailEntity saleOrderEntity = new RequestPushPayDetailEntity();
                    // The payment id is kept on the item so CreateBill1 can later set IsGbPush=1
                    // on exactly these rows.
                    saleOrderEntity.id = ds.Rows[i]["id"].ToString();
                    // The key is "4-" + ChargeDetailID + "-1", the same form the plan pushes use
                    // for a CustomerChargeDetail id. Example: ChargeDetailID 88 gives "4-88-1".
                    saleOrderEntity.vendor_pay_item_sn ="4-"+ ds.Rows[i]["ChargeDetailID"].ToString()+"-1";
                    saleOrderEntity.pay_identification = ds.Rows[i]["HouseID"].ToString();
                    saleOrderEntity.pay_principal_name = ds.Rows[i]["HouseName"].ToString();
                    saleOrderEntity.account_period = ds.Rows[i]["account_period"].ToString();
                    // Each line amount is rounded to two decimals on its own. The sum of the lines
                    // can therefore differ in the last cent from the rounded total in
                    // actual_amount.
                    saleOrderEntity.amount = Math.Round(PublicFuction.CNullToDec(ds.Rows[i]["ChargePaid"].ToString()), 2);
                    saleOrderEntity.vendor_project_no = ds.Rows[i]["ChargeItemID"].ToString();
                        saleOrderEntity.vendor_project_name = ds.Rows[i]["ChargeItemName"].ToString();
                    saleOrder.Add(saleOrderEntity);
                }

            }
            return saleOrder;
        }

        /// <summary>
        /// Stores one log line in System_OperationLog. Before that it blanks out the configured
        /// secret and code, the current token, and any access_token field in JSON text.
        /// </summary>
        private static void AddLog(string msg)
        {
            // A null message skips masking and is inserted as passed to the parameter list.
            if (msg != null)
            {
                // Each replacement is guarded with IsNullOrEmpty because string.Replace throws
                // ArgumentException when the value to find is empty.
                if (!string.IsNullOrEmpty(client_secret)) msg = msg.Replace(client_secret, "******");
                if (!string.IsNullOrEmpty(code)) msg = msg.Replace(code, "******");
                if (!string.IsNullOrEmpty(access_token)) msg = msg.Replace(access_token, "******");
                // GbHttpPost logs the token response before GetToken stores the new token. The
                // replacement above still holds the old value, so this pattern masks the new one
                // in that JSON body.
                msg = Regex.Replace(msg, "\"access_token\"\\s*:\\s*\"[^\"]*\"", "\"access_token\":\"******\"");
            }
            // The IP is stored as an empty string and the time comes from the database server's
            // GETDATE, not from the application clock.
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList parameterList = new ParameterList();
            // The user id comes from BelleRia.Ado.SystemUsers.UserID at the time of the call.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            parameterList.addParameter("@Summary", SqlDbType.VarChar, 8000, msg);
            DataSource.Execute(sql, parameterList);
        }



        /// <summary>
        /// All configuration comes from one parameter group, keys 2 to 7, read once when the type
        /// initializes. Changes need a process restart, except key 7 as read by CreateBillFirst.
        /// </summary>
        private static string urlPath = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "2");

        private static string client_id = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "3");

        private static string code = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "4");

        private static string client_secret = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "5");

        /// <summary>
        /// Cached copy of key 7 used by CreateBill1 to choose between the full query and the
        /// one-day query.
        /// </summary>
        private static string isfirst = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "7");

        /// <summary>
        /// Inserted as text into every "ChargeItemID in (...)" clause, so it must be a
        /// comma-separated list that SQL accepts.
        /// </summary>
        private static string ChargeItemIDS = new BelleRia.Ado.SystemParamValue().getParamValue("3035158080", "6");

        /// <summary>
        /// Empty means "no token yet". Every push method checks for this before sending a request.
        /// </summary>
        private static string access_token = string.Empty;
        /// <summary>
        /// Set only from the token response; it stays 0 until the first successful GetToken.
        /// </summary>
        private static long vendor_id = 0;
    }
}
