/*
 * Holds tripDetailUrl, a plain string property holder, and RecordCheck, a daily liveness spot
 * check for check-in photos. CheckIOS exits early when system parameter 90100720/1 is not "1",
 * then obtains a token through GetToken. It randomly samples up to 200 of the previous day's
 * PhoneType=1 records from HR_WorkCheckRecord and loads each record's photo from object storage or
 * disk. Each photo is posted as base64 to the face-verify endpoint, and UpdateRecord stores the
 * returned liveness score as CheckResult "1" or "2". DoPost carries every HTTP call and returns
 * error text in place of a body, and AddLog records failures and summaries in
 * HR_PhoneDevice_CollectLog.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.IO;
using System.Net;

using BelleRia;
using BelleRia.Base;
using BelleRia.Log;
using BelleRia.Tools;
using BelleRia.Ado;
using BelleRia.Tools.OSS;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;

using System.Collections.Generic;

namespace WyglClass.HumanResource
{
    /// <summary>
    /// A plain holder of eight string properties, each backed by its own private field, with no
    /// logic or validation.
    /// </summary>
    public class tripDetailUrl
    {
        private string conpanyIdvalue;
        private string sessionIdvalue;
        private string userIdvalue;
        private string channelvalue;
        private string deviceTypevalue;
        private string versionvalue;
        private string policyCompanyCodevalue;
        private string applyOrderNovalue;

        public string companyId
        {
            get { return conpanyIdvalue; }
            set { conpanyIdvalue = value; }
        }
        public string sessionId
        {
            get { return sessionIdvalue; }
            set { sessionIdvalue = value; }
        }
        public string userId
        {
            get { return userIdvalue; }
            set { userIdvalue = value; }
        }

        public string channel

        {
            get { return channelvalue; }
            set { channelvalue = value; }
        }
        public string deviceType
        {
            get { return deviceTypevalue; }
            set { deviceTypevalue = value; }
        }
        public string version
        {
            get { return versionvalue; }
            set { versionvalue = value; }
        }
        public string policyCompanyCode
        {
            get { return policyCompanyCodevalue; }
            set { policyCompanyCodevalue = value; }
        }
        public string applyOrderNo
        {
            get { return applyOrderNovalue; }
            set { applyOrderNovalue = value; }
        }


    }
}

//人脸识别api
namespace WyglClass.HumanResource
{
    #region 人脸识别-Start----

    public class RecordCheck
    {
        /// <summary>
        /// This shared logger receives exceptions from DoPost. Other failures go to the database
        /// through AddLog.
        /// </summary>
        private static ILogger logger_Err = new Logger();

        /// <summary>
        /// 获得百度token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            // Entries 2, 3 and 4 of parameter group 90100720 supply the base URL, the client id
            // and the secret.
            string url = new SystemParamValue().getParamValue("90100720", "2");
            string ak = new SystemParamValue().getParamValue("90100720", "3");
            string sk = new SystemParamValue().getParamValue("90100720", "4");

            //获取token
            string getJson = url + "/oauth/2.0/token?grant_type=client_credentials&client_id=" + ak + "&client_secret=" + sk;
            string results = "";
            // This is a POST with an empty body, with the credentials in the query string. On an
            // HTTP failure DoPost returns error text, which usually fails to deserialize and ends
            // in the catch block.
            results = DoPost("", getJson);
            try
            {
                BaiduTokenresponJson jsonResponse = JsonConvert.DeserializeObject<BaiduTokenresponJson>(results);
                var access_token = "";
                // An error field in the response means no token. "" is returned, which makes
                // CheckIOS stop with "-100".
                if (!string.IsNullOrEmpty(jsonResponse.error))
                {
                    var message = "IOS活体检测获取Token失败，失败原因：" + jsonResponse.error_description;
                    AddLog(message);
                }
                else
                {
                    access_token = jsonResponse.access_token;
                }
                return access_token;
            }
            catch
            {
                var messageLog = "IOS活体检测获取Token失败，失败原因：" + results;
                AddLog(messageLog);
                return "";
            }
        }

        /// <summary>
        /// IOS活体抽检
        /// </summary>
        public string CheckIOS()
        {
            // Any value other than "1" disables the check, and the method reports success ("100")
            // without querying.
            string IsOpen = new SystemParamValue().getParamValue("90100720", "1");
            //判断系统参数是否开启活体检测
            if (IsOpen != "1")
            {
                return "100";
            }
            string url = new SystemParamValue().getParamValue("90100720", "2");
            string access_token = GetToken();
            if (string.IsNullOrEmpty(access_token))
            {
                return "-100";
            }
            DataTable dt = new DataTable();
            // ORDER BY NEWID() shuffles the rows, so TOP 200 yields a random sample of at most 200
            // records.
            string sql = " Select Top 200 A.*,NewID() as random \r\n" +
                                 "From HR_WorkCheckRecord A WITH(NOLOCK) \r\n";
            // The window runs from yesterday's date at midnight up to, but not including, today's
            // date at midnight, using the server's local clock. It covers exactly the previous
            // calendar day.
            sql += " Where 1=1 AND A.PhoneType=1 AND A.CheckTime >='" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "' AND A.CheckTime< '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
            sql += " Order By random ";
            DataSource.Query(sql, (ParameterList)null, dt);

            string halfurl = url + "/rest/2.0/face/v3/faceverify?access_token=" + access_token;
            string filePath = "";//本地文件位置
            string fileURL = string.Empty;//文件路径
            string fileName = "";//文件名
            long fileSize = 0; //文件大小
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //打卡文件
                    string fileID = dt.Rows[i]["AttendanceFileID"].ToString();
                    string ID = dt.Rows[i]["ID"].ToString();
                    // A record without an attendance file is skipped and its CheckResult is left
                    // untouched.
                    if (!string.IsNullOrEmpty(fileID))
                    {
                        DataTable fileTable = new SystemFile().Query(" AND FileID='" + fileID + "'");
                        if (fileTable.Rows.Count > 0)
                        {
                            var fileInfo = SystemFile.GetFileInfo(fileTable.Rows[0]);
                            fileName = fileTable.Rows[0]["FileName"].ToString();
                            fileURL = fileTable.Rows[0]["URL"].ToString();
                            string SavePath = fileTable.Rows[0]["SavePath"].ToString();
                            // The local path is resolved in order: SavePath plus URL when SavePath
                            // is set, then the web root through MapPath, then the application base
                            // directory. An empty URL leaves filePath "", so a non-OSS file fails
                            // the existence check and is skipped.
                            if (!fileURL.Equals(string.Empty))
                            {
                                if (!SavePath.Equals(string.Empty))
                                {
                                    filePath = SavePath + fileURL;
                                }
                                else
                                {
                                    //判断是否WEB程序
                                    if (HttpContext.Current != null)
                                    {
                                        filePath = HttpContext.Current.Server.MapPath("~\\" + fileURL);
                                    }
                                    else
                                    {
                                        //非web程序，或者WCF服务
                                        fileURL = fileURL.Replace("/", "\\");
                                        if (fileURL.StartsWith("\\"))
                                        {
                                            // Leading backslashes are stripped because
                                            // Path.Combine returns the second argument alone when
                                            // it is rooted, which would drop the base directory.
                                            fileURL = fileURL.TrimStart(new char[] { '\\' });
                                        }
                                        filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileURL);
                                    }
                                }
                            }
                            else
                            {
                                filePath = "";
                            }
                            fileSize = PublicFuction.CNullToInt64(fileTable.Rows[0]["FileSize"]);
                            //判断文件是否存在
                            Stream ms = new MemoryStream();
                            // Object-storage files are downloaded as stored. Local files are
                            // decoded into a Bitmap and re-encoded as JPEG before upload.
                            if (fileInfo.OSS)
                            {
                                ms = OssHelper.DownloadFS(fileInfo.BucketName, fileInfo.URL);
                            }
                            else
                            {
                                if (File.Exists(filePath))
                                {
                                    Bitmap bt = new Bitmap(filePath);
                                    bt.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                                }
                                else
                                {
                                    continue;
                                }

                            }
                            // An empty string here means the stream could not be read. The record
                            // is then skipped with no request and no log entry.
                            var bytes = ImgToBase64String(ms);
                            if (!string.IsNullOrEmpty(bytes))
                            {
                                // The request body is a JSON array holding one image object with
                                // the base64 data. Only face_liveness is read from the reply.
                                string param = "[{\"image\":\"" + bytes + "\",\"image_type\":\"BASE64\",\"face_field\":\"age,beauty,expression\"}]";
                                string result = "";
                                result = DoPost(param, halfurl);
                                try
                                {
                                    BaiduImageresponJson jsonResponse = JsonConvert.DeserializeObject<BaiduImageresponJson>(result);
                                    // When the reply has no result object, this line throws. The
                                    // catch block then logs the raw reply and leaves the record
                                    // unchanged.
                                    var face_liveness = jsonResponse.result.face_liveness;
                                    UpdateRecord(ID, face_liveness);
                                }
                                catch
                                {
                                    var message = "IOS活体检测照片比对失败，失败原因：" + result;
                                    AddLog(message);
                                }
                            }
                        }
                    }
                }
                // This summary is logged once the loop ends, however many individual records were
                // skipped or failed.
                string messageSuccess = "IOS活体检测抽查成功";
                AddLog(messageSuccess);
            }
            else
            {
                string message = "无IOS打卡，无需抽查";
                AddLog(message);
            }

            return "100";
        }

        protected string ImgToBase64String(Stream ms)
        {
            try
            {
                // The whole stream is read from position 0, so streams filled by Save or a
                // download need no rewind by the caller. The stream is closed here, so the caller
                // must not reuse it.
                byte[] arr = new byte[(int)ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();

                return Convert.ToBase64String(arr);
            }
            catch (Exception ex)
            {
                // Any failure, including a stream longer than int can index, becomes "", which
                // CheckIOS treats as nothing to send.
                return "";
            }
        }

        /// <summary>
        /// 更新打卡记录
        /// </summary>
        /// <returns></returns>
        protected ReturnCode UpdateRecord(string ID, double face_liveness)
        {
            ReturnCode rCode = new ReturnCode();

            string CheckResult = "0";

            // The threshold is inclusive: a score of 0.40 stores "1", and 0.39 stores "2". The
            // initial "0" is never written, because both branches replace it.
            if (face_liveness >= 0.40)
            {
                CheckResult = "1";
            }
            else
            {
                CheckResult = "2";
            }


            string sql = "Update HR_WorkCheckRecord Set CheckResult=@CheckResult Where ID=@ID";

            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@CheckResult", SqlDbType.VarChar, 0, CheckResult);
            sqlParam.addParameter("@ID", SqlDbType.BigInt, 0, ID);

            rCode = DataSource.Execute(sql, sqlParam);
            return rCode;

        }

        #region HTTP 请求
        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string DoPost(string json, string url)
        {
            string result = "";

            // 需要POST的数据
            byte[] reqBody = Encoding.UTF8.GetBytes(json);

            try
            {
                HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Method = "POST";
                req.ContentLength = reqBody.Length;
                req.ContentType = "application/json;charset=utf-8";

                using (var reqStream = req.GetRequestStream())
                {
                    reqStream.Write(reqBody, 0, reqBody.Length);
                }

                // GetResponse throws a WebException for error status codes, so the non-OK branch
                // only sees other non-200 outcomes. In every failure case the returned string is
                // error text rather than a response body.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    string a = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    result = a;
                }
                else
                {
                    // 获取响应内容
                    Stream respStream = response.GetResponseStream();
                    StreamReader respStreamReader = new StreamReader(respStream);
                    result = respStreamReader.ReadToEnd();
                    respStreamReader.Close();
                    respStream.Close();
                }
                response.Close();
            }
            catch (WebException ex)
            {
                result = ex.Message;
                // The URL is logged without its query string, so the token and credentials carried
                // there stay out of the log.
                logger_Err.LogException("远程接口调用失败，URL：" + UrlWithoutQuery(url), ex);

            }
            catch (Exception ex)
            {
                result = ex.Message;
                logger_Err.LogException("远程接口调用失败，URL：" + UrlWithoutQuery(url), ex);

            }

            return result;
        }

        /// <summary>
        /// 去掉URL中的参数(含密钥/token)
        /// </summary>
        private static string UrlWithoutQuery(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            // Everything from the first '?' on is cut: "a/b?k=v" becomes "a/b", and a URL without
            // '?' is returned unchanged.
            int index = url.IndexOf('?');
            return index < 0 ? url : url.Substring(0, index);
        }

        #endregion

        /// <summary>
        /// 日志打印
        /// </summary>
        /// <param name="Summary">日志内容</param>
        public ReturnCode AddLog(string Summary)
        {
            string sql = "INSERT INTO HR_PhoneDevice_CollectLog(UserID,Summary,CreateUserID,CreateTime) \r\n" +
                         "SELECT @UserID,@Summary,@CreateUserID,GETDATE()";
            ParameterList sqlParam = new ParameterList();
            // UserID is always recorded as "1", and CreateUserID holds the current user.
            // Parameters carry no explicit SQL types.
            sqlParam.addParameter("@UserID", "1");
            sqlParam.addParameter("@Summary", Summary);
            sqlParam.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            return DataSource.Execute(sql, sqlParam);
        }
    }

    //百度token获得
    public class BaiduTokenresponJson
    {
        /// <summary>
        /// Only these three fields of the token reply are read: error decides failure,
        /// error_description is logged, and access_token is returned.
        /// </summary>
        public string access_token;
        public string error;
        public string error_description;
    }
    /// <summary>
    /// 解析JSON
    /// </summary>
    //百度图片比对接口回应
    public class BaiduImageresponJson
    {
        public string error_code;
        public string error_msg;
        public string log_id;
        public string timestamp;
        public string cached;
        public result result;
    }

    public class result
    {
        public thresholds thresholds;
        public double face_liveness;
        public List<face_list> face_list;

    }

    public class thresholds
    {
        public string frr_1e;
    }

    public class face_list
    {
        public string age;
        public string beauty;
    }

    #endregion 人脸识别-End----
}
