/*
 * Works out which SQL Server connection string the current web request should use, and lists the
 * configured databases for pages that let a user pick one. GetConnectionString is the entry point
 * and tries the sources in a fixed order: the history archive, then the sub-database named in the
 * JSON request head or the query string, then a precinct short name, then a short-lived connection
 * held in session, then the OA connection chosen by NWCode, and last the page-URL mapping table.
 * Each of these sources ends in GetServerConnString. GetServerConnString picks a master or a read
 * replica and decrypts the stored string. Configuration rows are read once from the main database
 * into static lists and a DataTable and are shared by every request in the process. Because of
 * this, the first request to need one of them pays for the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Ado;
using System.Data.SqlClient;
using System.Web;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace BelleRia.Base
{
    /// <summary>
    /// All members are static except the database-list and user-permission helpers. So the caches
    /// below live for the whole application domain and are filled by whichever request reaches them
    /// first.
    /// </summary>
    public class DBAccessPageUrl
    {
        private static BelleRia.Log.ILogger logger = new BelleRia.Log.DBLogger();
        private static BelleRia.Log.ILogger logger_Err = new BelleRia.Log.Logger();
        private static Log.ServiceLogger logsr = new Log.ServiceLogger();
        private static string HISTORYDB_FLAG = "IsHistoryArchive";
        private static string DBCONFIG_FLAG = "SubDBConfigID";
        private static IList<DBAccess> masterDbAccessList = null;
        private static IList<DBAccess> slaveDbAccessList = null;
        private static IList<MasterSlaveRelation> masterSlaveRelationList = null;
        private static string PRECINCTSHORTNAME = "PrecinctShortName";
        private static string MODULE_ID = "ModuleID";
        private static IList<DBModule> dbTypeAccessList = null;
        /// <summary>
        /// Read once when the type is initialised, so a change to the setting takes effect only
        /// after the application restarts. Any value that converts to a positive integer turns
        /// routing on.
        /// </summary>
        public static bool IsUsingDBRoute = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["UsingDBRoute"]) > 0;//IsUsingDBRoute=true时当前服务器为主库服务器
        public static bool IsUsingDBAccess = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["UsingDBAccess"]) > 0;
        private static string _ConnOA = ConfigurationManager.AppSettings["ConnectionStringOA"];
        private static string _ConnNWCodeOA = ConfigurationManager.AppSettings["ConnectionStringOA_NWCode"];
        /// <summary>
        /// Commas are added at both ends so that a lookup for ",code," only matches a whole item.
        /// With "A1,B2" this holds ",A1,B2,", so "B2" matches and "B" does not.
        /// </summary>
        private static string _ConnNWCodeOAS = string.Format(",{0},", _ConnNWCodeOA);
        /// <summary>
        /// Decrypted a single time at type initialisation, and then returned as is whenever a
        /// request's NWCode is in the OA list.
        /// </summary>
        private static string _ConnDeOA = PublicFuction.Decrypt(_ConnOA);
        /// <summary>
        /// 暂时保存从数据库获取到的server配置信息，用于缓解连接数据库的临时措施
        /// </summary>
        private static string _GetServerConfig = string.Empty;
        /// <summary>
        /// 数据库页面访问权限映射地址缓存
        /// </summary>
        private static DataTable DBAccessPageUrlCache;
        /// <summary>
        /// 解密NewSeeServer请求报文
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Decrypt_NwServer(string toDecrypt, string key)
        {
            // Decrypts a Base64 message body with Rijndael in ECB mode, with no IV and PKCS7
            // padding. The result is read back as UTF-8 text.
            try
            {
                // The key is the UTF-8 bytes of the given string. Its byte length must be one
                // Rijndael accepts, or setting Key throws, and the catch below wraps that.
                byte[] keyArray = UTF8Encoding.UTF8.GetBytes(key);
                byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

                RijndaelManaged rDel = new RijndaelManaged();
                rDel.Key = keyArray;
                rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
                rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
                // ECB needs no IV, so the whole ciphertext is decrypted in one TransformFinalBlock
                // call. Wrong padding or a wrong key fails here.
                byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

                return UTF8Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception ex)
            {
                // Any failure, whether bad Base64, a bad key or bad padding, is rethrown with the
                // ciphertext in the message and the original exception kept as the inner
                // exception.
                throw new Exception(string.Format("toDecrypt:{0},", toDecrypt),ex);
            }
        }

        /// <summary>
        /// 获取APP接口地址文件中的地址信息
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAppRouteInterface()
        {
            List<string> list = new List<string>();
            // The rows come back in OrderID order. An empty table gives an empty list, and
            // IsAppRoute then answers false for every code.
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, "select ParamValue from System_ParamValue with(nolock) where ParamTypeID='8010001001' Order by OrderID ");
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                list.Add(PublicFuction.CNullToStr(dr["ParamValue"]));
            }
            return list;
        }

        /// <summary>
        /// 是否APP路由接口
        /// </summary>
        /// <param name="nwCode"></param>
        /// <returns></returns>
        public static bool IsAppRoute(string nwCode)
        {
            // Needs a current HTTP context. The list is loaded once into the application cache
            // under a fixed key and shared by all requests until the cache drops it.
            if (HttpContext.Current.Cache["AppRouteInterface"] == null)
            {
                HttpContext.Current.Cache["AppRouteInterface"] = GetAppRouteInterface();
            }
            var list = HttpContext.Current.Cache["AppRouteInterface"] as List<string>;
            foreach (string item in list)
            {
                // The comparison is exact and case-sensitive, so "abc" does not match "ABC".
                if (item == nwCode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取分库的连接信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetDBConfigConn(string url) {
            // Starts empty. Every path that finds no sub-database, and every exception, returns
            // empty, so GetConnectionString moves on to its next source.
            string connectionString = string.Empty; 
            try
            {
                // With routing off there is no sub-database to choose.
                if (!IsUsingDBRoute)
                {
                    return string.Empty;
                }

                string sessionFlag = string.Empty;
                if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["UserName"] != null && HttpContext.Current.Session["UserID"] != null)
                {
                    sessionFlag = "[" + HttpContext.Current.Session["UserName"].ToString() + "(" + HttpContext.Current.Session["UserID"] + ")]";
                }
                // Only the JSON message endpoint carries a request head in its body. Upload
                // requests are excluded because their body is file content, not the JSON message.
                if (!string.IsNullOrEmpty(url) && url.ToLower().IndexOf("newseeserver.aspx") >= 0 && url.ToLower().IndexOf("uploadfile=1") < 0)
                {
                    //MobilCRM、CallCenter、APP、WX都走统一入口
                    string reqData = GetPackageDataString2();
                    Newtonsoft.Json.Linq.JObject jReq = Newtonsoft.Json.Linq.JObject.Parse(reqData.Replace("\r\n", ""));
                    Newtonsoft.Json.Linq.JToken dbJToken = jReq.SelectToken("Request.Head." + DBCONFIG_FLAG);
                    Newtonsoft.Json.Linq.JToken mJToken = jReq.SelectToken("Request.Head.NWCode");
                    Newtonsoft.Json.Linq.JToken moduleIdJToken = jReq.SelectToken("Request.Head." + MODULE_ID);
                    Newtonsoft.Json.Linq.JToken precinctShortName = jReq.SelectToken("Request.Head." + PRECINCTSHORTNAME);
                    int dBType = 0;
                    logger.LogMessage("ObtelixServer请求报文,SubDBConfigID Int:" + PublicFuction.CNullToInt(dbJToken) + ",SubDBConfigID Str:" + PublicFuction.CNullToStr(dbJToken)+",NWCode:"+PublicFuction.CNullToStr(mJToken));
                    if (mJToken != null)
                    {
                        // The database id comes from SubDBConfigID in the head first, then from
                        // the precinct short name's configured id. If neither gives a positive
                        // number, the main database id 1 is used.
                        int dbid = PublicFuction.CNullToInt(PublicFuction.CNullToStr(dbJToken));
                        if (dbid <= 0)
                        {
                            dbid = PublicFuction.CNullToInt(GetDBIDByPrecinctShortName(PublicFuction.CNullToStr(precinctShortName)));
                        }
                        if (dbid <= 0)
                        {
                            dbid = 1;
                        }
                        if (dbid > 0)
                        {
                            // A ModuleID of "NSH" fixes the database type to 2 before the mapping
                            // entry is read.
                            if (moduleIdJToken != null && moduleIdJToken.ToString() == "NSH")
                            {
                                //NSH读请求，则从从库读
                                dBType = 2;
                            }
                            bool isRead = false;
                            // The NWCode is looked up as if it were a page URL in the mapping
                            // cache. If no entry exists, no connection is built here and the
                            // query-string fallback below runs.
                            DBAccessPageUrlEntity dPU = GetDBAccessPageUrlCache(mJToken.ToString());
                            if (dPU != null)
                            {
                                // The entry's read flag is used only when the requested type
                                // equals the entry's type. For example, with SubDBConfigID 3, no
                                // ModuleID and an entry of type 2, DBID 5 and isRead true: dBType
                                // is 0, so isRead stays false, dBType becomes 2, and the result is
                                // GetServerConnString("3","2",false). With ModuleID "NSH" the
                                // types match, so isRead becomes true.
                                if (dBType == dPU.DBType)
                                    isRead = dPU.isRead;
                                if (dBType == 0)
                                    dBType = dPU.DBType;
                                // An entry with DBID 0 means the main database, so the id and type
                                // are both forced to 1. That makes GetServerConnString return the
                                // configured main string.
                                if (dPU.DBID == 0)
                                {
                                    dbid = 1;
                                    dBType = 1;
                                }
                                connectionString = GetServerConnString(dbid.ToString(), dBType.ToString(),isRead);
                            }
                        }
                    }
                }
                if (string.IsNullOrEmpty(connectionString))
                {
                    // This is the fallback for the listed pages: the id and module come from the
                    // query string instead of the body. Here dBType is 1 for any module other than
                    // "NSH", and never 0.
                    if (!string.IsNullOrEmpty(url) && (url.ToLower().IndexOf("newseeserver.aspx") >= 0 || url.ToLower().IndexOf("testonline.aspx") >= 0 || url.ToLower().IndexOf("download.aspx") >= 0 || url.ToLower().IndexOf("imgshow.aspx") >= 0 || url.ToLower().IndexOf("showfile.aspx") >= 0))
                    {
                        long dBId = PublicFuction.CNullToInt64(HttpContext.Current.Request.QueryString[DBCONFIG_FLAG]);
                        string moduleId = PublicFuction.CNullToStr(HttpContext.Current.Request.QueryString[MODULE_ID]);
                        int dBType = 0;
                        if (dBId > 0)
                        {
                            if (moduleId == "NSH")
                                dBType = 2;
                            else
                                dBType = 1;
                            connectionString = GetServerConnString(dBId.ToString(),dBType.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed. Bad JSON, a decrypt failure or a database error
                // all give an empty result, so the caller keeps looking.
                logger.LogException("获取分库的数据库连接信息失败:", ex);
                connectionString = "";
            }
            return connectionString;
        }

        /// <summary>
        /// 根据物业小区编码获取分库的连接信息
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetDBConfigConnByPrecinctShortName(string url)
        {
            // Same flow as GetDBConfigConn, but the database is chosen only by precinct short
            // name. The type is left empty, so GetServerConnString treats it as type 1 on the
            // master.
            if (!IsUsingDBRoute)
            {
                return string.Empty;
            }
            string connectionString = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(url) && url.ToLower().IndexOf("newseeserver.aspx") >= 0 && url.ToLower().IndexOf("uploadfile=1") < 0)
                {
                    string reqData = GetPackageDataString2();
                    // The whole decrypted request body is written to the log before it is parsed.
                    logger.LogMessage("ObtelixServer请求报文:" + reqData);
                    Newtonsoft.Json.Linq.JObject jReq = Newtonsoft.Json.Linq.JObject.Parse(reqData.Replace("\r\n", ""));
                    Newtonsoft.Json.Linq.JToken precinctShortName = jReq.SelectToken("Request.Head." + PRECINCTSHORTNAME);
                    Newtonsoft.Json.Linq.JToken mJToken = jReq.SelectToken("Request.Head.NWCode");
                    // Both the precinct short name and NWCode must be in the head. A missing
                    // NWCode skips the body path even when the precinct is present.
                    if (precinctShortName != null && mJToken != null)
                    {
                        string dbId = GetDBIDByPrecinctShortName(PublicFuction.CNullToStr(precinctShortName));
                        // A missing precinct gives an empty id, and a non-positive id leaves the
                        // connection empty, so the query-string fallback gets its turn.
                        if (PublicFuction.CNullToInt64(dbId) > 0)
                        {
                            connectionString = GetServerConnString(dbId, "", false);
                        }
                    }
                }
                if (string.IsNullOrEmpty(connectionString))
                {
                    if (!string.IsNullOrEmpty(url) && (url.ToLower().IndexOf("newseeserver.aspx") >= 0 || url.ToLower().IndexOf("testonline.aspx") >= 0 || url.ToLower().IndexOf("download.aspx") >= 0 || url.ToLower().IndexOf("imgshow.aspx") >= 0 || url.ToLower().IndexOf("showfile.aspx") >= 0))
                    {
                        // Reads the precinct short name from the query string.
                        // GetDBIDByPrecinctShortName returns empty at once for a missing or empty
                        // value, without querying.
                        string dbId = GetDBIDByPrecinctShortName(HttpContext.Current.Request.QueryString[PRECINCTSHORTNAME]);
                        if (PublicFuction.CNullToInt64(dbId) > 0)
                        {
                            connectionString = GetServerConnString(dbId, "", false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogException("获取分库的数据库连接信息失败:", ex);
                return string.Empty;
            }
            return connectionString;
        }

        /// <summary>
        /// 根据物业小区编码获取关联分库ID值
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        public static string GetDBIDByPrecinctShortName(string precinctShortName)
        {
            // Uses a parameterized query on the main database and returns SubConnConfigID from the
            // first matching row as text. It returns an empty string when the name is empty or
            // nothing matches.
            if (!string.IsNullOrEmpty(precinctShortName))
            {
                string sql = @"SELECT SubConnConfigID FROM dbo.Wygl_System_SubPrecinctConfig WITH(NOLOCK) WHERE PrecinctShortName=@PrecinctShortName";
                SqlParameter para = new SqlParameter("@PrecinctShortName", SqlDbType.VarChar, 500);
                para.Value = precinctShortName;
                DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, sql, para);
                if (ds.Tables.Count > 0)
                {
                    System.Data.DataTable dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["SubConnConfigID"]);
                    }
                }
            }
            return string.Empty;
        }

        public static string GetServerConnStringBySubDBID(long dbId)
        {
            string encryptConnStr = string.Empty;
            // Reads the encrypted connection string stored for this ParamValueID and returns it
            // decrypted. This differs from GetServerConnStringByDBID, which returns the stored
            // text unchanged.
            string sql = string.Format(@"select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '90100585' and ParamValueID = {0}", dbId);
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, sql);
            if (ds.Tables.Count > 0)
            {
                System.Data.DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    encryptConnStr = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }
            }
            return PublicFuction.Decrypt(encryptConnStr);
        }

        /// <summary>
        /// 根据请求的URL转换数据库连接串，物业版本必须调用此函数
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionString()
        {
            string url = string.Empty;
            string str = string.Empty;

            try
            {
                // RawUrl keeps the path and query exactly as the client sent them. Every URL test
                // below is a substring search on its lowercase form.
                if (HttpContext.Current != null && HttpContext.Current.Request != null)
                {
                    //原始地址Request.RawUrl，易于将开发、测试、预发布、正式等情况下调试保持一致
                    url = HttpContext.Current.Request.RawUrl;
                }

                // The history archive is checked first, and only when a history connection is
                // configured. A request marked for history never reaches sub-database routing.
                if (!string.IsNullOrEmpty(SysConfig.HistoryConnectionString))//历史库
                {
                    str = GetHistoryConnectionString(url);
                    if (!string.IsNullOrEmpty(str)) return str;
                }

                //分库
                str = GetDBConfigConn(url);
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
                //根据物业小区路由
                str = GetDBConfigConnByPrecinctShortName(url);
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
            }
            catch(Exception e)
            {
                // Exceptions from the three lookups above are logged and not rethrown, so the
                // session, OA and URL-mapping fallbacks still produce a connection.
                logsr.LogException("分库、分区、历史库获取异常！\r\n", e);
            }
            // A connection stored in session by SetPrecinctConnString is used as is, without
            // decrypting, until its one-minute expiry passes.
            if (CONN_ROUTE.IsRouteConn)
            {
                return CONN_ROUTE.CONN_STRING;
            }
            else
            {
                //根据URL特性
                /*OA连接分离，ObtelixServer请求时如果报文为OA的NWCode则强制用默认庸业库，否则按原设计切换*/
                if (url.ToLower().IndexOf("newseeserver.aspx") >= 0 && url.ToLower().IndexOf("uploadfile=1") < 0)
                {
                    // The OA split applies only when both the OA connection and the NWCode list
                    // are configured. Otherwise the message endpoint falls through to the URL
                    // mapping like any other page.
                    if (!string.IsNullOrEmpty(_ConnOA) && !string.IsNullOrEmpty(_ConnNWCodeOA) && !string.IsNullOrEmpty(url))
                    {
                        return GetObteLixServerConnectionString();
                    }
                }

                //物业用户、客服用户跳转设置（读取URL参数）
                if(IsUsingDBRoute|| IsUsingDBAccess)
                    return GetURLConnectionString();
                else
                    return GetServerConnString();
            }
        }

        /// <summary>
        /// 判断是否历史库请求
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetHistoryConnectionString(string url)
        {
            //根据请求报文判断
            if (!string.IsNullOrEmpty(url) && url.ToLower().IndexOf("newseeserver.aspx") >= 0)
            {
                //上传文件中的请求，不需要考虑历史库的问题
                if (url.ToLower().IndexOf("uploadfile=1") > 0 && url.ToLower().IndexOf("businessflag=3") > 0)
                    return "";
                // This reads the body with GetPackageDataString, whose decrypt key is fixed in
                // that method and is not the one from GetServerConfig.
                string recdata = GetPackageDataString();
                Newtonsoft.Json.Linq.JObject jReq = Newtonsoft.Json.Linq.JObject.Parse(recdata.Replace("\r\n", ""));
                Newtonsoft.Json.Linq.JToken flagJToken = jReq.SelectToken("Request.Data." + HISTORYDB_FLAG);
                if (flagJToken != null)
                {
                    // Only the exact text "1" under Request.Data turns on the history archive. For
                    // example, 1 and "1" both match, while true does not.
                    if ("1".Equals(flagJToken.ToString()))
                    {
                        return SysConfig.HistoryConnectionString;
                    }
                }
            }
            else
            {
                //根据请求参数判断
                if (HttpContext.Current != null && HttpContext.Current.Request[HISTORYDB_FLAG] != null)
                {
                    // HttpRequest's default indexer searches the query string, form, cookies and
                    // server variables, so the flag may come from any of them.
                    if (HttpContext.Current.Request[HISTORYDB_FLAG].Equals("1"))
                    {
                        return SysConfig.HistoryConnectionString;
                    }
                }
                //根据参数IsHistoryArchive简易切换的ajax加载数据库
                else if (HttpContext.Current != null && HttpContext.Current.Request.Headers["Ajax-method"] != null)
                {
                    // The input stream is rewound first because an earlier reader may have left it
                    // at the end.
                    HttpContext.Current.Request.InputStream.Seek(0, SeekOrigin.Begin);
                    StreamReader strReader = new StreamReader(HttpContext.Current.Request.InputStream, Encoding.UTF8);
                    string recdata = strReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(recdata))
                    {
                        // The body is lowercased, so the flag name matches in any letter case.
                        // Both "=" and "∝" are accepted as the separator; for example,
                        // "IsHistoryArchive∝1" matches.
                        recdata = recdata.ToLower();
                        if (recdata.IndexOf("ishistoryarchive=1") > -1 || recdata.IndexOf("ishistoryarchive∝1") > -1)
                        {
                            return SysConfig.HistoryConnectionString;
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过编码判断连接默认库或OA
        /// </summary>
        public static string GetObteLixServerConnectionString()
        {
            //根据请求报文判断
            string reqData = GetPackageDataString();
            // Line breaks are removed before parsing, and the Request.Head object is deserialized
            // into a Head to read NWCode.
            Newtonsoft.Json.Linq.JObject jReq = Newtonsoft.Json.Linq.JObject.Parse(reqData.Replace("\r\n", ""));
            string strHead = jReq.SelectToken("Request.Head").ToString();
            RequestPackage requestPackage = new RequestPackage();
            requestPackage.Head = new Head();
            requestPackage.Head = Newtonsoft.Json.JsonConvert.DeserializeObject<Head>(strHead);
            //指定OA编码的，连接OA
            if ((_ConnNWCodeOAS.IndexOf(string.Format(",{0},", requestPackage.Head.NWCode)) >= 0))
            {
                return _ConnDeOA;
            }
            //默认连接物业
            else
            {
                return GetServerConnString();
            }
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetURLConnectionString()
        {
            string currentUrl = string.Empty;
            string paramUrl = string.Empty;
            int DBAccessID = 0;
            // A missing context, session or DBAccessID, or an empty one, falls back to database 1.
            if (HttpContext.Current == null || HttpContext.Current.Session == null || HttpContext.Current.Session["DBAccessID"] == null || string.IsNullOrEmpty(HttpContext.Current.Session["DBAccessID"].ToString()))
            {
                //如果为空则返回默认的连接数据库
                DBAccessID = 1;
             
            }
            else
            {
                DBAccessID = PublicFuction.CNullToInt(HttpContext.Current.Session["DBAccessID"].ToString());
            }
            if (HttpContext.Current != null && !string.IsNullOrEmpty(HttpContext.Current.Request.RawUrl))
            {
                currentUrl = HttpContext.Current.Request.RawUrl;
            }

            bool isParent = false;
            if (HttpContext.Current != null && HttpContext.Current.Request.QueryString != null && !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]))
            {
                paramUrl = HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]).Replace("http://" + HttpContext.Current.Request.Url.Authority, "");
                if (paramUrl.LastIndexOf("https://") >= 0)
                {
                    paramUrl = HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]).Replace("https://" + HttpContext.Current.Request.Url.Authority, "");
                }
                if (paramUrl.LastIndexOf("https://") >= 0 || paramUrl.LastIndexOf("http://") >= 0)
                {
                    paramUrl = paramUrl.Remove(0, paramUrl.IndexOf('/') + 2);
                    paramUrl = paramUrl.Remove(0, paramUrl.IndexOf('/'));
                }
                isParent = true;
            }
            try
            {
                return GetConnectionStringByCache(isParent ? paramUrl : currentUrl, DBAccessID);
            }
            catch (Exception ex)
            {
                // The log line records whether the parent or current URL was used, plus the user
                // name and id when a session exists. The exception is then rethrown to the caller.
                string strTip = string.Format("[DBAccessPageUrl.GetConnectionString][有Session]{0}", isParent ? "[取父级URL]" : "[取当前URL]");
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    if (HttpContext.Current.Session["UserName"] != null)
                    {
                        strTip = string.Format("{0}[{1}]", strTip, HttpContext.Current.Session["UserName"].ToString());
                    }
                    strTip = string.Format("{0}({1})", strTip, SystemUsers.UserID);
                }
                logsr.LogException(string.Format("{0}{1}\r\n", strTip, currentUrl), ex);
                throw ex;
            }
        }

        /// <summary>
        /// 非正常请求的兼容
        /// </summary>
        /// <returns></returns>
        private static string GetPackageDataString()
        {
            // The buffer is sized from the stream length. The stream is rewound before reading, so
            // this works even when the body was read earlier in the request.
            byte[] b = new byte[HttpContext.Current.Request.InputStream.Length];
            HttpContext.Current.Request.InputStream.Seek(0, SeekOrigin.Begin);
            HttpContext.Current.Request.InputStream.Read(b, 0, b.Length);
            string reqData = Encoding.UTF8.GetString(b);
            // '+' and ' ' are percent-encoded first so that UrlDecode returns them unchanged.
            // Without this, a '+' in Base64 ciphertext would turn into a space and the decrypt
            // would fail.
            reqData = reqData.Replace("+", "%2B");
            reqData = reqData.Replace(" ", "%20");

            string data = HttpContext.Current.Server.UrlDecode(reqData);
            string serverConfig = "01234567890123456789012345678901";
            // A body that already contains a quoted "nwcode" key is taken as plain JSON. Anything
            // else is treated as Base64 ciphertext and decrypted with the key fixed in this
            // method.
            if (!data.ToLower().Contains("\"nwcode\""))
                data = Decrypt_NwServer(data, serverConfig);
           
            return data;
        }

        /// <summary>
        /// 获取报文
        /// </summary>
        /// <returns></returns>
        private static string GetPackageDataString2()
        {
            byte[] b = new byte[HttpContext.Current.Request.InputStream.Length];
            HttpContext.Current.Request.InputStream.Seek(0, SeekOrigin.Begin);
            HttpContext.Current.Request.InputStream.Read(b, 0, b.Length);
            string reqData = Encoding.UTF8.GetString(b);
            reqData = reqData.Replace("+", "%2B");
            reqData = reqData.Replace(" ", "%20");

            string data = HttpContext.Current.Server.UrlDecode(reqData);
            // Same as GetPackageDataString, except that the decrypt key comes from
            // GetServerConfig.
            string serverConfig = GetServerConfig();
            if (!data.ToLower().Contains("\"nwcode\""))
                data = Decrypt_NwServer(data, serverConfig);

            return data;
        }

        /// <summary>
        /// 获取密钥
        /// </summary>
        /// <returns></returns>
        public static string GetServerConfig()
        {
            // The key is loaded once per process from the first row of System_ServerConfig and
            // trimmed. After that the static copy is returned, so changing the key in the table
            // has no effect until the application restarts.
            if (!string.IsNullOrEmpty(_GetServerConfig))
                return _GetServerConfig;
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, "SELECT [EncryptKey] FROM [System_ServerConfig] with(nolock)");
            if (ds.Tables.Count > 0)
            {
                System.Data.DataTable dt = ds.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    _GetServerConfig = dt.Rows[0]["EncryptKey"].ToString().Trim();
                }
            }
            // A missing table, a missing row or an empty value all fall back to the constant key.
            if (string.IsNullOrEmpty(_GetServerConfig))
                _GetServerConfig = "01234567890123456789012345678901";
            return _GetServerConfig;
        }

        /// <summary>
        /// 获取数据访问集合
        /// </summary>
        /// <returns></returns>
        public DBAccess[] GetDBAccessAll()
        {
            List<DBAccess> list = new List<DBAccess>();
            // Not cached; each call queries again. The connection strings stay encrypted as
            // stored, and a ParamValueID that is not numeric makes long.Parse throw.
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, "Select ParamValueID,ParamValueName,ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='90100585' Order by OrderID ");
            DBAccess db;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                db = new DBAccess();
                db.DBAccessID = long.Parse(dr["ParamValueID"].ToString());
                db.DBAccessName = dr["ParamValueName"].ToString();
                db.ConnStr = dr["ParamValue"].ToString();
                list.Add(db);
            }
            return list.ToArray();
        }

        public static DBAccess[] _dbList = new List<DBAccess>().ToArray();
        /// <summary>
        /// The result is kept in a static array after the first load. An empty result is not kept,
        /// so an empty configuration is queried again on every call.
        /// </summary>
        public static DBAccess[] GetNewDBAccessAll()
        {
            if (_dbList != null && _dbList.Length > 0)
            {
                return _dbList;
            }
            List<DBAccess> list = new List<DBAccess>();
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, "Select ParamValueID,ParamValueName,ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='90100585' Order by OrderID ");
            DBAccess db;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                db = new DBAccess();
                db.DBAccessID = long.Parse(dr["ParamValueID"].ToString());
                db.DBAccessName = dr["ParamValueName"].ToString();
                db.ConnStr = dr["ParamValue"].ToString();
                list.Add(db);
            }
            _dbList = list.ToArray();
            return _dbList;
        }

        public static DBAccess[] _dbListAllDB = new List<DBAccess>().ToArray();//用于所有数据库
        public static DBAccess[] GetNewDBAccessAllDB()
        {
            if (_dbListAllDB != null && _dbListAllDB.Length > 0)
            {
                return _dbListAllDB;
            }
            List<DBAccess> list = new List<DBAccess>();
            // The UNION takes its column name from the first SELECT, so "ParamValue" reads both
            // parameter and module connection strings. Duplicate strings are merged. Only ConnStr
            // is filled in each item.
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, @"select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '90100585'
            union 
            select DBConn from System_DBModule
            ");
            DBAccess db;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                db = new DBAccess();
                db.ConnStr = dr["ParamValue"].ToString();
                list.Add(db);
            }
            _dbListAllDB = list.ToArray();
            return _dbListAllDB;
        }

        /// <summary>
        /// 获取数据访问集合
        /// </summary>
        /// <returns></returns>
        public static List<DBAccess> _dbListUnionAll = new List<DBAccess>();//初始化只运行一次，减少Datatable时需耗费的内存
        /// <summary>
        /// Filled once from GetDBAccessDT into a shared static list. Each call returns a new array
        /// copy, so callers cannot change the cached list itself.
        /// </summary>
        public DBAccess[] GetDBAccessUnionAll()
        {
            if (_dbListUnionAll.Count > 0)
            {
                return _dbListUnionAll.ToArray();
            }
            DataTable dt = GetDBAccessDT();
            DBAccess db;
            foreach (DataRow dr in dt.Rows)
            {
                db = new DBAccess();
                db.DBAccessID = long.Parse(dr["DBAccessID"].ToString());
                db.DBAccessName = dr["DBAccessName"].ToString();
                db.ConnStr = dr["ConnStr"].ToString();
                db.DBType = PublicFuction.CNullToInt(dr["DBType"]);
                _dbListUnionAll.Add(db);
            }
            return _dbListUnionAll.ToArray();
        }

        /// <summary>
        /// 获取数据访问DT
        /// </summary>
        /// <returns></returns>
        public DataTable GetDBAccessDT()
        {
            //DBType:1.业主权限/2.资产权限
            string sql = @"
SELECT * FROM (
    SELECT 
        ParamValue as ConnStr,
        ParamValueID as DBAccessID,
        ParamValueName as DBAccessName,
        1 as DBType
    FROM System_ParamValue WITH(NOLOCK) where ParamTypeID='90100585'
) T1
UNION 
SELECT * FROM (
    SELECT 
        DBConn as ConnStr,
        DBAccessID,
        ISNULL(P.ParamValueName,'')+'_'+CASE DBType WHEN 2 THEN '资产' ELSE '其它' END as DBAccessName,
        DBType
    FROM System_DBModule M WITH (NOLOCK)
    LEFT JOIN System_ParamValue P WITH (NOLOCK) ON M.DBAccessID=P.ParamValueID AND P.ParamTypeID='90100585'
) T2
Order by DBAccessID
";
            // Parameter entries are always reported as type 1. Module entries keep their own
            // DBType, and their name is the parameter name plus a suffix chosen by the CASE. The
            // rows are ordered by DBAccessID.
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, sql);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取oa、物业、资产反域名库的库中间标
        /// </summary>
        /// <returns></returns>
        public static List<DBAccessPageUrlEntity> GetAllDBAccessIDByDBType()
        {
            // Returns the set of (type, database id, read flag) targets a request should run
            // against. When nothing specific applies, the set is the single main target: type 1,
            // id 1, not read.
            List<DBAccessPageUrlEntity> list = new List<DBAccessPageUrlEntity>();
            int dBType = 0;
            string url = string.Empty;
            string paramUrl = string.Empty;
            // Without a request, or with routing off, the main database is the only target.
            if (HttpContext.Current == null || HttpContext.Current.Request == null || string.IsNullOrEmpty(HttpContext.Current.Request.RawUrl) || !IsUsingDBRoute)
            {
                list.Add(new DBAccessPageUrlEntity() { DBType = 1, DBID = 1, isRead = false });
                logger.LogMessage("ObtelixServer请求报文,当前请求为NULL，当前IsUsingDBRoute" + (IsUsingDBRoute ? "1" : "0"));
                return list;
            }
            url = HttpContext.Current.Request.RawUrl;
            List<DBAccessPageUrlEntity> dpuList = GetDBAccessPageUrlCache();
            if (!string.IsNullOrEmpty(url) && url.ToLower().IndexOf("newseeserver.aspx") >= 0)
            {
                string reqData = GetPackageDataString2();
                Newtonsoft.Json.Linq.JObject jReq = Newtonsoft.Json.Linq.JObject.Parse(reqData.Replace("\r\n", ""));
                Newtonsoft.Json.Linq.JToken dbJToken = jReq.SelectToken("Request.Head." + DBCONFIG_FLAG);
                Newtonsoft.Json.Linq.JToken mJToken = jReq.SelectToken("Request.Head.NWCode");
                Newtonsoft.Json.Linq.JToken moduleIdJToken = jReq.SelectToken("Request.Head." + MODULE_ID);
                logger.LogMessage("ObtelixServer请求报文,SubDBConfigID Int:" + PublicFuction.CNullToInt(dbJToken) + ",SubDBConfigID Str:" + PublicFuction.CNullToStr(dbJToken) + ",NWCode:" + PublicFuction.CNullToStr(mJToken));
                if (mJToken != null)
                {
                    // On the message endpoint, ModuleID "NSH" selects type 2. Otherwise the type
                    // comes from the mapping entry keyed by NWCode.
                    if (moduleIdJToken != null && moduleIdJToken.ToString() == "NSH")
                    {
                        //NSH读请求，则从从库读
                        dBType = 2;
                    }
                    DBAccessPageUrlEntity dPU = GetDBAccessPageUrlCache(mJToken.ToString());
                    logger.LogMessage("ObtelixServer:dpuList数量:" + dpuList.Count + ",当前dpu是否有值:" + (dPU == null ? 0 : 1).ToString());
                    if (dPU != null)
                    {
                        if (dBType == 0)
                            dBType = dPU.DBType;
                        // An NWCode entry with DBID 0 sends the request to the main database only,
                        // keeping that entry's read flag.
                        if (dPU.DBID == 0)
                        {
                            list.Add(new DBAccessPageUrlEntity() { DBType = 1, DBID = 1, isRead = dPU.isRead });
                            return list;
                        }
                    }
                }
            }
            // If the message body gave no type, the type is taken from the first cached entry
            // whose PageUrl is a substring of the page path. The parent page from ParentDBPageUrl
            // is used when present.
            if (dBType == 0)
            {
                bool isParent = false;
                if (HttpContext.Current.Request.QueryString != null && !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]))
                {
                    paramUrl = HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]).Replace("http://" + HttpContext.Current.Request.Url.Authority, "");
                    if (paramUrl.LastIndexOf("https://") >= 0)
                    {
                        paramUrl = HttpUtility.UrlDecode(HttpContext.Current.Request.QueryString["ParentDBPageUrl"]).Replace("https://" + HttpContext.Current.Request.Url.Authority, "");
                    }
                    isParent = true;
                }
                string pageUrl = isParent ? paramUrl : url;
                DBAccessPageUrlEntity dPU = dpuList.Find(x => pageUrl.Contains(x.PageUrl));
                if (dPU != null)
                {
                    dBType = dPU.DBType;
                }
            }
            if (dBType != 0)
            {
                try
                {
                    // Keeps the entries of the chosen type with DBID above 1, and collapses
                    // duplicates of the same DBID and read flag to the first one. For example,
                    // (5,false),(5,false),(6,true),(1,false) becomes (5,false),(6,true). The
                    // result can be empty.
                    list = dpuList.FindAll(x => x.DBType == dBType)
                                  .FindAll(p => p.DBID > 1)
                                  .GroupBy(o => new { o.DBID, o.isRead })
                                  .Select(g => g.First())
                                  .ToList();
                }
                catch
                {
                    throw new Exception("配置了无法获取的分区");
                }
            }
            else
            {
                list.Add(new DBAccessPageUrlEntity() { DBType = 1, DBID = 1, isRead = false });
            }
            return list;
        }

       public static DBAccess[] GetSegmentDbAccess() {
           // With per-user access on, every configured database except id 1 is returned; otherwise
           // only id 1. The connection strings stay encrypted.
           DBAccess[] list = GetNewDBAccessAll();
           if (IsUsingDBAccess)
           {
               return list.Where(t => t.DBAccessID != 1).ToArray();
           }
           else {
               return list.Where(t => t.DBAccessID == 1).ToArray();
           }
       }
        /// <summary>
        /// 获取有权限的数据访问集合
        /// </summary>
        /// <returns></returns>
        public DBAccess[] GetDBAccessByUserID(long userID)
        {
            // Any exception leaves the list empty or partly filled, and the method still returns
            // it.
            List<DBAccess> list = new List<DBAccess>();
            try
            {
                DBAccess[] dbArray = GetNewDBAccessAll();
                long DBAccessID = GetCheckedDBAccess(userID);
                bool exist = false;
                var tasks = new List<System.Threading.Tasks.Task>();
                foreach (DBAccess item in dbArray)
                {
                    // One task per configured database checks whether the user has house rows
                    // there. WaitAll blocks until every check finishes, and any failed check only
                    // counts as "not contained".
                    tasks.Add(System.Threading.Tasks.Task<TaskDBAccess>.Factory.StartNew(() => ContainDBAccess(userID, item)));
                }
                System.Threading.Tasks.Task.WaitAll(tasks.ToArray());
                foreach (System.Threading.Tasks.Task<TaskDBAccess> tk in tasks)
                {
                    TaskDBAccess task = tk.Result;
                    if (tk.Result.ContainDB)
                    {
                        // Only the databases the user can reach are returned. The one matching the
                        // selected id is marked checked; if none matches, the first one is.
                        if (DBAccessID == task.DB.DBAccessID)
                        {
                            exist = true;
                            task.DB.IsChecked = 1;
                        }
                        else
                        {
                            task.DB.IsChecked = 0;
                        }
                        list.Add(task.DB);
                    }
                }
                if (!exist && list.Count > 0)
                {
                    list[0].IsChecked = 1;
                }
            }
            catch { }
            return list.ToArray();
        }
        public static long SessionDBAccessID
        {
            get
            {
                // Returns 0 without a request context, and 0 when the session has no DBAccessID.
                if (HttpContext.Current == null)
                    return 0;
                return HttpContext.Current.Session["DBAccessID"] != null ? PublicFuction.CNullToInt64(HttpContext.Current.Session["DBAccessID"]) : 0;
            }
            set
            {
                HttpContext.Current.Session["DBAccessID"] = value;
            }
        }
        /// <summary>
        /// 获取有权限的数据访问集合
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public long GetCheckedDBAccess(long userID)
        {
            // A positive id in session wins. Otherwise the first UserPermission row's id is used,
            // and 0 when the user has none. The database value is not written back to the session.
            if (SessionDBAccessID > 0) return SessionDBAccessID;
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, string.Format("select Top 1 DBAccessID from System_UserPermission WITH(NOLOCK) where UserID={0}", userID));
            long DBAccessID = 0;
            if (ds.Tables[0].Rows.Count > 0)
            {
                DBAccessID = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return DBAccessID;
        }

        /// <summary>
        /// 设置默认数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dBAccessID"></param>
        public void SetCheckedDBAccess(long userID, long dBAccessID)
        {
            // Returns without writing when the id is already current. Otherwise it sets the
            // session first and then updates both tables in one batch against the main database.
            if (GetCheckedDBAccess(userID) == dBAccessID) return;
            HttpContext.Current.Session["DBAccessID"] = dBAccessID;
            ExecuteDataSet(SysConfig.ConnectionString, string.Format(@"Update System_UserAccount set DBAccessID={0} where UserID={1} 
            update System_UserPermission set DBAccessID={0} where UserID={1}", dBAccessID, userID));
        }

        /// <summary>
        /// 获取指定的数据库访问对象
        /// </summary>
        /// <returns></returns>
        public DBAccess GetDBAccess()
        {
            // Gets the configured entries from the application cache, loading them on first use,
            // and returns the one whose id equals the session's DBAccessID. It returns null when
            // there is none.
            long DBAccessID = PublicFuction.CNullToInt64(HttpContext.Current.Session["DBAccessID"]);
            if (HttpContext.Current.Cache["DBAccessAll"] == null)
            {
                HttpContext.Current.Cache["DBAccessAll"] = GetDBAccessAll();
            }
            DBAccess[] dbArray = HttpContext.Current.Cache["DBAccessAll"] as DBAccess[];
            foreach (DBAccess db in dbArray)
            {
                if (db.DBAccessID == DBAccessID)
                {
                    return db;
                }
            }

            return null;
        }

        /// <summary>
        /// 免登陆服务所访问的数据库链接地址
        /// </summary>
        /// <returns></returns>
        public string GetMainServer()
        {
            if (IsUsingDBAccess)
            {
                // With per-user access on, this is the decrypted connection of parameter entry
                // "1". Otherwise it is the configured main connection.
                return PublicFuction.Decrypt(new SystemParamValue().getParamValue("90100585", "1"));
            }
            else
            {
                return SysConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 获取数据库链接地址
        /// </summary>
        /// <param name="dbId"></param>
        /// <returns></returns>
        public string GetServerConnStringByDBID(int dbId)
        {
            string encryptConnStr = string.Empty;
            // Returns the stored text without decrypting it, and an empty string when no entry has
            // this id.
            string sql = string.Format(@"select ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = 90100585 and ParamValueID = {0}", dbId);
            SqlConnection myCon = new SqlConnection(SysConfig.ConnectionString);
            DataTable dt = new DataTable();
           DataSource.Query(myCon,sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                encryptConnStr = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
            }
            return encryptConnStr;
        }

        private TaskDBAccess ContainDBAccess(long userID, DBAccess db)
        {
            TaskDBAccess task = new TaskDBAccess();
            task.DB = db;
            // User id 1 is treated as reaching every database, with no query made.
            if (userID == 1)
            {
                task.ContainDB = true;
                return task;
            }
            try
            {
                string connStr = PublicFuction.Decrypt(db.ConnStr);
                // Runs against the target database itself, so a connection that cannot be
                // decrypted or opened is caught and counted as "not contained".
                DataSet ds = ExecuteDataSet(connStr, string.Format("select Top 1 1 from CRM_OperatorHouse  WITH(NOLOCK) where OperatorCode={0}", userID));
                task.ContainDB = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
            }
            catch
            {
                task.ContainDB = false;
            }
            return task;
        }

        /// <summary>
        /// 任务线程体
        /// </summary>
        public class TaskDBAccess
        {
            private bool containDB;

            /// <summary>
            /// Set by ContainDBAccess to say whether the user has rows in DB. GetDBAccessByUserID
            /// reads it after the tasks finish.
            /// </summary>
            public bool ContainDB
            {
                get { return containDB; }
                set { containDB = value; }
            }
            private DBAccess db;

            public DBAccess DB
            {
                get { return db; }
                set { db = value; }
            }
        }

        /// <summary>
        /// 执行查询并返回数据集
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static DataSet ExecuteDataSet(string connectionString, string sql, params SqlParameter[] parameters)
        {
            SqlConnection myCon = null;
            try
            {
                myCon = new SqlConnection(connectionString);
                // The connection is opened, used and closed within this call. The command timeout
                // is 10 seconds, and parameters are added only when some are given.
                if (myCon.State == ConnectionState.Closed) myCon.Open();
                SqlCommand cmd = new SqlCommand(sql, myCon);
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 10;
                if (parameters != null && parameters.Length > 0)
                    cmd.Parameters.AddRange(parameters);
                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                sda.Fill(ds);

                // Success goes to the message logger and failure to the error logger, each with
                // the SQL and the server/database part of the connection. The exception is then
                // rethrown.
                WriteLog("OK.txt", connectionString, sql, null);

                return ds;
            }
            catch (Exception ex)
            {
                WriteLog("Error.txt", connectionString, sql, ex);
                throw ex;
            }
            finally
            {
                // The connection is closed and disposed only when it was opened. A failure while
                // opening leaves nothing to close.
                if (myCon != null && myCon.State == ConnectionState.Open)
                {
                    myCon.Close();
                    myCon.Dispose();
                }
            }

        }

        /// <summary>
        /// 获取连接服务器上的DB
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private static string GetServerDB(string connectionString)
        {
            // Lowercases the string and keeps only the server= and database= segments, so other
            // settings, including any password, are not written to the log. For example,
            // "Server=s1;Database=d1;User Id=u;Password=p" becomes "server=s1;database=d1;".
            string[] connectionStrArray = connectionString.ToLower().Split(';');
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string str in connectionStrArray)
            {
                if (str.IndexOf("server=") >= 0)
                {
                    sb.Append(string.Format("{0};", str));
                }
                if (str.IndexOf("database=") >= 0)
                {
                    sb.Append(string.Format("{0};", str));
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 记录执行的sql
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sql"></param>
        public static void WriteLog(string fileName, string connectionString, string sql, Exception e)
        {
            string sessionFlag = string.Empty;
            // The user name and id are added only when both are in session, so logs written before
            // login have no user prefix.
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["UserName"] != null && HttpContext.Current.Session["UserID"] != null)
            {
                sessionFlag = "[" + HttpContext.Current.Session["UserName"].ToString() + "(" + HttpContext.Current.Session["UserID"] + ")]";
            }
            string msg = sessionFlag + "  数据库:" + GetServerDB(connectionString) + "   SQL：" + sql + "\r\n";
            if (e != null)
            {
                logger_Err.LogException(msg, e);
            }
            else
            {
                logger.LogMessage(msg);
            }
        }

        /// <summary>
        /// 转换条件
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <param name="dbTableName"></param>
        /// <returns></returns>
        private static string ConvertCondition(string pageUrl, string dbTableName)
        {
            string vUrl = HttpRuntime.AppDomainAppVirtualPath;
            // The application's virtual path is removed when it starts the URL, so mappings are
            // stored relative to the application. A root application has "/" here and is skipped.
            if (vUrl.Length > 1)
            {
                if (pageUrl.IndexOf(vUrl) == 0)
                {
                    pageUrl = pageUrl.Substring(vUrl.Length);
                }
            }
            // AjaxPro calls are mapped back to their page path. For example,
            // "/AjaxPro/WebRoot.Module.Page,WebRoot.ashx" becomes "/module/page.aspx". Any other
            // URL just loses its query string.
            if (pageUrl.ToLower().IndexOf("/ajaxpro/webroot", 0) == 0)
            {
                pageUrl = pageUrl.ToLower();
                pageUrl = pageUrl.Replace("/ajaxpro/webroot.", "/");
                pageUrl = pageUrl.Replace('.', '/');
                pageUrl = pageUrl.Replace(",webroot/ashx", ".aspx");
            }
            else
            {
                pageUrl = pageUrl.Split('?')[0];
            }
            dbTableName = (string.IsNullOrEmpty(dbTableName)) ? "" : dbTableName + ".";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Builds a DataTable filter matching the exact path or any parent folder with a
            // trailing slash. "/a/b/c.aspx" gives PageUrl='/a/b/c.aspx' Or PageUrl='/a/b/' Or
            // PageUrl='/a/' Or PageUrl='/'. Single quotes are doubled so the value stays one
            // string literal.
            sb.Append(string.Format("{0}PageUrl='{1}'", dbTableName, pageUrl.Replace("'", "''")));
            while (!string.IsNullOrEmpty(pageUrl) && pageUrl.IndexOf('/') >= 0)
            {
                pageUrl = pageUrl.Substring(0, pageUrl.LastIndexOf('/'));
                sb.Append(string.Format(" Or {0}PageUrl='{1}/'", dbTableName, pageUrl.Replace("'", "''")));
            }
            return string.Format(" and ({0})", sb.ToString());
        }

        /// <summary>
        /// 转换条件
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <returns></returns>
        private static string ConvertConditionNew(string pageUrl)
        {
            // Same folder-chain filter as ConvertCondition, but it first strips this host's http
            // or https prefix and has no AjaxPro mapping or table prefix.
            pageUrl = pageUrl.Replace("http://" + HttpContext.Current.Request.Url.Authority, string.Empty);
            pageUrl = pageUrl.Replace("https://" + HttpContext.Current.Request.Url.Authority, string.Empty);
            string vUrl = HttpRuntime.AppDomainAppVirtualPath;
            if (vUrl.Length > 1)
            {
                int vIndex = pageUrl.IndexOf(vUrl);
                if (vIndex == 0)
                {
                    pageUrl = pageUrl.Substring(vIndex + vUrl.Length);
                }
            }
            pageUrl = pageUrl.Split('?')[0];

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("PageUrl='");
            sb.Append(pageUrl.Replace("'", "''"));
            sb.Append("'");
            while (!string.IsNullOrEmpty(pageUrl) && pageUrl.IndexOf('/') >= 0)
            {
                pageUrl = pageUrl.Substring(0, pageUrl.LastIndexOf('/'));
                sb.Append(" Or PageUrl='");
                sb.Append(pageUrl.Replace("'", "''"));
                sb.Append("/'");
            }
            return string.Format(" and ({0})", sb);
        }

        /// <summary>
        /// 获取物业、资产反域名库的页面信息
        /// </summary>
        private static List<DBAccessPageUrlEntity> dBAccessPageUrlCache = new List<DBAccessPageUrlEntity>();
        private static object _lock = new object();
        /// <summary>
        /// Builds the entity list once from the mapping table. The lock makes sure that concurrent
        /// first requests do not build it twice or read it half filled.
        /// </summary>
        private static List<DBAccessPageUrlEntity> GetDBAccessPageUrlCache()
        {
            lock (_lock)
            {
                // A non-empty list is kept for the life of the process. An empty one is rebuilt on
                // every call.
                if (dBAccessPageUrlCache != null && dBAccessPageUrlCache.Count > 0)
                {
                    return dBAccessPageUrlCache;
                }
                dBAccessPageUrlCache = new List<DBAccessPageUrlEntity>();
                DataTable dt = GetDBAccessPageUrlAllByCache();
                DBAccessPageUrlEntity dPU;
                foreach (DataRow dr in dt.Rows)
                {
                    dPU = new DBAccessPageUrlEntity()
                    {
                        PageUrl = PublicFuction.CNullToStr(dr["PageUrl"]),
                        DBType = PublicFuction.CNullToInt(dr["DBType"]),
                        DBID = PublicFuction.CNullToInt(dr["DBAccessID"]),
                        isRead = PublicFuction.CNullToInt(dr["isRead"])>0
                    };
                    dBAccessPageUrlCache.Add(dPU);
                }
                return dBAccessPageUrlCache;
            }
        }

        /// <summary>
        /// 获取物业、资产反域名库的页面信息
        /// </summary>
        private static DBAccessPageUrlEntity GetDBAccessPageUrlCache(string PageURL)
        {
            var list = GetDBAccessPageUrlCache();
            foreach (DBAccessPageUrlEntity dr in list)
            {
                // Matches case-insensitively after trimming. The first entry with an equal PageUrl
                // wins, and null means no mapping.
                if (dr != null && dr.PageUrl.ToLower().Trim().Equals(PageURL.ToLower().Trim()))
                {
                    return dr;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取缓存中的数据库页面访问权限映射地址
        /// </summary>
        /// <returns></returns>
        private static DataTable GetDBAccessPageUrlAllByCache()
        {
            // Once the static field holds a table it is returned directly. So the web.config
            // dependency on the cache entry does not reload the table within this process.
            if (DBAccessPageUrlCache != null)
                return DBAccessPageUrlCache;
            if (HttpContext.Current.Cache["DBAccessPageUrlAll"] == null)
            {
                System.Web.Caching.CacheDependency cacheDependency = new System.Web.Caching.CacheDependency(HttpRuntime.AppDomainAppPath + "Web.config");
                // For type 1 mappings the row's own database id is used; other types take the id
                // from System_DBModule. Extra rows list every module database and parameter
                // database under fixed PageUrl names, so filters by type or id also see databases
                // that have no page mapped.
                DBAccessPageUrlCache = ExecuteDataSet(SysConfig.ConnectionString, @"select A.PageUrl,A.DBType,case when A.DBType=1 then A.DBAccessID else C.DBAccessID end as [DBAccessID],A.isRead 
from System_DBAccessPageUrl A with(nolock)
left join System_DBModule C WITH(nolock) on A.DBType=C.DBType
union 
select 'System_DBModule' PageUrl,DBType,DBAccessID,0 isRead from System_DBModule with(nolock)
union 
select 'System_ParamValue' PageUrl,1 DBType,ParamValueID [DBAccessID],0 isRead from System_ParamValue with(nolock) where paramtypeid='90100585'
").Tables[0];
                HttpContext.Current.Cache.Insert("DBAccessPageUrlAll", DBAccessPageUrlCache, cacheDependency);
            }
            else
            {
                DBAccessPageUrlCache = HttpContext.Current.Cache["DBAccessPageUrlAll"] as DataTable;
            }
            return DBAccessPageUrlCache;
        }

        /// <summary>
        /// 获取连接串
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <param name="dBAccessID"></param>
        /// <returns></returns>
        public static string GetConnectionStringByCache(string pageUrl, int dBAccessID)
        {
            // An empty URL goes straight to the main connection.
            if (string.IsNullOrEmpty(pageUrl)) return GetServerConnString();
            DataTable dt = GetDBAccessPageUrlAllByCache();
            // Rows must match the path or one of its parent folders, and belong to either the
            // session's database or database 1. For example, session id 3 gives "dBAccessID IN
            // (3,1)".
            string cond = string.Format(" 1=1 {0} and dBAccessID IN ({1},1)", ConvertCondition(pageUrl, string.Empty), dBAccessID);
            // In descending order a longer path comes before its parent folders, so the first row
            // is the most specific mapping. For example, "/a/b/c.aspx" comes before "/a/b/".
            DataRow[] dr = dt.Select(cond, "PageUrl desc");
            
            string connStr = SysConfig.ConnectionString;
            if (dr.Length > 0)
            {
                string dbId = dr[0]["DBAccessID"].ToString();
                string dbType = PublicFuction.CNullToStr(dr[0]["DBType"]);
                bool isRead = PublicFuction.CNullToInt(dr[0]["isRead"])>0;
                // The matched row supplies the database id, type and read flag. With no match the
                // main connection is used.
                connStr = GetServerConnString(dbId, dbType, isRead);
            }
            else
            {
                connStr = GetServerConnString();
            }
            return connStr;
        }

        /// <summary>
        /// 是否需要跳转数据库
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <returns></returns>
        public static int IsDBAccessUrl(string pageUrl)
        {
            // Returns 1 when the page should be served from another database, and 0 otherwise. It
            // always returns 0 when both routing and per-user access are off.
            int isDBAccessUrl = 0;
            if (IsUsingDBAccess || IsUsingDBRoute)//如果启用数据库权限控制，则判断页面连接串地址
            {
                int dBAccessID = PublicFuction.CNullToInt(HttpContext.Current.Session["DBAccessID"]);
                int dBAccessIDNew = 0;
                DataTable dt = GetDBAccessPageUrlAllByCache();
                string cond = string.Format(" 1=1 {0} and dBAccessID IN ({1})", ConvertConditionNew(pageUrl), dBAccessID);
                DataRow[] dr = dt.Select(cond, "PageUrl desc");
                if (dr.Length > 0)
                {
                    dBAccessIDNew = PublicFuction.CNullToInt(dr[0]["DBAccessID"]);
                }
                // The page is switched when it maps to a database above 1 for the session's id. It
                // is also switched when the session is on database 1 and some other database maps
                // the page.
                if (dBAccessIDNew > 1)
                {
                    isDBAccessUrl = 1;
                }
                else if (dBAccessID == 1 && IsPageUrlDBAccess(pageUrl) == 1)
                {
                    isDBAccessUrl = 1;
                }
                logger.LogDebugTime(string.Format("PageUrl:{0};IsPageUrlDBAccess={1}&Condition={2}", pageUrl, isDBAccessUrl, cond));
            }
            return isDBAccessUrl;
        }

        /// <summary>
        /// 是否需要跳转数据库
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <returns></returns>
        private static int IsPageUrlDBAccess(string pageUrl)
        {
            int isPageUrlDBAccess = 0;
            DataTable dt = GetDBAccessPageUrlAllByCache();
            // True when any database other than 1 maps this page or one of its parent folders.
            string cond = string.Format(" 1=1 {0} and dBAccessID NOT IN(1)", ConvertConditionNew(pageUrl));
            DataRow[] dr = dt.Select(cond, "PageUrl desc");
            if (dr.Length > 0)
            {
                isPageUrlDBAccess = 1;
            }return isPageUrlDBAccess;
        }

        /// <summary>
        /// Same lookup as GetConnectionStringByCache, but done by a stored procedure that receives
        /// the filter text. The first column of the first row is decrypted, and with no row the
        /// main connection is used.
        /// </summary>
        private static string GetConnectionStringByProc(string pageUrl, string dBAccessID)
        {
            SqlConnection myCon = new SqlConnection(SysConfig.ConnectionString);
            string conditon = ConvertCondition(pageUrl, "A");
            try
            {
                if (myCon.State == ConnectionState.Closed) myCon.Open();
                SqlCommand cmd = new SqlCommand("System_DBAccessPageUrl_Select", myCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Condition", System.Data.SqlDbType.VarChar, 2000).Value = conditon;
                cmd.Parameters.Add("@DBAccessID", System.Data.SqlDbType.BigInt, 8).Value = dBAccessID;
                SqlDataReader dr = cmd.ExecuteReader();
                string strConnString = SysConfig.ConnectionString;
                if (dr.Read())
                {
                    strConnString = PublicFuction.Decrypt(dr[0].ToString());
                }
                if (!dr.IsClosed) dr.Close();

                WriteLog("OK.txt", SysConfig.ConnectionString, "exec System_DBAccessPageUrl_Select @Condition='" + conditon + "',@DBAccessID=" + dBAccessID, null);

                return strConnString;
            }
            catch (Exception ex)
            {
                WriteLog("Error.txt", SysConfig.ConnectionString, "exec System_DBAccessPageUrl_Select @Condition='" + conditon + "',@DBAccessID=" + dBAccessID, ex);
                throw ex;
            }
            finally
            {
                if (myCon != null && myCon.State == ConnectionState.Open)
                {
                    myCon.Close();
                    myCon.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <returns></returns>
        public DBAccess[] GetPowerDBList(long userID)
        {
            // Lists the companies the user reaches through their houses that also have a routing
            // configuration. Each item carries the config id and department name, and no
            // connection string.
            List<DBAccess> list = new List<DBAccess>();
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, string.Format(@" SELECT DISTINCT D.DepartmentID,D.DepartmentName,D.OrderStr,E.SubConnConfigID,A.OperatorCode 
                           FROM CRM_OperatorHouse A WITH(NOLOCK)  
                          LEFT JOIN CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID 
                          LEFT JOIN System_Department C WITH(NOLOCK) ON C.ID = B.DepartmentID  
                          LEFT JOIN System_Department D WITH(NOLOCK) ON C.CompanyID = D.DepartmentID  
                          LEFT JOIN System_Route_Company E WITH(NOLOCK) ON E.ComPanyId = D.DepartmentID 
                          LEFT JOIN System_Route_DBConfig F WITH(NOLOCK) ON F.ID = E.SubConnConfigID  
                        WHERE D.DepartmentName IS NOT NULL AND E.SubConnConfigID IS NOT NULL
                         AND  A.OperatorCode = {0} Order By D.OrderStr", userID));
            DBAccess db;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                db = new DBAccess();
                db.DBAccessID = long.Parse(dr["SubConnConfigID"].ToString());
                db.DBAccessName = dr["DepartmentName"].ToString();
                list.Add(db);
            }
            return list.ToArray();
        }

        //搜公司表提取分公司ID和对应的数据库IP，以备之后的后续数据库连接之用

        #region ---资金系统需要同时查询不同分公司，故提取系统配置好的分公司
        public DBAccess[] GetRouteDBList(long userID)
        {

            // Filled once from the company routing tables and shared by all users, so the result
            // does not depend on the argument. One config id can appear once for each company that
            // uses it.
            if (_dbRouteList != null && _dbRouteList.Length > 0)
            {
                return _dbRouteList;
            }
            List<DBAccess> list = new List<DBAccess>();
            string sql = @"
                        SELECT DISTINCT a.SubConnConfigID,a.CompanyID,c.DepartmentName
                        FROM System_Route_Company a WITH(NOLOCK)
                        INNER JOIN System_Route_DBConfig b WITH(NOLOCK) ON a.SubConnConfigID=b.ID
                        INNER JOIN dbo.System_Department c WITH(NOLOCK) ON a.CompanyID=c.DepartmentID
                        ";
            DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, sql);
            DBAccess db;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                db = new DBAccess();
                db.DBAccessID = PublicFuction.CNullToInt(dr["SubConnConfigID"]);
                db.DepartmentID = PublicFuction.CNullToStr(dr["CompanyID"]);
                db.DBAccessName = PublicFuction.CNullToStr(dr["DepartmentName"]);
                list.Add(db);
            }
            _dbRouteList = list.ToArray();
            return _dbRouteList;

        }
        #endregion//提取配置好的公司

        /// <summary>
        /// 路由数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetRouteDBCompanyList(long userID, string subConnStr)
        {
            DataTable dt = new DataTable();
            //连接SubConnStr的数据库
            string decStr = PublicFuction.Decrypt(subConnStr);
            SqlConnection myCon = new SqlConnection(decStr);
            string sql = @"
                        SELECT DISTINCT D.DepartmentID,D.DepartmentName,D.OrderStr
                        FROM CRM_OperatorHouse A WITH(NOLOCK)  
                        LEFT JOIN CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID 
                        LEFT JOIN System_Department C WITH(NOLOCK) ON C.ID = B.DepartmentID  
                        LEFT JOIN System_Department D WITH(NOLOCK) ON C.CompanyID = D.DepartmentID
                        WHERE D.DepartmentName IS NOT NULL AND ISNULL(b.IsDelete,0)=0
                        AND A.OperatorCode = " + userID + @"
                        ORDER By D.OrderStr
                        ";
            DataSource.Query(myCon, sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取数据库链接地址
        /// </summary>
        /// <param name="dbId">为空则默认主库</param>
        /// <param name="dbType">1业主权限/2资产权限,为空的则默认主库</param>
        /// <param name="IsRead">是否读操作(读写分离)</param>
        /// <returns></returns>
        public static string GetServerConnString(string dbId = "",string dbType="",bool IsRead =false)
        {
            string IdbId = string.Empty;
            string slaveId = string.Empty;
            //当未指定数据源ID时，默认设置成主库1和业主权限1
            if (string.IsNullOrEmpty(dbId))
            {
                IdbId = "1";
                dbType = "1";
            }
            else
            {
                IdbId = dbId.ToString();
                if (string.IsNullOrEmpty(dbType)||dbType=="0")
                {
                    //当指定了数据源ID，却没有text的数据库跳转类型，则默认设置成1业主权限
                    dbType = "1";
                }
            }
            bool isReadDB = false;
            bool isMaster = false;
            // A replica is used only when the read rule is on and the caller asked for a read.
            // Otherwise the master is always used.
            if (!ReadRule.Instance.isUsingReadDB())
            {
                //不是读写从库的情况下，全部走主库
                isReadDB = false;
            }
            else
            {
                isReadDB =IsRead;//是否读操作(读写分离)
            }
            string connStr = string.Empty;
            bool needDecryptStr = true;

            if (isReadDB)
            {
                // When no active replica is configured for this master and type, the read falls
                // back to the master.
                slaveId = GetSlaveDbId(IdbId, dbType);
                if (!string.IsNullOrEmpty(slaveId))
                {
                    connStr = GetSlaveConnString(slaveId);
                    isMaster = false;
                    needDecryptStr = true;
                }
                else
                {
                    connStr = GetMasterConnString(IdbId, dbType);
                    isMaster = true;
                    // For master 1 with type 1, GetMasterConnString returns the configured main
                    // string, which is already plain text, so it is not decrypted. Every other
                    // result comes from stored encrypted text. For example, ("4","",true) with two
                    // active replicas 7 and 9 for master 4, type 1, picks one of them at random
                    // and decrypts its stored string.
                    if (IdbId == "1" && dbType == "1")
                    {
                        needDecryptStr = false;
                    }
                    else
                    {
                        needDecryptStr = true;
                    }
                }
            }
            else
            {
                connStr = GetMasterConnString(IdbId, dbType);
                isMaster = true;
                if (IdbId == "1" && dbType == "1")
                {
                    needDecryptStr = false;
                }
                else
                {
                    needDecryptStr = true;
                }
            }

            if (needDecryptStr)
            {
                return PublicFuction.Decrypt(connStr);
            }
            else
            {
                return connStr;
            }
        }

        #region //获取从库信息
        public static string GetSlaveDbId(string masterDbId, string dbType)
        {
            string slaveDbId = string.Empty;

            // The relation table is read once and cached, even when empty. Later changes to
            // replicas need an application restart.
            IList<MasterSlaveRelation> list = new List<MasterSlaveRelation>();
            //优先取缓存
            if (masterSlaveRelationList != null)
            {
                list = masterSlaveRelationList;
            }
            else
            {
                string sql = string.Format(@"select * from [System_DBMasterSlaveRelation] a WITH(NOLOCK) ");
                DataSet ds = ExecuteDataSet(SysConfig.ConnectionString, sql);
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MasterSlaveRelation model = new MasterSlaveRelation();
                        model.Id = Int32.Parse(dr["Id"].ToString());
                        model.MasterDbId = Int32.Parse(dr["MasterDbId"].ToString());
                        model.SlaveDbId = Int32.Parse(dr["SlaveDbId"].ToString());
                        model.DBType = Int32.Parse(dr["DBType"].ToString());
                        // Any positive IsUse counts as active. Rows with a non-numeric value in
                        // any parsed column make Int32.Parse throw.
                        int IsUse = Int32.Parse(dr["IsUse"].ToString());
                        if (IsUse > 0)
                        {
                            model.IsUse = true;
                        }
                        else
                        {
                            model.IsUse = false;
                        }
                        list.Add(model);
                    }
                }
                //设置缓存
                masterSlaveRelationList = list;
            }

            // Both ids must be numeric text. These came from GetServerConnString, which has
            // already replaced empty values with "1".
            int iMasterDbId = Int32.Parse(masterDbId);
            int iDBType = Int32.Parse(dbType);

            var queryList = list.Where(t => t.MasterDbId == iMasterDbId)
                                .Where(t => t.DBType == iDBType)
                                .Where(t => t.IsUse == true)
                                .ToList();

            if (queryList.Count > 0)
            {
                //从符合条件末取一个数据库
                Random r = new Random();
                int num = r.Next(0, queryList.Count);
                slaveDbId = queryList[num].SlaveDbId.ToString();
            }

            return slaveDbId;
        }

        /// <summary>
        /// 获取从库的连接字符串
        /// </summary>
        /// <param name="dbId"></param>
        private static string GetSlaveConnString(string dbId)
        {
            string connString = string.Empty;

            // Replica connection strings are loaded once and returned still encrypted.
            // GetServerConnString decrypts them.
            IList<DBAccess> list = new List<DBAccess>();
            //优先取缓存
            if (slaveDbAccessList != null)
            {
                list = slaveDbAccessList;
            }
            else
            {
                string sql = string.Format("select * from System_ParamValue WITH(NOLOCK) where ParamTypeID = 90100587");
                SqlConnection myCon = new SqlConnection(SysConfig.ConnectionString);
                DataTable dt = new DataTable();
                DataSource.Query(myCon, sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        DBAccess dpu = new DBAccess();
                        dpu.DBAccessID = Int32.Parse(dr["ParamValueID"].ToString());
                        dpu.DBAccessName = dr["ParamValueName"].ToString();
                        dpu.ConnStr = dr["ParamValue"].ToString();
                        list.Add(dpu);
                    }
                }
                //设置缓存
                slaveDbAccessList = list;
            }

            int iDbId = Int32.Parse(dbId);
            var ret = list.Where<DBAccess>(t => t.DBAccessID == iDbId).FirstOrDefault();

            if (ret != null)
            {
                connString = ret.ConnStr;
            }

            // An empty string is returned when the id is not among the cached replica entries.
            return connString;
        }
        #endregion

        #region //获取主库信息
        /// <summary>
        /// 获取主库连接字符串
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static string GetMasterConnString(string dbId, string dbType)
        {
            // Database 1 uses the configured main connection for every type except "3". That
            // string is plain text, unlike the others, which come from stored encrypted values.
            if (dbId == "1" && dbType != "3")
                return SysConfig.ConnectionString;

            string conn = string.Empty;
            switch (dbType)
            {
                case "1":
                    conn = GetConnString_DBTypeA(dbId);
                    break;
                default:
                    conn = GetConnString_DBTypeB(dbId, dbType);
                    break;
            }
            return conn;
        }

        /// <summary>
        /// 根据DBAccessID获取链接字符串
        /// 主库，显示页面可以根据主库的业主权限(type=1)来访问相应的DB
        /// </summary>
        /// <param name="dbId"></param>
        private static string GetConnString_DBTypeA(string dbId)
        {
            // Parameter-table connection strings are cached once and returned encrypted. An id
            // that is not found falls back to the configured main connection.
            IList<DBAccess> list = new List<DBAccess>();
            //优先取缓存
            if (masterDbAccessList != null)
            {
                list = masterDbAccessList;
            }
            else
            {
                string sql = string.Format(@"select ParamValueID,ParamValueName,ParamValue from System_ParamValue WITH(NOLOCK) where ParamTypeID = '90100585'");
                SqlConnection myCon = new SqlConnection(SysConfig.ConnectionString);
                DataTable dt = new DataTable();
                DataSource.Query(myCon, sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        DBAccess dpu = new DBAccess();
                        dpu.DBAccessID = Int32.Parse(dr["ParamValueID"].ToString());
                        dpu.DBAccessName = dr["ParamValueName"].ToString();
                        dpu.ConnStr = dr["ParamValue"].ToString();
                        list.Add(dpu);
                    }
                }
                //设置缓存
                masterDbAccessList = list;
            }
            int iDbId = PublicFuction.CNullToInt(dbId);
            var ret = list.Where<DBAccess>(t => t.DBAccessID == iDbId).FirstOrDefault();

            if (ret != null)
            {
                return ret.ConnStr;
            }
            //默认为主库
            else
                return SysConfig.ConnectionString;
        }

        /// <summary>
        /// 根据DBAccessID和数据类型获取链接字符串
        /// 主库，根据DBType数据权限类型获取相应的链接字符串
        /// </summary>
        /// <param name="dbId"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static string GetConnString_DBTypeB(string dbId, string dbType)
        {
            // Module connections are cached once. The first one matching both type and id is
            // returned, and an empty string when none does.
            IList<DBModule> list = new List<DBModule>();
            //优先取缓存
            if (dbTypeAccessList != null)
            {
                list = dbTypeAccessList;
            }
            else
            {
                string sql = string.Format(@"select * from System_DBModule WITH(NOLOCK)");
                SqlConnection myCon = new SqlConnection(SysConfig.ConnectionString);
                DataTable dt = new DataTable();
                DataSource.Query(myCon, sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        DBModule model = new DBModule();
                        model.DBType = Int32.Parse(dr["DBType"].ToString());
                        model.DBAccessID = Int32.Parse(dr["DBAccessID"].ToString());
                        model.DBConn = dr["DBConn"].ToString();
                        list.Add(model);
                    }
                }
                //设置缓存
                dbTypeAccessList = list;
            }
            int idbId = PublicFuction.CNullToInt(dbId);
            int idbType = PublicFuction.CNullToInt(dbType);

            var ret = list.Where(t => t.DBType == idbType)
                          .Where(t => t.DBAccessID == idbId)
                          .FirstOrDefault<DBModule>();
            string conn = string.Empty;
            if (ret != null)
            {
                conn = ret.DBConn;
            }
            return conn;
        }
        #endregion

        public static DBAccess[] _dbRouteList = new List<DBAccess>().ToArray();

        /// <summary>
        /// Keeps a connection chosen by precinct in the session with a short expiry.
        /// GetConnectionString uses it ahead of URL mapping while it is valid.
        /// </summary>
        public class CONN_ROUTE
        {
            public static string CONN_STRING
            {
                // Returns null when there is no context, no session or no stored string.
                get
                {
                    if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["CONN_STRING"] != null)
                        return HttpContext.Current.Session["CONN_STRING"].ToString();
                    else
                        return null;
                }
            }

            /// <summary>
            /// Removes both the connection and its expiry, so IsRouteConn becomes false at once.
            /// </summary>
            public static void Clear()
            {
                if (HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    if (HttpContext.Current.Session["CONN_STRING"] != null)
                        HttpContext.Current.Session.Remove("CONN_STRING");
                    if (HttpContext.Current.Session["CONN_STRING_TIME"] != null)
                        HttpContext.Current.Session.Remove("CONN_STRING_TIME");
                }
            }
            /// <summary>
            /// 主从库时间，由于cache在两套服务器上都更改了dbaccessurl,会导致数据库跳转缓存在主库中，因此通过静态变量替换
            /// </summary>
            public static bool IsRouteConn
            {
                // True only while a connection and its expiry time are both in session and the
                // current time has not passed that expiry.
                get
                {
                    if (HttpContext.Current != null)
                    {
                        if (HttpContext.Current.Session != null && HttpContext.Current.Session["CONN_STRING"] != null)
                        {

                            if (HttpContext.Current.Session["CONN_STRING_TIME"] != null && !string.IsNullOrEmpty(HttpContext.Current.Session["CONN_STRING_TIME"].ToString()))
                            {
                                if (DateTime.Now <= (DateTime)HttpContext.Current.Session["CONN_STRING_TIME"])
                                {
                                    return true;
                                }
                            }
                            
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// 根据物业小区编码设置数据库连接跳转缓存
            /// </summary>
            /// <param name="precinctShortName"></param>
            /// <returns></returns>
            public static bool SetPrecinctConnString(string precinctShortName)
            {
                // Looks up the connection string of the precinct's first configured
                // sub-connection. If found, it is stored as is in session, valid for one minute
                // from now, and true is returned.
                string str = "";
                string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WITH(NOLOCK)
                            WHERE ID = (
	                            SELECT TOP 1 A.SubConnConfigID FROM Wygl_System_SubPrecinctConfig A WITH(NOLOCK)                         
                                WHERE A.PrecinctShortName = @PrecinctShortName
                            )";
                ParameterList para = new ParameterList();
                para.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
                DataTable dt = new DataTable();
                DataSource.Query(sql, para, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
                    HttpContext.Current.Session["CONN_STRING"] = str;
                    // The expiry is stored as a DateTime. For example, a value set at time T is
                    // honored through T plus one minute and ignored after that.
                    HttpContext.Current.Session["CONN_STRING_TIME"] = DateTime.Now.AddMinutes(1);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 根据物业小区编码获取对应的数据库连接字符串
            /// </summary>
            /// <param name="precinctShortName"></param>
            /// <returns></returns>
            public static DataTable GetPrecinctConnString(string precinctShortName)
            {
                // Same lookup as SetPrecinctConnString, but it returns the RouteUrl column as a
                // table and does not touch the session. An unknown precinct gives an empty table.
                string sql = @"SELECT RouteUrl FROM Wygl_System_SubConnConfig WITH(NOLOCK)
                            WHERE ID = (
	                            SELECT TOP 1 A.SubConnConfigID FROM Wygl_System_SubPrecinctConfig A  WITH(NOLOCK)                         
                                WHERE A.PrecinctShortName = @PrecinctShortName
                            )";
                ParameterList para = new ParameterList();
                para.addParameter("@PrecinctShortName", SqlDbType.VarChar, 500, precinctShortName);
                DataTable dt = new DataTable();
                DataSource.Query(sql, para, dt);
                return dt;
            }
        }
    }
}
