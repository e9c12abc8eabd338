/*
 * Sends HTTP requests to an external service, records every call in the System_OperationLog table,
 * and builds query URLs for maintenance-order actions that carry an OAuth-style access token. The
 * DoHttpPost overloads share one pattern. Each encodes the body, posts it, reads the body only on
 * HTTP 200, catches exceptions, and logs through AddLog. They differ in content type, encoding,
 * header handling, and whether an error message becomes the return value. The URL builders share
 * static code, access_token and expires_in across all instances. When the token is empty or past
 * its expiry, they call GetCode and then GetAccess_token, in that order, because the token request
 * sends the code the first call stored.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using System.Security.Cryptography;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data;
using System.Net.Security;

namespace BelleRia.Service
{
    /// <summary>
    /// 对接第三方调用消息推送的接口
    /// </summary>
    public class DoPostHttps
    {
        /// <summary>
        /// Authorization code written by GetCode and read by GetAccess_token; static, so every
        /// instance shares it.
        /// </summary>
        private static string code=string.Empty;
        /// <summary>
        /// An empty value means no token has been obtained yet, and it forces the URL builders to
        /// fetch one.
        /// </summary>
        private static string access_token=string.Empty;
        /// <summary>
        /// These settings are read once, when the type is first initialized, from SystemParamValue
        /// by group "10000102" and an index; later changes to the stored values are not seen by
        /// this type.
        /// </summary>
        static string app_key = new SystemParamValue().getParamValue("10000102", "5");
        static string client_secret = new SystemParamValue().getParamValue("10000102", "6");
        /// <summary>
        /// Base address for the OAuth and property paths; the DoHttpPost overloads take their own
        /// url parameter, which hides this field inside them.
        /// </summary>
        static string url = new SystemParamValue().getParamValue("10000102", "2");
        static string user_name = new SystemParamValue().getParamValue("10000102", "3");
        static string user_password = new SystemParamValue().getParamValue("10000102", "4");
        /// <summary>
        /// Local time after which the token counts as expired; until GetAccess_token succeeds it
        /// holds DateTime.MinValue, but the empty token triggers the refresh anyway.
        /// </summary>
        static DateTime expires_in;

        #region 综合接口
        ///<summary> 
        ///调用具体的https接口推送
        ///调用方 ： 发起请求方
        ///接收方 ： 第三方
        ///</summary> 
        public static string DoHttpPost(string json, string url)
        {
            // Only the part before '?' is logged, so credentials in the query string are kept out
            // of the log. For GetCode these are the password hash, and for GetAccess_token the
            // client_secret; a null url is logged as empty.
            AddLog("调用接口" + (url ?? "").Split('?')[0] + ":" + json);
            string retString = "";
            // Encoding happens before the try block, so a null json throws to the caller rather
            // than becoming the returned message.
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = data.Length;
                // The content type is text/xml whatever the body holds; GetCode and
                // GetAccess_token post an empty body this way.
                httpWebRequest.ContentType = "text/xml";
                // 300000 ms is a five-minute limit on this request.
                httpWebRequest.Timeout = 300000;
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // GetResponse throws WebException for 4xx and 5xx statuses, so the check below
                // only sees other non-200 codes such as 201 or 204.
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                // A non-200 status returns a fixed "POST failed" text instead of the body, and
                // callers receive it as if it were the service's reply.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    retString = msg;
                }
                else
                {
                    Stream responsestream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responsestream);
                    retString = sr.ReadToEnd();
                    sr.Close();
                    responsestream.Close();
                }
                response.Close();
            }
            catch (WebException ex)
            {
                // The exception message is returned as the result; GetCode and GetAccess_token
                // then try to parse that text as JSON and fail.
                retString = ex.Message;
            }
            catch (Exception ex)
            {
                retString = ex.Message;
            }
            // The second log line records the trimmed url, the request body and whatever was
            // returned, including error text.
            string logMsg = string.Format("接口调用:{0},{1},{2}", (url ?? "").Split('?')[0], json, retString);
            AddLog(logMsg);
            return retString;
        }

        /// <summary>
        /// Posts a UTF-8 JSON body with caller-supplied headers. Unlike the first overload, an
        /// exception leaves the return value as an empty string and sends its message only to the
        /// log, which here includes the full url with its query.
        /// </summary>
        public static string DoHttpPost(string json, string url, WebHeaderCollection header)
        {
			string retString = "";
            string errormsg = "";
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "POST";
                // Assigning Headers replaces the whole collection; Accept and ContentType are set
                // after it, because set before they would be lost with the replaced collection.
                httpWebRequest.Headers = header;
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Accept = "application/json";
                httpWebRequest.ContentType = "application/json;charset=utf-8";
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                if(response.StatusCode != HttpStatusCode.OK)
                {
                    var msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    retString = msg;
                }
                else
                {
                    Stream responsestream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responsestream);
                    retString = sr.ReadToEnd();
                    sr.Close();
                    responsestream.Close();
                }
                response.Close();
            }
            catch (WebException ex)
            {
                // retString stays empty, so a caller sees "" on failure and must check the log for
                // the reason.
                errormsg = ex.Message;
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
            }
            string logMsg = string.Format("接口调用:{0},{1},{2}。调用报错:{3}", url, json, retString, errormsg);
            AddLog(logMsg);
            return retString;
        }

        /// <summary>
        /// Same flow as the header overload, but the body is encoded as GB2312 and the charset in
        /// ContentType says so.
        /// </summary>
        public static string DoHttpPostGBK(string json, string url, WebHeaderCollection header)
        {
            string retString = "";
            string errormsg = "";
            byte[] data = Encoding.GetEncoding("GB2312").GetBytes(json);
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.Headers = header;
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Accept = "application/json";
                httpWebRequest.ContentType = "application/json;charset=GB2312";
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    retString = msg;
                }
                else
                {
                    Stream responsestream = response.GetResponseStream();
                    // The response is decoded as GB2312 regardless of the charset the server
                    // declares.
                    StreamReader sr = new StreamReader(responsestream, Encoding.GetEncoding("GB2312"));
                    retString = sr.ReadToEnd();
                    sr.Close();
                    responsestream.Close();
                }
                response.Close();
            }
            catch (WebException ex)
            {
                errormsg = ex.Message;
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
            }
            string logMsg = string.Format("接口调用:{0},{1},{2}。调用报错:{3}", url, json, retString, errormsg);
            AddLog(logMsg);
            return retString;
        }

        /// <summary>
        /// 便利店模式
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <param name="header"></param>
        /// <param name="Method"></param>
        /// <param name="Accept"></param>
        /// <param name="ContentType"></param>
        /// <param name="Host"></param>
        /// <returns></returns>
        public static string DoHttpPost(string json, string url, WebHeaderCollection header,string Method, string Accept,string ContentType,string Host)
        {
            // Every request setting comes from the caller. A body is always written, so Method
            // must be one that allows a request body; otherwise GetRequestStream throws and its
            // message is returned.
            string retString = "";
            string errormsg = ""; //错误文字
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = Method;
                httpWebRequest.Headers = header;
                // Host overrides the Host header sent, while the connection still goes to the host
                // in url.
                httpWebRequest.Host = Host;
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Accept = Accept;
                httpWebRequest.ContentType = ContentType;
                httpWebRequest.KeepAlive = true;
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    retString = msg;
                }
                else
                {
                    Stream responsestream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responsestream);
                    retString = sr.ReadToEnd();
                    sr.Close();
                    responsestream.Close();
                }
                response.Close();
            }
            catch (WebException WebEx)
            {
                //获取错误详细信息
                //报错了，则还需要返回
                if(WebEx.Status == WebExceptionStatus.ProtocolError)
                {
                    // For a 4xx or 5xx status the server's error body is read and returned, so
                    // callers get the service's error payload, while the exception message goes
                    // only to the log.
                    HttpWebResponse WebRespon = WebEx.Response as HttpWebResponse;
                    StreamReader sr1 = new StreamReader(WebRespon.GetResponseStream());
                    errormsg = WebEx.Message;
                    retString  = sr1.ReadToEnd();
                }
                else
                {
                    // Failures without an HTTP response, such as timeouts or DNS errors, return
                    // the exception message.
                    errormsg = WebEx.Message;
                    retString = errormsg;
                }
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
                retString = errormsg;
            }
            string logMsg = string.Format("接口调用:{0},{1},{2}。调用报错:{3}", url, json,PublicFuction.CNullToStr(retString), PublicFuction.CNullToStr(errormsg));
            AddLog(logMsg);
            return PublicFuction.CNullToStr(retString);
        }
        #endregion

        #region GET
        /// <summary>
        /// Get方式获取https接口数据
        /// </summary>
        /// <param name="url">地址</param>
        /// <returns>获取的数据</returns>
        public static string DoHttpGet(string url)
        {
            // Issues a plain GET, since WebRequest.Create defaults to that method, and reads the
            // response as UTF-8.
            string strResult = "";
            try
            {
                var WebReq = WebRequest.Create(url);
                WebResponse WebResp = WebReq.GetResponse();
                Stream s = WebResp.GetResponseStream();
                // A null stream leaves strResult empty, and the method returns "" for that case.
                if (s != null)
                { 
                    StreamReader sr = new StreamReader(s, Encoding.UTF8);
                    strResult = sr.ReadToEnd();
                    sr.Close();
                }
                WebResp.Close();
                // Returning here skips the logging below, so only failed GET calls are written to
                // the log.
                return strResult;
            }
            catch (WebException wex)
            {
                strResult = wex.Message;
            }
            catch (Exception ex)
            {
                strResult = ex.Message;
            }

            string logMsg = string.Format("接口调用GET:{0},{1}", url, strResult);
            AddLog(logMsg);

            return strResult;

        }
        #endregion

        #region 智慧保修接口【工单受理】
        /// <summary>
        /// 获取保修工单受理链接
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        public string GetAcceptMaintainOrderUrl(string BusinessID) 
        {
            // The refresh runs when no token exists or expires_in has passed. expires_in is set
            // 600 seconds early, so the token is renewed before the service's stated expiry.
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetCode();
                GetAccess_token();
            }
            string Param = string.Empty;
            // BusinessID is inserted unquoted, so "123" gives param_json={"vendor_order_sn":123},
            // a JSON number.
            Param += "param_json={\"vendor_order_sn\":" + BusinessID + "}";
            Param += "&app_key=" + app_key + "";
            Param += "&access_token=" + access_token + "";
            // The timestamp uses DateTime.Now.ToString(), so its format follows the current
            // culture.
            Param += "&timestamp=" + DateTime.Now.ToString()+"";
            // url must be non-empty or Substring throws. A base ending in "/" gets "property/..."
            // appended, and any other base gets "/property/...", so both forms yield one slash.
            if (url.Substring(url.Length - 1, 1) == "/")    
                Param = url + "property/acceptMaintainOrder?" + Param;
            else
                Param = url + "/property/acceptMaintainOrder?" + Param;
            // Only the URL is returned; nothing is sent here, and the caller makes the request.
            return Param;
        }
        #endregion

        #region 智慧保修接口【撤销工单】
        /// <summary>
        /// Same token check and URL construction as GetAcceptMaintainOrderUrl, targeting the
        /// cancelMaintainOrder path.
        /// </summary>
        public string GetCancelMaintainOrderUrl(string BusinessID)
        {
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetCode();
                GetAccess_token();
            }
            string Param = string.Empty;
            Param += "param_json={\"vendor_order_sn\":" + BusinessID + "}";
            Param += "&app_key=" + app_key + "";
            Param += "&access_token=" + access_token + "";
            Param += "&timestamp=" + DateTime.Now.ToString() + "";
            if (url.Substring(url.Length - 1, 1) == "/")
                Param = url + "property/cancelMaintainOrder?" + Param;
            else
                Param = url + "/property/cancelMaintainOrder?" + Param;
            return Param;
        }
        #endregion

        #region 智慧保修接口【完成工单】
        /// <summary>
        /// Builds the accomplishMaintainOrder URL; Is_compensable and Amount are inserted raw.
        /// </summary>
        public string GetAccomplishMaintainOrderUrl(string BusinessID, string Is_compensable, string Amount) 
        {
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetCode();
                GetAccess_token();
            }
            string Param = string.Empty;
            // With BusinessID "123", Is_compensable "true" and Amount "12.5", param_json becomes
            // {"vendor_order_sn":123,"have_payment_flow":false,"is_compensable":true,"amount":12.5};
            // have_payment_flow is always false.
            Param += "param_json={\"vendor_order_sn\":" + BusinessID + ",\"have_payment_flow\":false" + ",\"is_compensable\":" + Is_compensable+ ",\"amount\":" + Amount + "}";
            Param += "&app_key=" + app_key + "";
            Param += "&access_token=" + access_token + "";
            Param += "&timestamp=" + DateTime.Now.ToString() + "";
            if (url.Substring(url.Length - 1, 1) == "/")
                Param = url + "property/accomplishMaintainOrder?" + Param;
            else
                Param = url + "/property/accomplishMaintainOrder?" + Param;
            return Param;
        }
        #endregion

        #region 中间方法
        /// <summary>
        /// 获取code值
        /// </summary>
        public void GetCode()
        {
            // Requests an authorization code using the configured user name, the lowercase SHA1
            // hex of the password, response_type=code and app_key as client_id.
            string Param = string.Empty;
            Param += "user_name="+  user_name+"";
            Param += "&user_password=" + EncryptToSHA1(user_password) + "";
            Param += "&response_type=code";
            Param += "&client_id=" + app_key + "";
            if (url.Substring(url.Length - 1, 1) == "/")
                Param = url + "OAuth/authorize?" + Param;
            else
                Param = url + "/OAuth/authorize?" + Param;
            // An empty body is posted through the first overload, which returns the response text
            // or an error message.
            string jsondata = DoHttpPost("", Param);
            CodeEntity objresponse = null;
            // An empty reply deserializes to null, and non-JSON text such as an error message
            // throws a JsonException that is swallowed here.
            try { objresponse = JsonConvert.DeserializeObject<CodeEntity>(jsondata); }
            catch (JsonException) { }
            // On any failure code is reset to empty, so GetAccess_token will not reuse a code from
            // an earlier run.
            code = objresponse != null ? objresponse.code : string.Empty;
        }

        /// <summary>
        /// 获取access_token值
        /// </summary>
        public void GetAccess_token()
        {
            // Exchanges the stored code, together with app_key and client_secret, for an access
            // token using grant_type=authorization_code.
            string Param = string.Empty;
            Param += "grant_type=authorization_code";
            Param += "&code=" + code;
            Param += "&client_id=" + app_key + "";
            Param += "&client_secret=" + client_secret + "";
            if (url.Substring(url.Length - 1, 1) == "/")
                Param = url + "OAuth/accessToken?" + Param;
            else
                Param = url + "/OAuth/accessToken?" + Param;
            string jsondata = DoHttpPost("", Param);
            AccessTokenEntity objresponse = null;
            try { objresponse = JsonConvert.DeserializeObject<AccessTokenEntity>(jsondata); }
            catch (JsonException) { }
            // On a failed or unparsable reply, access_token and expires_in keep their previous
            // values.
            if (objresponse == null)
                return;
            access_token = objresponse.access_token;
            // The expiry is pulled 600 seconds earlier: an expires_in of 7200 gives a local expiry
            // 6600 seconds from now. A value of 600 or less makes it already due, so the next URL
            // request refreshes again.
            expires_in =DateTime.Now.AddSeconds(PublicFuction.CNullToInt64(objresponse.expires_in) - 600);
        }

        /// <summary>
        /// SHA1加密方式
        /// </summary>
        public string EncryptToSHA1(string str)
        {
            //返回转为小写后的结果
            return (System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "SHA1")).ToLower();
        }

        /// <summary>
        /// 添加接口调用记录
        /// </summary>
        /// <param name="msg"></param>
        public static void AddLog(string msg)
        {
            // Writes one log row with the current SystemUsers.UserID, the message, the database
            // server's time, an empty IP and TypeID 0. Callers invoke AddLog outside their try
            // blocks, so a database error propagates out of them.
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList param = new ParameterList();

            param.addParameter("@UserID", SqlDbType.BigInt, 0,SystemUsers.UserID);
            param.addParameter("@Summary", SqlDbType.VarChar, 0, msg);

            DataSource.Execute(sql, param);
        }
        #endregion
        /// <summary>
        /// 合作方接口交互
        /// 调用具体的https接口推送
        /// 内容格式为XML
        /// 调用方 ： 发起请求方
        /// 接收方 ： 第三方
        /// </summary> 
        public static string DoHttpPost(string json, string url, string ContentType)
        {
            // Posts a UTF-8 body with a caller-chosen content type; an https url first changes
            // connection settings before the request is created.
            string retString = "";
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest httpWebRequest = null;
            try
            {
                //检测链接是否是https，是则设置安全协议
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // These ServicePointManager properties are process-wide, so they also apply to
                    // every later request in the process, including those made by the other
                    // overloads.
                    ServicePointManager.Expect100Continue = true;
                    //解决问题一：检查要请求的目标Url中客户端指定的任何证书是否已在客户端证书集合中吊销;
                    ServicePointManager.CheckCertificateRevocationList = true;
                    //解决问题二：默认值为 2，可使用此属性限制客户端在返回 HTTP_STATUS_OK 标头之前 一 个 ServicePoint 所发送的并发连接个数
                    ServicePointManager.DefaultConnectionLimit = 100;
                    //指定 TLS 版本, 以解决 Could not create SSL/TLS secure channel
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                    // HTTP/1.0 is forced only for https urls; http requests keep the default
                    // version.
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                }

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.ContentType = ContentType;
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // The status is logged through SystemOperationLog before the body is read; error
                // statuses make GetResponse throw, so they skip that entry and reach the catch
                // blocks.
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                (new SystemOperationLog()).add(string.Format("示例合作方转地产请求结果:{0}",response.StatusCode.ToString()));

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    retString = msg;
                }
                else
                {
                    Stream responsestream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(responsestream);
                    retString = sr.ReadToEnd();
                    sr.Close();
                    responsestream.Close();
                }
                response.Close();
            }
            catch (WebException ex)
            {
                retString = ex.Message;
            }
            catch (Exception ex)
            {
                retString = ex.Message;
            }
            // This log line records the full url, including any query string.
            string logMsg = string.Format("接口调用:{0},{1},{2}", url, json, retString);
            AddLog(logMsg);
            return retString;
        }
        #region 进行编码解码
        /// <summary>
        /// Base64-encodes the text's bytes in Encoding.Default, so "abc" gives "YWJj"; DecodeBase64
        /// uses the same encoding to reverse it.
        /// </summary>
        public static string EncodeBase64(string code)
        {
            var sReturn = "";
            // GetBytes runs outside the try block, so a null code throws to the caller.
            byte[] bytes = Encoding.Default.GetBytes(code);
            try
            {
                sReturn = Convert.ToBase64String(bytes);
            }
            catch
            {
                sReturn = code;
            }

            return sReturn;
        }
        public static string DecodeBase64(string code)
        {
            var sRetrun = "";
            try
            {
                // Input that is not valid Base64 throws FormatException and is returned unchanged:
                // "YWJj" decodes to "abc", while "abc!" comes back as "abc!".
                byte[] bytes = Convert.FromBase64String(code);
                sRetrun = Encoding.Default.GetString(bytes);
            }
            catch
            {
                sRetrun = code;
            }

            return sRetrun;
        }
        #endregion
    }

    /// <summary>
    /// Deserialization target for the authorize reply; GetCode reads only its code property.
    /// </summary>
    public class CodeEntity : NSEntityBase
    {
        private string _code;
        public string code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }
    }

    /// <summary>
    /// Deserialization target for the token reply. GetAccess_token reads only access_token and
    /// expires_in, and expires_in is a string converted with PublicFuction.CNullToInt64.
    /// </summary>
    public class AccessTokenEntity : NSEntityBase
    {
        private string _access_token;
        public string access_token
        {
            get
            {
                return _access_token;
            }
            set
            {
                _access_token = value;
            }
        }
        private string _expires_in;
        public string expires_in
        {
            get
            {
                return _expires_in;
            }
            set
            {
                _expires_in = value;
            }
        }
        private string _user_type;
        public string user_type
        {
            get
            {
                return _user_type;
            }
            set
            {
                _user_type = value;
            }
        }
        private string _user_name;
        public string user_name
        {
            get
            {
                return _user_name;
            }
            set
            {
                _user_name = value;
            }
        }
        private string _vendor_id;
        public string vendor_id
        {
            get
            {
                return _vendor_id;
            }
            set
            {
                _vendor_id = value;
            }
        }
    }
}
