/*
 * Synchronises meter records with a remote energy-metering HTTP service and imports that service's
 * readings into local meter-degree records. Meter rows arrive as XML or as an ID list and are
 * mapped to MeterInfo objects. They are wrapped in an envelope with a fixed system ID and a Unix
 * timestamp, serialised to JSON and posted through DoPostJson. DoPostJson attaches a token from
 * the static tokenDic cache and logs in through GetToken when the cached token is missing or older
 * than the lifetime the last login reported; each API method drops that cache entry on a 401 code,
 * so the next call logs in again. RunTaskForGetUasge drives the import: for each active water or
 * electricity meter it fetches usage via GetMeterUsage and stores the last returned reading
 * through a stored procedure. The base URL and the login credentials are read from system
 * parameters on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Net.NetworkInformation;
using System.Net;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using BelleRia;
using BelleRia.Ado;
using System.Xml;
using BelleRia.Base;
using Newtonsoft.Json.Serialization;

namespace WyglClass.Charge
{
    /// <summary>
    /// Members use only the static token cache and local variables, so an instance holds no state
    /// of its own, and creating a fresh instance per meter, as RunTaskForGetUasge does, changes
    /// nothing.
    /// </summary>
    public class GARVENIAMeterSync
    {
        /// <summary>
        /// Process-wide token cache shared by every instance, and only the single key "key" is ever
        /// used. DoPostJson fills or replaces the entry, and every API method removes it on a 401
        /// response so that the following request performs a fresh login.
        /// </summary>
        public static Dictionary<string, GARVENIAToken> tokenDic =new Dictionary<string, GARVENIAToken>();
        /// <summary>
        /// Token lifetime in seconds, taken from the last successful login. It starts at 0, so
        /// until a login succeeds any cached token counts as expired and every request logs in
        /// first. Example: a token cached at 10:00:00 with expire 7200 is reused while the current
        /// time is before 12:00:00.
        /// </summary>
        static int expire = 0;
        public static string GetTimeStamp()
        {
            // Seconds since the Unix epoch in UTC, rounded to a whole number by Convert.ToInt64
            // and sent as text. Example: 90.6 seconds past the epoch gives "91".
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();

        }
      
        /// <summary>
        /// 获取登录token
        /// </summary>
        /// <returns></returns>
        public static string GetToken()
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr=string.Empty;
            string resultXml =string.Empty ;
            // Item 1 of this parameter group is the base URL shared by all requests in this class;
            // items 2 and 3 below supply the login username and password.
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            string token = string.Empty;
            LoginReqEntity loginReq = new LoginReqEntity();
            loginReq.timestamp = GetTimeStamp();
            loginReq.sysID = "XSC";
            loginReq.sysName = "XSC";
            UserEntity user =new UserEntity();
            user.username = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "2"));
            user.password = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "3"));
            loginReq.data = user;
            parmStr = jss.Serialize(loginReq).Replace("\\u003e", ">");
            try
            {

                // With no base URL configured nothing is sent, resultXml stays empty, and the
                // method returns an empty token without logging a failure.
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/sys/login";
                    new SystemOperationLog().add("中节能能耗采集登录获取签名接口请求地址:" + baseUrl);
                    // The password is masked before the body is logged. An empty password logs the
                    // raw body instead, because string.Replace throws on an empty search string.
                    string logParmStr = string.IsNullOrEmpty(user.password) ? parmStr : parmStr.Replace(user.password, "******");
                    new SystemOperationLog().add("中节能能耗采集登录获取签名接口请求参数:" + logParmStr);
                    // Passing isLogin as true keeps DoPostJson from adding a token header and from
                    // calling back into GetToken, which would otherwise recurse.
                    resultXml = DoPostJson(parmStr, baseUrl,true);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    LoginRespEntity RespEntity = JsonConvert.DeserializeObject<LoginRespEntity>(resultXml);
                    // Only code 0 counts as a successful login. The token is returned, and its
                    // lifetime goes into the static expire field, which DoPostJson then uses to
                    // age the cached entry.
                    if (RespEntity.code.Equals(0))
                    {
                         token = RespEntity.token;
                        expire = RespEntity.expire;
                        // The token is masked in the logged response for the same reason as the
                        // password, with the same fallback when it is empty.
                        string logResult = string.IsNullOrEmpty(token) ? resultXml : resultXml.Replace(token, "******");
                        new SystemOperationLog().add("中节能能耗采集登录获取签名接口成功:" + logResult);

                    }
                    else
                    {
                        new SystemOperationLog().add("中节能能耗采集登录获取签名接口失败:" + resultXml);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed here, including a body that is not JSON,
                // such as the error text DoPostJson returns; the method then returns whatever
                // token holds.
                new SystemOperationLog().add("中节能能耗采集登录获取签名接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能能耗采集登录获取签名接口处理异常:" + ex.Message);
            }
            // An empty string means no token was obtained, and DoPostJson still caches that empty
            // value and sends it as the header.
            return token;
        }
        /// <summary>
        /// 新增中节能表计信息
        /// </summary>
        public string MeterInsert(string MeterXmlTable) {
            string returnMsg = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            // The input must be well-formed XML, because LoadXml is outside any try and its
            // exception leaves the method. Every element named Item anywhere in the document
            // becomes one candidate meter.
            xmlDoc.LoadXml(MeterXmlTable);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
            List<MeterInfo> meterList = new List<MeterInfo>();
            // Each Item needs MeterID, MeterName, MeterTypeID, Dynameter, IsUsing and Position
            // children. A missing one makes SelectSingleNode return null, and the read throws out
            // of the whole call; only a missing HouseID is absorbed, by the try below.
            for (int i = 0; i < nodeList.Count; i++)
            {
                //P、G、F，J是总表结尾的排除掉
                string MeterID = nodeList[i].SelectSingleNode("MeterID").InnerText.Trim();
                // The suffix test is case-sensitive and runs on the trimmed ID, so "M01J" is
                // skipped while "M01j" is still sent.
                if (MeterID.EndsWith("J") || MeterID.EndsWith("F")|| MeterID.EndsWith("P")|| MeterID.EndsWith("G"))
                {
                    continue;
                }
                
                MeterInfo meterinfo = new MeterInfo();
                //查找表计对应小区id
                try
                {
                    // The query climbs from the house to its building (BuildingID, or 0 when null)
                    // and takes that building row's ResID as the region code. Only the first row
                    // is used, and with no match regionCode keeps its default. Any exception,
                    // including a missing HouseID element, sets it to an empty string.
                    if (!string.IsNullOrEmpty(nodeList[i].SelectSingleNode("HouseID").InnerText.Trim()))
                    { string sql = @"
                        select ResID from Crm_HouseInfo where ID in(
                        select isnull(b.BuildingID,0) BuildingID
                        from CRM_HouseInfo b with(nolock)
                        where b.ID=@HouseID)";
                        System.Data.DataTable dt = new System.Data.DataTable();
                        ParameterList pl = new ParameterList();
                        pl.addParameter("@HouseID", SqlDbType.VarChar, 50, nodeList[i].SelectSingleNode("HouseID").InnerText.Trim());
                        DataSource.Query(sql, pl, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            meterinfo.regionCode = PublicFuction.CNullToStr( dt.Rows[0][0]);

                        }
                    }
                }
                catch (Exception ex) { meterinfo.regionCode = ""; }
                
                // devNo repeats the trimmed MeterID already checked above, so the suffix rule and
                // the value sent agree.
                meterinfo.devNo = nodeList[i].SelectSingleNode("MeterID").InnerText.Trim();
                meterinfo.devName = nodeList[i].SelectSingleNode("MeterName").InnerText.Trim();
                meterinfo.type = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("MeterTypeID").InnerText);
                //表计类型为水表和电表才推送，其他类型不推送
                if (!(meterinfo.type == 1 || meterinfo.type == 2))
                {
                    // The region lookup above runs before this type filter, so the database is
                    // queried even for meters that are then dropped here.
                    continue;
                }
                int metertype = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("MeterTypeID").InnerText);
                // Remaps local types to the service's categories listed below: local 1 stays 1
                // (electricity) and local 2 becomes 0 (water). Example: MeterTypeID 2 passes the
                // filter and is sent as type 0.
                if (metertype != 1)
                {//用能类别（0.耗水，1.耗电，3.总水，4.总电）
                    meterinfo.type = 0;
                }
                meterinfo.rate = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("Dynameter").InnerText);
                meterinfo.state = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("IsUsing").InnerText);
                meterinfo.instLocation = nodeList[i].SelectSingleNode("Position").InnerText.Trim();
                meterList.Add(meterinfo);


            }
            #region 接口请求
            // When every Item was filtered out, no request is made and an empty string is
            // returned, the same value a successful push returns.
            if(meterList.Count==0)
                return "";
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr=string.Empty;
            string resultXml = string.Empty;          
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            RequetEntity meterInfo = new RequetEntity();
            meterInfo.data = meterList;
            meterInfo.sysID = "XSC";
            meterInfo.sysName = "XSC";
            meterInfo.timestamp = GetTimeStamp();
            // The envelope carries the whole meter list in one request, so the service accepts or
            // rejects the batch as a unit from this method's point of view.
            parmStr = jss.Serialize(meterInfo).Replace("\\u003e", ">");

            try
            {
               
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/meter/insert";
                    new SystemOperationLog().add("中节能能耗采集新增表计接口请求地址:" + baseUrl);
                    new SystemOperationLog().add("中节能能耗采集新增表计接口请求参数:" + parmStr);
                    // DoPostJson adds the token header itself, logging in first when the cache is
                    // empty or stale.
                    resultXml = DoPostJson(parmStr, baseUrl);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    ResponseEntity RespEntity = JsonConvert.DeserializeObject<ResponseEntity>(resultXml);
                    // Success here is judged by an empty message, not by code. A 401 code is
                    // recognised only when the response also carries a message.
                    if (string.IsNullOrEmpty(RespEntity.message))
                    {
                        new SystemOperationLog().add("中节能能耗采集新增表计接口请求成功:" + resultXml);

                    }
                    else if(RespEntity.code.Equals(401))
                    {
                        // Removing the cache entry makes the next DoPostJson call log in again.
                        // This request is not retried, and the caller gets the text back instead.
                        tokenDic.Remove("key");
                        returnMsg += "token失效，请重新请求";
                        new SystemOperationLog().add("token失效，请重新请求:" + resultXml);
                    }
                    else
                    {

                        returnMsg +=  RespEntity.message;
                        new SystemOperationLog().add("中节能能耗采集新增表计接口请求失败:" + resultXml);

                    }
                }
            }
            catch (Exception ex)
            {
                // Also reached when DoPostJson returned error text instead of JSON, because
                // deserialising that text throws. The exception message is then appended to the
                // return value.
                returnMsg += ex.Message; new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + ex.Message);
            }
            #endregion
            // An empty return covers success, nothing to send, no base URL, and an empty response.
            // Any other text describes the failure.
            return returnMsg;
        }
        /// <summary>
        /// 修改中节能表计信息
        /// </summary>
        /// <returns></returns>
        public string MeterUpdate(string MeterXmlTable)
        {
            string returnMsg = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(MeterXmlTable);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
            List<MeterInfo> meterList = new List<MeterInfo>();
            // Unlike MeterInsert there is no suffix exclusion, so every Item of type 1 or 2 is
            // sent, including IDs that end in J, F, P or G. The same child elements are required,
            // and a missing one throws out of the call.
            for (int i = 0; i < nodeList.Count; i++) {
                MeterInfo meterinfo = new MeterInfo();
                meterinfo.devNo = nodeList[i].SelectSingleNode("MeterID").InnerText.Trim();
                try
                {
                    // This is the same building-based region lookup as in MeterInsert, with the
                    // same empty-string fallback on any exception.
                    if (!string.IsNullOrEmpty(nodeList[i].SelectSingleNode("HouseID").InnerText.Trim()))
                    {
                        string sql = @"
                        select ResID from Crm_HouseInfo where ID in(
                        select isnull(b.BuildingID,0) BuildingID
                        from CRM_HouseInfo b with(nolock)
                        where b.ID=@HouseID)";
                        System.Data.DataTable dt = new System.Data.DataTable();
                        ParameterList pl = new ParameterList();
                        pl.addParameter("@HouseID", SqlDbType.VarChar, 50, nodeList[i].SelectSingleNode("HouseID").InnerText.Trim());
                        DataSource.Query(sql, pl, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            meterinfo.regionCode = PublicFuction.CNullToStr(dt.Rows[0][0]);

                        }
                    }
                }
                catch (Exception ex) { meterinfo.regionCode = ""; }
                
                meterinfo.devName = nodeList[i].SelectSingleNode("MeterName").InnerText.Trim();
                meterinfo.type = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("MeterTypeID").InnerText);
                //表计类型为水表和电表才推送，其他类型不推送
                if (!(meterinfo.type == 1 || meterinfo.type == 2))
                {
                    continue;
                }
                int metertype = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("MeterTypeID").InnerText);
                // The same remapping as in MeterInsert applies: local 1 is sent as 1, and local 2
                // is sent as 0.
                if (metertype != 1)
                {//用能类别（0.耗水，1.耗电，3.总水，4.总电）
                    meterinfo.type = 0;
                }
                meterinfo.rate = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("Dynameter").InnerText);
                meterinfo.state = PublicFuction.CNullToInt(nodeList[i].SelectSingleNode("IsUsing").InnerText);
                meterinfo.instLocation = nodeList[i].SelectSingleNode("Position").InnerText.Trim();
                meterList.Add(meterinfo);
            }
            #region 接口请求
            // No request is made when no Item survives the type filter.
            if (meterList.Count == 0)
                return "";
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr = string.Empty;
            string resultXml = string.Empty;
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            
            RequetEntity meterInfo = new RequetEntity();
            meterInfo.data = meterList;
            meterInfo.sysID = "XSC";
            meterInfo.sysName = "XSC";
            meterInfo.timestamp = GetTimeStamp();
            parmStr = jss.Serialize(meterInfo).Replace("\\u003e", ">");

            try
            {
                
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/meter/update";
                    new SystemOperationLog().add("中节能能耗采集修改表计接口请求地址:" + baseUrl);
                    new SystemOperationLog().add("中节能能耗采集修改表计接口请求参数:" + parmStr);
                    resultXml = DoPostJson(parmStr, baseUrl);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    ResponseEntity RespEntity = JsonConvert.DeserializeObject<ResponseEntity>(resultXml);
                    // The success and 401 rules match MeterInsert: an empty message means success,
                    // and the cache is cleared only when a message accompanies code 401.
                    if (string.IsNullOrEmpty(RespEntity.message))
                    {
                        new SystemOperationLog().add("中节能能耗采集修改表计接口请求成功:" + resultXml);

                    }
                    else if (RespEntity.code.Equals(401))
                    {
                        tokenDic.Remove("key");
                        returnMsg += "token失效，请重新请求";
                        new SystemOperationLog().add("token失效，请重新请求:" + resultXml);
                    }
                    else
                    {
                        returnMsg += RespEntity.message;
                        new SystemOperationLog().add("中节能能耗采集修改表计接口请求失败:" + resultXml);

                    }
                }
            }
            catch (Exception ex)
            {
                returnMsg += ex.Message; new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + ex.Message);
            }
            #endregion
            // Empty means success or nothing sent; otherwise the text holds the service message or
            // the exception message.
            return returnMsg;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public string MeterDelete(List<string> data)
        {
            string returnMsg = string.Empty;
            #region 接口请求
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr = string.Empty;
            string resultXml = string.Empty;
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            
            RequestDelEntity meterInfo = new RequestDelEntity();
            // The IDs are sent exactly as given, with no filtering and no empty-list check. An
            // empty or null list therefore still produces a request whenever a base URL is
            // configured.
            meterInfo.data = data;
            meterInfo.sysID = "XSC";
            meterInfo.sysName = "XSC";
            meterInfo.timestamp = GetTimeStamp();
            parmStr = jss.Serialize(meterInfo).Replace("\\u003e", ">");

            try
            {
               
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/meter/delete";
                    new SystemOperationLog().add("中节能能耗采集删除表计接口请求地址:" + baseUrl);
                    new SystemOperationLog().add("中节能能耗采集删除表计接口请求参数:" + parmStr);
                    resultXml = DoPostJson(parmStr, baseUrl);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    ResponseEntity RespEntity = JsonConvert.DeserializeObject<ResponseEntity>(resultXml);
                    // Success is again an empty message; on 401 the cached token is dropped and
                    // the caller is told to repeat the request.
                    if (string.IsNullOrEmpty(RespEntity.message))
                    {
                        new SystemOperationLog().add("中节能能耗采集删除表计接口请求成功:" + resultXml);

                    }
                    else if (RespEntity.code.Equals(401))
                    {
                        tokenDic.Remove("key");
                        returnMsg += "token失效，请重新请求";
                        new SystemOperationLog().add("token失效，请重新请求:" + resultXml);
                    }
                    else
                    {
                        returnMsg += RespEntity.message;
                        new SystemOperationLog().add("中节能能耗采集删除表计接口请求失败:" + resultXml);

                    }
                }
            }
            catch (Exception ex)
            {
                returnMsg += ex.Message; new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能能耗采集新增表计接口处理异常:" + ex.Message);
            }
            #endregion
            // The same return convention as the insert and update methods applies.
            return returnMsg;
        }
        /// <summary>
        /// 获取表计读数
        /// </summary>
        /// <returns></returns>
        public List<ResponseUsageList> GetMeterUsage(RequsetDataEntity data)
        {
            // The list stays empty on every failure path. An empty result is therefore returned
            // both on errors and when the service has no data.
            List<ResponseUsageList> list = new List<ResponseUsageList>();
            #region 接口请求
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr = string.Empty;
            string resultXml = string.Empty;           
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            RequestUsageEntity requestData = new RequestUsageEntity();
            requestData.data = data;
            requestData.sysID = "XSC";
            requestData.sysName = "XSC";
            requestData.timestamp = GetTimeStamp();
            parmStr = jss.Serialize(requestData).Replace("\\u003e", ">");

            try
            {
                
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/data/readMetering";
                    new SystemOperationLog().add("中节能能耗用户日月用量接口请求地址:" + baseUrl);
                    new SystemOperationLog().add("中节能能耗用户日月用量接口请求参数:" + parmStr);
                    resultXml = DoPostJson(parmStr, baseUrl);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    ResponseUsageEntity RespEntity = JsonConvert.DeserializeObject<ResponseUsageEntity>(resultXml);
                    // Unlike the push methods, success here is code 0.
                    if (RespEntity.code.Equals(0))
                    {
                        list = RespEntity.data.list;
                        new SystemOperationLog().add("中节能能耗用户日月用量接口请求成功:" + resultXml);
                        // When the result spans several pages, a second request asks directly for
                        // the last page, and its list replaces the first page's list; pages in
                        // between are never fetched. Example: totalPage 3 triggers a request with
                        // pageIndex 3, and only page 3's rows are returned.
                        if (RespEntity.data.totalPage > 1)
                        {
                            // This writes into the caller's RequsetDataEntity, so after the call
                            // its pageIndex holds the last page number.
                            data.pageIndex = RespEntity.data.totalPage;
                            requestData = new RequestUsageEntity();
                            requestData.data = data;
                            requestData.sysID = "XSC";
                            requestData.sysName = "XSC";
                            requestData.timestamp = GetTimeStamp();
                            parmStr = jss.Serialize(requestData).Replace("\\u003e", ">");
                            new SystemOperationLog().add("中节能能耗用户日月用量接口请求地址:" + baseUrl);
                            new SystemOperationLog().add("中节能能耗用户日月用量接口请求参数:" + parmStr);
                            resultXml = DoPostJson(parmStr, baseUrl);
                            // If this second request fails or returns a non-zero code, the first
                            // page's rows already held in list are returned at the end.
                            if (!string.IsNullOrEmpty(resultXml))
                            {
                                RespEntity = JsonConvert.DeserializeObject<ResponseUsageEntity>(resultXml);
                                if (RespEntity.code.Equals(0))
                                {
                                    list = RespEntity.data.list;
                                    new SystemOperationLog().add("中节能能耗用户日月用量接口请求成功:" + resultXml);
                                    return list;
                                }
                            }
                        }

                    }
                    else if (RespEntity.code.Equals(401))
                    {
                        // A 401 yields an empty list, and the cleared cache makes the next call
                        // log in again.
                        tokenDic.Remove("key");
                        new SystemOperationLog().add("token失效，请重新请求:" + resultXml);
                    }
                    else
                    {
                        new SystemOperationLog().add("中节能能耗用户日月用量接口请求失败:" + resultXml);

                    }
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add("中节能能耗用户日月用量接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能能耗用户日月用量接口处理异常:" + ex.Message);
            }
            #endregion
            return list;
        }

        /// <summary>
        /// 获取表计读数
        /// </summary>
        /// <returns></returns>
        public List<ResponseUsageListJFPG> GetMeterUsageJFPG(RequsetDataEntity data)
        {
            // Follows the same flow as GetMeterUsage against the pointReading endpoint,
            // deserialising into the JFPG response types, including the jump to the last page.
            List<ResponseUsageListJFPG> list = new List<ResponseUsageListJFPG>();
            #region 接口请求
            JavaScriptSerializer jss = new JavaScriptSerializer();
            SystemParamValue spv = new SystemParamValue();
            string parmStr = string.Empty;
            string resultXml = string.Empty;            
            string baseUrl = PublicFuction.CNullToStr(spv.getParamValue("3035211202", "1"));
            RequestUsageEntity requestData = new RequestUsageEntity();
            requestData.data = data;
            requestData.sysID = "XSC";
            requestData.sysName = "XSC";
            requestData.timestamp = GetTimeStamp();
            parmStr = jss.Serialize(requestData).Replace("\\u003e", ">");

            try
            {
                
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    baseUrl += "/api/outer/data/pointReading";
                    new SystemOperationLog().add("中节能能耗用户JFPG请求地址:" + baseUrl);
                    new SystemOperationLog().add("中节能能耗用户JFPG接口请求参数:" + parmStr);
                    resultXml = DoPostJson(parmStr, baseUrl);
                }
                
                if (!string.IsNullOrEmpty(resultXml))
                {
                    ResponseUsageEntityJFPG RespEntity = JsonConvert.DeserializeObject<ResponseUsageEntityJFPG>(resultXml);
                    if (RespEntity.code.Equals(0))
                    {
                        list = RespEntity.data.list;
                        new SystemOperationLog().add("中节能JFPG请求成功:" + resultXml);
                        if (RespEntity.data.totalPage > 1)
                        {
                            // This also overwrites the caller's pageIndex with the total page
                            // count.
                            data.pageIndex = RespEntity.data.totalPage;
                            requestData = new RequestUsageEntity();
                            requestData.data = data;
                            requestData.sysID = "XSC";
                            requestData.sysName = "XSC";
                            requestData.timestamp = GetTimeStamp();
                            parmStr = jss.Serialize(requestData).Replace("\\u003e", ">");
                            new SystemOperationLog().add("中节能能耗用户JFPG请求地址:" + baseUrl);
                            new SystemOperationLog().add("中节能能耗用户JFPG接口请求参数:" + parmStr);
                            resultXml = DoPostJson(parmStr, baseUrl);
                            if (!string.IsNullOrEmpty(resultXml))
                            {
                                RespEntity = JsonConvert.DeserializeObject<ResponseUsageEntityJFPG>(resultXml);
                                if (RespEntity.code.Equals(0))
                                {
                                    list = RespEntity.data.list;
                                    new SystemOperationLog().add("中节能JFPG请求成功:" + resultXml);
                                    return list;
                                }
                            }
                        }

                    }
                    else if (RespEntity.code.Equals(401))
                    {
                        // A 401 clears the shared cache entry here too, which affects every other
                        // method's next request.
                        tokenDic.Remove("key");
                        new SystemOperationLog().add("JFPGtoken失效，请重新请求:" + resultXml);
                    }
                    else
                    {
                        new SystemOperationLog().add("中节能JFPG接口请求失败:" + resultXml);

                    }
                }
            }
            catch (Exception ex)
            {
                new SystemOperationLog().add("中节能JFPG接口处理异常:" + resultXml);
                new SystemOperationLog().add("中节能JFPG接口处理异常:" + ex.Message);
            }
            #endregion
            return list;
        }
        /// <summary>
        /// 获取中节能表计读数停止任务调度
        /// @function:定时更新中节能表计读数
        /// </summary>
        public void RunTaskForGetUasge()
        {
            SystemParamValue spv = new SystemParamValue();
            // The whole import runs only when item 4 of the parameter group equals 1, and any
            // other value makes the call do nothing.
            int StopState = PublicFuction.CNullToInt(spv.getParamValue("3035211202", "4"));
            if (StopState == 1)
            {//参数设否启用
                // Selects active meters of local type 1 or 2, mapping type 1 to 1 and everything
                // else to 0 for the request. Each row also carries the read date of the meter's
                // newest degree row (highest ID per meter); meters with no degree row still appear
                // through the left join, with a null date.
                string sql = @"select case when a.MeterTypeID=1 then 1 else 0 end MeterTypeID,a.MeterID,a.ID,d.CurrentReadDate from Wygl_Charge_HouseMeter a 
                            left join (select MeterID,CurrentReadDate from Wygl_Charge_HouseMeterDegrees where ID in(select MAX(ID) from Wygl_Charge_HouseMeterDegrees group by MeterID)) d  on a.ID=d.MeterID
                            where a.MeterTypeID in('1','2') and a.IsUsing=1";
                System.Data.DataTable dt = new System.Data.DataTable();
                DataSource.Query(sql, null, dt);
                // One ReturnCode is reused across meters. It is checked only inside the branch
                // that has just called the procedure or set it in the catch, so a value from an
                // earlier meter is not logged again.
                ReturnCode result = new ReturnCode();
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {//按表计查询读数
                        string meterId = PublicFuction.CNullToStr(dt.Rows[i]["MeterID"]);
                        int meterTypeId =PublicFuction.CNullToInt(dt.Rows[i]["MeterTypeID"]);//接入类型（0总水 1总电 2总冷水 3总热水 4总热量 5热表 6蒸汽表 7总气表 8消耗表 9灌溉表 10楼内表）
                        long id = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        DateTime ReadDate = PublicFuction.CNullToDate(dt.Rows[i]["CurrentReadDate"]);
                        RequsetDataEntity data = new RequsetDataEntity();
                        data.commaddress = meterId;
                        // Asks for data from the first day of the previous month, in yyyy-MM-01
                        // form; AddMonths rolls a January run back to December of the prior year.
                        // Pages hold up to 200 rows, starting at page 1.
                        data.datatime = DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01";
                        data.limit = 200;
                        data.pageIndex = 1;
                        data.schemeid = 3;
                        data.type = meterTypeId;

                        // Makes one HTTP request per meter, or two when the result has several
                        // pages, and the meters are processed one after another.
                        List<ResponseUsageList> list = new GARVENIAMeterSync().GetMeterUsage(data);
                        if (list != null && list.Count > 0)
                        {
                            
                                try
                                {
                                    // Only the last row of the returned list is stored. Its endBm,
                                    // converted to decimal, becomes the current degree.
                                    ResponseUsageList respList= list[list.Count-1];
                                    //抄表信息
                                ParameterList pl = new ParameterList();
                                pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
                                pl.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(respList.endBm));
                                // Usage, remaining degree, charge and budget figures are all
                                // passed as 0, and the sale, rent and flag values are 0 as well.
                                pl.addParameter("@UseDegree", SqlDbType.Decimal, 11, 0);
                                pl.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, 0);
                                pl.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, 0);
                                pl.addParameter("@BudgetDegree", SqlDbType.Decimal, 14, 0);
                                pl.addParameter("@BudgetDegreeDiff", SqlDbType.Decimal, 14, 0);
                                // The read date is yesterday's local date, passed as yyyy-MM-dd
                                // text.
                                pl.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")); 
                                // The reader name and user ID come from the SystemUsers static
                                // members at the moment the task runs.
                                pl.addParameter("@ReaderName", SqlDbType.VarChar, 20, SystemUsers.UserName);
                                pl.addParameter("@Remark", SqlDbType.VarChar, 250, "");
                                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                                pl.addParameter("@SaleID", SqlDbType.BigInt, 0, 0);
                                pl.addParameter("@RentID", SqlDbType.BigInt, 0, 0);
                                pl.addParameter("@Flag", SqlDbType.Int, 0, 0);

                                System.Data.DataTable dtResult = new System.Data.DataTable();
                                result = DataSource.RunProc("Charge_HouseMeterDegrees_Add", pl, dtResult);
                                // A code of -100 or lower makes the procedure's result table the
                                // source of the message: when its first row's first column is
                                // positive, the second column becomes Summary.
                                if (result.Code <= -100)
                                {
                                    if (dtResult != null && dtResult.Rows.Count > 0)
                                    {
                                        if (PublicFuction.CNullToInt(dtResult.Rows[0][0]) > 0)
                                        {
                                            result.Summary = dtResult.Rows[0][1].ToString();
                                        }
                                    }
                                }
                                // Clears the parameter list after the call; the list is created
                                // anew for each meter in any case.
                                pl.clareParameters();

                            }
                                catch (Exception ex)
                                {
                                    // Exceptions from reading the list or calling the procedure
                                    // become code -999, so the failure is logged below and the
                                    // loop moves on to the next meter.
                                    result.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                                    result.Code = -999;
                                }

                            // Any code of 0 or below is logged with the meter ID and summary,
                            // while positive codes pass silently.
                            if (result.Code <= 0)
                            {
                                new SystemOperationLog().add("仪表编号【" +meterId + "】读入抄表数据失败；原因:" + result.Summary);
                            }
                           

                        }
                    
                    }

                }
            }
        }


        /// <summary>
        /// Post请求Json
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string DoPostJson(string json, string url,bool isLogin=false)
        {
            // Returns the response body on success and otherwise plain error text, either the
            // status message below or an exception message. Callers tell the two apart only by
            // trying to parse the text as JSON.
            string result = "";
            /*-----------------------------POST---------------------------------*/
            //创建
            byte[] data = Encoding.UTF8.GetBytes(json);
            try
            {
                // Each call builds a new HttpWebRequest, and the UTF-8 byte count sets
                // ContentLength so that it matches the bytes written later.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                //方法POST
                req.Method = "POST";
                //内容长度
                req.ContentLength = data.Length;
                //内容类型
                req.ContentType = "application/json";
                //把Token添加到头信息
                if (!isLogin)
                {
                    string token = string.Empty;
                    // A cached token is reused while its fetch time plus expire seconds is still
                    // in the future. Otherwise GetToken is called, and its result, even an empty
                    // string, replaces the entry, stamped with the current time.
                    if (tokenDic.ContainsKey("key") && tokenDic["key"].dt.AddSeconds(expire)>DateTime.Now)
                    {
                        token = tokenDic["key"].token;

                    }
                    else
                    {
                        GARVENIAToken tok = new GARVENIAToken();
                        tok.dt = DateTime.Now;
                        tok.token = GetToken();
                        // Assigning through the indexer covers an expired entry, and Add covers
                        // the first call; Add alone would throw on an existing key.
                        if (tokenDic.ContainsKey("key")) tokenDic["key"] = tok;
                        else tokenDic.Add("key", tok);

                        token = tok.token;
                    }
                    // The token travels in a custom header named token, not in Authorization.
                    req.Headers.Add("token", token);
                }

                // The body is written after the method, length, type and headers are set, because
                // HttpWebRequest rejects header changes once the request stream is open.
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                // GetResponse throws a WebException for error statuses such as 401 or 500, so this
                // check only sees other non-200 codes, which return a fixed message instead of a
                // body. An HTTP-level 401 therefore reaches callers as exception text, not as a
                // JSON code.
                HttpWebResponse webResponse = (HttpWebResponse)req.GetResponse();
                if (webResponse.StatusCode != HttpStatusCode.OK)
                {
                    string message = String.Format(
                    "POST failed. Received HTTP {0}",
                    webResponse.StatusCode);
                    result = message;
                    webResponse.Close();
                    return result;
                }
                Stream sm = webResponse.GetResponseStream();
                StreamReader sr = new StreamReader(sm);
                // The body is read with the StreamReader's default encoding, which is UTF-8 unless
                // the stream starts with a byte-order mark.
                result = sr.ReadToEnd();
                //关闭
                sr.Close();
                //关闭
                sm.Close();
                //返回结果
                webResponse.Close();
                return result;
            }
            catch (WebException ex)
            {
                // Both catch blocks return only the exception message, so network and HTTP errors
                // reach callers as non-JSON text, and their deserialisation step then throws.
                result = ex.Message;
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }
    }

   
    #region 实体类
    /// <summary>
    /// A cache entry that pairs a token with the local time it was fetched; DoPostJson ages it
    /// against the static expire value.
    /// </summary>
    public class GARVENIAToken
    {
        DateTime _dt;
        string _token;
        public DateTime dt { get => _dt; set => _dt = value; }
        public string token { get => _token; set => _token = value; }
    }
    /// <summary>
    /// The request envelope for meter insert and update. JavaScriptSerializer writes the public
    /// property names as they stand, so data, sysID, sysName and timestamp are the JSON keys the
    /// service receives.
    /// </summary>
    public class RequetEntity
    {
        //请求传递的参数
        List<MeterInfo> _data;
        string _sysID;
        string _sysName;
        string _timestamp;
        public List<MeterInfo> data { get => _data; set => _data = value; }
        public string sysID { get => _sysID; set => _sysID = value; }
        public string sysName { get => _sysName; set => _sysName = value; }
        public string timestamp { get => _timestamp; set => _timestamp = value; }
    }
    /// <summary>
    /// The same envelope for delete, where data is a plain list of meter IDs and not MeterInfo
    /// objects.
    /// </summary>
    public class RequestDelEntity
    {
        //请求传递的参数
        List<string> _data;
        string _sysID;
        string _sysName;
        string _timestamp;
        public List<string> data { get => _data; set => _data = value; }
        public string sysID { get => _sysID; set => _sysID = value; }
        public string sysName { get => _sysName; set => _sysName = value; }
        public string timestamp { get => _timestamp; set => _timestamp = value; }
    }
    #endregion
}
