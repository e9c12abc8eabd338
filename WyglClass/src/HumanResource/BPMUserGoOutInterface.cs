/*
 * Connects the HR module to a remote travel service over HTTP and keeps two local SQL tables in
 * step with it. BPMUserGoOutInterface reads base URLs, the company id, the channel and secrets
 * from system parameter group 1040051370. It fills the data classes declared below, serializes
 * them with Json.NET and sends them through DoPost as a JSON body or through Post1 as a form body,
 * returning the raw reply text to the caller. Login and SingleLogin sign the user with a SHA1 hex
 * digest of sorted fields, and the other remote calls take a session id from their caller.
 * BPMGoOutAdd and SyncCity write tables through BelleRia.DataSource.Execute, and AddLog stores
 * outgoing JSON and failures in a log table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Security.Cryptography;
using BelleRia.Ado;

using BelleRia.Base;
using BelleRia;
using BelleRia.Log;
using System.Data;

namespace WyglClass.HumanResource
{
    /// <summary>
    /// Holds no instance state, so each method can run on a fresh instance. Every remote method
    /// reads its settings from SystemParamValue at call time, so a changed parameter takes effect
    /// on the next call.
    /// </summary>
    public class BPMUserGoOutInterface
    {

        /// <summary>
        /// 同步登录信息
        /// </summary>
        /// <param name="UserCode"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public string Login(string UserCode, string UserName)
        {
            // Item 1 of the parameter group is the base address for the /API.svc endpoints. Item
            // 4, used by SingleLogin and GetH5URL, is a second base address.
            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "1");
            ApiUrlPath += "/API.svc/Login";

            // The four fractional-second digits make an 18-character stamp, 14 date-time digits
            // plus 4. SingleLogin uses only three, giving 17 characters, so the two formats must
            // not be swapped.
            string TimeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            string CompanyId = new SystemParamValue().getParamValue("1040051370", "2");
            string AppSecret = new SystemParamValue().getParamValue("1040051370", "3");
            // Here the secret is sorted together with the other four values. SingleLogin instead
            // appends its secret after sorting, so the two signatures are not interchangeable.
            String[] arrTmp = { CompanyId, UserCode, UserName, TimeStamp, AppSecret };  //密钥
            // Array.Sort on strings uses the default culture-sensitive comparer, so the order of
            // the five values depends on their content and not on their position in the array.
            Array.Sort(arrTmp);
            string tmpStr = string.Join("", arrTmp);
            StringBuilder retVal = new StringBuilder();
            // The five sorted strings are joined with no separator and hashed as ASCII bytes.
            byte[] source = Encoding.ASCII.GetBytes(tmpStr);
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            byte[] crypto = sha1.ComputeHash(source);
            foreach (byte b in crypto)
            {
                // Each of SHA1's 20 bytes becomes two lowercase hex digits, so the password is
                // always 40 characters. For example, a byte of 10 is written as "0a".
                retVal.AppendFormat("{0:x2}", b);
            }


            string password = retVal.ToString();


            requestLogin request = new requestLogin();
            request.password = password;
            request.staffCode = UserCode;
            request.timeStamp = TimeStamp;
            request.realName = UserName;
            // Type "0" is sent as it stands, even though the value is a hashed signature.
            request.passwordType = "0";
            request.companyId = CompanyId;

            string inputJson = JsonConvert.SerializeObject(request);
            string result = "";
            // Returns the service's reply text unparsed. On a transport failure it returns
            // DoPost's error message instead, so callers must inspect the content to tell the two
            // apart.
            result = DoPost(inputJson, ApiUrlPath);

            return result;
        }
		
		/// <summary>
        /// 获取页面URL
        /// </summary>
        /// <returns></returns>
        public string GetURL(string InfoID, string sessionId )
        {
            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "1");
            ApiUrlPath += "/API.svc/GetUrl";

            requestUrl request = new requestUrl();
            request.infoID = InfoID;
            request.sessionId = sessionId;

            string inputJson = JsonConvert.SerializeObject(request);
            string result = "";
            result = DoPost(inputJson, ApiUrlPath);

            return result;
        }

        /// <summary>
        /// 同步旅客信息
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public string SyncPsgInfo(string SaveString ,string sessionId)
        {
			
            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "1");
            ApiUrlPath += "/API.svc/SyncPsgInfo";
			
			string CompanyId = new SystemParamValue().getParamValue("1040051370", "2");

            string result = "";
            try
            {
                // A null SaveString makes Json.NET throw, and the JSON text "null" yields a null
                // list whose Count throws. Both cases end in the catch below.
                List<BusinessApplication> emp = JsonConvert.DeserializeObject<List<BusinessApplication>>(SaveString);
                requestPsg request = new requestPsg();
                request.companyId = CompanyId;
                request.sessionId = sessionId;
                // An empty array leaves SyncPsgList null. The request is still serialized and
                // posted, carrying only the company and session ids.
                if (emp.Count > 0)
                {

                    List<SyncPsgList> SyncPsgLists = new List<SyncPsgList>();
                    for (int i = 0; i < emp.Count; i++)
                    {
                        List<certificatesList> certificatesListss = new List<certificatesList>();
                        certificatesList certificatesListsss = new certificatesList();
                        certificatesListsss.certType = "身份证";
                        // The certificate number is taken from psPostTitle. Each passenger gets
                        // exactly one certificate entry, with the literal identity-card type and
                        // an empty expiration.
                        certificatesListsss.certNumber = emp[i].psPostTitle;
                        certificatesListsss.expiration = "";
                        certificatesListsss.isFlightCertificate = false;
                        certificatesListss.Add(certificatesListsss);


                        PassengerInfo PassengerInfos = new PassengerInfo();
                        PassengerInfos.passengerJruisdictionType = 0;
                        PassengerInfos.outsidePassengerId = emp[i].psstaffCode;
                        PassengerInfos.passengerId = "";
                        // The department name joins area name and cost-center id with a hyphen.
                        // For example, AreaName "East" and pscostCenterID "C100" give "East-C100".
                        PassengerInfos.dName = emp[i].AreaName + "-" + emp[i].pscostCenterID;
                        PassengerInfos.passengerName = emp[i].pscnName;
                        PassengerInfos.passengerType = "成人";
                        PassengerInfos.companyId = CompanyId;
                        PassengerInfos.sex = emp[i].psSex;
                        PassengerInfos.cnName = emp[i].pscnName;
                        PassengerInfos.enName = "";
                        PassengerInfos.userName = "";
                        PassengerInfos.nationality = "";
                        PassengerInfos.birthday = "";
                        PassengerInfos.mobile = emp[i].psmobile;
                        PassengerInfos.email = "";
                        PassengerInfos.defaultRoleId = "";
                        PassengerInfos.holderId = "";
                        PassengerInfos.postID = "";
                        // The staff code fills three identifiers here: the outside passenger id,
                        // the approval outside id and the staff id.
                        PassengerInfos.approvalOutsideId = emp[i].psstaffCode;
                        PassengerInfos.SuperVip = 0;
                        PassengerInfos.phone = "";
                        PassengerInfos.policyId = "";
                        PassengerInfos.staffId = emp[i].psstaffCode;
                        PassengerInfos.insuranceList = null;
                        PassengerInfos.certificatesList = certificatesListss;

                        SyncPsgList SyncPsgLists2 = new SyncPsgList();
                        SyncPsgLists2.isCreateLoginDefault = true;
                        SyncPsgLists2.isCreateLoginUser = true;
                        SyncPsgLists2.isLeave = false;
                        SyncPsgLists2.isCheckCertificate = true;
                        SyncPsgLists2.isRankMapping = true;

                        SyncPsgLists2.Pwd = "";
                        // Records the current logged-in user's name as the handler on every entry.
                        SyncPsgLists2.Handler = BelleRia.Ado.SystemUsers.UserName;


                        SyncPsgLists2.PassengerInfo = PassengerInfos;


                        List<CostInfo> costinfo = new List<CostInfo>();

                        CostInfo costInfo1 = new CostInfo();
                        costInfo1.costCenterName = emp[i].pscostCenterID;
                        costinfo.Add(costInfo1);
                        // The cost list is attached after PassengerInfos was already assigned to
                        // the entry above. This works because both refer to the same object.
                        PassengerInfos.CostList = costinfo;


                        SyncPsgLists.Add(SyncPsgLists2);
                    }
                    request.SyncPsgList = SyncPsgLists;
                }


                string inputJson = JsonConvert.SerializeObject(request);
                // The full JSON is logged under task id "0" before posting. If that insert fails,
                // the catch runs and nothing is sent.
                AddLog("0","同步旅客Json："+inputJson);
                result = DoPost(inputJson, ApiUrlPath);


            }
            catch
            {
                result = "传入的同步数据错误！";
            }

            return result;
        }

        /// <summary>
        /// 同步出差申请单信息
        /// </summary>
        /// <param name="SaveString"></param>
        /// <returns></returns>
        public string SyncBusinessApplication(string SaveString,string sessionId)
        {

            DataTable dt = new DataTable();
            // Filters the user overview by the current user id. Columns from the first returned
            // row fill the applicant below.
            dt = new BelleRia.Ado.SystemUsers().QueryOverView(" AND A.UserID=" + BelleRia.Ado.SystemUsers.UserID.ToString());

            if (dt.Rows.Count==0)
            {
                // This early return happens before any parameter is read or any request is built.
                return "-100";
            }

            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "1");
            ApiUrlPath += "/API.svc/SaveBusinessApplication";

            string CompanyId = new SystemParamValue().getParamValue("1040051370", "2");
            string result = "";

            try
            {
                List<BusinessApplication> BusinessApplications = JsonConvert.DeserializeObject<List<BusinessApplication>>(SaveString);
                requestBusinessApplication requestBusinessApplications = new requestBusinessApplication();

                if (BusinessApplications.Count > 0)
                {
                    applyPassengerInfo applyPassengerInfos = new applyPassengerInfo();
                    applyPassengerInfos.companyId = CompanyId;
                    // The applicant's staff code comes from the CertificateName column, not from a
                    // staff-code column.
                    applyPassengerInfos.staffCode = dt.Rows[0]["CertificateName"].ToString();
                    applyPassengerInfos.cnName = dt.Rows[0]["UserName"].ToString(); ;
                    applyPassengerInfos.sex = dt.Rows[0]["SexName"].ToString();
                    applyPassengerInfos.mobile = dt.Rows[0]["MobilePhone"].ToString();
                    // Dates, purpose, trip type, order number and applicant passenger type are
                    // read only from element 0. Values in later elements are ignored for these
                    // fields.
                    applyPassengerInfos.passengerType = BusinessApplications[0].passengerType;

                    requestBusinessApplications.outsideOrderNo = BusinessApplications[0].outsideOrderNo;
                    requestBusinessApplications.applyPassengerInfo = applyPassengerInfos;
                    requestBusinessApplications.beginDate = BusinessApplications[0].beginDate;
                    requestBusinessApplications.endDate = BusinessApplications[0].endDate;
                    requestBusinessApplications.purpose = BusinessApplications[0].purpose;
                    // The status is always sent as 4 and the policy flag as false, whatever the
                    // input holds.
                    requestBusinessApplications.status = 4;
                    requestBusinessApplications.tripType = BusinessApplications[0].tripType;
                    requestBusinessApplications.isPolicy = false;
                    requestBusinessApplications.sessionId = sessionId;
                    List<CostInfo> costInfo = new List<CostInfo>();
                    List<tripInfoList> tripInfoLists = new List<tripInfoList>();
                    // Each element yields one trip with a single passenger, so N elements give N
                    // trips. Each trip is marked as flight only, with no hotel and no train.
                    for (int i = 0, L = BusinessApplications.Count; i < L; i++)
                    {

                        List<passengerInfoList> passengerInfoLists = new List<passengerInfoList>();

                        passengerInfoList passengerInfoLists2 = new passengerInfoList();
                        passengerInfoLists2.companyId = CompanyId;
                        passengerInfoLists2.cnName = BusinessApplications[i].pscnName;
                        passengerInfoLists2.mobile = BusinessApplications[i].psmobile;
                        passengerInfoLists2.passengerType = BusinessApplications[i].pspassengerType;
                        passengerInfoLists2.sex = BusinessApplications[i].psSex;
                        passengerInfoLists2.staffCode = BusinessApplications[i].psstaffCode;
                        passengerInfoLists2.dName = BusinessApplications[i].AreaName+"-"+BusinessApplications[i].pscostCenterID;
                        passengerInfoLists2.certificatesList = null;
                        passengerInfoLists.Add(passengerInfoLists2);

                        tripInfoList tripInfoLists2 = new tripInfoList();
                        tripInfoLists2.passengerInfoList = passengerInfoLists;
                        tripInfoLists2.departureCity = BusinessApplications[i].departureCity;
                        tripInfoLists2.departureCityCode = BusinessApplications[i].departureCityCode;
                        tripInfoLists2.arrivalCity = BusinessApplications[i].arrivalCity;
                        tripInfoLists2.arrivalCityCode = BusinessApplications[i].arrivalCityCode;
                        tripInfoLists2.startDay = BusinessApplications[i].startDay;
                        tripInfoLists2.endDay = BusinessApplications[i].endDay;
                        tripInfoLists2.isHotelForDepartureCity = false;
                        tripInfoLists2.isHotelForArrivalCity = false;
                        tripInfoLists2.isFlight = true;

                        tripInfoLists2.isTrain = false;
                        tripInfoLists2.seatClass = BusinessApplications[i].seatClass;
                        tripInfoLists.Add(tripInfoLists2);

                        CostInfo costInfo1 = new CostInfo();
                        // Only elements with a non-empty AreaID add a cost entry, and duplicates
                        // are kept. For example, 3 elements of which 2 carry AreaID "A1" give 3
                        // trips and a cost list of ["A1", "A1"].
                        if (!string.IsNullOrEmpty(BusinessApplications[i].AreaID))
                        {
                            costInfo1.costCenterName = BusinessApplications[i].AreaID;
                            costInfo.Add(costInfo1);
                        }
                    }
                    requestBusinessApplications.tripInfoList = tripInfoLists;
                    requestBusinessApplications.costList = costInfo;


                }
                // With an empty array the request keeps its default values (null lists, status 0)
                // and is still posted.
                string inputJson = JsonConvert.SerializeObject(requestBusinessApplications);
                AddLog("0", "同步出差申请单Json：" + inputJson);
                result = DoPost(inputJson, ApiUrlPath);


            }
            catch
            {
                result = "传入的同步数据错误！";
            }

            return result;
        }

        /// <summary>
        /// Replaces the stored detail rows of one task with the incoming rows in a single batch.
        /// Returns -100 with a message when the array is empty or anything throws.
        /// </summary>
        public ReturnCode BPMGoOutAdd(string SaveString)
        {
            ReturnCode ret = new ReturnCode();

            try
            {
                List<BusinessApplication> emp = JsonConvert.DeserializeObject<List<BusinessApplication>>(SaveString);

                string sql = "";
                ParameterList var = new ParameterList();
                // @CurrentUserID is added once and shared by every INSERT as both creator and
                // updater.
                var.addParameter("@CurrentUserID", BelleRia.Ado.SystemUsers.UserID.ToString());

                string psUserID = "";
                string outsideOrderNo = "";
                for (int i = 0, L = emp.Count; i < L; i++)
                {
                    // The DELETE is added only once, keyed on the first element's order number.
                    // Each INSERT uses its own element's order number, so rows are cleared only
                    // for the first element's task.
                    if (i == 0)
                    {
                        psUserID = emp[0].psUserID;
                        outsideOrderNo = emp[0].outsideOrderNo;
                        sql += "DELETE FROM HR_BPM_GoOutDetail WHERE TaskID=@DeleteTaskID";
                        var.addParameter("@DeleteTaskID", outsideOrderNo ?? "");
                    }
                    else
                    {
                        psUserID += "," + emp[0].psUserID;
                    }


                    // Parameter names get the loop index as a suffix so all rows fit in one batch
                    // without clashes. For example, two elements use @TaskID0 and @TaskID1, for 18
                    // parameters in all: @CurrentUserID, @DeleteTaskID and 8 per row.
                    sql += " INSERT INTO HR_BPM_GoOutDetail(TaskID,UserID,UserCode,BeginDate,EndDate,AreaID,departureCity,departureCityCode,CreateUserID,UpdateUserID) \n"
                        + " SELECT @TaskID" + i + ",@UserID" + i + ",@UserCode" + i + ",@BeginDate" + i + ",@EndDate" + i + ",@AreaID" + i + ","
                        + "@DepartureCity" + i + ",@DepartureCityCode" + i + ",@CurrentUserID,@CurrentUserID";
                    // A null field is stored as an empty string, never as SQL NULL.
                    var.addParameter("@TaskID" + i, emp[i].outsideOrderNo ?? "");
                    var.addParameter("@UserID" + i, emp[i].psUserID ?? "");
                    var.addParameter("@UserCode" + i, emp[i].psstaffCode ?? "");
                    var.addParameter("@BeginDate" + i, emp[i].beginDate ?? "");
                    var.addParameter("@EndDate" + i, emp[i].endDate ?? "");
                    var.addParameter("@AreaID" + i, emp[i].AreaID ?? "");
                    var.addParameter("@DepartureCity" + i, emp[i].departureCity ?? "");
                    var.addParameter("@DepartureCityCode" + i, emp[i].departureCityCode ?? "");
                }

                // sql stays empty only when the array has no elements, so an empty list is
                // reported as bad form data.
                if (sql != "")
                {
                    ret = BelleRia.DataSource.Execute(sql, var);
                }
                else
                {
                    ret.Code = -100;
                    ret.Summary = "传入的表单数据有误!";
                }
            }
            catch
            {
                ret.Code = -100;
                ret.Summary = "传入的表单数据有误！";
            }
            return ret;
        }

        /// <summary>
        /// 获取城市信息
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public ReturnCode SyncCity(string sessionId)
        {
            ReturnCode ret = new ReturnCode();

            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "1");
            ApiUrlPath += "/API.svc/GetCityList";


            // The session id is spliced directly into the JSON text, not serialized.
            string jsonStr = "{\"cityType\":\"1\",\"sessionId\":\""+ sessionId + "\"}";

            string result = "";
            result = DoPost(jsonStr, ApiUrlPath);

            string sql = "";
            try
            {
                ResponCity sbyz = JsonConvert.DeserializeObject<ResponCity>(result);
                // A reply code other than "10000" is treated as failure. The method returns before
                // the second list is requested, and the table is left untouched.
                if (sbyz.code != "10000")
                {
                    ret.Code = -100;
                    ret.Summary = "同步城市失败," + result;
                    AddLog("0", "同步城市失败," + result);
                    return ret;
                }


                // A null CityList throws here and ends in the outer catch. Its message carries the
                // first reply.
                if (sbyz.CityList.Count > 0)
                {
                    // The script clears the whole table before inserting, so the table always
                    // holds exactly the rows of this run.
                    sql = "BEGIN TRAN \nDelete From HR_WorkCheck_SyncCity \n";
                    for (int i = 0, L = sbyz.CityList.Count; i < L; i++)
                    {
                        CityList CityLists = sbyz.CityList[i];


                        // Values are embedded as literals, not parameters. Each non-null field
                        // goes through SqlText inside single quotes, and a null field becomes the
                        // keyword NULL. For example, cn O'Hare becomes 'O''Hare'.
                        sql += "INSERT INTO HR_WorkCheck_SyncCity(cn,code,countryName,en,py,stateName,CreateUserID) \nVALUES("
                            + (CityLists.cn == null ? "NULL" : "'" + SqlText(CityLists.cn) + "'")
                            + "," + (CityLists.code == null ? "NULL" : "'" + SqlText(CityLists.code) + "'")
                            + "," + (CityLists.countryName == null ? "NULL" : "'" + SqlText(CityLists.countryName) + "'")
                            + "," + (CityLists.en == null ? "NULL" : "'" + SqlText(CityLists.en) + "'")
                            + "," + (CityLists.py == null ? "NULL" : "'" + SqlText(CityLists.py) + "'")
                            + "," + (CityLists.stateName == null ? "NULL" : "'" + SqlText(CityLists.stateName) + "'")
                            + ",'" + BelleRia.Ado.SystemUsers.UserID + "') \n";
                    }
                }

                string jsonStr2 = "{\"cityType\":\"2\",\"sessionId\":\"" + sessionId + "\"}";

                string result2 = "";
                result2 = DoPost(jsonStr2, ApiUrlPath);


                try
                {
                    ResponCity sbyz2 = JsonConvert.DeserializeObject<ResponCity>(result2);
                    if (sbyz2.code != "10000")
                    {
                        ret.Code = -100;
                        ret.Summary = "同步国际城市失败," + result2;
                        AddLog("0", "同步国际城市失败," + result2);
                        return ret;
                    }


                    if (sbyz2.CityList.Count > 0)
                    {
                        // When the first list was empty, the script header is started here, so the
                        // DELETE still comes first.
                        if (sql == "")
                        {
                            sql = "BEGIN TRAN \nDelete From HR_WorkCheck_SyncCity \n";
                        }
                        for (int i = 0, L = sbyz2.CityList.Count; i < L; i++)
                        {
                            CityList CityLists = sbyz2.CityList[i];


                            sql += "INSERT INTO HR_WorkCheck_SyncCity(cn,code,countryName,en,py,stateName,CreateUserID) \nVALUES("
                                + (CityLists.cn == null ? "NULL" : "'" + SqlText(CityLists.cn) + "'")
                                + "," + (CityLists.code == null ? "NULL" : "'" + SqlText(CityLists.code) + "'")
                                + "," + (CityLists.countryName == null ? "NULL" : "'" + SqlText(CityLists.countryName) + "'")
                                + "," + (CityLists.en == null ? "NULL" : "'" + SqlText(CityLists.en) + "'")
                                + "," + (CityLists.py == null ? "NULL" : "'" + SqlText(CityLists.py) + "'")
                                + "," + (CityLists.stateName == null ? "NULL" : "'" + SqlText(CityLists.stateName) + "'")
                                + ",'" + BelleRia.Ado.SystemUsers.UserID + "') \n";
                        }
                    }


                }
                catch
                {
                    // If the international reply cannot be read, the error is logged and nothing
                    // is executed, so the stored list stays as it was.
                    ret.Code = -100;
                    ret.Summary = "同步国际城市失败," + result2;
                    AddLog("0", "同步国际城市失败," + result2);
                    return ret;
                }



                // When both lists are empty, no script runs and the existing rows stay. ret keeps
                // whatever a new ReturnCode holds.
                if (sql != "")
                {
                    sql += " COMMIT \n";
                    // The whole BEGIN TRAN ... COMMIT text is sent as one command with no
                    // parameters.
                    ret = BelleRia.DataSource.Execute(sql, null);
                }
            }
            catch
            {
                ret.Code = -100;
                ret.Summary = "同步城市失败," + result;
                AddLog("0", "同步城市失败," + result);
            }

            return ret;
        }

        /// <summary>
        /// SQL 字符串字面量转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL string literal. A
            // null value throws.
            return value.Replace("'", "''");
        }


        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="Summary"></param>
        /// <returns></returns>
        public ReturnCode AddLog(string TaskID, string Summary)
        {
            string Sql = "INSERT INTO HR_BPM_GoOutDetailLog(TaskID,Summary,CreateUserID,CreateTime) \n"
                + "SELECT @TaskID,@Summary,@UserID,GETDATE()";


            ParameterList var = new ParameterList();
            var.addParameter("@TaskID", TaskID);
            var.addParameter("@Summary", Summary);
            var.addParameter("@UserID", BelleRia.Ado.SystemUsers.UserID.ToString());

            return BelleRia.DataSource.Execute(Sql, var);
        }

        ///提交单条JSON信息
        public static string DoPost(string json, string url)///提交单条JSON信息
        {
            string Result = "";
            byte[] data = System.Text.Encoding.UTF8.GetBytes(json);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                // ContentLength is the UTF-8 byte count, not the character count. For example, a
                // two-character Chinese name adds 6 bytes.
                request.ContentLength = data.Length;
                request.ContentType = "application/json;charset=utf-8";
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }

                HttpWebResponse myHttpWebResponse = (HttpWebResponse)request.GetResponse();
                // GetResponse throws WebException for error statuses, so this branch only sees
                // other non-error codes. It reports the status without reading the body.
                if (myHttpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    string message = "POST failed. Received HTTP " + myHttpWebResponse.StatusCode;
                    Result = message;

                }
                else
                {
                    Stream stream = myHttpWebResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(stream);
                    Result = sr.ReadToEnd();
                    sr.Close();
                    stream.Close();
                }
                myHttpWebResponse.Close();
            }
            catch (WebException ex)
            {
                // Both catch blocks return the bare exception text. Callers get no flag that
                // separates it from a service reply.
                Result = ex.Message;
                logger_Err.LogException("远程接口调用失败，URL：" + url, ex);
                return Result;
            }
            catch (Exception e)
            {
                Result = e.Message;
                logger_Err.LogException("远程接口调用失败，URL：" + url, e);
                return Result;
            }
            return Result;


        }


        /// <summary>
        /// 单点登录
        /// </summary>
        /// <param name="UserCode"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public string SingleLogin(string UserCode ,string UserName)
        {

            string CompanyId = new SystemParamValue().getParamValue("1040051370", "2");

            string StaffCode = UserCode;
            string RealName = UserName; ;
            // Uses three fractional digits (17 characters), not the four used by Login.
            string TimeStamp = DateTime.Now.ToString("yyyyMMddHHmmssfff"); //YYYYMMDDHHMMSSsss

            string PasswordType = "SHA1";
            string Channel = new SystemParamValue().getParamValue("1040051370", "5");
            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "4");
            ApiUrlPath += "/ShineTourMobileWebMiddleService/first_service.php";

            string AppSecret = new SystemParamValue().getParamValue("1040051370", "6");

            // The password type takes the place that the secret holds in Login's sorted array.
            String[] arrTmp = { CompanyId, UserCode, UserName, TimeStamp, PasswordType };
            Array.Sort(arrTmp);
            // The five values are joined in sorted order and AppSecret is appended after them,
            // outside the sort. The result is hashed as ASCII into 40 lowercase hex characters.
            string password = GetSha1Hash(string.Format("{0}{1}{2}{3}{4}"+ AppSecret, arrTmp[0], arrTmp[1], arrTmp[2], arrTmp[3], arrTmp[4]), Encoding.ASCII);


            SingleLoginRequestModel model = new SingleLoginRequestModel();

            model.userName = "";
            model.sign = "";
            model.password = password;
            model.staffCode = StaffCode;
            model.realName = RealName;
            model.timeStamp = TimeStamp;
            model.passwordType = PasswordType;
            // The request type, platform "H5" and version "1.3" are fixed literals. userName, sign
            // and the session fields are sent as empty strings.
            model.requestType = "SingleLogin";

            model.companyId = CompanyId;
            model.channel = Channel;
            model.platform = "H5";
            model.version = "1.3";
            model.authKey = "";
            model.location = "";
            model.deviceID = "";
            model.sessionID = "";
            model.userID = "";

            SingleLoginRequest request = new SingleLoginRequest();
            // The model is wrapped under a "request" property, so the JSON has the shape
            // {"request":{...}}.
            request.request = model;


            string inputJson = Newtonsoft.Json.JsonConvert.SerializeObject(request);
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            paramDic.Add("dataJson", inputJson);

            string result = string.Empty;
            // Post1 does not catch exceptions, so a network or HTTP error propagates out of
            // SingleLogin.
            result = Post1(ApiUrlPath, paramDic);


            return result;
        }



        /// <summary>
        /// Returns the SHA1 digest of input in the given encoding as lowercase hex. Returns an
        /// empty string, not a hash, when input is null or empty or when encoding is null.
        /// </summary>
        public static string GetSha1Hash(string input, Encoding encoding)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(input) && encoding != null)
            {
                var bytes = encoding.GetBytes(input);
                System.Security.Cryptography.SHA1 encry = new System.Security.Cryptography.SHA1CryptoServiceProvider();    //这里需要用到System.Security.Cryptography加密服务
                byte[] result = encry.ComputeHash(bytes);
                foreach (var b in result)
                {
                    sb.AppendFormat("{0:x2}", b);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取出差详情URL
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="userId"></param>
        /// <param name="policyCompanyCode"></param>
        /// <param name="applyOrderNo"></param>
        /// <returns></returns>
        public string GetH5URL(string sessionId ,string userId, string policyCompanyCode,string applyOrderNo)
        {

            string CompanyId = new SystemParamValue().getParamValue("1040051370", "2");
            string Channel = new SystemParamValue().getParamValue("1040051370", "5");
            string ApiUrlPath = new SystemParamValue().getParamValue("1040051370", "4");
            ApiUrlPath += "/ApiPage/Trip/page/tripDetail.html";

            tripDetailUrl model = new tripDetailUrl();
            model.companyId = CompanyId;
            model.sessionId = sessionId;
            model.userId = userId;
            model.channel = Channel;
            model.deviceType = "h5";
            model.version = "4.0";
            model.policyCompanyCode = policyCompanyCode;
            model.applyOrderNo = applyOrderNo;
            string inputJson = Newtonsoft.Json.JsonConvert.SerializeObject(model);

            ApiUrlPath = ApiUrlPath + "?data=" + inputJson;

            return ApiUrlPath;
        }



        /// <summary>
        /// 端口请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string Post1(string url, Dictionary<string, string> dic)
        {
            string result = "";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            #region 添加Post 参数
            StringBuilder builder = new StringBuilder();
            int i = 0;
            foreach (var item in dic)
            {
                // The counter places "&" only between pairs. For example, {a:1, b:2} gives
                // "a=1&b=2".
                if (i > 0)
                    builder.Append("&");
                builder.AppendFormat("{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value));
                i++;
            }
            byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
            req.ContentLength = data.Length;
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();
            }
            #endregion
            // No status check or catch is done here. An error status surfaces as a WebException
            // thrown from GetResponse.
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            //获取服务返回的数据
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }
            return result;
        }


        /// <summary>
        /// Shared static logger that DoPost uses to record remote-call exceptions.
        /// </summary>
        private static BelleRia.Log.ILogger logger_Err = new BelleRia.Log.Logger();

    }


    /// <summary>
    /// 登录
    /// </summary>
    public class requestLogin
    {
        public string password;
        public string staffCode;
        public string timeStamp;
        public string realName;
        public string passwordType;
        public string companyId;
    }

    /// <summary>
    /// 获取页面URL入参
    /// </summary>
    public class requestUrl
    {
        /// <summary>
        /// 信息ID
        /// </summary>
        public string infoID;

        /// <summary>
        /// 登录模块返回的sid
        /// </summary>
        public string sessionId;

    }

    /// <summary>
    /// 同步旅客入参
    /// </summary>
    public class requestPsg
    {
        public string companyId;

        public string sessionId;

        public List<SyncPsgList> SyncPsgList;
    }

    /// <summary>
    /// One passenger entry with its account-creation and checking flags. SyncPsgInfo sets the flags
    /// to fixed values.
    /// </summary>
    public class SyncPsgList
    {
        public bool isCreateLoginDefault;

        public bool isCreateLoginUser;

        public bool isLeave;

        public bool isCheckCertificate;

        public bool isRankMapping;

        public string Pwd;

        public string Handler;

        public PassengerInfo PassengerInfo;
    }

    /// <summary>
    /// Passenger details sent inside each SyncPsgList entry. Most string fields are sent empty by
    /// SyncPsgInfo.
    /// </summary>
    public class PassengerInfo
    {
        /// <summary>
        /// SyncPsgInfo always sends 0 here.
        /// </summary>
        public int passengerJruisdictionType;

        public string outsidePassengerId;

        public string passengerId;

        public string dName;

        public string passengerName;

        public string passengerType;

        public string companyId;

        public string sex;

        public string cnName;

        public string enName;

        public string userName;

        public string nationality;

        public string birthday;

        public string mobile;

        public string email;

        /// <summary>
        /// Filled with a single entry holding the cost-center id.
        /// </summary>
        public List<CostInfo> CostList;

        public List<certificatesList> certificatesList;

        public string defaultRoleId;

        public string holderId;

        public string postID;

        public string approvalOutsideId;

        public int SuperVip;

        public string phone;

        public string policyId;

        public string staffId;

        /// <summary>
        /// Typed as a string, and SyncPsgInfo sends it as null.
        /// </summary>
        public string insuranceList;
    }

    /// <summary>
    /// One identity document. SyncPsgInfo fills its number from psPostTitle.
    /// </summary>
    public class certificatesList
    {
        public string certType;

        public string certNumber;

        public string expiration;

        public bool isFlightCertificate;
    }

    /// <summary>
    /// 出差申请单
    /// </summary>
    public class requestBusinessApplication
    {
        public string outsideOrderNo;

        public applyPassengerInfo applyPassengerInfo;

        public string beginDate;

        public string endDate;

        public List<tripInfoList> tripInfoList;

        public string purpose;

        public List<CostInfo> costList;

        /// <summary>
        /// Always 4 when sent by SyncBusinessApplication.
        /// </summary>
        public int status;

        public string tripType;

        public bool isPolicy;

        public string sessionId;
    }

    /// <summary>
    /// One cost-center name. It is used in both the passenger and the business application
    /// payloads.
    /// </summary>
    public class CostInfo
    {
        public string costCenterName;
    }

    /// <summary>
    /// The applicant, filled from the current user's overview row.
    /// </summary>
    public class applyPassengerInfo
    {
        public string companyId;

        public string staffCode;

        public string cnName;

        public string sex;

        public string mobile;

        public string passengerType;
    }

    /// <summary>
    /// One trip leg. SyncBusinessApplication creates one per input element, each with a single
    /// passenger.
    /// </summary>
    public class tripInfoList
    {
        public List<passengerInfoList> passengerInfoList;

        public string departureCity;

        public string departureCityCode;

        public string arrivalCity;

        public string arrivalCityCode;

        public string startDay;

        public string endDay;

        public bool isHotelForDepartureCity;

        public bool isHotelForArrivalCity;

        public bool isFlight;

        public bool isTrain;

        public string seatClass;
    }

    /// <summary>
    /// A traveller on one trip leg.
    /// </summary>
    public class passengerInfoList
    {
        public string companyId;

        public string cnName;

        public string mobile;

        public string passengerType;

        public string sex;

        public string staffCode;

        public string dName;

        /// <summary>
        /// Typed as a string, and always sent as null.
        /// </summary>
        public string certificatesList;
    }

    /// <summary>
    /// Shape of each element in the SaveString JSON array that SyncPsgInfo, SyncBusinessApplication
    /// and BPMGoOutAdd all parse. Each method reads a different subset of its fields.
    /// </summary>
    public class BusinessApplication
    {
        public string outsideOrderNo;
        public string passengerType;
        public string beginDate;
        public string endDate;
        public string pscnName;
        public string psUserID;
        public string pscostCenterID;
        /// <summary>
        /// SyncPsgInfo uses this value as the certificate number.
        /// </summary>
        public string psPostTitle;
        public string psmobile;
        public string pspassengerType;
        public string psstaffCode;
        public string psSex;
        public string departureCity;
        public string departureCityCode;
        public string arrivalCity;
        public string arrivalCityCode;
        public string startDay;
        public string endDay;
        public string seatClass;
        public string purpose;
        public string tripType;
        /// <summary>
        /// Stored by BPMGoOutAdd and used as the cost-center name by SyncBusinessApplication.
        /// </summary>
        public string AreaID;
        public string AreaName;

    }


    /// <summary>
    /// Reply of GetCityList. Only code "10000" counts as success in SyncCity.
    /// </summary>
    public class ResponCity
    {
        public string code;

        public string description;

        public List<CityList> CityList;
    }

    /// <summary>
    /// One city row. Each field maps to the column of the same name in HR_WorkCheck_SyncCity.
    /// </summary>
    public class CityList
    {
        public string cn;

        public string code;

        public string countryName;

        public string en;

        public string py;

        public string stateName;
    }



    /// <summary>
    /// 单点登录
    /// </summary>
    public class SingleLoginRequest
    {
        /// <summary>
        /// Wrapper that puts the model under the "request" key of the JSON sent as dataJson.
        /// </summary>
        public SingleLoginRequestModel request { get; set; }
    }

    /// <summary>
    /// Body of the SingleLogin request. Unlike the other data classes, it uses properties, which
    /// Json.NET also serializes under their own names.
    /// </summary>
    public class SingleLoginRequestModel
    {
        /// <summary>
        ///   员工Code
        /// </summary>
        public string staffCode { get; set; }

        /// <summary>
        /// 密码类型  SHA1
        /// </summary>
        public string passwordType { get; set; }

        /// <summary>
        /// 操作端
        /// </summary>
        public string platform { get; set; }

        /// <summary>
        /// 请求和服务器同步时间
        /// </summary>
        public string timeStamp { get; set; }

        /// <summary>
        /// 授权Key, 登录验证
        /// </summary>
        public string authKey { get; set; }

        /// <summary>
        /// APP 经纬度
        /// </summary>
        public string location { get; set; }

        /// <summary>
        /// 手机MAC码
        /// </summary>
        public string deviceID { get; set; }

        /// <summary>
        /// 操作接口类型
        /// </summary>
        public string requestType { get; set; }

        /// <summary>
        /// 密码 按 : 公司编码、staffCode、realName、TimeStamp、passwordType 排序拼接后加上 AppSecret，进行SHA1加密，然后转换为十六进制小写密码字符
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 非必须
        /// </summary>
        public string sign { get; set; }
        /// <summary>
        /// 非必须
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 非必须
        /// </summary>
        public string sessionID { get; set; }

        /// <summary>
        /// 登录账户
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string realName { get; set; }

        /// <summary>
        /// 公司ID
        /// </summary>
        public string companyId { get; set; }

        /// <summary>
        /// 公司加密渠道
        /// </summary>
        public string channel { get; set; }
    }
}
