/*
 * Calls a second maintenance-order service using settings read once from group "60204040" when the
 * type is first initialized. The authorization code is taken from configuration rather than
 * requested. Each order method first checks the static access_token and expires_in and calls
 * GetToken when they are empty or past. It then posts app_key, access_token, timestamp and a JSON
 * param_json as a form body through GbHttpPost. GbHttpPost logs each call through the private
 * AddLog.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data;
using Newtonsoft.Json;

namespace BelleRia.Service
{
    public class GbHttpPosts
    {
        /// <summary>
        /// Paths are appended with a leading "/", so a urlPath ending in "/" produces a double
        /// slash.
        /// </summary>
        static string urlPath = new SystemParamValue().getParamValue("60204040", "2");
        static string client_id = new SystemParamValue().getParamValue("60204040", "3");
        /// <summary>
        /// The same configured code is sent on every token refresh.
        /// </summary>
        static string code = new SystemParamValue().getParamValue("60204040", "4");
        static string client_secret = new SystemParamValue().getParamValue("60204040", "5");
        static string access_token = string.Empty;
        /// <summary>
        /// Filled from the token reply and copied into every RequestPushService; it stays 0 until a
        /// token request succeeds.
        /// </summary>
        static long vendor_id = 0L;
        static DateTime expires_in;

        /// <summary>
        /// POST方式请求文本
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GbHttpPost(string json, string url)
        {
            // Posts a form-encoded body and returns the reply text, a "POST failed" message for
            // other non-200 statuses, or an exception message. It logs the url without its query.
            string retString = "";
            byte[] data = Encoding.UTF8.GetBytes(json);

            //声明一个HttpWebRequest请求
            HttpWebRequest httpWebRequest = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "POST";

                httpWebRequest.ContentLength = data.Length;
                // Callers build the body as key=value pairs joined by "&", which matches this
                // content type.
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                //设置得到回调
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
            catch (WebException ex)
            {
                retString = ex.Message;
            }
            catch (Exception ex)
            {
                retString = ex.Message;
            }
            string logMsg = string.Format("接口调用:{0},{1},{2}", (url ?? "").Split('?')[0], json, retString);
            AddLog(logMsg);
            return retString;
        }

        /// <summary>
        /// POST方式请求文本
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GbHttpPost(string json, string url, Encoding encode)
        {
            //声明一个HttpWebRequest请求
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            // This overload has no try/catch, so connection errors and error statuses propagate to
            // the caller and nothing is logged for them.
            request.Method = "POST";
            request.ContentType = "text/xml";
            //设置参数
            byte[] data = Encoding.UTF8.GetBytes(json);
            request.ContentLength = data.Length;
            Stream stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
            //设置得到回调
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The encode argument applies only to reading the response; the request body is always
            // UTF-8.
            StreamReader sr = new StreamReader(response.GetResponseStream(), encode);
            string retString = sr.ReadToEnd();
            sr.Close();
            string logMsg = string.Format("接口调用:{0},{1},{2}", url, json, retString);
            AddLog(logMsg);
            return retString;
        }


        #region 中间方法
        /// <summary>
        /// 获取access_token值
        /// </summary>
        public void GetToken()
        {
            // Sends client_id, the configured code and client_secret in the query string with an
            // empty body; GbHttpPost drops the query when logging, so client_secret is not written
            // to the log.
            string Param = string.Empty;
            string urls = urlPath;
            urls += "/jfej/openapi/jzwy/OAuth/accessToken?";
            Param = string.Format("client_id={0}&code={1}&client_secret={2}&grant_type=authorization_code", client_id, code, client_secret);
            string jsondata = GbHttpPost("", urls + Param);
            ResponsePushLogn objresponse = null;
            // A reply that is not JSON, or whose vendor_id is not a number, throws a JsonException
            // that is swallowed, leaving objresponse null.
            try { objresponse = JsonConvert.DeserializeObject<ResponsePushLogn>(jsondata); }
            catch (JsonException) { }
            // On failure access_token, vendor_id and expires_in keep their previous values.
            if (objresponse == null)
                return;
            access_token = objresponse.access_token;
            vendor_id = objresponse.vendor_id;
            // The expiry is set 600 seconds early: an expires_in of 3600 gives a local expiry 3000
            // seconds from now.
            expires_in = DateTime.Now.AddSeconds(PublicFuction.CNullToInt64(objresponse.expires_in) - 600);
        }
        #endregion
        #region 服务费推送
        /// <summary>
        /// 保修单新增服务费推送
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public string GetAddMaintainUrl(RequestPushService e)
        {
            // Refreshes the token when none exists or it has expired, then posts the service fee
            // and returns the raw reply.
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetToken();
            }
            // Any vendor_id supplied by the caller is overwritten with the cached value from the
            // latest successful token request.
            e.vendor_id = vendor_id;
            string urls = urlPath;
            urls += "/jfej/openapi/jzwy/newwindows/property/createMaintainOrderOff";
            // The timestamp comes from e.submit_date rather than the clock. Only param_json is
            // URL-encoded; the other values are appended as they are.
            string Param = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + e.submit_date + "&param_json=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(e));
            string jsondata = GbHttpPost(Param, (urls));
            return jsondata;
        }
        #endregion

        #region 完成维修工单
        public string GetFinishMaintainUrl(RequestFinishService e) 
        {
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetToken();
            }
            string urls = urlPath;
            urls += "/jfej/openapi/jzwy/newwindows/property/finishMaintainOrderOff";
            // The timestamp is the current local time in yyyy-MM-dd HH:mm:ss format.
            string Param = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "&param_json=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(e));
            string jsondata = GbHttpPost(Param, (urls));
            return jsondata;
        }
        #endregion

        #region 删除维修工单
        public string GetDeleteMaintainUrl(string order_sn)
        {
            if (access_token == string.Empty || expires_in < DateTime.Now)
            {
                GetToken();
            }
            string urls = urlPath;
            urls += "/jfej/openapi/jzwy/newwindows/property/deleteMaintainOrderOff";
            // order_sn is inserted unquoted and not URL-encoded, so "1001" gives
            // param_json={"order_sn":1001 }.
            string Param = "app_key=" + client_id + "&access_token=" + access_token + "&timestamp=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "&param_json={\"order_sn\":"+ order_sn+ " }";
            string jsondata = GbHttpPost(Param, (urls));
            return jsondata;
        }
        #endregion

        /// <summary>
        /// 添加接口调用记录
        /// </summary>
        /// <param name="msg"></param>
        private static void AddLog(string msg)
        {
            // Same insert as DoPostHttps.AddLog, except @Summary is declared with size 500.
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList param = new ParameterList();

            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@Summary", SqlDbType.VarChar, 500, msg);

            DataSource.Execute(sql, param);
        }
    }

    #region 登录实体
    /// <summary>
    /// Token reply model; vendor_id is a long, so a non-numeric value fails deserialization in
    /// GetToken.
    /// </summary>
    public class ResponsePushLogn
    {
        /// <summary>
        /// ACCESS_TOKEN
        /// </summary>
        public string access_token { get; set; }
        /// <summary>
        /// 过期时间，单位秒，在此之后请重新使用授权码获取Token
        /// </summary>
        public string expires_in { get; set; }
        /// <summary>
        /// 授权用户的类型
        /// </summary>
        public string user_type { get; set; }
        /// <summary>
        /// 授权用户用户名
        /// </summary>
        public string user_name { get; set; }
        /// <summary>
        /// 服务商ID
        /// </summary>
        public long vendor_id { get; set; }
    }
    #endregion
    #region 提交服务商实体
    /// <summary>
    /// Serialized whole by Json.NET as param_json, with property names as the JSON keys; vendor_id
    /// is filled in by GetAddMaintainUrl.
    /// </summary>
    public class RequestPushService
    {
        /// <summary>
        /// 服务商房屋编号（房屋ID）
        /// </summary>
        public string vendor_house_property_id { get; set; }
        /// <summary>
        /// 保修单编号
        /// </summary>
        public string vendor_order_sn { get; set; }
        /// <summary>
        /// 服务商ID
        /// </summary>
        public long vendor_id { get; set; }
        /// <summary>
        /// 服务商房产ID（房间ID）
        /// </summary>
        public string vendor_house_id { get; set; }
        /// <summary>
        /// 业主姓名
        /// </summary>
        public string client { get; set; }
        /// <summary>
        /// 业主电话
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 房屋地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 保修内容
        /// </summary>
        public string maintain_content { get; set; }
        /// <summary>
        /// 预约时间
        /// 时间格式序列化
        /// 格式示例:2016-03-08 13:36:55
        /// </summary>
        public string reservation_start_date { get; set; }
        /// <summary>
        /// 订单来源系统
        /// </summary>
        public int datasource { get; set; }
        /// <summary>
        /// 接口提交时间
        /// </summary>
        public string submit_date { get; set; }
    }
    #endregion

    #region 推送完成实体
    /// <summary>
    /// Shape of a push result: a success flag, a failure reason and a payment order number.
    /// </summary>
    public class ResponsePushService 
    {
        public bool success { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        public string fail_msg { get; set; }
        /// <summary>
        /// 支付单号
        /// </summary>
        public string pay_order_sn { get; set; }
    }
    #endregion

    #region 完成维修工单
    /// <summary>
    /// Serialized whole as param_json by GetFinishMaintainUrl; a null bxwz is written as JSON null
    /// under Json.NET's default settings.
    /// </summary>
    public class RequestFinishService 
    {
        /// <summary>
        /// 维修工单号
        /// </summary>
        public string order_sn { get; set; }
        /// <summary>
        /// 维修费金额
        /// </summary>
        public float amount { get; set; }
        /// <summary>
        /// 外修单位
        /// </summary>
        public int wxdw { get; set; }
        /// <summary>
        /// 是否保修
        /// 0:否
        /// 1:是
        /// </summary>
        public int? bxwz { get; set; }
        /// <summary>
        /// 维修类型
        /// </summary>
        public string wxlx { get; set; }
        /// <summary>
        /// 维修人员
        /// </summary>
        public string wxry_name { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public string wcsj { get; set; }
    }
    #endregion
}
