/*
 * Pulls meter records and meter readings from an external HTTP API one page at a time. It matches
 * each record's linked house codes against the partition databases to pick the database it belongs
 * to, then writes each database's records as one T-SQL batch. SyncMeterData drives the pull:
 * GetMeterData fetches a page, FindMeterData or FindMeterReadingData tag its items with a DbId and
 * add them to MeterAll or MeterReadingAll, and the Insert methods write each database's subset. A
 * run that writes something with no failed batch stores its start time as the next search date.
 * The other public methods pass inbound meter requests to stored procedures, or feed
 * stored-procedure rows to a brabeZa client for accounts, prices, fees, reconciliation and
 * readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Web;

using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Configuration;
using WyglClass.Charge.Entity;
using Newtonsoft.Json;

namespace WyglClass.Charge
{
    public class MeterSync
    {
        /// <summary>
        /// Every failure and every API response in this class is written twice, once through
        /// dbLog.LogMessage and once through dbOperationLog.add. Both loggers are static, so all
        /// instances share them.
        /// </summary>
        private static BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();//自定义的日志类
        private static BelleRia.Ado.SystemOperationLog dbOperationLog = new BelleRia.Ado.SystemOperationLog();//自定义的日志类
        /// <summary>
        /// Grows with every page FindMeterData handles, through a Union with that page's items. The
        /// per-database insert step in SyncMeterData then filters it by DbId.
        /// </summary>
        public List<MeterSyncDataItem> MeterAll = new List<MeterSyncDataItem>();//全局的仪表list
        /// <summary>
        /// Same role as MeterAll for reading items: FindMeterReadingData fills it and SyncMeterData
        /// splits it by DbId.
        /// </summary>
        public List<MeterReadingSyncDataItem> MeterReadingAll = new List<MeterReadingSyncDataItem>();//全局的仪表抄表list

        //在之前的代码里用的都是中文，预防改名称，增加英文
        public Dictionary<string, string> meterType = new Dictionary<string, string>();
        /// <summary>
        /// Maps the API's meterCategory code to the local MeterKindID. The insert SQL indexes it
        /// directly, so a code missing from the map throws KeyNotFoundException before that
        /// database's batch is built.
        /// </summary>
        public Dictionary<string, string> meterCategory = new Dictionary<string, string>();
        /// <summary>
        /// Null until SyncMeterData starts a run. UpdateLastSyncDateTime writes this value, not the
        /// finish time, as the next search date.
        /// </summary>
        private DateTime? syncStartTime;//本次同步开始的时间

        /// <summary>
        /// 同步仪表信息到水务系统
        /// </summary>
        /// <returns></returns>
        public bool SyncMeterData()
        {
            // Passing 0 lets the UsingDBAccess app setting decide whether partition databases are
            // used.
            return SyncMeterData(0);
        }
        /// <summary>
        /// 初始化两个字典
        /// </summary>
        public void InitDictionart()
        {
            //仪表类型：1.冷水表 2.热水表 3 控制水阀 4 能耗表 5 阀控集抄终端 6 排水表
            meterType.Add("1", "1");
            // Keys are the API's meter type codes and values the local MeterTypeID. For example,
            // API type 3 is stored as local 2 and API type 2 as local 5. Codes 1 and 1 map to
            // themselves.
            meterType.Add("3", "2");
            meterType.Add("4", "3");
            meterType.Add("6", "4");
            meterType.Add("2", "5");
            meterType.Add("5", "6");
            //2 - 住宅 , 1 - 商用, 3 - 大楼 , 4 - 市政
            meterCategory.Add("2", "1");
            // API category 2 becomes local 1 and API category 1 becomes local 2. Categories 3 and
            // 4 keep their values.
            meterCategory.Add("1", "2");
            meterCategory.Add("3", "3");
            meterCategory.Add("4", "4");
        }
        /// <summary>
        /// 同步仪表信息到水务系统
        /// </summary>
        /// <param name="usingDBAccess"></param>
        /// <returns></returns>
        public bool SyncMeterData(int usingDBAccess)
        {
            // Any exception that reaches this try ends the run with false, including the ones the
            // Insert methods rethrow. Steps after the failure point do not run, and the search
            // date is not moved.
            try
            {
                // Both dictionaries must be filled before any Insert method runs, because the
                // generated SQL looks up meterType and meterCategory.
                InitDictionart();//初始化两个字典
                bool syncResult = false;//同步的结果
                // The search date moves forward only when at least one batch succeeded
                // (syncResult) and no batch returned false (syncFailed). For example, if database
                // A succeeds and database B fails, the date stays where it was.
                bool syncFailed = false;//是否有库写入失败
                // Captured before the first request, so the stored search date is the moment the
                // run began.
                syncStartTime = DateTime.Now;
                SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
                // The value only gates the run. If parameter "1" is empty, nothing is fetched and
                // the method still returns true. GetMeterData reads the URL again for each
                // request.
                string urlValue = systemParamValue.getParamValue("3035100201", "1");//仪表部分查询API
                if (!string.IsNullOrEmpty(urlValue))
                {
                    // Page 1 of the meter list, 20 items per page. Parameter key "1" selects the
                    // meter URL, and "4" is used below for readings.
                    string returnJson = GetMeterData(1, 20, "1");

                    #region 获取仪表数据
                    // A usingDBAccess of 0 defers to the UsingDBAccess app setting, where a value
                    // above 0 means on. Any other argument decides by itself: for example,
                    // SyncMeterData(-1) turns partition writes off whatever the config says.
                    bool usingDBAccessBool = (usingDBAccess == 0) ? PublicFuction.CNullToInt(System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"]) > 0 : usingDBAccess > 0;
                    DBAccessPageUrl dbApi = new DBAccessPageUrl();//获取分区信息对象
                    // Database ID 1 is left out of both the house matching and the insert loop.
                    // Only the remaining databases can receive synced meters.
                    DBAccess[] dbAccess = dbApi.GetDBAccessAll().Where(item => item.DBAccessID != 1).ToArray();//排除DBAccessID为1的库
                    if (!string.IsNullOrEmpty(returnJson))
                    {
                        // Removes CR/LF pairs, tabs and every space, including spaces inside
                        // string values, before the first page is parsed. The same stripped text
                        // is then passed to FindMeterData.
                        returnJson = returnJson.Replace("\r\n", "").Replace("\t", "").Replace(" ", "");
                        MeterSyncEntity meterSyncEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<MeterSyncEntity>(returnJson);
                        // Only status "100" counts as success. Any other status skips the first
                        // page and every later meter page.
                        if (meterSyncEntity.status == "100")
                        {
                            // Items are collected only when partitioning is on. When it is off,
                            // the pages below are still requested, but their items are not kept.
                            if (usingDBAccessBool) FindMeterData(dbAccess, returnJson); //需要查询满足条件的库名//添加仪表信息入库

                            //获取总页数，并依次循环获取数据
                            int maxPage = PublicFuction.CNullToInt(meterSyncEntity.data.maxPage);
                            for (int curPage = 2; curPage <= maxPage; curPage++)
                            {
                                // Later pages are not status-checked here. FindMeterData parses
                                // and checks each page itself, and a page it cannot handle is
                                // logged there and adds nothing.
                                returnJson = GetMeterData(curPage, 20, "1");
                                if (usingDBAccessBool) FindMeterData(dbAccess, returnJson); //需要查询满足条件的库名//添加仪表信息入库
                            }

                            //判断是否存在分区分库的情况
                            if (usingDBAccessBool)
                            {
                                //将各个库的信息分析,分别入到各个库对应的数据中
                                foreach (var dbAccessItem in dbAccess)
                                {
                                    // Groups the collected items by the DbId FindMeterData
                                    // assigned, compared as a 64-bit number against this
                                    // database's DBAccessID.
                                    List<MeterSyncDataItem> addEntityList = MeterAll.Where(item => PublicFuction.CNullToInt64(item.DbId) == dbAccessItem.DBAccessID).ToList();//需要添加的仪表信息
                                    if (addEntityList.Any())
                                    {
                                        // Each partition keeps its connection string encrypted,
                                        // and it is decrypted here for each database in turn.
                                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(dbAccessItem.ConnStr));//创建连接                              
                                        #region 仪表的业务应用要求分Type类型            
                                        //仪表的业务应用要求分Type类型
                                        List<MeterSyncDataItem> 房屋对应仪表 = addEntityList.Where(item => item.associatedOneHouse == "1").ToList();//一户一表
                                        // Items whose associatedOneHouse is "1" take the per-house
                                        // path and items with "0" take the shared-meter path. Any
                                        // other value lands in neither list, so the item is not
                                        // written.
                                        List<MeterSyncDataItem> 公摊对应仪表 = addEntityList.Where(item => item.associatedOneHouse == "0").ToList();//公摊表
                                        #endregion
                                        //判断执行结果
                                        if (房屋对应仪表.Any()) { if (InsertMeterData(conn, 房屋对应仪表)) syncResult = true; else syncFailed = true; } //房屋对应仪表
                                        // A batch returning false marks the run as failed. An
                                        // exception from either Insert method skips the remaining
                                        // databases and goes straight to the outer catch.
                                        if (公摊对应仪表.Any()) { if (InsertMeterDataDummy(conn, 公摊对应仪表)) syncResult = true; else syncFailed = true; } //公摊对应仪表
                                    }
                                }
                            }
                            else
                            {
                                // Nothing is stored for meters when partitioning is off. The run
                                // goes on to the reading pass below.
                                dbLog.LogMessage("未启用分区");
                                dbOperationLog.add("未启用分区");
                            }
                        }
                    }
                    #endregion
                    #region 处理仪表抄表数据
                    //抄表信息['过滤']          
                    returnJson = GetMeterData(1, 20, "4");//获取抄表数据
                    // The reading pass runs whatever happened in the meter pass. Unlike page 1 of
                    // the meter list, this response is parsed without removing whitespace.
                    if (!string.IsNullOrEmpty(returnJson))
                    {
                        // The same "100" status gate as the meter pass. Any other status skips
                        // every reading page.
                        MeterReadingSyncEntity meterSyncEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<MeterReadingSyncEntity>(returnJson);
                        if (meterSyncEntity.status == "100")
                        {
                            // Tags reading items with a database ID by the same house-code
                            // matching used for meters.
                            if (usingDBAccessBool) FindMeterReadingData(dbAccess, returnJson); //需要查询满足条件的库名

                            //获取总页数，并依次循环获取数据
                            int maxPage = PublicFuction.CNullToInt(meterSyncEntity.data.maxPage);
                            // The same paging as the meter pass: page 1 is already fetched, so
                            // requests start at page 2 and go up to maxPage.
                            for (int curPage = 2; curPage <= maxPage; curPage++)
                            {
                                returnJson = GetMeterData(curPage, 20, "4");
                                if (usingDBAccessBool) FindMeterReadingData(dbAccess, returnJson); ; //需要查询满足条件的库名
                            }

                            //判断是否存在分区分库的情况
                            if (usingDBAccessBool)
                            {
                                //将各个库的信息分析,分别入到各个库对应的数据中
                                foreach (var dbAccessItem in dbAccess)
                                {
                                    // Reading items are split per database by DbId, just as meters
                                    // are above.
                                    List<MeterReadingSyncDataItem> addEntityList = MeterReadingAll.Where(item => PublicFuction.CNullToInt64(item.DbId) == dbAccessItem.DBAccessID).ToList();//需要添加的仪表信息
                                    if (addEntityList.Any())
                                    {
                                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(dbAccessItem.ConnStr));//创建连接                              
                                        #region 仪表的业务应用要求分Type类型            
                                        //仪表的业务应用要求分Type类型
                                        List<MeterReadingSyncDataItem> 房屋对应仪表 = addEntityList.Where(item => item.associatedOneHouse == "1").ToList();//一户一表
                                        // Readings follow the same "1" per-house and "0" shared
                                        // split. The two lists go to InsertMeterReadingData and
                                        // InsertMeterReadingDataDummy.
                                        List<MeterReadingSyncDataItem> 公摊对应仪表 = addEntityList.Where(item => item.associatedOneHouse == "0").ToList();//公摊表
                                        #endregion
                                        //判断执行结果
                                        if (房屋对应仪表.Any()) { if (InsertMeterReadingData(conn, 房屋对应仪表)) syncResult = true; else syncFailed = true; } //房屋对应仪表
                                        // Reading batches feed the same syncResult and syncFailed
                                        // flags, so a failed reading batch also keeps the search
                                        // date from moving.
                                        if (公摊对应仪表.Any()) { if (InsertMeterReadingDataDummy(conn, 公摊对应仪表)) syncResult = true; else syncFailed = true; }//公摊对应仪表
                                    }
                                }
                            }
                            else
                            {
                                // As in the meter pass, readings are fetched but not stored when
                                // partitioning is off.
                                dbLog.LogMessage("未启用分区");
                                dbOperationLog.add("未启用分区");
                            }
                        }
                    }
                    #endregion
                    //需要更新最后同步时间
                    if (syncResult && !syncFailed) UpdateLastSyncDateTime();
                }
                // Reached whether or not any batch was written. False comes only from an
                // exception, so a batch that returns false shows up only as an unchanged search
                // date.
                return true;
            }
            catch (Exception ex)
            {
                // The Insert methods log the details before rethrowing, so this branch only
                // reports failure to the caller.
                return false;
            }


        }

        #region 获取仪表数据
        /// <summary>
        /// 获取仪表数据
        /// </summary>
        /// <param name="curPage">页码</param>
        /// <param name="pageSize">单页数测</param>
        /// <param name="urlValue">url名称</param>
        /// <returns>Json数据</returns>
        public string GetMeterData(int curPage, int pageSize, string urlValue)
        {
            SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
            // Parameter "5" holds the search date that UpdateLastSyncDateTime writes after a
            // successful run. Every page of both passes uses the same date.
            string syncDate = systemParamValue.getParamValue("3035100201", "5");//查询的时间
            if (string.IsNullOrEmpty(syncDate))
            {
                syncDate = "1900-01-01";//统一设置一个比较小的时间，方便获取所有的信息
            }
            // Despite its name, this variable holds the response body or an error text. Because it
            // hides the System.Text.Encoding type name inside this method, the next lines use the
            // fully qualified name.
            string Encoding = "";
            // The body is {searchDate, curPage, pageSize}, with the date normalised to "yyyy-MM-dd
            // HH:mm:ss"; for example, "1900-01-01" is sent as "1900-01-01 00:00:00". This code
            // sits outside the try, so a stored date that DateTime.Parse cannot read throws to the
            // caller.
            string queryJson = JsonConvert.SerializeObject(new { searchDate = DateTime.Parse(syncDate).ToString("yyyy-MM-dd HH:mm:ss"), curPage = curPage, pageSize = pageSize });
            byte[] requestData = System.Text.Encoding.UTF8.GetBytes(queryJson);
            // urlValue is the parameter key, not a URL. Key "1" gives the meter endpoint and key
            // "4" the reading endpoint, and the key also picks the wording of the log messages.
            string urlValueItem = systemParamValue.getParamValue("3035100201", urlValue);//仪表部分查询API
            //HttpWebRequest是一个类不能用New关键字来创建.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(urlValueItem);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            // ContentLength is the number of UTF-8 bytes, not characters, and it has to be set
            // before GetRequestStream opens the body.
            httpWebRequest.ContentLength = requestData.Length;
            //构造Http头信息
            string apitoken = systemParamValue.getParamValue("3035100201", "2");
            // Parameter "2" supplies the token sent as a header, and parameter "3" the secret that
            // is only mixed into the signature.
            string apiSecret = systemParamValue.getParamValue("3035100201", "3");

            httpWebRequest.Headers.Add("apitoken", apitoken);
            // DateTime(1970,1,1) has an unspecified kind, so ToLocalTime treats it as UTC and
            // gives the epoch in local time. Subtracting that from the local DateTime.Now
            // therefore yields milliseconds since the Unix epoch.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Floor drops the fractional milliseconds, so the header is a whole number. For
            // example, one and a half seconds after the epoch gives "1500".
            String apitimestamp = Math.Floor((DateTime.Now - startTime).TotalMilliseconds).ToString();
            httpWebRequest.Headers.Add("apitimestamp", apitimestamp);
            // The signature input joins the secret straight onto the token with no separator. With
            // timestamp 1500, token "t" and secret "s", the hashed text is
            // "apitimestamp=1500&apitoken=ts".
            string sign = Util.MD5_32(string.Format("apitimestamp={0}&apitoken={1}{2}", apitimestamp, apitoken, apiSecret));
            httpWebRequest.Headers.Add("sign", sign);

            // Only the network exchange is inside this try. Errors while building the request,
            // such as a bad date or a missing URL, reach the caller instead.
            try
            {
                using (Stream stream = httpWebRequest.GetRequestStream())
                    stream.Write(requestData, 0, requestData.Length);

                //通过HttpWebRequest请求的GetResponse()方法获取HttpWebResponse对象
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // HttpWebRequest.GetResponse throws WebException for error statuses, so that
                    // case goes to the catch below. This else branch sees only other non-200
                    // answers, and returns a non-empty text that callers will try to parse.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Stream stream = response.GetResponseStream();
                        StreamReader sr = new StreamReader(stream);
                        // The whole body is read at once and logged in full below for every page,
                        // for both meters and readings.
                        Encoding = sr.ReadToEnd();

                        if (urlValue == "1")
                        {
                            dbLog.LogMessage(string.Format("仪表数据同步，调用接口返回值为：{0}", Encoding));
                            dbOperationLog.add(string.Format("仪表数据同步，调用接口返回值为：{0}", Encoding));

                        }
                        else
                        {
                            dbLog.LogMessage(string.Format("抄表数据同步，调用接口返回值为：{0}", Encoding));
                            dbOperationLog.add(string.Format("抄表数据同步，调用接口返回值为：{0}", Encoding));
                        }
                        sr.Close();
                        stream.Close();
                    }
                    else
                    {
                        Encoding = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    }

                    response.Close();
                    return Encoding;
                }

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                if (urlValue == "1")
                {
                    dbLog.LogMessage(string.Format("获取接口仪表数据失败，错误原因：{0}", ex.StackTrace));
                    dbOperationLog.add(string.Format("获取接口仪表数据失败，错误原因：{0}", ex.StackTrace));

                }
                else
                {
                    dbLog.LogMessage(string.Format("获取接口抄表数据失败，错误原因：{0}", ex.StackTrace));
                    dbOperationLog.add(string.Format("获取接口抄表数据失败，错误原因：{0}", ex.StackTrace));
                }
                // Callers treat the empty string as "no data": SyncMeterData skips that pass, and
                // FindMeterData fails to parse it and logs the failure.
                return "";
            }

        }
        /// <summary>
        /// 获取主数据的分区信息，并保存到全局变量中（仪表）
        /// </summary>
        /// <param name="dbAccess">分区库信息</param>
        /// <param name="returnJson">调用接口的返回Json</param>
        /// <returns></returns>
        public string FindMeterData(DBAccess[] dbAccess, string returnJson)
        {
            // Returns a small JSON status {isSuccess, errorMsg}, which SyncMeterData does not
            // read. An exception partway through the page, for example from a null resultList,
            // skips the Union below, so none of that page's items reach MeterAll.
            try
            {
                MeterSyncEntity meterSyncEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<MeterSyncEntity>(returnJson);
                // A page whose status is not "100" still returns isSuccess true but adds nothing.
                if (meterSyncEntity.status == "100")
                {
                    MeterSyncDataList dataList = meterSyncEntity.data;
                    if (dataList != null)
                    {
                        List<MeterSyncDataItem> resultList = dataList.resultList;
                        foreach (MeterSyncDataItem item in resultList)
                        {
                            string associatedHouseId = item.associatedHouseId;//关联的房屋信息
                            StringBuilder sbQueryHouseCode = new StringBuilder();//查询房屋信息的Sql
                            // An item without a linked house gets no DbId, yet the Union below
                            // still adds it to MeterAll. It therefore matches no database when
                            // SyncMeterData splits the list.
                            if (string.IsNullOrEmpty(associatedHouseId))
                            {
                                //没有关联房屋，为无效仪表
                                continue;
                            }
                            else
                            {
                                // Turns the comma list into a SQL IN list after quotes are
                                // doubled. For example, "A,B" becomes IN ('A','B'), and "a'b"
                                // becomes 'a''b'.
                                sbQueryHouseCode.AppendFormat(" SELECT 1 FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE MainDataCode IN ('{0}'); ", SqlSafe(associatedHouseId).Replace(",", "','"));
                                //遍历当前仪表关联的房屋范围内是否在备选的库中都存在
                                foreach (DBAccess dbAccessItem in dbAccess)
                                {
                                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(dbAccessItem.ConnStr));
                                    DataTable dt = new DataTable();
                                    //执行方法
                                    ReturnCode oReturn = DataSource.Query(conn, sbQueryHouseCode.ToString(), null, dt);
                                    // Code 100 is the success value checked for DataSource.Query
                                    // results in this class.
                                    if (oReturn.Code == 100 && dt.Rows.Count > 0)
                                    {
                                        // Every listed house must exist in this database. With
                                        // "A,B,C", a database that finds only A and B returns 2
                                        // rows against 3 codes and is passed over.
                                        if (dt.Rows.Count == associatedHouseId.Split(',').Count())
                                        {
                                            // Stored as text, and read back in SyncMeterData
                                            // through CNullToInt64.
                                            item.DbId = dbAccessItem.DBAccessID.ToString();//找到满足条件的主库ID
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Union adds this page's items and drops any that the item type's equality
                        // treats as already present.
                        MeterAll = MeterAll.Union(resultList).ToList();
                    }
                }
                return JsonConvert.SerializeObject(new { isSuccess = true, errorMsg = "" });
            }
            catch (Exception ex)
            {
                //错误日志
                dbLog.LogMessage(string.Format("获取仪表数据所在的库ID失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("获取仪表数据所在的库ID失败，错误原因：{0}", ex.StackTrace));
                // The error JSON carries the stack trace and nothing from the page, so this page
                // adds nothing to MeterAll.
                return JsonConvert.SerializeObject(new { isSuccess = false, errorMsg = ex.StackTrace });
            }
        }
        /// <summary>
        /// 获取主数据的分区信息，并保存到全局变量中（仪表抄表部分）
        /// </summary>
        /// <param name="dbAccess">分区库信息</param>
        /// <param name="returnJson">调用接口的返回Json</param>
        /// <returns></returns>
        public string FindMeterReadingData(DBAccess[] dbAccess, string returnJson)
        {
            // The same per-item database matching as FindMeterData, applied to reading items and
            // MeterReadingAll. It returns the same {isSuccess, errorMsg} JSON.
            try
            {
                MeterReadingSyncEntity meterSyncEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<MeterReadingSyncEntity>(returnJson);
                if (meterSyncEntity.status == "100")
                {
                    MeterReadingSyncDataList dataList = meterSyncEntity.data;
                    if (dataList != null)
                    {
                        List<MeterReadingSyncDataItem> resultList = dataList.resultList;
                        foreach (MeterReadingSyncDataItem item in resultList)
                        {
                            string associatedHouseId = item.associatedHouseId;//关联的房屋信息
                            StringBuilder sbQueryHouseCode = new StringBuilder();//查询房屋信息的Sql
                            if (string.IsNullOrEmpty(associatedHouseId))
                            {
                                // A reading with no linked house is not matched, but it is still
                                // added to MeterReadingAll with no DbId.
                                continue;
                            }
                            else
                            {
                                //对于抄表信息，对应的房屋信息可能被删除了，所以不一定都有结果。
                                sbQueryHouseCode.AppendFormat(" SELECT 1 FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE MainDataCode IN ('{0}'); ", SqlSafe(associatedHouseId).Replace(",", "','"));
                                //遍历当前仪表关联的房屋范围内是否在备选的库中都存在
                                foreach (DBAccess dbAccessItem in dbAccess)
                                {
                                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(dbAccessItem.ConnStr));
                                    DataTable dt = new DataTable();
                                    //执行方法
                                    ReturnCode oReturn = DataSource.Query(conn, sbQueryHouseCode.ToString(), null, dt);
                                    if (oReturn.Code == 100 && dt.Rows.Count > 0)
                                    {
                                        // All of the reading's listed houses must be found in one
                                        // database. If some were removed, no database passes and
                                        // the reading stays without a DbId.
                                        if (dt.Rows.Count == associatedHouseId.Split(',').Count())
                                        {
                                            item.DbId = dbAccessItem.DBAccessID.ToString();//找到满足条件的主库ID
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Added only after the whole page has been looped over without an
                        // exception.
                        MeterReadingAll = MeterReadingAll.Union(resultList).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                //错误日志
                dbLog.LogMessage(string.Format("获取仪表抄表数据所在的库ID失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("获取仪表抄表数据所在的库ID失败，错误原因：{0}", ex.StackTrace));
                return JsonConvert.SerializeObject(new { isSuccess = false, errorMsg = ex.StackTrace });
            }
            // Also returned for a page whose status is not "100" or whose data is null.
            return JsonConvert.SerializeObject(new { isSuccess = true, errorMsg = "" });
        }
        /// <summary>
        /// 插入仪表信息(一户一表，房屋信息)
        /// </summary>
        /// <param name="conn">连接对象</param>
        /// <param name="addEntityList">需要处理的仪表集合</param>
        /// <returns></returns>
        public bool InsertMeterData(SqlConnection conn, List<MeterSyncDataItem> addEntityList)
        {
            // Builds one T-SQL batch holding every item and runs it once for this database. With
            // XACT_ABORT ON, a runtime error in any item's statements rolls back the whole
            // transaction, so no item in the batch is kept.
            try
            {
                SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
                // Parameter "6" is an account name, used to find @UserID for the operation-log
                // rows this batch may insert.
                string operatorID = systemParamValue.getParamValue("3035100201", "6");//抄表员Account
                StringBuilder sb = new StringBuilder();
                sb.Append(" SET XACT_ABORT ON; BEGIN TRANSACTION ");
                sb.Append(" DECLARE @HouseID INT; ");
                sb.Append(" DECLARE @UserID INT; ");
                // If no user has that account, the SELECT assigns nothing and @UserID stays NULL
                // in the log rows.
                sb.AppendFormat(" SELECT @UserID = UserID FROM dbo.System_Users WITH(NOLOCK) WHERE Account = '{0}'", SqlSafe(operatorID));
                foreach (MeterSyncDataItem item in addEntityList)
                {
                    // This scalar subquery leaves @HouseID NULL when no house has the code. If
                    // more than one house has it, SQL Server raises an error, which aborts the
                    // batch.
                    sb.AppendFormat("SET @HouseID = (SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE MainDataCode = '{0}');", SqlSafe(item.associatedHouseId));//获取房屋ID
                    // Each item takes one of three branches. A new MeterID is inserted. An
                    // existing row with IsFromOtherSystem = 1 is updated. A row created locally is
                    // left alone, and only a log row records the clash.
                    sb.AppendFormat(" IF NOT EXISTS(SELECT 1 FROM Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE MeterID = '{0}') ", SqlSafe(item.meterCode));
                    sb.Append(" BEGIN INSERT INTO dbo.Wygl_Charge_HouseMeter(HouseID,MeterID,MeterTypeID,ChargeID,InstallDate,Dynameter,BaseDegree, ");
                    sb.Append(" MaxDegree,MeterKindID,IsUsing,MeterName,LicenseNumber,IsFromOtherSystem) SELECT @HouseID, ");
                    // meterType[item.meterType] is looked up in C#, so an unmapped code throws
                    // before the SQL runs. InstallDate is DateTime.Now written in the current
                    // culture's default date text.
                    sb.AppendFormat(" '{0}','{1}','{2}','{3}','{4}','{5}'", SqlSafe(item.meterCode), meterType[item.meterType], SqlSafe(item.chargeId), DateTime.Now,
                                                                                 SqlSafe(item.rate), SqlSafe(item.initialReading));
                    // Any status above 0 gives IsUsing 1, and anything else gives 0. The closing 1
                    // sets IsFromOtherSystem, the marker the update branch uses to tell synced
                    // rows from local ones.
                    sb.AppendFormat(" ,'{0}','{1}','{2}','{3}','{4}',1;", SqlSafe(item.backhaul), meterCategory[item.meterCategory], PublicFuction.CNullToInt(item.status) > 0 ? 1 : 0
                                                                                    , SqlSafe(item.meterName), SqlSafe(item.meterNumber));
                    // After the insert, the meter's charge standard is recalculated, with the
                    // second and third charge IDs passed as 0.
                    sb.AppendFormat(" EXEC Charge_Calc_UpdateHouseChargeStandard @MeterID='{0}',@ChargeID='{1}',@ChargeID2=0,@ChargeID3=0; ", SqlSafe(item.meterCode), SqlSafe(item.chargeId));
                    sb.AppendFormat(" END ELSE IF EXISTS(SELECT 1 FROM Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE MeterID = '{0}' AND IsFromOtherSystem = 1) ", SqlSafe(item.meterCode));
                    sb.Append(" BEGIN UPDATE Wygl_Charge_HouseMeter SET HouseID = @HouseID,");
                    sb.AppendFormat(" MeterTypeID = '{0}',ChargeID = '{1}',Dynameter = '{2}', ", meterType[item.meterType], SqlSafe(item.chargeId), SqlSafe(item.rate));
                    sb.AppendFormat(" BaseDegree = '{0}',MaxDegree = '{1}',MeterKindID = '{2}',IsUsing = '{3}', ", SqlSafe(item.initialReading), SqlSafe(item.backhaul),
                                                                                 meterCategory[item.meterCategory], PublicFuction.CNullToInt(item.status) > 0 ? 1 : 0);
                    sb.AppendFormat(" MeterName = '{0}',LicenseNumber='{1}' WHERE MeterID = '{2}' AND IsFromOtherSystem = 1; ", SqlSafe(item.meterName), SqlSafe(item.meterNumber), SqlSafe(item.meterCode));
                    // The update branch runs the same charge-standard procedure, so new and
                    // updated meters both get recalculated.
                    sb.AppendFormat(" EXEC Charge_Calc_UpdateHouseChargeStandard @MeterID='{0}',@ChargeID='{1}',@ChargeID2=0,@ChargeID3=0;END ", SqlSafe(item.meterCode), SqlSafe(item.chargeId));
                    sb.AppendFormat(" ELSE BEGIN INSERT INTO dbo.System_OperationLog (UserID,Summary,OperatorDate,IP) VALUES (@UserID,'仪表ID【{0}】跟原有仪表重复,此条不执行',GETDATE(),'') END; ", SqlSafe(item.meterCode));
                }
                // Closes the transaction opened at the top of the batch. With XACT_ABORT ON, an
                // earlier runtime error has already rolled back and ended the batch before this
                // line.
                sb.Append(" IF @@Error<>0 BEGIN ROLLBACK TRANSACTION;SET NOCOUNT OFF;END ELSE COMMIT TRANSACTION;  ");
                // A null connection runs on DataSource's default connection. SyncMeterData always
                // passes the partition connection, and a Code above 0 counts as success.
                if (conn != null) return DataSource.Execute(conn, sb.ToString(), null).Code > 0;
                else return DataSource.Execute(sb.ToString(), null).Code > 0;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("插入接口返回的仪表数据失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("插入接口返回的仪表数据失败，错误原因：{0}", ex.StackTrace));
                // Rethrowing after logging means SyncMeterData's catch ends the whole run with
                // false.
                throw ex;
            }
        }

        /// <summary>
        /// 插入仪表信息（公摊，虚拟）
        /// </summary>
        /// <param name="conn">连接对象</param>
        /// <param name="addEntityList">需要处理的仪表集合</param>
        /// <returns></returns>
        public bool InsertMeterDataDummy(SqlConnection conn, List<MeterSyncDataItem> addEntityList)
        {
            // Shared meters are stored as dummy meters attached to a project-level ID instead of
            // one house. Each one gets rows that split the meter between the customers of its
            // houses. Like InsertMeterData, everything runs as one transaction under XACT_ABORT.
            try
            {
                SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
                string operatorID = systemParamValue.getParamValue("3035100201", "6");//抄表员Account
                StringBuilder sb = new StringBuilder();
                sb.Append(" SET XACT_ABORT ON; BEGIN TRANSACTION ");
                sb.Append(" DECLARE @HouseID INT; ");
                sb.Append(" DECLARE @UserID INT; ");
                sb.AppendFormat(" SELECT @UserID = UserID FROM dbo.System_Users WITH(NOLOCK) WHERE Account = '{0}'", SqlSafe(operatorID));
                sb.Append(" DECLARE @PrecinctCount INT; ");
                sb.Append(" DECLARE @PrecinctID BIGINT; ");
                sb.Append(" DECLARE @DummyMeterID BIGINT; ");
                sb.Append(" DECLARE @ID BIGINT; ");
                sb.Append(" DECLARE @InsertID BIGINT; ");
                sb.Append(" DECLARE @TotalRate DECIMAL(18,2); ");
                foreach (MeterSyncDataItem item in addEntityList)
                {
                    // For each listed house, this builds a '|' path from AncestorID (without its
                    // first character) plus the house's own ID, then counts the distinct values
                    // Get_StrArrayStrOfIndex returns at index 2. Only a count of exactly 1 lets
                    // the item go on. If no house is found, the count is 0 and the item is logged
                    // as not belonging to one project.
                    sb.AppendFormat(" SELECT @PrecinctCount = COUNT(DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2)) from CRM_HouseInfo WITH(NOLOCK) where MainDataCode IN ('{0}');", SqlSafe(item.associatedHouseId).Replace(",", "','"));
                    sb.Append(" IF (@PrecinctCount = 1) BEGIN "); //身在同一项目
                    // The count was 1, so every listed house gives the same value, and that value
                    // becomes @PrecinctID.
                    sb.AppendFormat(" SELECT @PrecinctID = dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) from CRM_HouseInfo WITH(NOLOCK) where MainDataCode IN ('{0}');", SqlSafe(item.associatedHouseId).Replace(",", "','"));//获取物业ID
                    sb.AppendFormat(" IF NOT EXISTS(SELECT 1 FROM Wygl_Charge_DummyMeter WITH(NOLOCK) WHERE DummyMeterID = '{0}') ", SqlSafe(item.meterCode));
                    sb.Append(" BEGIN INSERT INTO dbo.Wygl_Charge_DummyMeter(HouseID,DummyMeterID,DummyMeterName,MeterKind,MeterTypeID,ChargeID,IsFromOtherSystem) ");
                    // The HouseID column of the dummy meter receives the project-level
                    // @PrecinctID. @InsertID keeps the new identity value so the rate correction
                    // below can find this meter's apportion rows.
                    sb.AppendFormat(" VALUES (@PrecinctID,'{0}','{1}',1,'{2}','{3}',1); SET @InsertID = @@IDENTITY; ", SqlSafe(item.meterCode), SqlSafe(item.meterName), meterType[item.meterType], SqlSafe(item.chargeId));
                    sb.Append(" INSERT INTO dbo.Wygl_Charge_DummyMeterCustomer (DummyMeterID,CustomerID,HouseID,ApportionType,Rate) ");
                    // Each house gets a rate of ROUND(1.0/n, 2), where n is the number of codes in
                    // associatedHouseId; for three houses that is 0.33 each. The WHERE on
                    // b.TenementStatus drops houses that have no matching sales row.
                    sb.AppendFormat(" SELECT @@IDENTITY,b.CustomerID,a.ID,1,CAST(ROUND(1.0/{0},2) AS DECIMAL(18,2)) FROM CRM_HouseInfo a WITH(NOLOCK) ", item.associatedHouseId.Split(',').Count());
                    sb.AppendFormat(" LEFT JOIN Wygl_Tenement_Sales b WITH(NOLOCK) ON a.ID = b.HouseID  WHERE b.TenementStatus = 1 AND a.MainDataCode IN ('{0}');", SqlSafe(item.associatedHouseId).Replace(",", "','"));
                    // 1%n is non-zero for any n of 2 or more, and 0 for n = 1, whose single rate
                    // is already 1.00. The row with the highest ID absorbs the rounding so the
                    // rates add up to 1. With n = 3: 0.33×3 = 0.99, so that row becomes 1 − 0.99 +
                    // 0.33 = 0.34.
                    sb.AppendFormat(" IF (1%{0}!= 0) BEGIN SELECT @ID = MAX(ID),@TotalRate = SUM(Rate) FROM Wygl_Charge_DummyMeterCustomer WHERE DummyMeterID = @InsertID; ", item.associatedHouseId.Split(',').Count());
                    sb.Append(" UPDATE Wygl_Charge_DummyMeterCustomer SET Rate = CASE WHEN ID != @ID THEN Rate ELSE 1 - @TotalRate + Rate END WHERE DummyMeterID = @InsertID; END; ");
                    // The update branch rewrites the meter header, then deletes and rebuilds all
                    // of its apportion rows. This way the house list and the rates always follow
                    // the latest API data.
                    sb.AppendFormat(" END ELSE IF EXISTS(SELECT 1 FROM Wygl_Charge_DummyMeter WITH(NOLOCK) WHERE DummyMeterID = '{0}' AND IsFromOtherSystem = 1) ", SqlSafe(item.meterCode));
                    sb.Append(" BEGIN UPDATE Wygl_Charge_DummyMeter SET HouseID = @PrecinctID,");
                    sb.AppendFormat(" DummyMeterName = '{0}',MeterTypeID = '{1}',ChargeID = '{2}' WHERE DummyMeterID = '{3}' AND IsFromOtherSystem = 1; ", SqlSafe(item.meterName), meterType[item.meterType], SqlSafe(item.chargeId), SqlSafe(item.meterCode));
                    // @DummyMeterID holds the row's internal ID column, which is what
                    // Wygl_Charge_DummyMeterCustomer.DummyMeterID refers to. The external meter
                    // code is the DummyMeterID column of Wygl_Charge_DummyMeter.
                    sb.AppendFormat(" SELECT @DummyMeterID = ID FROM Wygl_Charge_DummyMeter WHERE DummyMeterID = '{0}'; ", SqlSafe(item.meterCode));
                    sb.Append(" DELETE FROM Wygl_Charge_DummyMeterCustomer WHERE DummyMeterID = @DummyMeterID; ");
                    sb.Append(" INSERT INTO dbo.Wygl_Charge_DummyMeterCustomer (DummyMeterID,CustomerID,HouseID,ApportionType,Rate) ");
                    sb.AppendFormat(" SELECT @DummyMeterID,b.CustomerID,a.ID,1,CAST(ROUND(1.0/{0},2) AS DECIMAL(18,2)) FROM CRM_HouseInfo a WITH(NOLOCK) ", item.associatedHouseId.Split(',').Count());
                    sb.AppendFormat(" LEFT JOIN Wygl_Tenement_Sales b WITH(NOLOCK) ON a.ID = b.HouseID  WHERE b.TenementStatus = 1 AND a.MainDataCode IN ('{0}');", SqlSafe(item.associatedHouseId).Replace(",", "','"));
                    // The same rounding correction as the insert branch, applied to the rebuilt
                    // rows of the existing meter.
                    sb.AppendFormat(" IF (1%{0}!= 0) BEGIN SELECT @ID = MAX(ID),@TotalRate = SUM(Rate) FROM Wygl_Charge_DummyMeterCustomer WHERE DummyMeterID = @DummyMeterID; ", item.associatedHouseId.Split(',').Count());
                    sb.Append(" UPDATE Wygl_Charge_DummyMeterCustomer SET Rate = CASE WHEN ID != @ID THEN Rate ELSE 1 - @TotalRate + Rate END WHERE DummyMeterID = @DummyMeterID; END; ");
                    // Closes the inner IF. A dummy meter created locally, without
                    // IsFromOtherSystem = 1, is not touched, and only a log row records the clash.
                    sb.AppendFormat(" END ELSE BEGIN INSERT INTO dbo.System_OperationLog (UserID,Summary,OperatorDate,IP) VALUES (@UserID,'仪表ID【{0}】跟原有仪表重复,此条不执行',GETDATE(),'') END; ", SqlSafe(item.meterCode));
                    // Closes the outer @PrecinctCount = 1 check. Houses spread over several
                    // projects, or none found, produce only a log row for that item.
                    sb.AppendFormat(" END ELSE BEGIN INSERT INTO dbo.System_OperationLog (UserID,Summary,OperatorDate,IP) VALUES (@UserID,'仪表ID【{0}】所属房产不属于同一项目,此条不执行',GETDATE(),'') END; ", SqlSafe(item.meterCode));
                }
                sb.Append(" IF @@Error<>0 BEGIN ROLLBACK TRANSACTION;SET NOCOUNT OFF;END ELSE COMMIT TRANSACTION;  ");
                if (conn != null) return DataSource.Execute(conn, sb.ToString(), null).Code > 0;
                else return DataSource.Execute(sb.ToString(), null).Code > 0;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("插入接口返回的仪表数据失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("插入接口返回的仪表数据失败，错误原因：{0}", ex.StackTrace));
                // Logs and rethrows, so SyncMeterData's catch ends the run with false.
                throw ex;
            }
        }

        /// <summary>
        /// 插入抄表数据（公摊，虚拟）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="addEntity"></param>
        /// <returns></returns>
        public bool InsertMeterReadingDataDummy(SqlConnection conn, List<MeterReadingSyncDataItem> addEntity)
        {
            // Hands each shared-meter reading to Wygl_Charge_DummyMeterReadingSync in one batch
            // and one transaction. The readingId goes in as the other-system degree ID, with the
            // project ID worked out from the reading's houses.
            try
            {
                SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
                string operatorID = systemParamValue.getParamValue("3035100201", "6");//抄表员Account
                StringBuilder sb = new StringBuilder();
                sb.Append(" SET XACT_ABORT ON; BEGIN TRANSACTION ");
                sb.Append(" DECLARE @PrecinctID BIGINT; ");
                sb.Append(" DECLARE @UserID INT; ");
                sb.AppendFormat(" SELECT @UserID = UserID FROM dbo.System_Users WITH(NOLOCK) WHERE Account = '{0}'", SqlSafe(operatorID));
                foreach (MeterReadingSyncDataItem item in addEntity)
                {
                    // Uses the same path expression as InsertMeterDataDummy to get the
                    // project-level ID the dummy meter is attached to.
                    sb.AppendFormat(" SELECT @PrecinctID = dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) from CRM_HouseInfo WITH(NOLOCK) where MainDataCode IN ('{0}');", SqlSafe(item.associatedHouseId).Replace(",", "','"));//获取项目ID
                    sb.AppendFormat(" EXEC Wygl_Charge_DummyMeterReadingSync @DummyMeterID ='{0}' ,@OtherSystemDegreeID='{1}',@PrecinctID=@PrecinctID,@UserID=@UserID,", SqlSafe(item.meterCode), SqlSafe(item.readingId));
                    // The reading date is read with CStrToDate and sent as "yyyy-MM-dd". The
                    // current reading and the dosage pass through as text.
                    sb.AppendFormat(" @CurrentDegree ='{0}' ,@Usage='{1}',@CurrentReadingDate='{2}';", SqlSafe(item.currentReading), SqlSafe(item.currentDosage), PublicFuction.CStrToDate(item.readingDate).ToString("yyyy-MM-dd"));
                }
                sb.Append(" IF @@Error<>0 BEGIN ROLLBACK TRANSACTION;SET NOCOUNT OFF;END ELSE COMMIT TRANSACTION;  ");
                if (conn != null) return DataSource.Execute(conn, sb.ToString(), null).Code > 0;
                else return DataSource.Execute(sb.ToString(), null).Code > 0;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("插入接口返回的仪表抄表数据失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("插入接口返回的仪表抄表数据失败，错误原因：{0}", ex.StackTrace));
                // Logs and rethrows, so SyncMeterData's catch ends the run with false.
                throw ex;
            }
        }

        /// <summary>
        /// 插入抄表数据（一户一表，房屋信息）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="addEntity"></param>
        /// <returns></returns>
        public bool InsertMeterReadingData(SqlConnection conn, List<MeterReadingSyncDataItem> addEntity)
        {
            // Writes per-house readings in one transaction. Only meters this sync created
            // (IsFromOtherSystem = 1) take readings, and the API's readingId decides between
            // adding a new degree row and updating an earlier one.
            try
            {
                SystemParamValue systemParamValue = new SystemParamValue();//参数值api类
                string operatorID = systemParamValue.getParamValue("3035100201", "6");//抄表员Account
                StringBuilder sb = new StringBuilder();
                sb.Append(" SET XACT_ABORT ON; BEGIN TRANSACTION ");
                sb.Append(" DECLARE @IDMeter INT; ");
                sb.Append(" DECLARE @UserID INT; ");
                sb.AppendFormat(" SELECT @UserID = UserID FROM dbo.System_Users WITH(NOLOCK) WHERE Account = '{0}'", SqlSafe(operatorID));
                foreach (MeterReadingSyncDataItem item in addEntity)
                {
                    // A reading for a meter that does not exist, or that was created locally,
                    // falls to the ELSE at the end and becomes a log row instead.
                    sb.AppendFormat(" IF EXISTS (select 1 FROM dbo.Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE MeterID = '{0}' AND IsFromOtherSystem = 1 ) BEGIN", SqlSafe(item.meterCode));
                    // The first time a readingId arrives, Charge_HouseMeterDegrees_Add creates the
                    // degree row, with UseDegree and CurrentChargeSum at 0 and Flag 1. Later syncs
                    // of the same readingId take the update branch.
                    sb.AppendFormat(" IF NOT EXISTS (SELECT 1 FROM dbo.Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE OtherSystemDegreeID = '{0}') BEGIN  ", SqlSafe(item.readingId));
                    // Resolves the external meter code to the internal meter row ID that the add
                    // procedure expects in @ID.
                    sb.AppendFormat(" SELECT @IDMeter = ID FROM dbo.Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE MeterID = '{0}';", SqlSafe(item.meterCode));
                    sb.AppendFormat(" EXEC Charge_HouseMeterDegrees_Add @ID = @IDMeter,@CurrentReadDegree = '{0}',@UseDegree = 0,@CurrentChargeSum = 0,@Flag = 1, ", SqlSafe(item.currentReading));
                    // The operator account from parameter "6" is passed as the reader name. The
                    // API's priorReading becomes @LastDegree.
                    sb.AppendFormat(" @CurrentReadDate = '{0}',@ReaderName = '{1}',@SaleID = '',@RentID = '',@Remark = '{2}',@UserID = @UserID,@OtherSystemDegreeID='{3}',@LastDegree='{4}' END ",
                                                                                             PublicFuction.CStrToDate(item.readingDate).ToString("yyyy-MM-dd"), SqlSafe(operatorID), SqlSafe(item.remark), SqlSafe(item.readingId), SqlSafe(item.priorReading));
                    // A readingId seen before overwrites usage, the current and last readings, the
                    // date and the reader on the existing row, so sending the same reading again
                    // does not add a second row.
                    sb.AppendFormat(" ELSE BEGIN UPDATE Wygl_Charge_HouseMeterDegrees SET UseDegrees = '{0}',CurrentReadDegree = '{1}' ", SqlSafe(item.currentDosage), SqlSafe(item.currentReading));
                    sb.AppendFormat(" ,LastReadDegree = '{0}',CurrentReadDate = '{1}',ReaderID = (SELECT UserID FROM dbo.System_Users WITH(NOLOCK) WHERE Account = '{2}') WHERE OtherSystemDegreeID = '{3}';END ",
                                                                    SqlSafe(item.priorReading), SqlSafe(item.readingDate), SqlSafe(operatorID), SqlSafe(item.readingId));
                    sb.AppendFormat(" END ELSE BEGIN INSERT INTO dbo.System_OperationLog", item.meterCode);
                    sb.AppendFormat(" (UserID,Summary,OperatorDate,IP) VALUES (@UserID,'仪表ID【{0}】不存在,此条抄表数据无效',GETDATE(),'') END; ", SqlSafe(item.meterCode));
                }
                sb.Append(" IF @@Error<>0 BEGIN ROLLBACK TRANSACTION;SET NOCOUNT OFF;END ELSE COMMIT TRANSACTION;  ");
                if (conn != null) return DataSource.Execute(conn, sb.ToString(), null).Code > 0;
                else return DataSource.Execute(sb.ToString(), null).Code > 0;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("插入接口返回的仪表抄表数据失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("插入接口返回的仪表抄表数据失败，错误原因：{0}", ex.StackTrace));
                // Logs and rethrows, so SyncMeterData's catch ends the run with false.
                throw ex;
            }
        }

        /// <summary>
        /// 更新仪表的同步时间
        /// </summary>
        /// <returns></returns>
        public bool UpdateLastSyncDateTime()
        {
            // Runs on DataSource's default connection, not on any partition database.
            // SyncMeterData calls it only when at least one batch succeeded and none returned
            // false, and it does not check the result.
            try
            {
                StringBuilder sbSql = new StringBuilder();
                // The stored value is the local time at the start of the run, or the current time
                // when no run has started on this instance. The next GetMeterData
                // sends it as searchDate, so only changes after this moment are requested.
                sbSql.AppendFormat(" UPDATE System_ParamValue SET ParamValue = '{0}' WHERE ParamTypeID = '3035100201' AND ParamValueID = 5 ", (syncStartTime ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss"));
                return DataSource.Execute(sbSql.ToString(), null).Code > 0; ;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("更新仪表的最后抄表时间失败，错误原因：{0}", ex.StackTrace));
                dbOperationLog.add(string.Format("更新仪表的最后抄表时间失败，错误原因：{0}", ex.StackTrace));
                throw ex;

            }
        }

        /// <summary>
        /// 转义拼入Sql字符串中的单引号
        /// </summary>
        /// <param name="value">需要拼入的值</param>
        /// <returns></returns>
        private static string SqlSafe(object value)
        {
            // Convert.ToString gives "" for null, so a missing value becomes the SQL literal ''
            // rather than NULL. A quote is doubled, so a'b becomes a''b inside the quoted literal.
            return Convert.ToString(value).Replace("'", "''");
        }
        #endregion

        #region 接口
        /// <summary>
        /// 接收仪表同步
        /// </summary>
        /// <returns></returns>
        public List<MeterAddResponse> MeterAdd(string dataJson)
        {
            // Expects a JSON array of meter requests. Each element runs the procedure once, and
            // one response per element is returned in the same order.
            List<MeterAddRequest> meterAdd = Newtonsoft.Json.JsonConvert.DeserializeObject
                                (dataJson, typeof(List<MeterAddRequest>)) as List<MeterAddRequest>;
            List<MeterAddResponse> retData = new List<MeterAddResponse>();
            MeterAddResponse resp = new MeterAddResponse();


            ParameterList para = new ParameterList();
            foreach (MeterAddRequest item in meterAdd)
            {
                para = new ParameterList();
                para.addParameter("@OtherSysMeterID", SqlDbType.VarChar, 100, item.OtherSysMeterID);
                para.addParameter("@MeterID", SqlDbType.VarChar, 100, item.MeterID);
                para.addParameter("@MeterName", SqlDbType.VarChar, 100, item.MeterName);
                para.addParameter("@HouseID", SqlDbType.VarChar, 100, item.HouseID);
                para.addParameter("@MeterType", SqlDbType.VarChar, 100, item.MeterType);
                para.addParameter("@IsUse", SqlDbType.VarChar, 100, item.IsUse);
                para.addParameter("@MeterKind", SqlDbType.VarChar, 100, item.MeterKind);
                para.addParameter("@HouseHoldsNumber", SqlDbType.VarChar, 100, item.HouseHoldsNumber);
                para.addParameter("@LicenseNumber", SqlDbType.VarChar, 100, item.LicenseNumber);
                para.addParameter("@Remark", SqlDbType.VarChar, 100, item.Remark);
                para.addParameter("@Dynameter", SqlDbType.VarChar, 100, item.Dynameter);
                para.addParameter("@BaseDegree", SqlDbType.VarChar, 100, item.BaseDegree);
                para.addParameter("@MaxDegree", SqlDbType.VarChar, 100, item.MaxDegree);
                para.addParameter("@InstallDate", SqlDbType.VarChar, 100, item.InstallDate);
                para.addParameter("@BaseDate", SqlDbType.VarChar, 100, item.BaseDate);
                para.addParameter("@Position", SqlDbType.VarChar, 100, item.Position);
                para.addParameter("@Specification", SqlDbType.VarChar, 100, item.Specification);
                para.addParameter("@LineName", SqlDbType.VarChar, 100, item.LineName);
                // @Type "1" asks Wygl_Charge_MeterAddSync for an add. MeterChange calls the same
                // procedure with "2".
                para.addParameter("@Type", SqlDbType.VarChar, 100, "1");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Wygl_Charge_MeterAddSync", para, dt);
                resp = new MeterAddResponse();
                resp.MeterID = item.MeterID;
                // A Code above 0 is reported as RetCode "0" with an empty message. Any other Code
                // is returned as its own number, with the first cell of the procedure's result as
                // the message; for example, Code -1 gives "-1".
                resp.RetCode = oReturn.Code > 0 ? "0" : oReturn.Code.ToString();
                resp.RetMsg = oReturn.Code > 0 ? "" : dt.Rows[0][0].ToString();
                retData.Add(resp);

            }
            return retData;
        }

        /// <summary>
        /// 更换仪表同步
        /// </summary>
        /// <returns></returns>
        public List<MeterAddResponse> MeterChange(string dataJson)
        {
            // Same request/response pattern as MeterAdd, but with replacement fields such as
            // LastDegree and ChangeDate, and @Type "2".
            List<MeterChangeRequest> meterChange = Newtonsoft.Json.JsonConvert.DeserializeObject
                                (dataJson, typeof(List<MeterChangeRequest>)) as List<MeterChangeRequest>;
            List<MeterAddResponse> retData = new List<MeterAddResponse>();
            MeterAddResponse resp = new MeterAddResponse();

            ParameterList para = new ParameterList();
            foreach (MeterChangeRequest item in meterChange)
            {
                para = new ParameterList();
                para.addParameter("@OtherSysMeterID", SqlDbType.VarChar, 100, item.OtherSysMeterID);
                para.addParameter("@MeterID", SqlDbType.VarChar, 100, item.MeterID);
                para.addParameter("@LastDegree", SqlDbType.VarChar, 100, item.LastDegree);
                para.addParameter("@ChangeDate", SqlDbType.VarChar, 100, item.ChangeDate);
                para.addParameter("@Dynameter", SqlDbType.VarChar, 100, item.Dynameter);
                para.addParameter("@BaseDegree", SqlDbType.VarChar, 100, item.BaseDegree);
                para.addParameter("@MaxDegree", SqlDbType.VarChar, 100, item.MaxDegree);
                para.addParameter("@InstallDate", SqlDbType.VarChar, 100, item.InstallDate);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "2");



                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Wygl_Charge_MeterAddSync", para, dt);
                resp = new MeterAddResponse();
                resp.MeterID = item.MeterID;
                // The same RetCode rule as MeterAdd: "0" for a Code above 0, otherwise the Code
                // itself with the first result cell as the message.
                resp.RetCode = oReturn.Code > 0 ? "0" : oReturn.Code.ToString();
                resp.RetMsg = oReturn.Code > 0 ? "" : dt.Rows[0][0].ToString();
                retData.Add(resp);

            }
            return retData;

        }

        /// <summary>
        /// 仪表开户
        /// </summary>
        /// <returns></returns>
        public void OpenAccount(long contractId)
        {
            // Gets the contract's meter rows with @Type "1" and groups them by ChargeItemName.
            // Each charge item then gets its own openAccount call. Exceptions are logged with
            // message and stack trace and are not rethrown.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@ContractID", SqlDbType.BigInt, 0, contractId);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "1");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                //项目承租方时，当合同中收费项目种类存在多种，分别对这些收费项目开户
                DataTable dtClone = dt.DefaultView.ToTable(true, new string[] { "ChargeItemName" });
                for (int j = 0; j < dtClone.Rows.Count; j++)
                {
                    // DataTable.Select filters are written in their own expression syntax, where a
                    // quote inside a literal is doubled. Doubling it here lets a name containing '
                    // still match its rows.
                    DataRow[] drForm = dt.Select("ChargeItemName='" + dtClone.Rows[j][0].ToString().Replace("'", "''") + "'");
                    if (drForm.Any())
                    {
                        string meterInfo = "";
                        for (int i = 0; i < drForm.Count(); i++)
                        {
                            // Builds "MeterID,Price;" for each row, and the next line trims the
                            // trailing ';'. For example, rows (M1, 2.5) and (M2, 3) give
                            // "M1,2.5;M2,3".
                            meterInfo += drForm[i]["MeterID"].ToString() + "," + drForm[i]["Price"].ToString() + ";";
                        }
                        if (!string.IsNullOrEmpty(meterInfo)) meterInfo = meterInfo.Substring(0, meterInfo.Length - 1);
                        // The account ID is "ContractID-AccountCode", taken from the group's first
                        // row. The user name adds the charge item after the customer name.
                        string userId = drForm[0]["ContractID"].ToString() + '-' + drForm[0]["AccountCode"].ToString();
                        string userName = drForm[0]["CustomerName"].ToString() + '-' + dtClone.Rows[j][0].ToString();
                        string mobile = drForm[0]["MobilePhone"].ToString();
                        string email = drForm[0]["MailAddress"].ToString();
                        string retStr = hd.openAccount(userId, userName, mobile, email, "1", meterInfo);
                        dbLog.LogMessage(string.Format("蓝湾度假仪表开户，合同号：{0}，收费项目{1}，返回值：{2}", userId, dtClone.Rows[j][0].ToString(), retStr));
                        dbOperationLog.add(string.Format("蓝湾度假仪表开户，合同号：{0}，收费项目{1}，返回值：{2}", userId, dtClone.Rows[j][0].ToString(), retStr));
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表开户失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表开户失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 仪表销户
        /// </summary>
        /// <returns></returns>
        public void StopAccount(long contractId)
        {
            // Uses the same @Type "1" rows and the same per-charge-item grouping as OpenAccount.
            // It sends only the "ContractID-AccountCode" ID to stopAccount for each group.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@ContractID", SqlDbType.BigInt, 0, contractId);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "1");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                //项目承租方时，当合同中收费项目种类存在多种，分别对这些收费项目销户
                DataTable dtClone = dt.DefaultView.ToTable(true, new string[] { "ChargeItemName" });
                for (int j = 0; j < dtClone.Rows.Count; j++)
                {
                    DataRow[] drForm = dt.Select("ChargeItemName='" + dtClone.Rows[j][0].ToString().Replace("'", "''") + "'");
                    if (drForm.Any())
                    {
                        string userId = drForm[0]["ContractID"].ToString() + '-' + drForm[0]["AccountCode"].ToString();
                        string retStr = hd.stopAccount(userId);
                        dbLog.LogMessage(string.Format("蓝湾度假仪表销户，合同号：{0}，返回值：{1}", userId, retStr));
                        dbOperationLog.add(string.Format("蓝湾度假仪表销户，合同号：{0}，返回值：{1}", userId, retStr));
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表销户失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表销户失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 设置仪表单价
        /// </summary>
        /// <returns></returns>
        public void SetMeterPrice(long meterId)
        {
            // @Type "4" returns the rows for one meter. Each row's MeterID and Price go to
            // setMeterPrice, and exceptions are only logged.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@MeterID", SqlDbType.BigInt, 0, meterId);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "4");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Despite its name, userId holds the meter ID here, because setMeterPrice is
                    // keyed by meter.
                    string userId = dt.Rows[i]["MeterID"].ToString();
                    string price = dt.Rows[i]["Price"].ToString();
                    string retStr = hd.setMeterPrice(userId, price);
                    dbLog.LogMessage(string.Format("蓝湾度假仪表{0}设置单价{1}，返回值：{2}", userId, price, retStr));
                    dbOperationLog.add(string.Format("蓝湾度假仪表{0}设置单价{1}，返回值：{2}", userId, price, retStr));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表设置单价失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表设置单价失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 设置仪表单价
        /// </summary>
        /// <returns></returns>
        public void SetMeterPriceMore(string strWhere, long HouseID, long ChargeID)
        {
            // The same per-row price push as SetMeterPrice, but the rows come from @Type "8",
            // chosen by a condition string plus house and charge IDs.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@Condition", SqlDbType.VarChar, 2000, strWhere);
                para.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                para.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "8");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string userId = dt.Rows[i]["MeterID"].ToString();
                    string price = dt.Rows[i]["Price"].ToString();
                    string retStr = hd.setMeterPrice(userId, price);
                    dbLog.LogMessage(string.Format("蓝湾度假仪表{0}设置单价{1}，返回值：{2}", userId, price, retStr));
                    dbOperationLog.add(string.Format("蓝湾度假仪表{0}设置单价{1}，返回值：{2}", userId, price, retStr));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表设置单价失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表设置单价失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 仪表收费
        /// </summary>
        /// <returns></returns>
        public void SubmitFee(long contractId, string chargeitemid, decimal money)
        {
            // @Type "3" looks up the contract's rows for the charge item, then a charge of the
            // given amount is submitted with direction "1". Exceptions are only logged.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@ContractID", SqlDbType.BigInt, 0, contractId);
                para.addParameter("@ChargeItemID", SqlDbType.VarChar, 100, chargeitemid);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "3");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string userId = dt.Rows[0]["ContractID"].ToString() + '-' + dt.Rows[0]["AccountCode"].ToString();
                    // The order number is ContractID-AccountCode-ID plus the suffix "-1" for a
                    // charge. For example, contract 7, account A1 and ID 9 give "7-A1-9-1".
                    string thirdOrderNo = dt.Rows[0]["ContractID"].ToString() + '-' + dt.Rows[0]["AccountCode"].ToString() + '-' + dt.Rows[0]["ID"].ToString() + "-1";
                    string retStr = hd.submitFee(userId, money.ToString(), "1", thirdOrderNo.ToString());
                    dbLog.LogMessage(string.Format("蓝湾度假仪表户号{0}收费{1}，返回值：{2}", userId, money, retStr));
                    dbOperationLog.add(string.Format("蓝湾度假仪表户号{0}收费{1}，返回值：{2}", userId, money, retStr));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表收费失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表收费失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 仪表退款
        /// </summary>
        /// <returns></returns>
        public void SubmitFee(long rowId)
        {
            // A refund: @Type "5" looks up the row by rowId, and OccurBalance is submitted as the
            // amount with direction "2".
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@RowID", SqlDbType.BigInt, 0, rowId);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "5");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string userId = dt.Rows[0]["ContractID"].ToString() + '-' + dt.Rows[0]["AccountCode"].ToString();
                    // Same order number form as a charge but with the suffix "-2". The same
                    // example row gives "7-A1-9-2", so a charge and a refund on one row get
                    // different numbers.
                    string thirdOrderNo = dt.Rows[0]["ContractID"].ToString() + '-' + dt.Rows[0]["AccountCode"].ToString() + '-' + dt.Rows[0]["ID"].ToString() + "-2";
                    string amount = dt.Rows[0]["OccurBalance"].ToString();
                    string retStr = hd.submitFee(userId, amount.ToString(), "2", thirdOrderNo.ToString());
                    dbLog.LogMessage(string.Format("蓝湾度假仪表户号{0}退款{1}，返回值：{2}", userId, amount, retStr));
                    dbOperationLog.add(string.Format("蓝湾度假仪表户号{0}退款{1}，返回值：{2}", userId, amount, retStr));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表退款失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表退款失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 仪表对账
        /// </summary>
        /// <returns></returns>
        public void Reconciliation()
        {
            // Reconciles the previous day: @Type "7" returns that day's rows, and they are sent
            // together in one reconciliation call. No call is made when there are no rows.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@Date", SqlDbType.VarChar, 100, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                para.addParameter("@Type", SqlDbType.VarChar, 100, "7");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);
                if (dt.Rows.Count > 0)
                {
                    brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                    string bills = "";
                    string date = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string userId = dt.Rows[i]["ContractID"].ToString() + '-' + dt.Rows[i]["AccountCode"].ToString();
                        // The order number ends with the row's Type value, in the same
                        // ContractID-AccountCode-ID-suffix form that the two SubmitFee methods
                        // build.
                        string outOrderNo = dt.Rows[i]["ContractID"].ToString() + '-' + dt.Rows[i]["AccountCode"].ToString() + '-' + dt.Rows[i]["ID"].ToString()
                                            + '-' + dt.Rows[i]["Type"].ToString();
                        string amount = dt.Rows[i]["OccurBalance"].ToString();
                        // Each row adds "userId,outOrderNo,amount;" and the trailing ';' is kept.
                        // For example, two rows give "7-A1,7-A1-9-1,100;7-A1,7-A1-10-2,20;".
                        bills += userId + "," + outOrderNo + "," + amount + ";";
                    }

                    dbLog.LogMessage(string.Format("蓝湾度假仪表对账，传值：{0}", bills));
                    dbOperationLog.add(string.Format("蓝湾度假仪表对账，传值：{0}", bills));
                    // The length argument counts UTF-8 bytes, not characters, so any character
                    // outside ASCII adds more than 1.
                    string retStr = hd.reconciliation(date, bills, System.Text.Encoding.UTF8.GetBytes(bills).Length);
                    dbLog.LogMessage(string.Format("蓝湾度假仪表对账，返回值：{0}", retStr));
                    dbOperationLog.add(string.Format("蓝湾度假仪表对账，返回值：{0}", retStr));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表对账失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表对账失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// 抄表接口
        /// </summary>
        /// <returns></returns>
        public void GetMeterRead(string houseId, string syncDate)
        {
            // Gets the meter IDs for the houses with @Type "6" and asks getMeterRead for readings
            // on syncDate. It stores each returned degree with @Type "9", then stamps the houses'
            // LastSyncDate. Failures are only logged.
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@HouseID", SqlDbType.BigInt, 0, houseId);
                para.addParameter("@Type", SqlDbType.VarChar, 100, "6");

                DataTable dt = new DataTable();
                //执行方法
                ReturnCode oReturn = DataSource.RunProc("Rent_ContractMeterSync", para, dt);

                string metercode = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Joins the meter IDs with commas, and the next line trims the trailing comma.
                    // For example, M1 and M2 give "M1,M2".
                    metercode += dt.Rows[i]["MeterID"].ToString() + ',';
                }
                if (!string.IsNullOrEmpty(metercode)) metercode = metercode.Substring(0, metercode.Length - 1);
                string json = JsonConvert.SerializeObject(new { meterCodes = metercode, searchDate = PublicFuction.CNullToDate(syncDate).ToString("yyyy-MM-dd") });
                dbLog.LogMessage(string.Format("蓝湾度假抄表接口，调用Json：{0}", json));
                dbOperationLog.add(string.Format("蓝湾度假抄表接口，调用Json：{0}", json));
                brabeZa.brabeZaClient hd = new brabeZa.brabeZaClient();
                string retStr = hd.getMeterRead(json);
                dbLog.LogMessage(string.Format("蓝湾度假抄表接口，返回值：{0}", retStr));
                dbOperationLog.add(string.Format("蓝湾度假抄表接口，返回值：{0}", retStr));
                MeterReadRet mrRet = JsonConvert.DeserializeObject<MeterReadRet>(retStr);
                // Only code "0" counts as success. Any other code logs msg, and no degree or
                // LastSyncDate is written.
                if (mrRet.code == "0")
                {
                    foreach (MeterReadData item in mrRet.data)
                    {
                        para = new ParameterList();
                        para.addParameter("@Degree", SqlDbType.VarChar, 100, item.degree);
                        para.addParameter("@Date", SqlDbType.VarChar, 100, PublicFuction.CNullToDate(syncDate).ToString("yyyy-MM-dd"));
                        para.addParameter("@MeterCode", SqlDbType.VarChar, 100, item.meterCode);
                        para.addParameter("@Type", SqlDbType.VarChar, 100, "9");
                        // Each returned degree is stored against its meterCode, dated syncDate.
                        DataSource.RunProc("Rent_ContractMeterSync", para);
                    }
                    // Each comma piece is converted with CNullToInt64 before it is joined again,
                    // so the IN list holds numbers only. For example, "12,34" gives IN (12,34).
                    string houseIdList = string.Join(",", (houseId ?? "").Split(',').Select(h => PublicFuction.CNullToInt64(h)));
                    StringBuilder sbSql = new StringBuilder();
                    // Note the placeholder order: {1} is the date and {0} is the ID list.
                    sbSql.AppendFormat(" UPDATE CRM_HouseInfo Set LastSyncDate='{1}' WHERE ID IN ({0}); ", houseIdList, PublicFuction.CNullToDate(syncDate).ToString("yyyy-MM-dd"));
                    DataTable dtSql = new DataTable();
                    // Query is used only to run the UPDATE. dtSql is not read afterwards.
                    DataSource.Query(sbSql.ToString(),null,dtSql);
                }
                else
                {
                    dbLog.LogMessage(string.Format("蓝湾度假抄表接口抄表失败，错误原因：{0}", mrRet.msg));
                    dbOperationLog.add(string.Format("蓝湾度假抄表接口抄表失败，错误原因：{0}", mrRet.msg));
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("蓝湾度假仪表抄表失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("蓝湾度假仪表抄表失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }
        /// <summary>
        /// Shape of the getMeterRead response: code "0" for success, a list of readings in data,
        /// and an error text in msg.
        /// </summary>
        public class MeterReadRet
        {

            /// <summary>
            ///0,成功,其他失败
            /// </summary>
            public string code { get; set; }

            public List<MeterReadData> data { get; set; }
            /// <summary>
            /// 失败描述
            /// </summary>
            public string msg { get; set; }

        }

        /// <summary>
        /// One returned reading. meterCode picks the meter, and degree is the reading value that
        /// GetMeterRead stores.
        /// </summary>
        public class MeterReadData
        {
            /// <summary>
            /// Kept as text and passed on as a VarChar parameter without parsing.
            /// </summary>
            public string degree { get; set; }

            /// <summary>
            /// 仪表号,Y
            /// </summary>
            public string meterCode { get; set; }
        }
        #endregion
    }
}
