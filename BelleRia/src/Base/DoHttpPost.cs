using BelleRia.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using BelleRia.Base;
using System.Reflection;
using System.Collections.Specialized;
using BelleRia.Ado;

namespace BelleRia.Base
{
    /// <summary>
    /// HttpPost远程请求
    /// </summary>
    public class DoHttpPost
    {
        /// <summary>
        /// A single static logger shared by every method, the instance methods included, so all
        /// failure logs and the request and response traces of PostHttp go to the same Logger.
        /// </summary>
        static ILogger logger_Err = new Logger();
        /// <summary>
        /// Posts the text as UTF-8 with the given content type and a five-minute timeout. It
        /// returns the body on 200, a "POST failed" text on another non-throwing status, or the
        /// exception message after logging it.
        /// </summary>
        public static string DoPost(string json, string url, string ContentType = "text/xml")
        {
            string responseJson = "";
            // The encoding runs outside the try, so a null json throws ArgumentNullException
            // straight to the caller instead of being logged and returned as text.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                // ContentLength must be set before GetRequestStream and must equal the number of
                // bytes written afterwards, or the request fails. It counts bytes, not characters:
                // one Chinese character counts as three UTF-8 bytes here.
                request.ContentLength = bytes.Length;
                request.ContentType = ContentType; //"text/xml"
                // 300000 ms is 300 seconds. HttpWebRequest applies this limit to both
                // GetRequestStream and GetResponse.
                request.Timeout = 300000;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // HttpWebRequest throws a WebException for 4xx and 5xx replies, which sends those
                // to the catch blocks. This branch only sees non-throwing statuses other than 200,
                // such as 201 or 204, and for those the body is not read.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    // StreamReader without an explicit encoding defaults to UTF-8 and switches
                    // only if it finds a byte order mark.
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                // For an error reply or a timeout, the caller receives only the exception's
                // message text, such as the status description. The body of the error response is
                // not read here.
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }

        #region HTTP请求表格格式 POST报文形式应为 {"param":"value"}形式
        /// <summary>
        /// Builds an application/x-www-form-urlencoded body from the dictionary and returns the
        /// response body read as UTF-8, or the exception message after logging it.
        /// </summary>
        public static string DoPost(Dictionary<string, string> dic, string url)
        {
            string responseJson = "";

            try
            {
                //创建请求
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                //对发送的数据不使用缓存并设置类型应为 application/x-www-form-urlencoded
                request.ContentType = "application/x-www-form-urlencoded";
                StringBuilder buffer = new StringBuilder();
                // The counter only suppresses the separator before the first pair. An empty
                // dictionary produces an empty body with ContentLength 0. A null dictionary throws
                // inside the try, so it is logged and its message returned.
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    // Keys and values are encoded separately, so separators inside them cannot
                    // split pairs. For example {a:"1 2", b:"x&y"} becomes "a=1+2&b=x%26y", because
                    // WebUtility.UrlEncode turns a space into '+' and '&' into %26.
                    buffer.AppendFormat("{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value));
                    i++;
                }
                // Every non-ASCII character has already been percent-encoded from its UTF-8 bytes,
                // so the body is plain ASCII and its byte count equals its character count.
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                request.ContentLength = data.Length;//写入请求的byte数
                // Asks for keep-alive, and AllowAutoRedirect lets HttpWebRequest follow 3xx
                // responses. The body returned is therefore the one from the final redirect
                // target.
                request.KeepAlive = true;  //是否请求Keep-alive
                request.AllowAutoRedirect = true;  //是否做302转向
                using (Stream newStream = request.GetRequestStream())
                {
                    //向当前流中写入字节序列
                    newStream.Write(data, 0, data.Length);
                    newStream.Close();
                }
                // This variant does not check StatusCode: any non-throwing status, 200 or
                // otherwise, has its body returned as if it succeeded.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                // The body is decoded as UTF-8 whatever charset the server declares. Disposing the
                // reader also closes the response stream.
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    responseJson = sr.ReadToEnd();
                }

            }

            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }

            return responseJson;

        }
        #endregion
        #region HTTP请求 记录异常日志 POST报文形式应为 {"param":"value"}形式
        /// <summary>
        /// Sends the caller's string unchanged under the form content type, so the caller must
        /// supply an already encoded a=1&amp;b=2 style body. No timeout is set, so HttpWebRequest's
        /// default of 100 seconds applies.
        /// </summary>
        public static string DoPostUrlencoded(string json, string url)
        {
            string responseJson = "";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // The same non-200 handling as the first DoPost: 4xx and 5xx replies throw and
                // reach the catch blocks, and other statuses return the "POST failed" text.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                // Both catch blocks return the same fixed Chinese message instead of the exception
                // text. Callers see one message for every failure, and the details are only in the
                // log.
                responseJson = "未连接到开票服务器，请联系航信相关人员";
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = "未连接到开票服务器，请联系航信相关人员";

                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }
        #endregion

        #region HTTP请求表格格式 POST报文形式应为 {"param":"value"}形式 支持中文
        /// <summary>
        /// DZFPHelper专用 不要随便使用
        /// </summary>
        /// <param name="dic"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPostUtf8(Dictionary<string, string> dic, string url)
        {
            // The request is built the same way as the dictionary DoPost. The one difference is a
            // charset=utf8 parameter on the content type, which tells the server how the
            // percent-encoded bytes decode. The body bytes themselves are identical.
            string responseJson = "";

            try
            {
                //创建请求
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                //对发送的数据不使用缓存并设置类型应为 application/x-www-form-urlencoded
                request.ContentType = "application/x-www-form-urlencoded;charset=utf8";
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value));
                    i++;
                }
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                request.ContentLength = data.Length;//写入请求的byte数
                request.KeepAlive = true;  //是否请求Keep-alive
                request.AllowAutoRedirect = true;  //是否做302转向
                using (Stream newStream = request.GetRequestStream())
                {
                    //向当前流中写入字节序列
                    newStream.Write(data, 0, data.Length);
                    newStream.Close();
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    responseJson = sr.ReadToEnd();
                }

            }

            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            return responseJson;

        }
        #endregion
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="param">Json格式数据</param>
        /// <returns></returns>
        public string PostHttp(string url, string param, string ContentType)
        {
            // Delegates with TimeOut 0. That fails the TimeOut > 0 check, so the request keeps
            // HttpWebRequest's default timeout.
            return PostHttp(url, param, ContentType, 0);
        }

        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="param">Json格式数据</param>
        /// <param name="ContentType">类型</param>
        /// <param name="TimeOut">超时时间(毫秒)</param>
        /// <returns></returns>
        public string PostHttp(string url, string param, string ContentType, int TimeOut)
        {
            // Logs the URL and body before sending and the response body after. On a non-200
            // status that does not throw, it logs the status and returns string.Empty, unlike the
            // static variants, which return a message. On any exception it returns the exception
            // message.
            string responseContent = string.Empty;

            try
            {
                logger_Err.LogMessage("请求,url:" + url + ",param：" + param);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = ContentType;
                // Only positive values are applied; 0 or a negative value leaves the default of
                // 100 seconds. A value of 30000, for example, gives a 30-second limit on both
                // request stream and response.
                if (TimeOut > 0)
                {
                    request.Timeout = TimeOut;
                }
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(param);
                request.ContentLength = bytes.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    // Only the status is logged. responseContent stays empty, so a caller cannot
                    // distinguish this case from a 200 with an empty body.
                    logger_Err.LogMessage(message);
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                    {
                        responseContent = sr.ReadToEnd();
                        sr.Close();
                    }
                    resStream.Close();
                    response.Close();
                    logger_Err.LogMessage("响应内容:" + responseContent);
                }
            }
            catch (Exception ex)
            {
                // A single catch covers network and protocol failures alike. The logged text
                // includes the request body, not the URL.
                responseContent = ex.Message;
                logger_Err.LogException("请求过程发生异常,请求内容:" + param, ex);
            }
            return responseContent;
        }


        #region 客户减免信息数据拼接方法
        /// <summary>
        /// 客户减免信息数据拼接方法
        /// </summary>
        /// <param name="responseJson"></param>
        /// <returns></returns>
        public static string InsertJson(string responseJson)
        {
            //公共返回参数
            DisCountResult result = new DisCountResult();
            //返回减免信息
            List<DisCountDetailResult> list = new List<DisCountDetailResult>();
            //减免信息明细

            DisCountDetailResult info = null;

            // InsertJson expects responseJson to contain resultData.list, an array of objects with
            // the fields read below. It returns serialized DisCountResult JSON whose List holds
            // one entry per group from the aggregate query. These locals are overwritten on every
            // loop pass.
            string PrecinctID = "";
            string PrecinctName = "";
            string HouseName = "";
            string CustomerName = "";
            string ChargeItemName = "";
            string CalctDate = "";
            string BeforeAmount = "";
            string ModifyAmount = "";
            string AfterAmount = "";
            string Rate = "";
            string HouseID = "";
            string CustomerID = "";
            string ChargeItemID = "";


            // Errors in this method are not caught here. Invalid JSON makes Parse throw, and a
            // missing resultData or list makes the indexing or the Count access below throw, all
            // of which propagate to the caller.
            var jdata = Newtonsoft.Json.Linq.JObject.Parse(responseJson);
            var list_ = (Newtonsoft.Json.Linq.JArray)jdata["resultData"]["list"];

            // Deletes every row of the temporary table first, so the aggregate query later sees
            // only the rows inserted from this response.
            string sql_ = " delete BPM_V10减免明细临时表";
            DataSource.Execute(sql_, null);
            for (int i = 0; i < list_.Count; i++)
            {
                // Every field is read with ToString on the indexed token. A missing key yields
                // null and a NullReferenceException, which aborts the loop after some rows may
                // already have been inserted.
                PrecinctID = jdata["resultData"]["list"][i]["precinctId"].ToString();
                PrecinctName = jdata["resultData"]["list"][i]["precinctName"].ToString();
                HouseName = jdata["resultData"]["list"][i]["houseShortName"].ToString();
                CustomerName = jdata["resultData"]["list"][i]["ownerName"].ToString();
                ChargeItemName = jdata["resultData"]["list"][i]["chargeItemName"].ToString();
                // Stores the period as one text value, start and end joined by a '~' character,
                // for example "start~end". Rows with the same two dates therefore fall into the
                // same group later.
                CalctDate = jdata["resultData"]["list"][i]["calcStartDate"].ToString()+'~'+ jdata["resultData"]["list"][i]["calcEndDate"].ToString();
                BeforeAmount = jdata["resultData"]["list"][i]["chargeSum"].ToString();
                ModifyAmount = jdata["resultData"]["list"][i]["discount"].ToString();
                AfterAmount = jdata["resultData"]["list"][i]["actualChargeSum"].ToString();
                // The per-row rate is a percentage: actualChargeSum 80 over chargeSum 100 gives
                // 80. A chargeSum of 0 throws DivideByZeroException. decimal.Parse uses the
                // current culture's number format.
                Rate = (decimal.Parse(jdata["resultData"]["list"][i]["actualChargeSum"].ToString()) / decimal.Parse(jdata["resultData"]["list"][i]["chargeSum"].ToString()) * 100).ToString();
                HouseID = jdata["resultData"]["list"][i]["houseId"].ToString();
                CustomerID = jdata["resultData"]["list"][i]["ownerId"].ToString();
                ChargeItemID = jdata["resultData"]["list"][i]["chargeItemId"].ToString();

                // Every value, numbers included, is inserted as a quoted string literal with
                // single quotes doubled by SqlText. The amounts are stored as text and converted
                // back to decimal(18,2) in the aggregate query.
                sql_ = " Insert into BPM_V10减免明细临时表 (PrecinctId,PrecinctName,HouseName,CustomerName,ChargeItemName,CalctDate,BeforeAmount,ModifyAmount,AfterAmount,Rate,HouseID,CustomerID,ChargeItemID) values " +
                    " ( '" + SqlText(PrecinctID) + "','" + SqlText(PrecinctName) + "','" + SqlText(HouseName) + "','" + SqlText(CustomerName) + "','" + SqlText(ChargeItemName) + "','" + SqlText(CalctDate) + "','" + SqlText(BeforeAmount) + "','" + SqlText(ModifyAmount) + "','" + SqlText(AfterAmount) + "','" + SqlText(Rate) + "','" + SqlText(HouseID) + "','" + SqlText(CustomerID) + "','" + SqlText(ChargeItemID) + "')";
                DataSource.Execute(sql_, null);
            }

            #region 查询临时表汇总减免信息
            // Groups by precinct, house, customer, charge item and period, and sums the three
            // amounts after converting them to decimal(18,2). Here Rate is a fraction, not a
            // percentage: two rows of 100/80 and 50/50 give BeforeAmount 150, AfterAmount 130 and
            // Rate 130/150 ≈ 0.8667.
            sql_ = " select PrecinctId,PrecinctName,HouseName,CustomerName,ChargeItemName,CalctDate,Sum(convert(decimal(18,2),BeforeAmount,2)) as BeforeAmount,sum(convert(decimal(18,2),ModifyAmount,2)) as ModifyAmount,sum(convert(decimal(18,2),AfterAmount,2)) as AfterAmount,Sum(convert(decimal(18,2),AfterAmount,2))/Sum(convert(decimal(18,2),BeforeAmount,2)) as Rate,HouseID,CustomerID,ChargeItemID  from BPM_V10减免明细临时表 group by HouseName,CustomerName,ChargeItemName,CalctDate,HouseID,CustomerID,ChargeItemID,PrecinctName,PrecinctId";
            DataTable dt = new DataTable();
            DataSource.Query(sql_, null, dt);
            // If the query returns no rows, list stays empty and the method returns JSON whose
            // List is empty rather than null.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    info = new DisCountDetailResult();
                    dr = dt.Rows[i];

                    // Each column goes through PublicFuction.CNullToStr before being stored, so
                    // every field of DisCountDetailResult is a string, the summed amounts
                    // included.
                    info.PrecinctId = PublicFuction.CNullToStr(dr["PrecinctId"]);
                    info.PrecinctName = PublicFuction.CNullToStr(dr["PrecinctName"]);
                    info.HouseName =PublicFuction.CNullToStr(dr["HouseName"]);
                    info.CustomerName=PublicFuction.CNullToStr(dr["CustomerName"]);
                    info.ChargeItemName = PublicFuction.CNullToStr(dr["ChargeItemName"]);
                    info.CalctDate = PublicFuction.CNullToStr(dr["CalctDate"]);
                    info.BeforeAmount = PublicFuction.CNullToStr(dr["BeforeAmount"]);
                    info.ModifyAmount = PublicFuction.CNullToStr(dr["ModifyAmount"]);
                    info.AfterAmount = PublicFuction.CNullToStr(dr["AfterAmount"]);
                    info.Rate = PublicFuction.CNullToStr(dr["Rate"]);
                    info.HouseID = PublicFuction.CNullToStr(dr["HouseID"]);
                    info.CustomerID = PublicFuction.CNullToStr(dr["CustomerID"]);
                    info.ChargeItemID = PublicFuction.CNullToStr(dr["ChargeItemID"]);
                    list.Add(info);
                }
            }
            #endregion
            #region 数据封装为JSON返回
            result.List = list;
            // Removes every carriage return and line feed from ModelToJson's output, so the
            // returned JSON is a single line.
            var json = BelleRia.Tools.Json.JsonHelper.ModelToJson(result).Replace("\n", "").Replace("\r", "");
            #endregion
            return json;
        }
        #endregion

        /// <summary>
        /// SQL字符串字面量转义
        /// </summary>
        private static string SqlText(string value)
        {
            // A null value is returned as null. Concatenated into the SQL text it adds nothing, so
            // the column receives an empty '' literal.
            if (value == null)
            {
                return value;
            }
            // Doubles each single quote so the value stays inside its quoted literal. For example
            // a'b becomes a''b, which the database reads back as a'b.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// https请求
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPostJson(string json, string url)
        {
            // Posts JSON. For an https URL it first sets the global certificate callback and
            // protocol set, and sends the request as HTTP/1.0. No timeout is set, so the default
            // of 100 seconds applies.
            string responseJson = "";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = null;
            try
            {
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServicePointManager settings are static. The callback and the TLS
                    // 1.0/1.1/1.2 set stay in force for every later HttpWebRequest in the process,
                    // including ones made by other methods here.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol =
                            SecurityProtocolType.Tls |
                            SecurityProtocolType.Tls11 |
                            SecurityProtocolType.Tls12;

                    request = WebRequest.Create(url) as HttpWebRequest;
                    // Only the https path lowers the protocol version to HTTP/1.0; plain http
                    // requests keep the default HTTP/1.1.
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }
                
                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/json";
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // The same status handling as the first DoPost: a 200 body is returned, other
                // non-throwing statuses return the "POST failed" text, and 4xx/5xx go through the
                // catch blocks.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }

        /// <summary>
        /// 提交给光大的数据用的 不想影响其他调用这个方法。
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPostJsonGD(string json, string url)
        {
            // The same as DoPostJson except that on https it keeps the default HTTP/1.1 protocol
            // version, and its log text names a different remote interface.
            string responseJson = "";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = null;
            try
            {
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    ServicePointManager.SecurityProtocol =
                            SecurityProtocolType.Tls |
                            SecurityProtocolType.Tls11 |
                            SecurityProtocolType.Tls12;

                    request = WebRequest.Create(url) as HttpWebRequest;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/json";
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("光大支付远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("光大支付远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }

        /// <summary>  
        /// 证书校验  
        /// </summary>  
        static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when there are no policy errors. A name
            // mismatch, a chain error or a missing certificate rejects the connection, which
            // surfaces as a WebException from GetRequestStream.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// https请求 头部添加access_token
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPostJson(string json, string url,string access_token)
        {
            // Posts JSON with an optional access_token header. Unlike the other DoPostJson, it
            // does not set SecurityProtocol, so it uses whatever protocol set the process
            // currently holds, which may have been set by an earlier call.
            string responseJson = "";


            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = null;
            try
            {
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/json";
                // The header is added only when the token is neither null nor empty. Otherwise the
                // request goes out without it.
                if ((access_token != null) && (access_token != ""))
                {
                    // The header is written through SetHeaderValue rather than Headers.Add, so it
                    // bypasses the public header-name checks.
                    SetHeaderValue(request.Headers, "access_token", access_token);
                }

                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }
        /// <summary>
        /// 请求头参数赋值
        /// </summary>
        /// <param name="header"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void SetHeaderValue(WebHeaderCollection header,string name,string value)
        {
            // Looks up the non-public instance property InnerCollection of WebHeaderCollection by
            // reflection and writes the value into it directly. Assigning by index replaces any
            // earlier value for the same name instead of appending. If the running framework has
            // no such property, the method does nothing and the header is not sent.
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection", BindingFlags.Instance | BindingFlags.NonPublic);
            if(property!=null)
            {
                var collection = property.GetValue(header, null) as NameValueCollection;
                collection[name] = value;
            }
        }
        #region 接口返回 返回自定义错误
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">地址</param>
        /// <param name="param">Json格式数据</param>
        /// <param name="ContentType">类型</param>
        /// <param name="TimeOut">Timeout</param>
        /// <returns></returns>
        public ReturnCode PostHttpReturnCode(string url, string param, string ContentType, int TimeOut)
        {
            // Sends the request the same way as PostHttp but returns a ReturnCode. Success gives
            // Code 100 and ReturnData set to the body. A non-200 status that does not throw, or
            // any exception, gives Code -100 and Summary set to the status text or exception
            // message.
            string responseContent = string.Empty;
            ReturnCode rs = new ReturnCode();
            try
            {

                logger_Err.LogMessage("请求,url:" + url + ",param：" + param);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = ContentType;
                // As in PostHttp, only a positive TimeOut replaces the 100-second default.
                if (TimeOut > 0)
                {
                    request.Timeout = TimeOut;
                }
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(param);
                request.ContentLength = bytes.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("请求失败，返回状态为: {0}", response.StatusCode);
                    logger_Err.LogMessage(message);
                    rs.Code = -100;
                    rs.Summary = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                    {
                        responseContent = sr.ReadToEnd();
                        sr.Close();
                    }
                    resStream.Close();
                    response.Close();
                    logger_Err.LogMessage("响应内容:" + responseContent);
                    // Code 100 is set only after the body has been read completely, so a failure
                    // while reading still ends in the catch with -100.
                    rs.Code = 100;
                    rs.ReturnData = responseContent;
                }
            }
            catch (Exception ex)
            {
                rs.Code = -100;
                rs.Summary = ex.Message;
                responseContent = ex.Message;
                logger_Err.LogException("请求过程发生异常,请求内容:" + param, ex);
            }
           return rs;
        }
        #endregion

        public static string DoPostJsonForLS(string json, string url)
        {
            // Expects url to be a relative path. Inside the try, the base address from system
            // parameters is prepended, then three request headers and an MD5 signature are added
            // and the request and result are written to the operation log.
            string responseJson = "";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = null;
            try
            {
                // Because the base address is read inside the try, a failure to read the parameter
                // is logged and returned as text like any request failure.
                url = new SystemParamValue().getParamValue("60204041", "1") + url;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Expect100Continue, certificate revocation checking and a connection limit of
                    // 100 are all global ServicePointManager settings. They remain in effect for
                    // every later request in the process.
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;

                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                        (p1, p2, p3, p4) => {
                            return p4 == SslPolicyErrors.None;
                        }
                        );
                    ServicePointManager.SecurityProtocol =
                            SecurityProtocolType.Tls |
                            SecurityProtocolType.Tls11 |
                            SecurityProtocolType.Tls12;

                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/json";

                //header
                string x_dtyunxi_reqId = DateTime.Now.Ticks.ToString();
                // The request id is the current local time in ticks, written as a decimal string.
                // The same string goes into both the header and the signature.
                request.Headers["x-dtyunxi-reqId"] = x_dtyunxi_reqId;

                string x_dtyunxi_instanceId = new SystemParamValue().getParamValue("60204041", "3");
                request.Headers["x-dtyunxi-instanceId"] = x_dtyunxi_instanceId;

                //加密 签名  具体见接口文档
                String str = "instanceId"+ x_dtyunxi_instanceId + "reqId" + x_dtyunxi_reqId + "requestBody" + json;
                string dtyunxi_signSecret = new SystemParamValue().getParamValue("60204041", "2");
                // The signed text is the secret, then "instanceId", the instance id, "reqId", the
                // request id, "requestBody" and the exact json, then the secret again. For
                // example, secret S, instance I, request R and body {} give
                // "SinstanceIdIreqIdRrequestBody{}S", whose uppercase MD5 hex becomes the sign
                // header.
                str = dtyunxi_signSecret + str + dtyunxi_signSecret;
                string signSecret = MD5Encrypt(str);
                request.Headers["x-dtyunxi-sign"] = signSecret;
                // Writes the full URL, the header values, the signature and the request body to
                // the operation log before sending.
                new SystemOperationLog().add(string.Format("URL:'{0}'，[x-dtyunxi-reqId]：'{1}'，[x-dtyunxi-instanceId]：'{2}'，[signSecret]：'{3}',[json]：{4}", url, x_dtyunxi_reqId, x_dtyunxi_instanceId, signSecret, json ));

                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // The status is logged only when GetResponse returns; 4xx and 5xx throw first and
                // are logged by the catch blocks instead.
                new SystemOperationLog().add(string.Format("http结果:{0}", response.StatusCode.ToString()));
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("LS远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("LS远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }
        /// <summary>
        ///  公信宝调用 通过DES加密
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPostJsonForGX(string json, string url)
        {
            string responseJson = "";
            // Encryption and signing run before the try, so an invalid GX_KEY or a null json
            // throws straight to the caller without being logged. The body sent is the Base64 DES
            // ciphertext, even though the content type says application/json.
            string   strTeXT = DESEncrypt(json, GX_KEY, PaddingMode.PKCS7);
            // The signature is the lowercase MD5 hex of the Base64 ciphertext string, not of the
            // plain json, so the receiver can check it before decrypting.
            var sign = MD5Encrypt_GX(strTeXT) ;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strTeXT);
            HttpWebRequest request = null;
            try
            {
                // Like DoPostJsonForLS, the url argument is a path appended to a base address read
                // from system parameters inside the try.
                url = new SystemParamValue().getParamValue("60200020", "2") + url;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.Expect100Continue = true;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    ServicePointManager.DefaultConnectionLimit = 100;

                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                        (p1, p2, p3, p4) => {
                            return p4 == SslPolicyErrors.None;
                        }
                        );
                    ServicePointManager.SecurityProtocol =
                            SecurityProtocolType.Tls |
                            SecurityProtocolType.Tls11 |
                            SecurityProtocolType.Tls12;

                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }

                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = "application/json";
                
                //加密 签名  具体见接口文档 对请求数据加密后的结果做MD5加密获取的网管签发的数字签名
                request.Headers["sign"] = sign;

                // The log entry holds the plain json, the ciphertext and the signature for each
                // request.
                new SystemOperationLog().add(string.Format("URL:'{0}',[json]：{1},[DES]：{2},[MD5、sign]：{3}", url, json, strTeXT, sign));

                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                new SystemOperationLog().add(string.Format("http结果:{0}", response.StatusCode.ToString()));
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                responseJson = e.Message;
                logger_Err.LogException("GX远程接口调用失败，URL：" + url, e);
            }
            catch (Exception e)
            {
                responseJson = e.Message;
                logger_Err.LogException("GX远程接口调用失败，URL：" + url, e);
            }
            return responseJson;
        }
        /// <summary>
        /// Returns the 32-character lowercase hex MD5 of the UTF-8 text. It differs from MD5Encrypt
        /// only in letter case, which matters when the receiver compares signatures exactly.
        /// </summary>
        private static string MD5Encrypt_GX(string strText)
        {
            string str = strText;
            string cl = "";
            MD5 md5 = MD5.Create();
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            for (int i = 0; i < s.Length; i++)
            {
                cl += s[i].ToString("x2");
            }
            return cl;
        }
        /// <summary>
        /// A public static field, so any code can replace the key at runtime. DES needs its UTF-8
        /// encoding to be exactly 8 bytes, or setting Key in DESEncrypt throws.
        /// </summary>
        public static string GX_KEY =  "CHANGEME";
        /// <summary>
        /// Encrypts the UTF-8 bytes with DES in ECB mode, which uses no IV, so identical inputs
        /// always give identical output, and returns Base64. With PKCS7, a 10-byte input pads to 16
        /// bytes and yields 24 Base64 characters.
        /// </summary>
        public static string DESEncrypt(string strToEncrypt, string sKey, PaddingMode paddingMode = PaddingMode.PKCS7)
        {
            string sRet = string.Empty;
            using (var crypt = new DESCryptoServiceProvider())
            {
                var bytesToEncrypt = Encoding.UTF8.GetBytes(strToEncrypt);
                crypt.Key = Encoding.UTF8.GetBytes(sKey);
                crypt.Mode = CipherMode.ECB;
                crypt.Padding = paddingMode;
                // TransformFinalBlock processes the whole input in one call and applies the
                // padding, so no CryptoStream is needed for encryption.
                var bytesResult = crypt.CreateEncryptor().TransformFinalBlock(bytesToEncrypt, 0, bytesToEncrypt.Length);
                sRet = Convert.ToBase64String(bytesResult);
            }
            return sRet;

        }

        /// <summary>
        /// Reverses DESEncrypt: it decodes Base64, decrypts with the same key, mode and padding,
        /// and returns UTF-8 text. Invalid Base64, a wrong key or a padding mismatch throws to the
        /// caller.
        /// </summary>
        public static string DESDecrypt(string strToDecrypt, string sKey, PaddingMode paddingMode = PaddingMode.PKCS7)
        {
            string sRet = string.Empty;
            using (var crypt = new DESCryptoServiceProvider())
            {
                var bytesToDecrypt = Convert.FromBase64String(strToDecrypt);
                crypt.Key = Encoding.UTF8.GetBytes(sKey);
                crypt.Mode = CipherMode.ECB;
                crypt.Padding = paddingMode;

                using (var stream = new MemoryStream())
                {
                    using (var cs = new CryptoStream(stream, crypt.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToDecrypt, 0, bytesToDecrypt.Length);
                        // FlushFinalBlock must run before ToArray, because the last block is only
                        // written to the MemoryStream at that point. Without it the final up to 8
                        // bytes would be missing.
                        cs.FlushFinalBlock();
                        // NUL characters become spaces, which matters with PaddingMode.Zeros,
                        // where the decryptor keeps the padding. For example, "hello" padded with
                        // three zero bytes decrypts to "hello" followed by three spaces.
                        sRet = Encoding.UTF8.GetString(stream.ToArray()).Replace('\0',' ');
                    }
                }
            }
            return sRet;

        }
        /// <summary>
        /// 函数功能 MD5加密
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        private static String MD5Encrypt(String strText)
        {
            // Returns the 32-character uppercase hex MD5 of the UTF-8 text. DoPostJsonForLS uses
            // it for its signature header.
            string str = strText;
            string cl = "";
            MD5 md5 = MD5.Create();//实例化一个md5对像
                                   // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            for (int i = 0; i < s.Length; i++)
            {
                // 将得到的字符串使用十六进制类型格式。格式后的字符是大写字符 
                cl += s[i].ToString("X2");
            }
            return cl;
        }
        /// <summary>
        /// v2 请求头参数调整添加token
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <param name="addHeader"></param>
        /// <returns></returns>
        public static string DoPost(string json, string url, Hashtable addHeader, string ContentType = "text/json")
        {
            // Posts with extra headers taken from the Hashtable and a default content type of
            // "text/json". Unlike the other variants, exceptions are not turned into text; they
            // reach the caller. A non-throwing, non-200 status still returns the "POST failed"
            // text.
            string responseJson = "";
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentLength = bytes.Length;
                request.ContentType = ContentType;

                if (addHeader != null)
                {
                    foreach (DictionaryEntry h in addHeader)
                    {
                        // Headers.Add throws ArgumentException for restricted headers such as
                        // Content-Type or Content-Length, which must be set through the request's
                        // own properties. A null value makes ToString throw.
                        request.Headers.Add(h.Key.ToString(), h.Value.ToString());
                    }
                }
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    responseJson = message;
                }
                else
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream);
                    responseJson = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                }
                response.Close();
            }
            catch (WebException e)
            {
                // Exceptions are not logged here. Both catch blocks pass the exception on to the
                // caller.
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            return responseJson;
        }

    }
}
