/*
 * Links billing records to outside parking services through JSON POST requests, along three paths.
 * The parking cloud path reads a per-house url and token from Wygl_Charge_CarTokenInfo and calls
 * DoPostJson to query a plate's payment or confirm one. It then finds the order again through its
 * Wygl_Charge_ParkingCloudDH row, which carries the house, plate and amount. The gate path builds
 * a biz_content from procedure or query rows, signs an alphabetical key string with RSA using
 * group "30250002" settings, and posts the wrapped envelope itself. The platform path signs key
 * strings with GetSign's MD5 using group "30250003" settings and posts through DoHttpPost. Each of
 * the nine notice methods named Parking...Post catches every exception in its body, writes the
 * message to the logs and returns an empty string.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System.Reflection;
using System.Linq;
using System.Web;
using Newtonsoft.Json;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// Bridges the billing data to two kinds of outside parking service. One is the parking cloud,
    /// reached through DoPostJson with a per-house token. The other is the gate and parking
    /// platforms, whose signed requests are built from system parameter groups "30250002" and
    /// "30250003".
    /// </summary>
    public partial class ParkingCloud
    {
        /// <summary>
        /// The loggers are static, so every instance shares them. The systemParamValue field below
        /// is per instance.
        /// </summary>
        private static BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();
        /// <summary>
        /// Only DoPostJson writes to this logger, for its two failure cases. Every other message
        /// and exception in the class goes to dbLog.
        /// </summary>
        private static BelleRia.Log.ILogger logger_Err = new BelleRia.Log.Logger();
        /// <summary>
        /// The gate and platform notices and the customer sync write each of their messages here as
        /// well as to dbLog, so both logs hold the same texts for those calls.
        /// </summary>
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();
        /// <summary>
        /// Every url, app_id, method name and key the gate and platform calls use comes from this
        /// reader, looked up by parameter group and key.
        /// </summary>
        SystemParamValue systemParamValue = new SystemParamValue();

        /// <summary>
        /// Posts json to url with a bearer token and returns the response body, the non-OK status
        /// text, or the exception message. It never throws, so callers must parse the returned
        /// string to tell success from failure.
        /// </summary>
        public string DoPostJson(string json, string token, string method, string url)
        {
            // The MD5 of the body plus "&token=" is only written to the log here. It is not added
            // to the request.
            string sign = Util.MD5_32(json + "&token=" + token).ToLower();
            // The url, body and sign are logged before any network work, so an attempt is recorded
            // even when the request itself throws.
            dbLog.LogMessage("停车云[" + method + "]url:" + url);
            dbLog.LogMessage("停车云[" + method + "]json:" + json);
            dbLog.LogMessage("停车云[" + method + "]sign:" + sign);


            // Every path below replaces this value, with the body, the status text or the
            // exception message. It stays empty only when an OK reply has an empty body.
            string resultCode = "";
            try
            {
                // 把 JSON 数据转化为 byte 数组
                byte[] byteArray = Encoding.UTF8.GetBytes(json);

                // 设定请求的 URL
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";   // 必须是大写
                // ContentLength counts UTF-8 bytes, not characters. For example, a body of 40
                // ASCII characters plus one Chinese character in a plate is 43 bytes, and setting
                // 41 would cut off the body.
                request.ContentLength = byteArray.Length; // 数据的字节数
                // The charset is named here, which matches the UTF-8 bytes built above.
                request.ContentType = "application/json;charset=utf-8"; // 如果是发送 JSON 数据则设置为 application/json
                // Authorization is a restricted header on HttpWebRequest, so it is written through
                // SetHeaderValue rather than the normal Headers setter.
                SetHeaderValue(request.Headers, "Authorization", "Bearer " + token);
                // Accept-Language goes through the same reflection path as Authorization. If that
                // path finds nothing, neither header is sent and the post still goes ahead.
                SetHeaderValue(request.Headers, "Accept-Language", "zh-CN");

                // 把二进制流的数据写入 Request 对象
                using (Stream stream = request.GetRequestStream())
                {
                    // The using block closes the request stream before GetResponse is called. The
                    // request is not complete until that stream is closed.
                    stream.Write(byteArray, 0, byteArray.Length);
                }

                // GetResponse throws WebException for 4xx and 5xx statuses, so those end up in the
                // catch below rather than in this branch.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Only success codes other than 200 reach this branch. For example, a 201 reply
                // makes the caller receive "POST failed. Received HTTP Created" and not the reply
                // body.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // This text is not JSON, so callers that deserialize the result throw on it.
                    string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    resultCode = msg;
                }
                else
                {
                    // 从响应中读取服务器响应并显示
                    Stream responseStream = response.GetResponseStream();
                    StreamReader responseReader = new StreamReader(responseStream);
                    // The whole reply is read as one string. StreamReader's default decoding is
                    // UTF-8.
                    resultCode = responseReader.ReadToEnd();
                    responseReader.Close();
                    responseStream.Close();
                    dbLog.LogMessage("停车云接口返回:" + resultCode);
                }
                // Closing the response frees the connection. The non-OK branch also reaches this
                // line, because it does not throw.
                response.Close();
            }
            catch (System.Net.WebException ex)
            {
                // For a 4xx or 5xx status this is the framework's status message, such as a line
                // naming a 500 error. The server's error body is not read.
                resultCode = ex.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, ex);
            }
            catch (Exception ex)
            {
                // Failures that are not web failures land here, for example a malformed url
                // rejected by WebRequest.Create, or a null json rejected by Encoding.GetBytes.
                resultCode = ex.Message;
                logger_Err.LogException("NC远程接口调用失败，URL：" + url, ex);
            }
            return resultCode;
        }
        /// <summary>
        /// Writes straight into the private InnerCollection of WebHeaderCollection by reflection.
        /// This skips the checks that reject restricted header names.
        /// </summary>
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            // The property is looked up by name through reflection on every call. Nothing is
            // cached between calls.
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection", BindingFlags.Instance | BindingFlags.NonPublic);
            // If the runtime has no such private property, the header is silently not set and
            // nothing reports it.
            if (property != null)
            {
                // The "as" cast gives null if the value is not a NameValueCollection, and the
                // indexer on the next line would then throw.
                var collection = property.GetValue(header, null) as NameValueCollection;
                // The indexer setter replaces any earlier value under the same name and does not
                // add a second one, so calling this twice for "Authorization" keeps only the last
                // value.
                collection[name] = value;
            }
        }

        /// <summary>
        /// 获取house，token等值
        /// </summary>
        /// <param name="UUID"></param>
        /// <returns></returns>
        public DataTable GetToken(string UUID)
        {
            DataTable dt = new DataTable();
            // Callers read only the first row. If several rows share a UUID, the order in which
            // the database returns them decides which url and token are used.
            string sql = @" select Url,Token,HouseID from Wygl_Charge_CarTokenInfo with(nolock) where UUID=@UUID";
            ParameterList plist = new ParameterList();
            plist.addParameter("@UUID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(UUID));
            // Query fills dt in place, and that same table is returned. A UUID with no row gives
            // an empty table, not null.
            DataSource.Query(sql, plist, dt);
            return dt;
        }
        /// <summary>
        /// Finds the token for an order through the house the order was saved under. If the order
        /// has no saved row, the table is empty.
        /// </summary>
        public DataTable GetToken2(string OrderNo)
        {
            DataTable dt = new DataTable();
            // The inner join needs both a saved order row and a token row for the same HouseID. If
            // a house has several token rows, the order appears several times, and the caller uses
            // the first.
            string sql = @" select a.Url,a.Token,b.CarNum,b.ReceivableMoney from Wygl_Charge_CarTokenInfo  a with(nolock) inner join Wygl_Charge_ParkingCloudDH b with(nolock) on a.HouseID=b.HouseID  where b.OrderNo=@OrderNo";
            ParameterList plist = new ParameterList();
            plist.addParameter("@OrderNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OrderNo));
            // An OrderNo with no match leaves the table empty. NotifyOrderStatusToParking then
            // sends nothing.
            DataSource.Query(sql, plist, dt);
            return dt;
        }
        /// <summary>
        /// 获取停车订单信息
        /// </summary>
        /// <returns></returns>
        public ParkingResponse GetCarPaymentInfo(string carNum, string UUID, out long HouseID)
        {
            // The out value is set before anything can throw. It stays 0 when the lookup fails,
            // but the caller then gets an exception and not a result.
            HouseID = 0;
            ParkingResponse model = new ParkingResponse();
            string result = "";
            try
            {
                // A database failure here also goes to the catch. Because result is still empty at
                // that point, the rethrown exception has an empty message.
                DataTable dt = GetToken(UUID);
                if (dt.Rows.Count == 0)
                {
                    // An unknown UUID is an error here. GetCarPaymentInfo never returns an empty
                    // model.
                    throw new Exception("UUID[" + UUID + "]未找到token信息");
                }
                // The throw above means this branch always runs when control gets here.
                if (dt.Rows.Count > 0)
                {
                    // The house that matched the UUID is passed out to the caller.
                    // SaveParkingCloud takes a long HouseID of the same kind.
                    HouseID = PublicFuction.CNullToInt64(dt.Rows[0]["HouseID"]);
                    string Token = PublicFuction.CNullToStr(dt.Rows[0]["Token"]);
                    // The service path is appended to the stored base. For example, a stored Url
                    // of "base" gives "base/dsc-mas/v1.1/third/down/body". A base that ends in "/"
                    // gives a double slash.
                    string url = PublicFuction.CNullToStr(dt.Rows[0]["Url"]) + "/dsc-mas/v1.1/third/down/body";
                    // JsonConvert.ToString quotes and escapes the plate, so quotes or backslashes
                    // in it cannot break the JSON. A null plate is sent as "".
                    string json = "{\"method\":\"ipms.payment.info\",\"info\":{\"carNum\":" + JsonConvert.ToString(carNum ?? "") + "}}";
                    // DoPostJson never throws, so a failed post shows up here only as text that is
                    // not the service's JSON.
                    result = DoPostJson(json, Token, "ipms.payment.info", url);
                    // A non-JSON result, such as an HTTP error text from DoPostJson, makes this
                    // throw. The catch then rethrows with that raw text.
                    model = JsonConvert.DeserializeObject<ParkingResponse>(result);
                }
            }
            catch (Exception ex)
            {
                // The raw reply is logged first, on its own line, so the exception log entry that
                // follows can be read next to it.
                dbLog.LogMessage("停车云，调用接口[停车订单查询_ipms.payment.info]失败" + result);
                dbLog.LogException("停车云，调用接口[停车订单查询_ipms.payment.info]失败", ex);
                // The new exception carries only the service reply. It is empty if the failure
                // happened before the post, and the original exception is kept only in the log.
                throw new Exception(result);
            }

            // An OK reply with an empty body deserializes to null, so a caller can get null here
            // without any exception.
            return model;
        }
        /// <summary>
        /// Stores the queried order through the stored procedure and returns whatever table the
        /// procedure fills. The current user is recorded as the saver.
        /// </summary>
        public DataTable SaveParkingCloud(string orderNo, string carNum, long inParkTime, decimal receivableMoney, long HouseID)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                ParameterList plist = new ParameterList();
                // The plate and order number are declared with VarChar sizes of 100 and 500.
                // Longer values are handled by the parameter's declared size, not checked here.
                plist.addParameter("@CarNum", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(carNum));
                plist.addParameter("@OrderNo", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(orderNo));
                plist.addParameter("@InParkTime", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(inParkTime));
                plist.addParameter("@ReceivableMoney", SqlDbType.Decimal, 0, receivableMoney);
                plist.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
                // The saver's ID comes from SystemUsers and not from a method parameter, so the
                // same call saves under whoever is the current user.
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);


                //保存
                rc = DataSource.RunProc("Charge_API_SaveParkingCloudDH", plist, dt);
            }
            catch (Exception ex)
            {
                // Only the message text is carried on. The original exception type and stack trace
                // do not reach the caller.
                throw new Exception(ex.Message);
            }
            return dt;
        }

        /// <summary>
        /// 通知停车云系统，缴费成功
        /// </summary>
        /// <param name="OrderNo">Order单号</param>
        public void NotifyOrderStatusToParking(string OrderNo)
        {
            NotifyResponse model = new NotifyResponse();
            string result = "";
            try
            {
                DataTable dt = GetToken2(OrderNo);
                // An order with no saved row or no token row sends nothing. It writes no log line
                // and returns normally.
                if (dt.Rows.Count > 0)
                {
                    string Token = PublicFuction.CNullToStr(dt.Rows[0]["Token"]);
                    string CarNum = PublicFuction.CNullToStr(dt.Rows[0]["CarNum"]);
                    // The amount is the one stored when the order was saved, not a value from the
                    // caller. For example, a stored 12.50 is sent as "12.50", as text made by
                    // decimal.ToString under the current culture.
                    decimal ReceivableMoney = PublicFuction.CNullToDec(dt.Rows[0]["ReceivableMoney"]);
                    // The url is built the same way as in GetCarPaymentInfo, from the token row
                    // that matched the order's house.
                    string url = PublicFuction.CNullToStr(dt.Rows[0]["Url"]) + "/dsc-mas/v1.1/third/down/body";
                    // The same stored ReceivableMoney is sent as both consumeMoney and feeAmount,
                    // each as a quoted string.
                    string json = "{\"method\":\"ipms.payment.success\",\"info\":{\"carNum\":" + JsonConvert.ToString(CarNum ?? "") + ",\"consumeMoney\":\"" + ReceivableMoney + "\",\"feeAmount\":\"" + ReceivableMoney + "\"}}";
                    result = DoPostJson(json, Token, "ipms.payment.success", url);
                    // The parsed reply is not checked afterwards. Only a reply that cannot be
                    // parsed, which throws, leaves a trace, through the catch.
                    model = JsonConvert.DeserializeObject<NotifyResponse>(result);
                }
            }
            catch (Exception ex)
            {
                // Every failure, from the query, the post or the parse, stops here. The caller
                // cannot tell a notice that failed from one that worked.
                dbLog.LogException("停车云，调用接口[停车订单通知_ipms.payment.success]失败", ex);
            }
        }

        /// <summary>
        /// 停车云-停车车辆业务数据上传
        /// </summary>
        /// <param name="paymentID"></param>
        public string ParkingCarBussinessPost(long paymentID)
        {
            // One try covers the procedure call, building the model, signing and the post. Any
            // failure skips whatever steps are left.
            try {
                ParameterList plist = new ParameterList();
                // The long payment ID is passed as VarChar, so the procedure receives its text
                // form.
                plist.addParameter("@PaymentID", SqlDbType.VarChar, 0, paymentID);
                DataTable dtParking = new DataTable();
                // The procedure returns one row per space and plate of the payment. The return
                // code is not read, so only the row count decides whether anything is sent.
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPost", plist, dtParking);
                // A payment with no rows sends nothing and logs nothing.
                if (dtParking.Rows.Count > 0)
                {
                    string result = string.Empty;
                    ParkingRequest model = new ParkingRequest();
                    // Project, package, owner and rental fields are taken from the first row only.
                    // Later rows add only spaces and plates.
                    model.projectCode = dtParking.Rows[0]["projectCode"].ToString();
                    // A DBNull column turns into "" through ToString, so a missing value is sent
                    // as an empty string and not as null.
                    model.packageName = dtParking.Rows[0]["packageName"].ToString();
                    model.spaceList = new List<SpaceList>();
                    model.plateList = new List<PlateList>();
                    // Each row adds one space and one plate, so both lists keep equal length and
                    // matching order.
                    for (int i = 0; i < dtParking.Rows.Count; i++)
                    {
                        SpaceList spaceMoel = new SpaceList();
                        PlateList plateModel = new PlateList();
                        // The area and space code come from the same row as the plate, which keeps
                        // each space paired with its plate by list position.
                        spaceMoel.areaName = dtParking.Rows[i]["areaName"].ToString();
                        spaceMoel.spaceCode = dtParking.Rows[i]["spaceCode"].ToString();
                        plateModel.brand = dtParking.Rows[i]["brand"].ToString();
                        plateModel.carType = dtParking.Rows[i]["carType"].ToString();
                        plateModel.color =dtParking.Rows[i]["color"].ToString();
                        plateModel.plate =dtParking.Rows[i]["plate"].ToString();
                        model.spaceList.Add(spaceMoel);
                        model.plateList.Add(plateModel);
                    }
                    model.cardId = dtParking.Rows[0]["cardId"].ToString();
                    model.userName = dtParking.Rows[0]["userName"].ToString();
                    model.phoneNum = dtParking.Rows[0]["phoneNum"].ToString();
                    model.roomNum = dtParking.Rows[0]["roomNum"].ToString();
                    model.cardNum = dtParking.Rows[0]["cardNum"].ToString();
                    model.startDate = dtParking.Rows[0]["startDate"].ToString();
                    model.endDate = dtParking.Rows[0]["endDate"].ToString();
                    model.payType = dtParking.Rows[0]["payType"].ToString();
                    // The price is the column's own text. A decimal column keeps its scale, so a
                    // stored 300.00 is sent as "300.00".
                    model.price = dtParking.Rows[0]["price"].ToString();
                    // The whole ParkingRequest is serialized, so this body carries every property
                    // of the model. The other gate notices serialize smaller anonymous objects
                    // instead.
                    string biz_content = JsonConvert.SerializeObject(model);
                    dbLog.LogMessage(string.Format("示例物业道闸接口，传递biz_content：{0}", biz_content));
                    // The same biz_content text goes to the operation log, so the upload can be
                    // traced there too.
                    dbOperationLog.add(string.Format("示例物业道闸接口，传递biz_content：{0}", biz_content));
                    StringBuilder signSB = new StringBuilder();
                    // Group "30250002" keys as read here: "1" is the url, "2" the app_id, "4" the
                    // RSA private key. The other keys pick the method for each kind of notice.
                    string app_id = systemParamValue.getParamValue("30250002", "2");
                    // Key "3" picks the method for this rental upload. The refund, stop, plate and
                    // space notices use keys "6", "8", "12" and "10".
                    string method = systemParamValue.getParamValue("30250002", "3");
                    string privateKey = systemParamValue.getParamValue("30250002", "4");
                    // The fields are joined in alphabetical key order with the raw biz_content.
                    // The body below must carry these same values for the platform to check the
                    // RSA sign.
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    // biz_content goes into the signed string as raw JSON text, not URL-encoded.
                    // Any "&" or "=" inside it is signed as it stands.
                    signSB.AppendFormat("app_id={0}&biz_content={1}&charset=utf-8&format=json&method={2}&sign_type=RSA&timestamp={3}&version=1.0",app_id, biz_content, method, timestamp); ;
                    // The sign covers every envelope field except sign itself, in the same order
                    // as the string above.
                    string sign = RSAConverter.Signature(signSB.ToString(), privateKey);
                    // biz_content is placed in the envelope as a string, so the body holds it as
                    // escaped JSON text and not as a nested object.
                    string json = "";
                    // The body carries the same timestamp that was signed.
                    json = JsonConvert.SerializeObject(new
                    {
                        app_id=app_id,
                        biz_content = biz_content,
                        charset = "utf-8",
                        format = "json",
                        method = method,
                        sign_type = "RSA",
                        timestamp = timestamp,
                        version = "1.0",
                        sign=sign
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸接口，传递Json：{0}", json));
                    dbOperationLog.add(string.Format("示例物业道闸接口，传递Json：{0}", json));
                    byte[] byteArray = Encoding.UTF8.GetBytes(json);
                    // Key "1" gives one url that all four RSA notices post to. The method field is
                    // what tells them apart.
                    string url = systemParamValue.getParamValue("30250002", "1");
                    // 设定请求的 URL
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";   // 必须是大写

                    // Unlike DoPostJson, no charset is named here, although the bytes are still
                    // UTF-8.
                    request.ContentType = "application/json";
                    // The length is the UTF-8 byte count of the envelope. A Chinese name or plate
                    // makes it larger than the character count.
                    request.ContentLength = byteArray.Length; // 数据的字节数
                    // 把二进制流的数据写入 Request 对象
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }

                    // A 4xx or 5xx status makes GetResponse throw. The catch below then logs the
                    // message, and the reply is never read.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                        // A success code other than 200 gives this status text, which is then
                        // logged as if it were the reply.
                        result = msg;
                    }
                    else
                    {
                        // 从响应中读取服务器响应并显示
                        Stream responseStream = response.GetResponseStream();
                        StreamReader responseReader = new StreamReader(responseStream);
                        result = responseReader.ReadToEnd();
                        responseReader.Close();
                        responseStream.Close();
                    }
                    // The reply is logged but not parsed. Whether the platform accepted the upload
                    // shows only in the logs.
                    response.Close();
                    dbLog.LogMessage(string.Format("示例物业道闸接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例物业道闸接口，返回JSON：{0}", result));
                }
            }
            catch(Exception ex)
            {
                // Only the message is logged. Failures in the query, the signing and the post all
                // look the same apart from that text.
                dbLog.LogMessage(string.Format("示例物业道闸接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例物业道闸接口调用失败，失败原因：{0}", ex.Message));
            }
            // The method returns an empty string on every path, including success, so the caller
            // learns nothing from it.
            return "";
        }

        /// <summary>
        /// 停车云-车位退费通知
        /// </summary>
        /// <param name="paymentID"></param>
        public string ParkingCarBussinessCanCelPost(long paymentID)
        {
            try
            {
                ParameterList plist = new ParameterList();
                // The refund uses the same procedure and payment ID as the upload, but reads only
                // the first row's card, project, start date, pay type and price.
                plist.addParameter("@PaymentID", SqlDbType.VarChar, 0, paymentID);
                DataTable dtParking = new DataTable();
                // The procedure's rows are read here just as in the upload. Only the row count and
                // the first row matter.
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPost", plist, dtParking);
                if (dtParking.Rows.Count > 0)
                {
                    string result = string.Empty;
                    ParkingRequest model = new ParkingRequest();
                    model.projectCode = dtParking.Rows[0]["projectCode"].ToString();
                    model.cardId = dtParking.Rows[0]["cardId"].ToString();
                    // The new end date is the day before the rental's start, keeping its time of
                    // day. For example, a start on day 10 at 08:00 gives an end on day 9 at 08:00.
                    // A start that cannot be parsed throws, and the refund is only logged.
                    model.endDate =DateTime.Parse(dtParking.Rows[0]["startDate"].ToString()).AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                    // The pay type and price are sent exactly as stored, so the platform gets the
                    // same price text as in the upload.
                    model.payType = dtParking.Rows[0]["payType"].ToString();
                    model.price = dtParking.Rows[0]["price"].ToString();
                    // The anonymous object sends only these five fields, in declaration order. No
                    // space or plate lists are sent for a refund.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        projectCode= model.projectCode,
                        cardId= model.cardId,
                        endDate= model.endDate,
                        payType= model.payType,
                        price= model.price
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸退费接口，传递biz_content：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例物业道闸退费接口，传递biz_content：{0}", biz_content));
                    StringBuilder signSB = new StringBuilder();
                    string app_id = systemParamValue.getParamValue("30250002", "2");
                    // Key "6" picks the refund method. The app_id, private key and url keys are
                    // the same as in the upload.
                    string method = systemParamValue.getParamValue("30250002", "6");
                    string privateKey = systemParamValue.getParamValue("30250002", "4");
                    // The timestamp is taken again here, so a refund signs its own time and not
                    // the upload's.
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    // The signed string has the same layout as the upload's. Only biz_content,
                    // method and timestamp differ.
                    signSB.AppendFormat("app_id={0}&biz_content={1}&charset=utf-8&format=json&method={2}&sign_type=RSA&timestamp={3}&version=1.0", app_id, biz_content, method,timestamp);
                    string sign = RSAConverter.Signature(signSB.ToString(), privateKey);
                    string json = "";
                    json = JsonConvert.SerializeObject(new
                    {
                        app_id = app_id,
                        biz_content = biz_content,
                        charset = "utf-8",
                        format = "json",
                        method = method,
                        sign_type = "RSA",
                        timestamp = timestamp,
                        version = "1.0",
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸退费接口，传递Json：{0}", json));
                    dbOperationLog.add(string.Format("示例物业道闸退费接口，传递Json：{0}", json));
                    byte[] byteArray = Encoding.UTF8.GetBytes(json);
                    // The refund posts to the same url, key "1", as the upload.
                    string url = systemParamValue.getParamValue("30250002", "1");
                    // 设定请求的 URL
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";   // 必须是大写

                    request.ContentType = "application/json";
                    request.ContentLength = byteArray.Length; // 数据的字节数
                    // 把二进制流的数据写入 Request 对象
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }

                    // An HTTP error status throws here. It ends in the catch and is only logged.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                        result = msg;
                    }
                    else
                    {
                        // 从响应中读取服务器响应并显示
                        Stream responseStream = response.GetResponseStream();
                        StreamReader responseReader = new StreamReader(responseStream);
                        result = responseReader.ReadToEnd();
                        responseReader.Close();
                        responseStream.Close();
                    }
                    response.Close();
                    // As in the upload, the refund reply is only logged.
                    dbLog.LogMessage(string.Format("示例物业道闸退费接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例物业道闸退费接口，返回JSON：{0}", result));
                }
            }
            catch (Exception ex)
            {
                // A date that cannot be parsed, a database failure or an HTTP error all end here
                // with just the message logged.
                dbLog.LogMessage(string.Format("示例物业道闸退费接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例物业道闸退费接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车云-车位停租通知
        /// </summary>
        /// <param name="cardId">停车卡Id</param>
        public string ParkingCarBussinessStopPost(string cardId)
        {
            try
            {
                DataTable dtOwner = new DataTable();
                // Only a CRM_HouseInfo row whose ID equals cardId and whose ResKind is 9 counts.
                // Any other id sends nothing.
                string ownerSQL = @" SELECT PrecinctID FROM dbo.CRM_HouseInfo WHERE ResKind = 9 AND ID = @CardID";
                ParameterList ownerList = new ParameterList();
                ownerList.addParameter("@CardID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(cardId));
                // The card id is sent as VarChar text, so its form in the table decides the match.
                DataSource.Query(ownerSQL, ownerList, dtOwner);
                // No matching card means no notice and no log line.
                if (dtOwner.Rows.Count > 0)
                {
                    string result = string.Empty;
                    ParkingRequest model = new ParkingRequest();
                    // The project code is the card's PrecinctID.
                    model.projectCode = dtOwner.Rows[0][0].ToString();
                    // The cardId sent is the caller's argument as given, not a value read back
                    // from the row.
                    model.cardId = cardId;
                    // A stop notice carries just the project and the card. It has no dates, plates
                    // or price.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        projectCode = model.projectCode,
                        cardId = model.cardId
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸停租接口，传递biz_content：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例物业道闸停租接口，传递biz_content：{0}", biz_content));
                    StringBuilder signSB = new StringBuilder();
                    string app_id = systemParamValue.getParamValue("30250002", "2");
                    // Key "8" picks the stop method. Everything else follows the same signing path
                    // as the other gate notices.
                    string method = systemParamValue.getParamValue("30250002", "8");
                    string privateKey = systemParamValue.getParamValue("30250002", "4");
                    // The timestamp is taken once and used in both the signed string and the body.
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    signSB.AppendFormat("app_id={0}&biz_content={1}&charset=utf-8&format=json&method={2}&sign_type=RSA&timestamp={3}&version=1.0", app_id, biz_content, method, timestamp);
                    string sign = RSAConverter.Signature(signSB.ToString(), privateKey);
                    string json = "";
                    json = JsonConvert.SerializeObject(new
                    {
                        app_id = app_id,
                        biz_content = biz_content,
                        charset = "utf-8",
                        format = "json",
                        method = method,
                        sign_type = "RSA",
                        timestamp = timestamp,
                        version = "1.0",
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸停租接口，传递Json：{0}", json));
                    dbOperationLog.add(string.Format("示例物业道闸停租接口，传递Json：{0}", json));
                    byte[] byteArray = Encoding.UTF8.GetBytes(json);
                    // The url comes from key "1", shared with the other RSA notices.
                    string url = systemParamValue.getParamValue("30250002", "1");
                    // 设定请求的 URL
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";   // 必须是大写

                    request.ContentType = "application/json";
                    request.ContentLength = byteArray.Length; // 数据的字节数
                                                              // 把二进制流的数据写入 Request 对象
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }

                    // An HTTP error status throws. The catch below only logs it.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                        result = msg;
                    }
                    else
                    {
                        // 从响应中读取服务器响应并显示
                        Stream responseStream = response.GetResponseStream();
                        StreamReader responseReader = new StreamReader(responseStream);
                        result = responseReader.ReadToEnd();
                        responseReader.Close();
                        responseStream.Close();
                    }
                    response.Close();
                    // The stop reply is logged and not parsed.
                    dbLog.LogMessage(string.Format("示例物业道闸停租接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例物业道闸停租接口，返回JSON：{0}", result));
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here with only the message logged.
                dbLog.LogMessage(string.Format("示例物业道闸停租接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例物业道闸停租接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车云-车牌变更
        /// </summary>
        /// <param name="autoId"></param>
        public string ParkingCarAutoIDChangePost(string autoId)
        {
            try
            {
                DataTable dtOwner = new DataTable();
                // LEFT JOINs mean a record without a space or a known color or type still yields a
                // row, with empty projectCode, cardId, color or brand.
                string ownerSQL = @" SELECT house.PrecinctID AS 'projectCode',
       house.ID AS 'cardId',
       pColor.ParamValueName AS 'color',
       pType.ParamValueName AS 'brand',
        '' AS 'carType',
       autoRecord.AutoID AS 'plate'
FROM Wygl_Tenement_AutoRecord autoRecord WITH(NOLOCK)
    LEFT JOIN CRM_HouseInfo house WITH(NOLOCK)
        ON autoRecord.ParkingSpaceID = house.ID
	LEFT JOIN dbo.System_ParamValue pColor  with (nolock)
	ON pColor.ParamTypeID='30250000' AND pColor.ParamValue=autoRecord.AutoColorID
	LEFT JOIN dbo.System_ParamValue pType  with (nolock)
	ON pType.ParamTypeID='30250005' AND pType.ParamValue=autoRecord.AutoTypeID
	WHERE autoRecord.ID = @AutoID";
                // autoId selects one auto record by its row ID, not by plate.
                ParameterList ownerList = new ParameterList();
                ownerList.addParameter("@AutoID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(autoId));
                // At most the first returned row is used below.
                DataSource.Query(ownerSQL, ownerList, dtOwner);
                // An unknown autoId sends nothing.
                if (dtOwner.Rows.Count > 0)
                {
                    string result = string.Empty;
                    ParkingRequest model = new ParkingRequest();
                    model.projectCode = dtOwner.Rows[0]["projectCode"].ToString();
                    // With no linked space the LEFT JOIN gives DBNull, so projectCode and cardId
                    // go out as empty strings.
                    model.cardId = dtOwner.Rows[0]["cardId"].ToString();
                    model.plateList = new List<PlateList>();
                    PlateList addPlateItem = new PlateList();
                    addPlateItem.brand = dtOwner.Rows[0]["brand"].ToString();
                    // carType is always the empty literal from the query, so every plate sent here
                    // has an empty carType.
                    addPlateItem.carType = dtOwner.Rows[0]["carType"].ToString();
                    addPlateItem.color = dtOwner.Rows[0]["color"].ToString();
                    // The plate is the AutoID text of the record. The color and brand are display
                    // names looked up in System_ParamValue.
                    addPlateItem.plate = dtOwner.Rows[0]["plate"].ToString();
                    model.plateList.Add(addPlateItem);
                    // Three fields are sent. plateList is serialized as a JSON array holding one
                    // object with PlateList's properties.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        projectCode = model.projectCode,
                        cardId = model.cardId,
                        plateList = model.plateList
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，传递biz_content：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，传递biz_content：{0}", biz_content));
                    StringBuilder signSB = new StringBuilder();
                    string app_id = systemParamValue.getParamValue("30250002", "2");
                    // Key "12" picks the plate-change method.
                    string method = systemParamValue.getParamValue("30250002", "12");
                    string privateKey = systemParamValue.getParamValue("30250002", "4");
                    // One timestamp is used for both the signed string and the body.
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    signSB.AppendFormat("app_id={0}&biz_content={1}&charset=utf-8&format=json&method={2}&sign_type=RSA&timestamp={3}&version=1.0", app_id, biz_content, method, timestamp);
                    string sign = RSAConverter.Signature(signSB.ToString(), privateKey);
                    string json = "";
                    json = JsonConvert.SerializeObject(new
                    {
                        app_id = app_id,
                        biz_content = biz_content,
                        charset = "utf-8",
                        format = "json",
                        method = method,
                        sign_type = "RSA",
                        timestamp = timestamp,
                        version = "1.0",
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，传递Json：{0}", json));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，传递Json：{0}", json));
                    byte[] byteArray = Encoding.UTF8.GetBytes(json);
                    // The plate change posts to the shared url from key "1".
                    string url = systemParamValue.getParamValue("30250002", "1");
                    // 设定请求的 URL
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";   // 必须是大写

                    request.ContentType = "application/json";
                    request.ContentLength = byteArray.Length; // 数据的字节数
                                                              // 把二进制流的数据写入 Request 对象
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }

                    // An HTTP error status throws and ends in the catch.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                        result = msg;
                    }
                    else
                    {
                        // 从响应中读取服务器响应并显示
                        Stream responseStream = response.GetResponseStream();
                        StreamReader responseReader = new StreamReader(responseStream);
                        result = responseReader.ReadToEnd();
                        responseReader.Close();
                        responseStream.Close();
                    }
                    response.Close();
                    // The reply is logged and not parsed.
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，返回JSON：{0}", result));
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged.
                dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例物业道闸车牌变更接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车云-车位变化调用
        /// </summary>
        /// <param name="carId">车位ID</param>
        /// <param name="newCustomerID">新客户ID</param>
        public string ParkingCarChangePost(string carId, string newCustomerID)
        {
            try
            {
                DataTable dtOwner = new DataTable();
                // The space is matched on ParkingSpaceID, with only records where IsUsing = 1. If
                // several in-use records share a space, only the first row's plate is sent.
                string ownerSQL = @" SELECT  autoRecord.HouseID AS 'roomNum',house.PrecinctID AS 'projectCode',
       house.ID AS 'cardId',
       pColor.ParamValueName AS 'color',
       pType.ParamValueName AS 'brand',
        '' AS 'carType',
       autoRecord.AutoID AS 'plate'
FROM Wygl_Tenement_AutoRecord autoRecord WITH(NOLOCK)
    LEFT JOIN CRM_HouseInfo house WITH(NOLOCK)
        ON autoRecord.ParkingSpaceID = house.ID
	LEFT JOIN dbo.System_ParamValue pColor  with (nolock)
	ON pColor.ParamTypeID='30250000' AND pColor.ParamValue=autoRecord.AutoColorID
	LEFT JOIN dbo.System_ParamValue pType  with (nolock)
	ON pType.ParamTypeID='30250005' AND pType.ParamValue=autoRecord.AutoTypeID
	WHERE autoRecord.ParkingSpaceID = @CarID AND autoRecord.IsUsing = 1 ";
                ParameterList ownerList = new ParameterList();
                // carId is the parking space ID, sent as VarChar text.
                ownerList.addParameter("@CarID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(carId));
                // The space and owner query runs before the customer query. A space with no in-use
                // record stops here, before the customer is looked up.
                DataSource.Query(ownerSQL, ownerList, dtOwner);
                // No in-use record on the space means nothing is sent.
                if (dtOwner.Rows.Count > 0)
                {
                    // If newCustomerID has no customer row, Rows[0] below throws. The catch logs
                    // it and nothing is sent.
                    ownerSQL = @"SELECT b.CustomerName AS 'userName',
       ISNULL(d.MobilePhone,c.LinkPhone) AS  'phoneNum',
       d.IDNumber AS 'cardNum'
FROM dbo.Wygl_Tenement_CustomerInfo b WITH(NOLOCK)
LEFT JOIN dbo.Wygl_Tenement_GroupInfo c WITH(NOLOCK)
ON b.ID = c.CustomerID
LEFT JOIN dbo.Wygl_Tenement_IndividualInfo d WITH(NOLOCK)
ON b.ID = d.CustomerID
	WHERE b.ID = @CustomerID";
                    ParameterList customerList = new ParameterList();
                    // newCustomerID goes in as text. The customer's name, phone and ID number come
                    // from this second query, not from the auto record.
                    customerList.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(newCustomerID));
                    DataTable dtCustomer = new DataTable();
                    // Only the first customer row is read. The joins can repeat a customer if
                    // there are several group or individual rows.
                    DataSource.Query(ownerSQL, customerList, dtCustomer);
                    string result = string.Empty;
                    ParkingRequest model = new ParkingRequest();
                    model.projectCode = dtOwner.Rows[0]["projectCode"].ToString();
                    model.cardId = dtOwner.Rows[0]["cardId"].ToString();
                    // roomNum is the auto record's HouseID, taken from the first query.
                    model.roomNum = dtOwner.Rows[0]["roomNum"].ToString();
                    model.userName = dtCustomer.Rows[0]["userName"].ToString();
                    // ISNULL prefers the individual's mobile phone and falls back to the group's
                    // link phone. For example, an individual with no mobile but a group row with a
                    // link phone sends that link phone.
                    model.phoneNum = dtCustomer.Rows[0]["phoneNum"].ToString();
                    model.cardNum = dtCustomer.Rows[0]["cardNum"].ToString();
                    model.plateList = new List<PlateList>();
                    PlateList addPlateItem = new PlateList();
                    addPlateItem.brand = dtOwner.Rows[0]["brand"].ToString();
                    addPlateItem.carType = dtOwner.Rows[0]["carType"].ToString();
                    addPlateItem.color = dtOwner.Rows[0]["color"].ToString();
                    addPlateItem.plate = dtOwner.Rows[0]["plate"].ToString();
                    model.plateList.Add(addPlateItem);
                    // Seven fields are sent: the space, the new owner's details and one plate in
                    // plateList.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        projectCode = model.projectCode,
                        cardId = model.cardId,
                        roomNum = model.roomNum,
                        userName = model.userName,
                        phoneNum = model.phoneNum,
                        cardNum = model.cardNum,
                        plateList = model.plateList
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，传递biz_content：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，传递biz_content：{0}", biz_content));
                    StringBuilder signSB = new StringBuilder();
                    // The app_id and private key are the same keys "2" and "4" used by every gate
                    // notice.
                    string app_id = systemParamValue.getParamValue("30250002", "2");
                    // Method key "10" is used here, while the plate change above uses "12". The
                    // log texts for the two are the same.
                    string method = systemParamValue.getParamValue("30250002", "10");
                    string privateKey = systemParamValue.getParamValue("30250002", "4");
                    // The timestamp is shared between the signed string and the body.
                    string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
                    signSB.AppendFormat("app_id={0}&biz_content={1}&charset=utf-8&format=json&method={2}&sign_type=RSA&timestamp={3}&version=1.0", app_id, biz_content, method, timestamp);
                    string sign = RSAConverter.Signature(signSB.ToString(), privateKey);
                    string json = "";
                    json = JsonConvert.SerializeObject(new
                    {
                        app_id = app_id,
                        biz_content = biz_content,
                        charset = "utf-8",
                        format = "json",
                        method = method,
                        sign_type = "RSA",
                        timestamp = timestamp,
                        version = "1.0",
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，传递Json：{0}", json));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，传递Json：{0}", json));
                    byte[] byteArray = Encoding.UTF8.GetBytes(json);
                    // The space change posts to the shared url from key "1".
                    string url = systemParamValue.getParamValue("30250002", "1");
                    // 设定请求的 URL
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Method = "POST";   // 必须是大写

                    request.ContentType = "application/json";
                    request.ContentLength = byteArray.Length; // 数据的字节数
                                                              // 把二进制流的数据写入 Request 对象
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(byteArray, 0, byteArray.Length);
                    }

                    // An HTTP error status throws and ends in the catch.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string msg = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                        result = msg;
                    }
                    else
                    {
                        // 从响应中读取服务器响应并显示
                        Stream responseStream = response.GetResponseStream();
                        StreamReader responseReader = new StreamReader(responseStream);
                        result = responseReader.ReadToEnd();
                        responseReader.Close();
                        responseStream.Close();
                    }
                    response.Close();
                    // The reply is logged and not parsed.
                    dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例物业道闸车牌变更接口，返回JSON：{0}", result));
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged.
                dbLog.LogMessage(string.Format("示例物业道闸车牌变更接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例物业道闸车牌变更接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 将时间转化为时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static double TimeToUnix(DateTime time)
        {
            // Gives the seconds between time and the epoch, with time read as local time.
            double intResult = 0;
            // new DateTime(1970, 1, 1) has Unspecified kind, and ToLocalTime reads it as UTC. For
            // example, in a zone eight hours ahead of UTC, startTime becomes 08:00 local on that
            // day.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // The subtraction ignores the kind of time. Continuing the example, a local time
            // exactly one day after startTime gives 86400. Milliseconds in time leave a fractional
            // part.
            intResult = (time - startTime).TotalSeconds;
            return intResult;
        }

        /// <summary>
        /// 获取签名
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetSign(string str, string key)
        {
            // The input must be key=value pairs joined by "&". The pairs keep the caller's order,
            // and nothing is sorted here.
            string[] sbTmp = str.Split('&');
            string sb = "";
            for (int i = 0; i < sbTmp.Length; i++)
            {
                // A pair without "=" throws IndexOutOfRangeException. Only the text between the
                // first and second "=" is tested.
                if (!string.IsNullOrEmpty(sbTmp[i].Split('=')[1]) && sbTmp[i].Split('=')[1] != "0")
                {
                    // Each kept pair is added back with a trailing "&". For example,
                    // "a=1&b=&c=0&d=x" keeps only "a=1&" and "d=x&".
                    sb = sb + sbTmp[i] + "&";
                }
            }
            // If every pair was dropped, the hashed text is just "&key=" plus the key.
            if (sb != "")
                sb = sb.Substring(0, sb.Length - 1);
            // The key is appended last. For key K the example hashes "a=1&d=x&key=K".
            sb = sb + "&key=" + key;
            // The MD5 hex digest is upper-cased before it is returned, so callers send upper-case
            // signs.
            return Util.MD5_32_UTF8(sb).ToUpper();
        }

        /// <summary>
        /// 停车，获取车辆最近缴费信息
        /// </summary>
        /// <param name="autoId"></param>
        /// <returns></returns>
        public DataTable GetLastPayment(string autoId)
        {
            ParameterList plist = new ParameterList();
            // autoId is passed as given, without CNullToStr.
            plist.addParameter("@AutoID", SqlDbType.VarChar, 0, autoId);
            // @Type 3 is the value used here. The add, update and delete notices call the same
            // procedure with 1 or 2.
            plist.addParameter("@Type", SqlDbType.Int, 0, 3);
            DataTable dt = new DataTable();
            // The return code is not read. The caller gets whatever rows the procedure returns.
            ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPostZA", plist, dt);
            return dt;
        }

        /// <summary>
        /// 停车-车辆新增业主数据上传
        /// </summary>
        /// <param name="autoId"></param>
        public string ParkingCarAddPost(string autoId)
        {
            try
            {
                ParameterList plist = new ParameterList();
                // autoId is passed as given, without CNullToStr.
                plist.addParameter("@AutoID", SqlDbType.VarChar, 0, autoId);
                // @Type 1 picks the add rows from the shared procedure.
                plist.addParameter("@Type", SqlDbType.Int, 0, 1);
                DataTable dtParking = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPostZA", plist, dtParking);
                if (dtParking.Rows.Count > 0)
                {
                    // A missing or invalid date throws. The catch logs it and nothing is sent.
                    double current_expire_time = TimeToUnix(DateTime.Parse(dtParking.Rows[0]["current_expire_time"].ToString()));
                    // Each field comes from the first row only. DBNull columns turn into ""
                    // through ToString.
                    string house_name = dtParking.Rows[0]["house_name"].ToString();
                    string owner_name = dtParking.Rows[0]["owner_name"].ToString();
                    string park_id = dtParking.Rows[0]["park_id"].ToString();
                    // The source column is park_log_name, while the key that is signed and sent is
                    // park_lot_name.
                    string park_log_name = dtParking.Rows[0]["park_log_name"].ToString();
                    string phone = dtParking.Rows[0]["phone"].ToString();
                    string plate = dtParking.Rows[0]["plate"].ToString();
                    // An empty plate type falls back to "1".
                    string plate_type= string.IsNullOrEmpty(dtParking.Rows[0]["plate_type"].ToString()) ? "1" : dtParking.Rows[0]["plate_type"].ToString();
                    string registrant_name = dtParking.Rows[0]["registrant_name"].ToString();
                    // Keys are in alphabetical order because GetSign hashes them in the order
                    // given. Empty or zero values are left out of the sign but are still sent in
                    // the body.
                    string signStr =string.Format("current_expire_time={0}&house_name={1}&owner_name={2}&park_id={3}&park_lot_name={4}&phone={5}&plate={6}&plate_type={7}&registrant_name={8}",PublicFuction.CNullToInt64(current_expire_time), house_name, owner_name, park_id, park_log_name, phone, plate, plate_type, registrant_name);
                    // Key "5" of group "30250003" is the sign key for all platform calls. Keys "1"
                    // to "4" are the add, update, delete and date-change urls.
                    string privateKey = systemParamValue.getParamValue("30250003", "5");
                    string url = systemParamValue.getParamValue("30250003", "1");
                    // GetSign drops empty and "0" values. For example, an empty phone leaves
                    // "phone=" out of the hash while the body still carries an empty phone.
                    string sign = GetSign(signStr, privateKey);
                    // park_id and plate_type go out as numbers through CNullToInt64 and
                    // CNullToInt, while the sign used their text from the row. The sign field
                    // travels inside the same object.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        current_expire_time = PublicFuction.CNullToInt64(current_expire_time),
                        house_name = house_name,
                        owner_name = owner_name,
                        park_id = PublicFuction.CNullToInt64(park_id),
                        park_lot_name = park_log_name,
                        phone = phone,
                        plate = plate,
                        plate_type = PublicFuction.CNullToInt(plate_type),
                        registrant_name = registrant_name,
                        sign=sign
                    });
                    dbLog.LogMessage(string.Format("示例停车新增业主接口，传递JSON：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例停车新增业主接口，传递JSON：{0}", biz_content));
                    // The post goes through DoHttpPost's DoPostJson, which takes only the body and
                    // url. It is not the token-based method of this class.
                    string result = DoHttpPost.DoPostJson(biz_content, url);

                    dbLog.LogMessage(string.Format("示例停车新增业主接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例停车新增业主接口，返回JSON：{0}", result));

                    // A reply that is not JSON throws during parsing. An empty reply gives a null
                    // model, and reading rt_code then throws. Both cases end in the catch.
                    ParkingResponseZA model = JsonConvert.DeserializeObject<ParkingResponseZA>(result);
                    // rt_code is compared as the string "0". Any other value, including a missing
                    // one, is logged as an error with the reply's msg.
                    if (model.rt_code != "0")
                    {
                        dbLog.LogMessage(string.Format("示例停车新增业主接口出错，错误原因：{0}", model.msg));
                        dbOperationLog.add(string.Format("示例停车新增业主接口出错，错误原因：{0}", model.msg));
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("示例停车新增业主接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例停车新增业主接口调用失败，失败原因：{0}", ex.Message));
            }
            // The result of the platform call never reaches the caller. The method returns an
            // empty string on every path.
            return "";
        }

        /// <summary>
        /// 停车-车辆编辑业主数据上传
        /// </summary>
        /// <param name="autoId"></param>
        public string ParkingCarUpdatePost(string autoId)
        {
            try
            {
                ParameterList plist = new ParameterList();
                plist.addParameter("@AutoID", SqlDbType.VarChar, 0, autoId);
                // @Type 2 picks the update rows, which also carry a previous expiry time.
                plist.addParameter("@Type", SqlDbType.Int, 0, 2);
                DataTable dtParking = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPostZA", plist, dtParking);
                if (dtParking.Rows.Count > 0)
                {
                    // Both expiry dates must parse. Either one failing stops the update before
                    // anything is sent.
                    double current_expire_time = TimeToUnix(DateTime.Parse(dtParking.Rows[0]["current_expire_time"].ToString()));
                    // The previous expiry is turned into seconds the same way as the current one,
                    // through TimeToUnix.
                    double previous_expire_time = TimeToUnix(DateTime.Parse(dtParking.Rows[0]["previous_expire_time"].ToString()));
                    string house_name = dtParking.Rows[0]["house_name"].ToString();
                    string owner_name = dtParking.Rows[0]["owner_name"].ToString();
                    string park_id = dtParking.Rows[0]["park_id"].ToString();
                    string park_log_name = dtParking.Rows[0]["park_log_name"].ToString();
                    string phone = dtParking.Rows[0]["phone"].ToString();
                    string plate = dtParking.Rows[0]["plate"].ToString();
                    string plate_type = string.IsNullOrEmpty(dtParking.Rows[0]["plate_type"].ToString()) ? "1" : dtParking.Rows[0]["plate_type"].ToString();
                    string registrant_name = dtParking.Rows[0]["registrant_name"].ToString();
                    // Placeholder {9} is placed ahead of {8} so that previous_expire_time falls
                    // before registrant_name in the alphabetical order.
                    string signStr = string.Format("current_expire_time={0}&house_name={1}&owner_name={2}&park_id={3}&park_lot_name={4}&phone={5}&plate={6}&plate_type={7}&previous_expire_time={9}&registrant_name={8}", PublicFuction.CNullToInt64(current_expire_time), house_name, owner_name, park_id, park_log_name, phone, plate, plate_type, registrant_name, PublicFuction.CNullToInt64(previous_expire_time));
                    string privateKey = systemParamValue.getParamValue("30250003", "5");
                    // Key "2" is the update url.
                    string url = systemParamValue.getParamValue("30250003", "2");
                    // The sign string includes previous_expire_time, so an empty or zero previous
                    // time is left out of the hash, as GetSign drops such values.
                    string sign = GetSign(signStr, privateKey);
                    // The body carries previous_expire_time as a number next to the same fields as
                    // the add notice.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        current_expire_time = PublicFuction.CNullToInt64(current_expire_time),
                        house_name = house_name,
                        owner_name = owner_name,
                        park_id = PublicFuction.CNullToInt64(park_id),
                        park_lot_name = park_log_name,
                        phone = phone,
                        plate = plate,
                        plate_type = PublicFuction.CNullToInt(plate_type),
                        previous_expire_time= PublicFuction.CNullToInt64(previous_expire_time),
                        registrant_name = registrant_name,
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例停车编辑业主接口，传递JSON：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例停车编辑业主接口，传递JSON：{0}", biz_content));
                    // The post goes through DoHttpPost, the same as the add notice.
                    string result = DoHttpPost.DoPostJson(biz_content, url);

                    dbLog.LogMessage(string.Format("示例停车编辑业主接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例停车编辑业主接口，返回JSON：{0}", result));

                    // A bad or empty reply throws here and is caught below.
                    ParkingResponseZA model = JsonConvert.DeserializeObject<ParkingResponseZA>(result);
                    // Any rt_code other than "0" is logged with msg, and nothing is retried.
                    if (model.rt_code != "0")
                    {
                        dbLog.LogMessage(string.Format("示例停车编辑业主接口出错，错误原因：{0}", model.msg));
                        dbOperationLog.add(string.Format("示例停车编辑业主接口出错，错误原因：{0}", model.msg));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged.
                dbLog.LogMessage(string.Format("示例停车编辑业主接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例停车编辑业主接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车-车辆删除数据上传
        /// </summary>
        /// <param name="autoId"></param>
        public string ParkingCarDeletePost(string autoId)
        {
            try
            {
                ParameterList plist = new ParameterList();
                plist.addParameter("@AutoID", SqlDbType.VarChar, 0, autoId);
                // @Type 1 is the same value ParkingCarAddPost passes, so delete reads the same
                // kind of row as the add notice.
                plist.addParameter("@Type", SqlDbType.Int, 0, 1);
                DataTable dtParking = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPostZA", plist, dtParking);
                if (dtParking.Rows.Count > 0)
                {
                    // Only five columns are read. No dates are needed for a delete.
                    string park_id = dtParking.Rows[0]["park_id"].ToString();
                    string phone = dtParking.Rows[0]["phone"].ToString();
                    string registrant_name = dtParking.Rows[0]["registrant_name"].ToString();
                    string plate = dtParking.Rows[0]["plate"].ToString();
                    string owner_name = dtParking.Rows[0]["owner_name"].ToString();
                    // owner_name uses placeholder {4} so that it can lead the alphabetical order.
                    string signStr = string.Format("owner_name={4}&park_id={0}&phone={1}&plate={2}&registrant_name={3}", park_id, phone, plate, registrant_name, owner_name);
                    string privateKey = systemParamValue.getParamValue("30250003", "5");
                    // Key "3" is the delete url.
                    string url = systemParamValue.getParamValue("30250003", "3");
                    string sign = GetSign(signStr, privateKey);
                    // park_id goes out as a number. The other four fields are text.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        owner_name = owner_name,
                        park_id = PublicFuction.CNullToInt64(park_id),
                        phone = phone,
                        plate = plate,
                        registrant_name = registrant_name,
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例停车删除业主接口，传递JSON：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例停车删除业主接口，传递JSON：{0}", biz_content));
                    // The delete post goes through DoHttpPost.
                    string result = DoHttpPost.DoPostJson(biz_content, url);

                    dbLog.LogMessage(string.Format("示例停车删除业主接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例停车删除业主接口，返回JSON：{0}", result));

                    // A bad or empty reply throws here and is caught below.
                    ParkingResponseZA model = JsonConvert.DeserializeObject<ParkingResponseZA>(result);
                    // A non-"0" rt_code is only logged.
                    if (model.rt_code != "0")
                    {
                        dbLog.LogMessage(string.Format("示例停车删除业主接口出错，错误原因：{0}", model.msg));
                        dbOperationLog.add(string.Format("示例停车删除业主接口出错，错误原因：{0}", model.msg));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged.
                dbLog.LogMessage(string.Format("示例停车删除业主接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例停车删除业主接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车-更新停车时间
        /// </summary>
        /// <param name="paymentID"></param>
        public string ParkingCarDateChangePost(long paymentID)
        {
            try
            {
                ParameterList plist = new ParameterList();
                // This method is keyed by a payment, not an auto record. The long paymentID is
                // sent as VarChar text with @Type 2.
                plist.addParameter("@PaymentID", SqlDbType.VarChar, 0, paymentID);
                plist.addParameter("@Type", SqlDbType.Int, 0, 2);
                DataTable dtParking = new DataTable();
                // The same procedure as the owner notices is used, here with a payment ID.
                ReturnCode rc = DataSource.RunProc("Charge_Charge_ParkingPostZA", plist, dtParking);
                if (dtParking.Rows.Count > 0)
                {
                    string park_id = dtParking.Rows[0]["park_id"].ToString();
                    string phone = dtParking.Rows[0]["phone"].ToString();
                    string registrant_name = dtParking.Rows[0]["registrant_name"].ToString();
                    string plate = dtParking.Rows[0]["plate"].ToString();
                    // Both expiry dates must parse, or the call stops in the catch.
                    double current_expire_time = TimeToUnix(DateTime.Parse(dtParking.Rows[0]["current_expire_time"].ToString()));
                    double previous_expire_time = TimeToUnix(DateTime.Parse(dtParking.Rows[0]["previous_expire_time"].ToString()));
                    // bill_no is read from the row and leads the signed string, because it sorts
                    // first.
                    string bill_no = dtParking.Rows[0]["bill_no"].ToString();
                    string owner_name = dtParking.Rows[0]["owner_name"].ToString();
                    // The placeholders are out of order so that the keys run alphabetically from
                    // bill_no to registrant_name.
                    string signStr = string.Format("bill_no={7}&current_expire_time={0}&owner_name={6}&park_id={1}&phone={2}&plate={3}&previous_expire_time={4}&registrant_name={5}", PublicFuction.CNullToInt64(current_expire_time), park_id, phone, plate, PublicFuction.CNullToInt64(previous_expire_time), registrant_name, owner_name, bill_no);
                    string privateKey = systemParamValue.getParamValue("30250003", "5");
                    // Key "4" is the date-change url.
                    string url = systemParamValue.getParamValue("30250003", "4");
                    string sign = GetSign(signStr, privateKey);
                    // The body repeats the signed fields, with the two times and park_id as
                    // numbers.
                    string biz_content = JsonConvert.SerializeObject(new
                    {
                        bill_no = bill_no,
                        current_expire_time = PublicFuction.CNullToInt64(current_expire_time),
                        owner_name = owner_name,
                        park_id = PublicFuction.CNullToInt64(park_id),
                        phone = phone,
                        plate = plate,
                        previous_expire_time = PublicFuction.CNullToInt64(previous_expire_time),
                        registrant_name = registrant_name,
                        sign = sign
                    });
                    dbLog.LogMessage(string.Format("示例停车更新停车时间接口，传递JSON：{0}", biz_content));
                    dbOperationLog.add(string.Format("示例停车更新停车时间接口，传递JSON：{0}", biz_content));
                    // The post goes through DoHttpPost.
                    string result = DoHttpPost.DoPostJson(biz_content, url);

                    dbLog.LogMessage(string.Format("示例停车更新停车时间接口，返回JSON：{0}", result));
                    dbOperationLog.add(string.Format("示例停车更新停车时间接口，返回JSON：{0}", result));

                    // A bad or empty reply throws and is caught below.
                    ParkingResponseZA model = JsonConvert.DeserializeObject<ParkingResponseZA>(result);
                    // Only a non-"0" rt_code is logged as an error.
                    if (model.rt_code != "0")
                    {
                        dbLog.LogMessage(string.Format("示例停车更新停车时间接口出错，错误原因：{0}", model.msg));
                        dbOperationLog.add(string.Format("示例停车更新停车时间接口出错，错误原因：{0}", model.msg));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged.
                dbLog.LogMessage(string.Format("示例停车更新停车时间接口调用失败，失败原因：{0}", ex.Message));
                dbOperationLog.add(string.Format("示例停车更新停车时间接口调用失败，失败原因：{0}", ex.Message));
            }
            // Every path returns an empty string.
            return "";
        }

        /// <summary>
        /// 停车，获取跳转签名
        /// </summary>
        /// <returns></returns>
        public string GetRedirectUrl()
        {
            // The nonce is the first 16 hex characters of a new Guid with its dashes removed, so
            // it differs on each call. The keys nonce_str and username are already in alphabetical
            // order. An empty phone makes GetSign drop the username pair.
            string biz_content = string.Format("nonce_str={0}&username={1}",Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16), SystemUsers.Phone.ToString());
            // The sign key is the same group "30250003" key "5" the platform notices use.
            string privateKey = systemParamValue.getParamValue("30250003", "5");
            // Only the sign is returned. The nonce and username it covers stay inside this method.
            string key = GetSign(biz_content, privateKey);
            return key;
        }

        /// <summary>
        /// 新增车位时，调用停车平台的客户同步接口(前置数据用于进出口相关业务处理)
        /// </summary>
        public void DoPostCustomerInfoToO2O(string CustomerID)
        {
            // The sync url is key "1" of group "30322038". An empty value makes the method do
            // nothing at all.
            string url = systemParamValue.getParamValue("30322038", "1");
            if (string.IsNullOrEmpty(url))
            { }
            else
            {
                DataTable dt = new DataTable();
                // Individual contact fields are used when an individual row exists, otherwise the
                // group ones. Nulls become "".
                string strSQL = @" select a.CustomerID,a.CustomerName,case when b.ID is not null then isnull(b.MobilePhone,'') else isnull(c.LinkPhone,'') end MobilePhone,
case when b.ID is not null then isnull(b.LinkMan,'') else isnull(c.LinkMan,'') end LinkMan,isnull(b.HurryPhone,'') HurryPhone,
isnull(b.IDNumber,'') IDNumber,isnull(b.Gender,'') Gender,case when b.ID is not null then isnull(b.Email,'') else isnull(c.LinkEmail,'') end Email,
isnull(b.QQ,'') QQ,a.ID
from Wygl_Tenement_CustomerInfo a with(nolock)
left join Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID
left join Wygl_Tenement_GroupInfo c with(nolock) on c.CustomerID=a.ID
where a.ID=@CustomerID ";
                ParameterList ownerList = new ParameterList();
                ownerList.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
                // The customer is looked up by ID as text. No matching row leaves the table empty.
                DataSource.Query(strSQL, ownerList, dt);
                // FillModel gives a list, and its first entry is filled in below.
                var resultOwner = ConvertHelper<CustomerInfoDetail>.FillModel(dt);
                // Every auto record the customer owns is listed, with its type name or "" when the
                // type has no match.
                strSQL = @" select  a.AutoID,isnull(pType.ParamValueName,'') AutoTypeName
from Wygl_Tenement_AutoRecord a with(nolock)
LEFT JOIN dbo.System_ParamValue pType  with (nolock)
ON pType.ParamTypeID='30250005' AND pType.ParamValue=a.AutoTypeID
where a.OwnerCustomerID=@CustomerID ";
                ParameterList autoList = new ParameterList();
                autoList.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
                // A new table is created so the customer rows are not mixed with the auto rows.
                dt = new DataTable();
                DataSource.Query(strSQL, autoList, dt);
                // An owner with no autos gives an empty list, and that list is still attached.
                var resultParking = ConvertHelper<ParkingSpaceList>.FillModel(dt);
                // If the customer has no row, resultOwner[0] throws.
                resultOwner[0].ParkingSpaceList = resultParking;
                // source is the fixed text "v8". record holds the whole owner list, of which only
                // the first entry gets the auto list.
                var paramModel = new CustomerInfo()
                {
                    source = "v8",
                    record = resultOwner
                };
                // The full payload, including phone, ID number and email fields, is serialized and
                // then logged on the next lines.
                string strDate = Newtonsoft.Json.JsonConvert.SerializeObject(paramModel);
                dbLog.LogMessage(string.Format("V8同步客户，传递JSON：{0}", strDate));
                dbOperationLog.add(string.Format("V8同步客户，传递JSON：{0}", strDate));
                // There is no try block here, so a database, mapping or post failure reaches the
                // caller, unlike the notice methods.
                string result = DoHttpPost.DoPostJson(strDate, url);
                // The reply is logged and not parsed, and nothing is returned.
                dbLog.LogMessage(string.Format("V8同步客户，返回JSON：{0}", result));
                dbOperationLog.add(string.Format("V8同步客户，返回JSON：{0}", result));
            }
        }
    }
}
