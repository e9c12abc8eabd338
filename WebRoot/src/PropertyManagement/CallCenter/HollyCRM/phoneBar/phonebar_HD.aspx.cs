/*
 * Serves the phone bar's AJAX-style requests. Page_Load stores the current user's account and
 * name, then dispatches on the "type" request value to at most one handler. Each handler reads its
 * own request values and calls a stored procedure or the CallInOut service. Most handlers then
 * write plain text or JSON and end the response. A missing or unknown type runs no handler, and
 * the page renders normally. GetDepartmentById caches per user in the HTTP runtime cache,
 * RecordMiss builds CallInOutResponse objects through dataModel, and EditRecordTimeByCallId
 * converts Unix timestamps with ConvertStringToDateTime.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Data;
using Zalbevo.Common;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.CallCenter.HollyCRM.phoneBar
{
    public partial class phonebar_HD : BasePage
    {
        /// <summary>
        /// Both fields are refreshed from the current user on every load, before any handler runs.
        /// </summary>
        protected string UserAccount = "";
        protected string UserName = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            //注册ajax
            AjaxPro.Utility.RegisterTypeForAjax(typeof(phonebar_HD));
            UserAccount = BelleRia.Ado.SystemUsers.Account;

            UserName = BelleRia.Ado.SystemUsers.UserName;

            // Request["type"] searches query string, form, cookies and server variables in turn,
            // so the value may come by GET or POST. Matching is case-sensitive, so "RecordTime"
            // and "edittime" must be sent exactly as written.
            switch (Request["type"])
            {
                case "edittime":
                    EditTime();
                    break;
                case "getdepartment":
                    GetDepartmentById();
                    break;

                case "editPhoneNum":
                    EditPhoneNum();
                    break;
                case "callInOutAdd":
                    CallInOutAdd();
                    break;
                case "recordLost":
                    RecordLost();
                    break;
                case "recordMiss":
                    RecordMiss();
                    break;
                case "getPhonecellcore":
                    GetPhoneCellCore();
                    break;
                case "RecordTime":
                    EditRecordTimeByCallId();
                    break;
            }
        }



        public void EditTime()
        {
            //修改接起来的时间
            if (!string.IsNullOrEmpty(Request["CallsheetId"]) && !string.IsNullOrEmpty(Request["btntype"]))
            {
                // Only the exact value "End" ends the call; any other non-empty btntype is treated
                // as a pick-up. Both need a CallsheetId, and the reply is empty either way.
                if (Request["btntype"] == "End")
                    new ServiceLib.CallCenter.CallInOut().End("", "", "", Request["CallsheetId"], "",0);
                else
                    new ServiceLib.CallCenter.CallInOut().PickUp("", Request["CallsheetId"], "");
            }

            Response.Write("");
            Response.End();


        }

        public void GetDepartmentById()
        {
            string json = "";

            // The key includes the user ID, so each user gets a separate cached department table.
            string CacheKey = "Services_GetDepartmentBy_" + BelleRia.Ado.SystemUsers.UserID;
            object cacheDt = GetCache(CacheKey);

            // On a miss the procedure runs, and its table is both cached for two hours and
            // returned. On a hit the cached object is serialized as is. GetCache reads
            // HttpRuntime.Cache under the same key given to DoCache.SetCache.
            if (cacheDt == null)
            {
                DataTable dt = new DataTable();
                BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                pl.addParameter("@UserID", SqlDbType.NVarChar, 200, BelleRia.Ado.SystemUsers.UserID);
                BelleRia.DataSource.RunProc("Services_GetDepartment", pl, dt);

                Zalbevo.Common.DoCache.SetCache(CacheKey, dt, 7200);//2小时

                // Json.NET writes a DataTable as an array of objects, one per row, keyed by column
                // name.
                json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            else
            {
                json = Newtonsoft.Json.JsonConvert.SerializeObject(cacheDt);
            }


            Response.Write(json);
            Response.End();
        }
        /// <summary>
        /// 获取系统缓存值
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        public static object GetCache(string cacheKey)
        {
            // Returns null for a missing or expired key, which GetDepartmentById treats as a cache
            // miss.
            return System.Web.HttpRuntime.Cache.Get(cacheKey); ;
        }
        public void EditPhoneNum()
        {
            // SR_EditPhoneNumByCallId runs only when both CallsheetId and PhoneNum are non-empty.
            // Its return code is not checked, and the reply is always empty.
            if (!string.IsNullOrEmpty(Request["CallsheetId"]) && !string.IsNullOrEmpty(Request["PhoneNum"]))
            {

                BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                pl.addParameter("@CallsheetId", SqlDbType.VarChar, 200, Request["CallsheetId"]);
                pl.addParameter("@PhoneNum", SqlDbType.VarChar, 200, Request["PhoneNum"]);
                System.Data.DataTable dt = new System.Data.DataTable();
                BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("SR_EditPhoneNumByCallId", pl, dt);
            }
            Response.Write("");
            Response.End();
        }
        public void CallInOutAdd()
        {
            //呼入的新增
            if (!string.IsNullOrEmpty(Request["CallsheetId"]))
            {
                //呼入 来电号码
                string Phone = Request["Phone"] == null ? "" : Request["Phone"];
                // AgentID is read from the request, but only when the session holds an AgentID;
                // otherwise it is empty.
                string AgentID = Session["AgentID"] == null ? "" : Request["AgentID"];
                // The start time is the server's current time in the current culture's default
                // format, sent as text.
                string StartTime = System.DateTime.Now.ToString();
                // 呼叫单ID
                string CallsheetId = Request["CallsheetId"];
                // 呼叫单号码类型
                int CallerType = Request["CallerType"] == null ? 0 : BelleRia.Base.PublicFuction.CNullToInt(Request["CallerType"]);
                string Guid = Request["Guid"] == null ? "" : Request["Guid"];
                string PhoneNum = Request["PhoneNum"] == null ? "" : Request["PhoneNum"];
                //录音文件名
                string RecordFileName = BelleRia.Base.PublicFuction.CNullToStr(Request.QueryString["RecordFileName"]);
                // RecordFileName is read only from the query string, while the other values may
                // come from any request collection.
                BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                // The user ID, Flag 1 and an empty LogID are set on the server side rather than
                // taken from the request.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                pl.addParameter("@LogID", SqlDbType.VarChar, 500, "");
                pl.addParameter("@Flag", SqlDbType.BigInt, 0, "1");
                pl.addParameter("@AgentID", SqlDbType.VarChar, 200, AgentID);
                // 来电号码
                pl.addParameter("@CallerNum", SqlDbType.VarChar, 200, Phone);
                pl.addParameter("@StartTime", SqlDbType.VarChar, 200, StartTime);


                pl.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId);
                // 呼叫单号码类型
                pl.addParameter("@CallerType", SqlDbType.Int, 0, "1");
                // 呼叫录音文件 
                pl.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);
                // The posted CallerType number goes to @CallerTypeLable, while @CallerType itself
                // is always sent as 1.
                pl.addParameter("@CallerTypeLable", SqlDbType.VarChar, 500, CallerType);
                pl.addParameter("@Guid", SqlDbType.VarChar, 200, Guid);
                pl.addParameter("@PhoneNum", SqlDbType.VarChar, 200, PhoneNum);
                // The procedure result is not inspected. When CallsheetId is missing, nothing is
                // written and the response is not ended here.
                BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("CallCenter_Add", pl);
                
                Response.Write("");
                Response.End();
            }
        }
        public void RecordLost()
        {
            DataTable dt = new DataTable();
            string json = "";
            // Runs only when lostinfos is non-empty; otherwise the reply is an empty string. The
            // list itself is read from CallsheetId.
            if (!string.IsNullOrEmpty(Request["lostinfos"]))
            {
                // Turns a semicolon list into a quoted comma list, so "a;b" becomes "'a','b'".
                // That list is passed to GetCallOutBySid_list as one string parameter.
                string CallsheetId = "'" + Request["CallsheetId"].Replace(";", "','") + "'";
                BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                pl.addParameter("@CallsheetId", SqlDbType.VarChar, 5000, CallsheetId);
                BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("GetCallOutBySid_list", pl, dt);
                json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }

            Response.Write(json);

            Response.End();
        }
        public void RecordMiss()
        {
            // One DataTable is declared here and passed to every procedure call in the loop below.
            DataTable dt = new DataTable();
            List<CallInOutResponse> CallInOutResponselist = new List<CallInOutResponse>();
            string json = "";
            if (!string.IsNullOrEmpty(Request["lostinfos"]))
            {
                // Requires a ';' after the first character. A single entry with no semicolon gives
                // an empty reply rather than a list.
                if (Request["lostinfos"].IndexOf(';') > 0)
                {
                    // Each entry holds CallsheetId, StartTime, CallerNum and PhoneNum separated by
                    // commas. For example, "c1,t1,n1,p1;c2,t2,n2,p2" makes two procedure calls. An
                    // empty part after a final ';' fails the comma check and is skipped. A kept
                    // entry needs at least four comma parts for the indexing below.
                    string[] arr = Request["lostinfos"].Split(';');

                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i].IndexOf(',') > 0)
                        {
                            string[] narr = arr[i].Split(',');
                            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                            pl.addParameter("@CallsheetId", SqlDbType.VarChar, 200, narr[0]);
                            pl.addParameter("@StartTime", SqlDbType.VarChar, 200, narr[1]);
                            pl.addParameter("@CallerNum", SqlDbType.VarChar, 200, narr[2]);
                            pl.addParameter("@PhoneNum", SqlDbType.VarChar, 200, narr[3]);
                            pl.addParameter("@UserId", SqlDbType.VarChar, 200, BelleRia.Ado.SystemUsers.UserID);
                            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("GetCallOutRecordMiss", pl, dt); 

                            // Exactly one response object is added per entry that contained a
                            // comma, even if the procedure returned no rows.
                            CallInOutResponselist.Add(dataModel(dt));
                        }
                    }
                    // The reply is a JSON array holding those objects in entry order.
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(CallInOutResponselist);
                }


            }
            Response.Write(json);
            Response.End();
        }

        public CallInOutResponse dataModel(DataTable dt)
        {
            CallInOutResponse Responsemodel = new CallInOutResponse();

            // Later rows overwrite earlier values, so with several rows the result holds the last
            // non-null callSid, gid and typename, which can come from different rows. An empty
            // table gives an object with all three null.
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["callSid"] != null && dr["callSid"] != System.DBNull.Value)
                {
                    Responsemodel.callSid = dr["callSid"].ToString();
                }
                if (dr["gid"] != null && dr["gid"] != System.DBNull.Value)
                {
                    Responsemodel.gid = dr["gid"].ToString();
                }
                if (dr["typename"] != null && dr["typename"] != System.DBNull.Value)
                {
                    Responsemodel.typename = dr["typename"].ToString();
                }
            }

            return Responsemodel;

        }
        public void GetPhoneCellCore()
        {
            // Replies "1" when the location shown in currphone matches the looked-up location of
            // phone, or when the lookup is empty. Otherwise it replies "0", which includes either
            // value being missing.
            string ratify = "0";
            // 上电话获取的人的号码
            if (!string.IsNullOrEmpty(Request["currphone"]) && !string.IsNullOrEmpty(Request["phone"]))
            {
                //根据电话号码获取序归属地
                string province = new ServiceLib.CallCenter.CallInOut().GetPhoneCity(Request["phone"], true) ;
                
                //截取显示的归属地
                if (Request["currphone"].IndexOf(')') > 0) {
                    //获取正则表达式
                    string regex = "\\(.*?\\)";
                    // The lazy pattern takes the first parenthesised text, so "abc(X)" gives "X"
                    // once the brackets are removed. With a ')' but no '(' before it the match is
                    // empty, so only an empty lookup yields "1".
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    //获取中间的字符串
                    string Showprovince = reg.Match(Request["currphone"]).ToString().Replace("(", "").Replace(")", "");
                    //如果一致
                    if (province == Showprovince || province == "")
                        ratify = "1";
                }
            }
            
            Response.Write(ratify);
            Response.End();
        }

        //修改呼叫的Begeintime和endtime
        public void EditRecordTimeByCallId()
        {
            // A missing BeginTime is passed as an empty string. A missing EndTime becomes the
            // server's current time in the default culture format, so it can differ in format from
            // converted times ("yyyy-MM-dd HH:mm:ss").
            string BeginTime = "";
            if (!string.IsNullOrEmpty(Request["BeginTime"]))
                BeginTime = ConvertStringToDateTime(Request["BeginTime"]);

            string EndTime = "";
            if (!string.IsNullOrEmpty(Request["EndTime"]))
                EndTime = ConvertStringToDateTime(Request["EndTime"]);
            else
                EndTime = System.DateTime.Now.ToString();
            BelleRia.Base.ReturnCode rc = new ServiceLib.CallCenter.CallInOut().EditRecordTimeByCallId(Request["CallId"], BeginTime, EndTime);
                // ReturnCode is written through ToString, so the reply text is whatever that type
                // renders.
                Response.Write(rc);
                Response.End();


        }
        private string ConvertStringToDateTime(string timeStamp)
        {
            //返回数据中的时间是包括“000”结尾的，需要去掉
            timeStamp = timeStamp.Substring(0, 10);

            // For a millisecond stamp such as "1600000000123", the Substring above keeps
            // "1600000000", the whole seconds. Input shorter than ten characters makes Substring
            // throw.
            double ticks = System.Convert.ToInt64(timeStamp);//时间戳
            System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

            // The base value has Kind Unspecified, which ToLocalTime treats as UTC, so the result
            // is shifted into the server's time zone.
            dt = dt.AddSeconds(ticks).ToLocalTime();
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Plain holder that Json.NET serializes in RecordMiss; its property names callSid, gid and
        /// typename become the JSON keys.
        /// </summary>
        public class CallInOutResponse
        {
            string _callSid;

            public string callSid
            {
                get { return _callSid; }
                set { _callSid = value; }
            }
            string _gid;
            public string gid
            {
                get { return _gid; }
                set { _gid = value; }
            }
            string _typename;
            public string typename
            {
                get { return _typename; }
                set { _typename = value; }
            }
        }
    }
}
