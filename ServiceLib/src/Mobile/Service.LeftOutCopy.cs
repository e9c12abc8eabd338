/*
 * Handles mobile service tickets stored in SR_Services, each tied to a workflow progress in
 * WF_MainProgress and WF_SubProgress: creating, updating, accepting, transferring, returning,
 * archiving, upgrading and closing them. Many write paths run in the same order: write the ticket
 * columns with an insert or ServiceLib.Service.UpdateService, start a flow with StartFlow when
 * none exists, get the step's sub-progress from GetActivity, save it if it is new, read it, then
 * call doAction with an action from GetAction and copy JumpStep back into the caller's entity. The
 * step's comma-separated InterfaceID decides which optional column groups are written, and
 * IsInInterface tests it one token at a time. Shared state lives in the database and in
 * SystemUsers, whose UserID stamps most writes, and several methods change the entity they are
 * given. A separate path signs a request with GetSign, sends it with HttpGet and reads a status
 * from the JSON reply before one kind of update may go ahead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Net;
using System.Security.Cryptography;

using BelleRia;
using BelleRia.Base;
using BelleRia.Errors;
using BelleRia.Entities.Workflow;

using BelleRia.Ado;
using BelleRia.Business;
using ServiceLib.Entity;
using ServiceLib.CallCenter;
namespace ServiceLib.Mobile
{

    /// <summary>
    /// 服务大厅类
    /// </summary>
    public class Service : BelleRia.BusinessBase
    {
        #region 制作方Token类
        /// <summary>
        /// Newtonsoft.Json deserialises the external completion call's reply into this type. The
        /// property names are lowercase to match the reply's JSON keys, and only data.result_status
        /// is read afterwards.
        /// </summary>
        public class ResultResponse
        {
            public string code { get; set; }

            public string msg_cn { get; set; }

            public string msg_en { get; set; }
            /// <summary>
            /// Null when the reply has no data member; the caller checks for null before reading
            /// result_status.
            /// </summary>
            public data data { get; set; }
        }

        /// <summary>
        /// Nested part of the reply. The caller only reads result_status and logs it.
        /// </summary>
        public class data
        {
            public string result_msg { get; set; }

            /// <summary>
            /// Kept as text; the caller converts it to a number and treats 0 as success.
            /// </summary>
            public string result_status { get; set; }
        }
        #endregion

        #region 获取制作方Sign参数

        /// <summary>
        /// Reads one value from System_ParamValue under a fixed parameter type, selected by
        /// paramValueID. The external call uses ID 2 for the app id, 3 for the value appended to
        /// the sign string and 4 for the request URL. Returns an empty string when no row matches,
        /// so a missing entry gives an empty URL or secret and no error.
        /// </summary>
        public string GetParamValue(long paramValueID)
        {
            string strSQL = "SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID='9010058080' AND ParamValueID=" + paramValueID;
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
            }
            return "";
        }

        #endregion

        #region 网络请求HttpGet
        /// <summary>
        /// Sends a GET to Url with postDataStr as the query string and returns the body decoded as
        /// UTF-8. A "?" is added only when postDataStr is not the empty string, so HttpGet(u, "")
        /// requests u as it is. GetResponse throws WebException on connection failures and error
        /// status codes, and nothing here catches it, so the exception reaches the caller.
        /// </summary>
        public static string HttpGet(string Url, string postDataStr)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            // ReadToEnd has already consumed the whole body; closing the reader and then the
            // stream releases the response.
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }
        #endregion

        #region 根据参数，制作方生成获取Token的签名
        /// <summary>
        /// Builds the request signature. The parameters are sorted by key with the default string
        /// comparison, joined as key=value pairs separated by "&amp;", the value stored under ID 3
        /// is appended right after the last pair, and the MD5 helper hashes the whole string.
        /// Example: {ver=1.0, app_id=A, params={"servicesId":"S1"}} gives
        /// app_id=A&amp;params={"servicesId":"S1"}&amp;ver=1.0 followed by the secret.
        /// </summary>
        private string GetSign(Dictionary<String, string> parameters)
        {
            string app_sercet = GetParamValue(3);
            string result = "";
            // The dictionary is rebuilt from the key-sorted sequence so the loop appends pairs in
            // key order. The caller's dictionary object is not changed, because only the local
            // reference is replaced.
            parameters = parameters.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
            StringBuilder parameterString = new StringBuilder();
            foreach (KeyValuePair<string, string> param in parameters)
            {
                // Only the key "params" is re-serialised with sorted JSON keys. If its JSON cannot
                // be parsed, the pair becomes "params=" with nothing after the equals sign.
                if (param.Key == "params")
                {
                    parameterString.Append(param.Key).Append("=");
                    parameterString.Append(BuildBizSignatureOriginalString(param.Value)).Append("&");
                }
                else
                {
                    parameterString.Append(param.Key).Append("=").Append(param.Value).Append("&");
                }
            }
            // TrimEnd drops every trailing '&', so it removes the last separator, and more if the
            // last value itself ends in '&'. With an empty dictionary the hashed text is the
            // secret alone.
            result = parameterString.ToString().TrimEnd(new char[] { '&' }) + app_sercet;
            result = WelvenexMd5Util.Md5(result);
            return result;
        }
        /// <summary>
        /// Turns a JSON object string into a canonical text with keys sorted at every level. Null
        /// or empty input gives the empty string, and so does any exception while parsing or
        /// formatting, because the exception is caught here.
        /// </summary>
        public string BuildBizSignatureOriginalString(String bizParamsString)
        {
            if (string.IsNullOrEmpty(bizParamsString))
            {
                return "";
            }

            try
            {
                // ProcessJsonValue expands nested objects only when they are Dictionary<string,
                // object> and arrays only when they are ArrayList. The parser's output must use
                // those types for nested values to be written as JSON structure.
                Dictionary<string, object> jsonObj = WelvenexJsonUtil.JsonToDictionary(bizParamsString);
                return BuildSortedJsonString(jsonObj);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Writes jsonObj as {"k":v,...} with keys in sorted order and no whitespace, and sends
        /// each value through ProcessJsonValue. A null dictionary gives "" and an empty one gives
        /// "{}".
        /// </summary>
        private string BuildSortedJsonString(Dictionary<string, object> jsonObj)
        {
            if (jsonObj == null)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(64);
            sb.Append("{");
            // Nested dictionaries come back here through ProcessJsonValue, so every level is
            // sorted. Example: {"b":1,"a":{"d":true,"c":null}} becomes
            // {"a":{"c":null,"d":true},"b":1}.
            jsonObj = jsonObj.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
            foreach (KeyValuePair<string, object> item in jsonObj)
            {
                string key = item.Key;
                object o = item.Value;
                sb.Append("\"" + key + "\":");
                ProcessJsonValue(sb, o);
                sb.Append(",");
            }

            // Each entry was followed by a comma, and the last one is removed here. The count
            // check stops this from deleting the "{" when there were no entries.
            if (jsonObj.Count > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Appends one JSON value. Null becomes null, strings go inside double quotes, int, double,
        /// decimal and float use their ToString, bool becomes true or false, and nested
        /// dictionaries are sorted recursively. ArrayList elements are written comma-separated
        /// inside brackets in their existing order. Any other type, such as long, is written with
        /// ToString and without quotes.
        /// </summary>
        private void ProcessJsonValue(StringBuilder result, object value)
        {
            if (value == null)
            {
                result.Append("null");
            }
            else if (value is string)
            {
                result.Append("\"" + value + "\"");
            }
            else if (value is int || value is double || value is decimal || value is float)
            {
                // Append(object) uses the value's ToString, and for double, decimal and float that
                // follows the current culture's number format.
                result.Append(value);
            }
            else if (value is Dictionary<string, object>)
            {
                result.Append(BuildSortedJsonString((Dictionary<string, object>)value));
            }
            else if (value is bool)
            {
                // bool.ToString gives "True" or "False"; lowercasing turns these into the JSON
                // literals.
                result.Append(value.ToString().ToLower());
            }
            else if (value is ArrayList)
            {
                result.Append("[");
                ArrayList list = (ArrayList)value;
                for (int i = 0; i < list.Count; i++)
                {
                    ProcessJsonValue(result, list[i]);
                    // Commas go only between elements: a list of 3 gets commas after index 0 and
                    // index 1, and an empty list gives "[]".
                    if (i < (list.Count - 1))
                    {
                        result.Append(",");
                    }
                }
                result.Append("]");
            }
            else
            {
                result.Append(value.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Passes the table name SR_Services to the BusinessBase constructor.
        /// </summary>
        public Service()
            : base("SR_Services")
        {

        }

        #region 工作人员处理报事工单(兼容版本)
        /// <summary>
        /// 操作者接单
        /// </summary>
        /// <param name="ID">单子的ID</param>
        public BelleRia.Base.ReturnCode Accept(long ID)
        {
            //数据库中的接单操作事委托给SqlServer,是为了加快程序执行效率
            ParameterList pl = new ParameterList();
            // PROC_SR_OperatorLog_Accept records the acceptance for the ticket and the current
            // user. The workflow is touched only when the proc's code is zero or positive. In that
            // case the ticket's progress is loaded, and AfterAccept is called with a timestamped
            // summary and the flow's style catalog, but only if the current step has one of the
            // panels IsHandleStep looks for.
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            // A negative code skips the workflow part entirely; only the proc's own work remains.
            ReturnCode o = DataSource.RunProc("PROC_SR_OperatorLog_Accept", pl, dt);
            if (o.Code >= 0)
            {
                // GetProgressID returns 0 when no main progress on the ticket's flow exists.
                long progressid = GetProgressID(ID);

                BelleRia.Business.Workflow.Progress p = new BelleRia.Business.Workflow.Progress(progressid);
                // Steps whose panel list IsHandleStep rejects get no AfterAccept call, only the
                // proc's bookkeeping.
                bool isAccept = IsHandleStep(p.Info.FlowID, p.Info.CurrentStep);
                if (isAccept)
                {
                    EFlowStep ef = new EFlowStep();
                    // The summary embeds the current local time as formatted by ToDateTimeString.
                    ef.Summary = "处理人员与" + (DateTime.Now.ToDateTimeString()) + "接单";

                    string cataLog = GetStyleCatalog(p.Info.FlowID);

                    p.AfterAccept(ef, cataLog);
                }




            }
            // Runs whether or not the workflow branch ran. The proc's result table and code go to
            // Data2Code, which can rewrite o through the ref parameter before o is returned.
            PublicFunction.Data2Code(dt, ref o);
            return o;

        }

        /// <summary>
        /// Asks WorkFlowStep.findPanel for the step's panel list, wraps it in commas and searches
        /// for the whole tokens 1, 15, 16 or 17. Example: "2,15" becomes ",2,15," and matches
        /// ",15,". "11,21" becomes ",11,21," and matches nothing, so partial numbers never count.
        /// An empty list becomes ",," and gives false.
        /// </summary>
        public bool IsHandleStep(long flowID, long stepID)
        {

            WorkFlowLib.WorkFlowStep bll = new WorkFlowLib.WorkFlowStep();
            string datastr = "," + bll.findPanel(flowID.ToString(), stepID.ToString()) + ",";
            if (datastr.IndexOf(",1,") > -1 || datastr.IndexOf(",15,") > -1 || datastr.IndexOf(",16,") > -1 || datastr.IndexOf(",17,") > -1)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 取得分类
        /// </summary>
        /// <param name="FlowID"></param>
        /// <returns></returns>
        public string GetStyleCatalog(long FlowID)
        {
            // Gets the StyleCatalog of the style attached to the flow by joining System_Style to
            // wf_flow on styleid. Returns the first row's value, or an empty string when the flow
            // or its style is missing. FlowID is a long written into the SQL text.
            string strSQL = string.Format(@" select a.StyleCatalog 
            from System_Style a  WITH(NOLOCK) , wf_flow b  WITH(NOLOCK) 
                   where a.styleid = b.styleid and b.flowid = {0}
                     ", FlowID);

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToStr(dr["StyleCatalog"]);
            }
            return string.Empty;
        }
        #endregion


        /// <summary>
        /// 处理人转交报事工单
        /// </summary>
        /// <param name="ID">工单的编号</param>
        /// <param name="ToUserID">接受转交的人员编号</param>
        public ReturnCode Transfer(long ID, long ToUserID)
        {
            ReturnCode o = new ReturnCode();
            //数据库中的转交操作事委托给SqlServer,是为了加快程序执行效率
            ParameterList pl = new ParameterList();
            // PROC_SR_OperatorLog_Transfer receives the ticket, the receiving user and the acting
            // user. This method only passes the proc's result through Data2Code.
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 0, ToUserID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("PROC_SR_OperatorLog_Transfer", pl, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        /// <summary>
        ///  退单
        /// </summary>
        /// <param name="ID">工单的ID</param>
        /// <param name="Reason"> 退单原因</param>
        public ReturnCode Back(long ID, string Reason)
        {
            // The reason parameter is added without an explicit SqlDbType, unlike the ID
            // parameters. The proc gets the ticket, the reason and the acting user, and its result
            // table goes through Data2Code as in Transfer.
            ParameterList p = new ParameterList();
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, ID);
            p.addParameter("@Reason", Reason);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("PROC_SR_OperatorLog_Back", p, dt);
            PublicFunction.Data2Code(dt, ref rc);
            return rc;
        }

        #region 报事查询
        /// <summary>
        /// 报事查询
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable Query(Hashtable ht)
        {
            // When the caller's hashtable has no @UserID, the current user is filled in, and the
            // same Hashtable object keeps that key after the call. Keys go to Hashtable2Pl as they
            // are, so they must already be parameter names with the @ prefix.
            if (ht["@UserID"] == null)
            {
                ht.Add("@UserID", SystemUsers.UserID);
            }
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();
            // The proc's return code is discarded. Callers only see the filled table, which stays
            // empty if the proc returns no rows.
            DataSource.RunProc("PROC_SR_Services_Query", pl, dt);
            return dt;
        }

        #endregion

        #region 转单
        /// <summary>
        /// 转单
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode TransferAdd(Hashtable ht)
        {
            // ProgressID is read with CNullToInt64, and any value that is not positive returns
            // -100 before any transfer is tried. Advice defaults to an empty string, Flag is read
            // with CNullToInt, and ServiceTransfer.Add does the work.
            ReturnCode rc = new ReturnCode();
            long progressID = PublicFuction.CNullToInt64(ht["ProgressID"]);
            if (progressID <= 0)
            {
                rc.Code = -100;
                rc.Summary = "ProgressID参数不正确";
                return rc;
            }
            string advice = ht["Advice"] != null ? ht["Advice"].ToString() : string.Empty;
            int flag = PublicFuction.CNullToInt(ht["Flag"]);
            return new ServiceTransfer().Add(progressID, advice, flag);
        }

        #endregion

        #region 获取客户报事统计
        /// <summary>
        /// 获取客户报事统计
        /// </summary>
        /// <param name="CustomerID"></param>
        public ServiceCountEntity GetCustomerServiceCount(long CustomerID)
        {
            // Counts the customer's non-cancelled tickets that have a main progress on the same
            // flow, and how many of those have progress status 5. It returns the total, the
            // in-progress count (total minus status 5) and the status-5 count. Example: 7 tickets,
            // 3 of them at status 5, give AllCount 7, ProcessCount 4 and FinishCount 3. The last
            // SELECT has no FROM, so it always returns one row.
            string sql = @"
Declare 
@ProcessCount int ,
@FinishCount int,
@Count	int
Select 
@FinishCount=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerID=@CustomerID
And M.ProgressStatus IN(5)

Select 
@Count=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerID=@CustomerID

Select 
@Count As AllCount,
(IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
@FinishCount As FinishCount
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // All three counts stay 0 unless the row below is read.
            ServiceCountEntity en = new ServiceCountEntity();
            if (dt.Rows.Count > 0)
            {
                en.AllCount = PublicFuction.CNullToInt(dt.Rows[0]["AllCount"]);
                en.ProcessCount = PublicFuction.CNullToInt(dt.Rows[0]["ProcessCount"]);
                en.FinishCount = PublicFuction.CNullToInt(dt.Rows[0]["FinishCount"]);
            }

            return en;
        }
        /// <summary>
        /// 获取用户报事统计
        /// </summary>
        /// <param name="CustomerUserID"></param>
        /// <returns></returns>
        public DataTable GetUserServiceCount(long CustomerUserID)
        {
            // Counts the same way as GetCustomerServiceCount but selects by CustomerUserID, and
            // returns the raw one-row table with AllCount, ProcessCount and FinishCount.
            string sql = @"
Declare 
@ProcessCount int ,
@FinishCount int,
@Count	int
Select 
@FinishCount=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerUserID=@CustomerUserID
And M.ProgressStatus IN(5)

Select 
@Count=COUNT(*) 
From SR_Services S WITH(NOLOCK)
Inner Join WF_MainProgress M WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
Where 
IsNull(S.IsCancel,0)=0
And S.CustomerUserID=@CustomerUserID

Select 
@Count As AllCount,
(IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
@FinishCount As FinishCount
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerUserID", System.Data.SqlDbType.BigInt, 0, CustomerUserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 创建报事
        /// </summary>
        /// <param name="DataJson"></param>
        /// <returns></returns>
        public ReturnCode CreateService(string DataJson)
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            return rc;
        }

        #endregion

        /// <summary>
        /// Returns the ProgressID of the ticket's main progress, requiring that the progress is on
        /// the ticket's own FlowID, or 0 when there is none. UpdateService(ServiceEntity) uses a 0
        /// result to decide that a flow still has to be started. The query has no ORDER BY, so when
        /// several rows match, whichever comes first is used.
        /// </summary>
        public long GetProgressID(long BusinessID)
        {
            string sql = string.Format(@"Select 
A.* from WF_MainProgress A  WITH(NOLOCK) 
Inner Join SR_Services S WITH(NOLOCK) On S.ID=A.BusinessID and S.FlowID=A.FlowID
where a.BusinessID={0} ", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                return PublicFuction.CNullToInt64(dr["ProgressID"]);
            }
            return 0;
        }

        /// <summary>
        /// Returns every WF_MainProgress row with this business ID. There is no SR_Services join
        /// and no FlowID check as in GetProgressID, so rows of other flows with the same BusinessID
        /// are included.
        /// </summary>
        public DataTable GetProgress(long BusinessID)
        {
            string sql = string.Format(@"Select 
A.* from WF_MainProgress A  WITH(NOLOCK) 
where a.BusinessID={0} ", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Picks the action used to submit a step. The step's WF_StepAction rows are ordered by
        /// ActionFlag and then JumpStep, both descending, and the first row is taken. Example:
        /// actions (flag 2, jump 4) and (flag 3, jump 2) give the flag-3 action that jumps to step
        /// 2. A step with no action throws, and callers that look the action up before inserting
        /// anything fail before they write.
        /// </summary>
        public FlowStep GetAction(int flowID, int stepid)
        {
            string sql = string.Format(@"Select 
A.*,
B.StepName As JumpStepName from WF_StepAction A  WITH(NOLOCK) 
Left Join WF_FlowStep B  WITH(NOLOCK) On A.JumpStep=B.StepID And A.FlowId=B.FlowID
where a.FlowId={0} And A.StepID={1} Order By A.ActionFlag Desc ,A.JumpStep Desc", flowID, stepid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            FlowStep fs = new FlowStep();

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                fs.ActionID = PublicFuction.CNullToInt(dr["ActionID"]);
                // DBNull.ToString gives an empty string. JumpStepName is null when the LEFT JOIN
                // finds no step for JumpStep.
                fs.ActionName = dr["ActionName"].ToString();
                fs.JumpStep = PublicFuction.CNullToInt(dr["JumpStep"]);
                fs.JumpStepName = dr["JumpStepName"].ToString();
                fs.NextUsers = string.Empty;
            }
            else
            {
                throw new Exception("流程步骤上没有设置提交到下一步骤的动作！");
            }


            return fs;

        }

        /// <summary>
        /// 获取FlowStep
        /// </summary>
        /// <param name="flowID"></param>
        /// <param name="stepid"></param>
        /// <param name="actionid"></param>
        /// <returns></returns>
        public FlowStep GetAction(int flowID, int stepid, long actionid)
        {
            // Same lookup, limited to one ActionID. ActionFlag is copied as well, because
            // UpdateServiceNew, UpdateMergeService and CreateServiceByPuser check it for 5. The
            // ORDER BY only matters if several rows share the ActionID.
            string sql = string.Format(@"Select 
A.*,
B.StepName As JumpStepName from WF_StepAction A  WITH(NOLOCK) 
Left Join WF_FlowStep B  WITH(NOLOCK) On A.JumpStep=B.StepID And A.FlowId=B.FlowID
where a.FlowId={0} And A.StepID={1} and a.ActionID={2} Order By A.ActionFlag Desc ", flowID, stepid, actionid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            FlowStep fs = new FlowStep();

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                fs.ActionID = PublicFuction.CNullToInt(dr["ActionID"]);
                fs.ActionName = dr["ActionName"].ToString();
                fs.JumpStep = PublicFuction.CNullToInt(dr["JumpStep"]);
                fs.JumpStepName = dr["JumpStepName"].ToString();
                fs.NextUsers = string.Empty;
                fs.ActionFlag = PublicFuction.CNullToInt(dr["ActionFlag"]);
            }
            else
            {
                throw new Exception("流程步骤上没有设置提交到下一步骤的动作！");
            }


            return fs;

        }

        #region ServiceBackOrder
        /// <summary>
        /// Holds the chosen action and where it leads. ActionID goes to doAction, JumpStep becomes
        /// the entity's new CurrentStep, and ActionName becomes the advice text. Only the
        /// three-argument GetAction fills ActionFlag; the two-argument one leaves it at 0.
        /// </summary>
        public class FlowStep
        {
            public int ActionID { get; set; }
            public string ActionName { get; set; }
            public int JumpStep { get; set; }
            public string JumpStepName { get; set; }
            public string NextUsers { get; set; }
            public int ActionFlag { get; set; }
        }
        /// <summary>
        /// 服务大厅-APP-工单回单接口
        /// </summary>
        /// <param name="e">回单信息（报事状态置为已回单3）</param>
        /// <returns></returns>
        public ReturnCode ServiceBackOrder(ref ServiceBackOrderEntity e)
        {
            // Writes the return-order fields through ServiceLib.Service.UpdateService, with
            // ServiceState 3 and the current user and time recorded as the origin operator. If the
            // update succeeds and the ticket is at step 3, a message is sent and the flow is
            // submitted with the step's top action. e.CurrentStep then holds the jump target,
            // which the caller sees through ref. At any other step only the fields are written.
            ReturnCode rc = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht.Add("ArriveDate", e.ArriveDate);
            ht.Add("AccomplishTime", e.AccomplishTime);
            ht.Add("ServiceState", 3);
            ht.Add("SpotCircs", e.SpotCircs);
            ht.Add("IsChargePay", e.IsChargePay);
            ht.Add("BackOrderUserID", e.BackOrderUserID);
            ht.Add("BackOrderUserName", e.BackOrderUserName);
            ht.Add("WorkHour", e.WorkHour);
            ht.Add("OriginOpUserID", SystemUsers.UserID);
            // Minute precision; seconds are dropped.
            ht.Add("OriginOpTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            rc = new ServiceLib.Service().UpdateService(e.ID, ht);

            if (rc.Code > 0)
            {
                // BusinessID is set only after a successful update, and the step advance below
                // follows only a successful update too.
                e.BusinessID = e.ID;
            }
            if (rc.Code > 0 && e.CurrentStep == 3)
            {
                //回单时消息委托给消息提醒发送
                new ServiceRemind().SendBackMessage(e);

                // GetAction throws when step 3 has no action. Nothing here catches it, and the
                // ticket fields have already been written by then.
                FlowStep f = GetAction(e.FlowID, e.CurrentStep);
                // GetActivity returns the newest sub-progress for the step, or a new unsaved one.
                // The new one is saved before read() and doAction work on it, the same sequence as
                // in doFlowAction.
                BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                if (!a.IsPersistent)
                {
                    a.save();
                }
                a.read();
                BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                // The format has only {0}, so Advice is just the action name; JumpStepName is
                // passed but never appears in the text.
                info.Advice = string.Format("{0}", f.ActionName, f.JumpStepName);
                info.UserId = SystemUsers.UserID;
                a.CurrProgress.doAction(a, PublicFuction.CNullToInt(f.ActionID), info);

                e.CurrentStep = f.JumpStep;
            }

            return rc;
        }
        #endregion

        #region 客户备注
        /// <summary>
        /// Sets Remark on every Wygl_Tenement_IndividualInfo row with this customer ID, which is
        /// passed as VarChar. If no row matches, nothing changes, and the code comes straight from
        /// Execute.
        /// </summary>
        public ReturnCode CustomerRmarkSave(CustomerRemarkEntity e)
        {
            string strSQL = "Update Wygl_Tenement_IndividualInfo Set Remark=@Remark Where CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, e.Remark);
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, e.CustomerID);
            return DataSource.Execute(strSQL, pl);
        }
        /// <summary>
        /// Returns the CustomerID and Remark rows that CustomerRmarkSave writes.
        /// </summary>
        public DataTable GetCustomerRmark(string CustomerID)
        {
            string strSQL = "Select A.CustomerID,A.Remark From Wygl_Tenement_IndividualInfo A  WITH(NOLOCK) Where A.CustomerID=@CustomerID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);

            return dt;

        }
        #endregion

        #region outside
        /// <summary>
        /// 客户回访(从回访环节)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBack(ref FeedBackEntity e)
        {

            // Saves the feedback row, then the questionnaire if the entity carries one with a
            // Question list. When the questionnaire is saved, its ReturnCode replaces the
            // insert's, so the caller sees only that later result.
            ReturnCode rc = FeedBackInsert(e);
            if (e.Invest != null && e.Invest.Question != null)
            {
                ServiceInvest s = new ServiceInvest();
                rc = s.InvestSave(e.Invest);

            }
            return rc;

        }

        public ReturnCode FeedBackInsert(FeedBackEntity e)
        {
            string strSQL = @"
    Declare 
    @SubProgressID bigint,
    @LastFeedBackID bigint
    
    IF(IsNull(@ID,0)=0)
    begin 
        Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
        insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,BackResultValue,Satisfaction,SatisfactionReason,BackDescription,CustomerIdea,CreateUserID,BackActionDate,Timeliness,Attitude,ServiceImage,IsBuildVisit)
        values(@BusinessID,@SubProgressID,@Mode,@BackUserID,@BackDate,@BackResult,@BackResultValue,@Satisfaction,@SatisfactionReason,@BackDescription,@CustomerIdea,@CreateUserID,GetDate(),@Timeliness,@Attitude,@ServiceImage,@IsBuildVisit)
        Select @LastFeedBackID=SCOPE_IDENTITY()
        update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID
    end 
    else
    begin
        Update SR_Feedback 
        Set 
            Mode=@Mode,BackUserID=@BackUserID,BackDate=@BackDate,BackResult=@BackResult,BackResultValue=@BackResultValue,
            Satisfaction=@Satisfaction,SatisfactionReason=@SatisfactionReason,BackDescription=@BackDescription,
            CustomerIdea=@CustomerIdea,CreateUserID=@CreateUserID,BackActionDate=GetDate(),Timeliness=@Timeliness,Attitude=@Attitude,ServiceImage=@ServiceImage,IsBuildVisit=@IsBuildVisit
        where ID=@ID
    end
";
            ParameterList pl = new ParameterList();
            // e.ID picks the branch in the batch: 0 inserts, an existing feedback ID updates.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, e.ID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, e.ProgressID);
            pl.addParameter("@Mode", SqlDbType.Int, 0, e.Mode);
            pl.addParameter("@BackUserID", SqlDbType.BigInt, 0, e.BackUserID);
            pl.addParameter("@BackDate", SqlDbType.DateTime, 0, e.BackDate);
            pl.addParameter("@BackResult", SqlDbType.VarChar, 0, e.BackResult);
            pl.addParameter("@BackResultValue", SqlDbType.VarChar, 0, e.BackResultValue);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 0, e.Satisfaction);
            pl.addParameter("@SatisfactionReason", SqlDbType.VarChar, 0, e.SatisfactionReason);
            pl.addParameter("@BackDescription", SqlDbType.VarChar, 0, e.BackDescription);
            pl.addParameter("@CustomerIdea", SqlDbType.VarChar, 0, e.CustomerIdea);
            pl.addParameter("@Timeliness", SqlDbType.VarChar, 0, e.Timeliness);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Attitude", SqlDbType.Int, 0, e.Attitude);
            pl.addParameter("@ServiceImage", SqlDbType.VarChar, 0, e.ServiceImage);
            pl.addParameter("@IsBuildVisit", SqlDbType.Int, 0, e.IsBuildVisit);
            return DataSource.Execute(strSQL, pl);
        }

        /// <summary>
        /// App业主评价
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode FeedBackFromApp(FeedBackEntity e)
        {
            // Insert-only variant, used for app ratings and by the batch close-out below. BackDate
            // and BackActionDate are both set to server time, the row is linked to the progress's
            // highest SubProgressID, and the ticket's IsCallBack and LastFeedBackID are updated.
            // There is no update path, so every call adds a row.
            string strSQL = @"
          Declare 
         @SubProgressID bigint,
         @LastFeedBackID bigint
          Select @SubProgressID=Max(SubProgressID) From WF_SubProgress Where ProgressID=@ProgressID
         insert into SR_Feedback(ServiceID,SubProgressID,Mode,BackUserID,BackDate,BackResult,Satisfaction,CustomerIdea,BackActionDate,Timeliness,FeedBackUserType)
         values(@BusinessID,@SubProgressID,@Mode,@BackUserID,GetDate(),@BackResult,@Satisfaction,@CustomerIdea,GetDate(),@Timeliness,@FeedBackUserType)
         Select @LastFeedBackID=SCOPE_IDENTITY()
         update SR_Services set IsCallBack = '1',LastFeedBackID=@LastFeedBackID where ID=@BusinessID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);

            pl.addParameter("@ProgressID", SqlDbType.BigInt, 0, e.ProgressID);
            pl.addParameter("@Mode", SqlDbType.Int, 0, e.Mode);
            pl.addParameter("@BackUserID", SqlDbType.BigInt, 0, e.BackUserID);
            pl.addParameter("@BackResult", SqlDbType.VarChar, 0, e.BackResult);
            pl.addParameter("@Satisfaction", SqlDbType.VarChar, 0, e.Satisfaction);
            pl.addParameter("@CustomerIdea", SqlDbType.VarChar, 0, e.CustomerIdea);
            pl.addParameter("@Timeliness", SqlDbType.VarChar, 0, e.Timeliness);

            pl.addParameter("@FeedBackUserType", SqlDbType.Int, 0, e.FeedBackUserType);
            ReturnCode rc = DataSource.Execute(strSQL, pl);
            return rc;


        }

        /// <summary>
        /// 获取App回访步骤ID
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public int GetFeedBackStepID(FeedBackEntity e)
        {
            // Finds the flow's step whose comma-separated InterfaceID contains the token 9, by
            // wrapping the column in commas. Example: "3,9" becomes ",3,9," and matches, while
            // "19" becomes ",19," and does not. Returns the first matching StepID, or 0 when no
            // step matches.
            string sql = " select * from WF_FlowStep where  ','+InterfaceID+',' like '%,9,%' and FlowID=@FlowID   ";

            ParameterList p = new ParameterList();
            p.addParameter("@FlowID", SqlDbType.BigInt, 0, e.FlowID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }

        /// <summary>
        /// Same lookup, taking the flow ID directly; the batch close-out uses this overload.
        /// </summary>
        public int GetFeedBackStepID(long FlowID)
        {
            string sql = " select * from WF_FlowStep where  ','+InterfaceID+',' like '%,9,%' and FlowID=@FlowID   ";

            ParameterList p = new ParameterList();
            p.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }

        /// <summary>
        /// 获取最大subProgressID
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public int GetMaxSubProgress(long ProgressID)
        {
            // MAX without GROUP BY always returns one row, so the row check always passes. For a
            // progress with no sub-progress the value is NULL, and the result is whatever
            // CNullToInt returns for DBNull.
            string sql = "  Select Max(SubProgressID) as SubProgressID From WF_SubProgress Where ProgressID=@ProgressID   ";
            ParameterList p = new ParameterList();
            p.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["SubProgressID"]);
            }
            return 0;
        }

        /// <summary>
        /// 更新SubProgress
        /// </summary>
        /// <param name="SubProgressID"></param>
        /// <param name="ProgressID"></param>
        /// <param name="Star"></param>
        public void UpdateSubProgress(long SubProgressID, long ProgressID, string Star)
        {
            // Closes one sub-progress: DealDate becomes the current time as text, OperatorStatus
            // becomes 4, and Advice is a fixed text with Star inserted in the middle. Star is the
            // only bound parameter; the two IDs are longs written into the SQL text.
            string sql = "Update WF_SubProgress  Set DealDate='" + PublicFuction.CNullToDate(DateTime.Now, "yyyy-MM-dd HH:mm:ss") + "', OperatorStatus=4 , Advice='友邻App业主评价'+@Star+'满意闭单'  Where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Star", SqlDbType.VarChar, 0, Star);
            DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 更新主流程
        /// </summary>
        /// <param name="BusinessID"></param>
        /// <param name="StepID"></param>
        public void UpdateMainProgress(long BusinessID, int StepID)
        {
            // Moves every main progress with this business ID to StepID and sets ProgressStatus 5,
            // the status that the count queries above count as finished.
            string sql = "Update WF_MainProgress  Set CurrentStep=" + StepID + ",ProgressStatus=5 where BusinessID=" + BusinessID;
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 更新报修单
        /// </summary>
        /// <param name="BusinessID"></param>
        public void FinishService(long BusinessID)
        {
            // Sets ServiceState 3 on the ticket; the batch close-out calls this after closing the
            // progress.
            string sql = "Update SR_Services  Set ServiceState=3 where ID=" + BusinessID;
            DataSource.Execute(sql, null);
        }

        #endregion

        #region 归档
        /// <summary>
        /// 归档
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Archive(ref ArchiveEntity e)
        {
            // Archiving (IsArchive 1) writes ArchiveTime, ArchiveRemark and the flag; unarchiving
            // writes the text "NULL" to both columns and sets the flag. The flow moves only when
            // the ticket is at step 5 and IsArchive differs from LastIsArchive: archiving submits
            // the step's top action and updates CurrentStep, and unarchiving calls undoAction.
            // Example: LastIsArchive 0, IsArchive 1 at step 5 advances the flow, and repeating the
            // same call only rewrites the fields.
            ReturnCode rc = new ReturnCode();
            Hashtable ht;
            if (e.IsArchive == 1)
            {
                ht = new Hashtable();
                // This branch only runs when IsArchive is 1, so both conditional expressions take
                // the value side. The time is written to minute precision.
                ht.Add("ArchiveTime", (e.IsArchive == 0 ? "NULL" : e.ArchiveTime.ToString("yyyy-MM-dd HH:mm")));
                ht.Add("ArchiveRemark", (e.IsArchive == 0 ? "NULL" : e.ArchiveRemark));
                ht.Add("IsArchive", e.IsArchive);

                if (e.CurrentStep == 5 && e.IsArchive == 1 && e.LastIsArchive != e.IsArchive)
                {
                    // ArchiveUserID is recorded only when this call moves the flow, under the same
                    // test as the block below.
                    ht.Add("ArchiveUserID", SystemUsers.UserID);
                }
                rc = new ServiceLib.Service().UpdateService(e.ID, ht);


                if (e.CurrentStep == 5 && e.IsArchive == 1 && e.LastIsArchive != e.IsArchive)
                {
                    // GetAction throws when step 5 has no action. Nothing catches it, and the
                    // archive fields are already written.
                    FlowStep f = GetAction(e.FlowID, e.CurrentStep);
                    BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", f.ActionName, f.JumpStepName);
                    info.UserId = SystemUsers.UserID;
                    a.CurrProgress.doAction(a, PublicFuction.CNullToInt(f.ActionID), info);
                    e.CurrentStep = f.JumpStep;
                }
            }
            else
            {
                ht = new Hashtable();
                // The literal text "NULL" is what UpdateService receives for both columns.
                ht.Add("ArchiveTime", "NULL");
                ht.Add("ArchiveRemark", "NULL");
                ht.Add("IsArchive", e.IsArchive);
                rc = new ServiceLib.Service().UpdateService(e.ID, ht);

                if (e.CurrentStep == 5 && e.IsArchive == 0 && e.LastIsArchive != e.IsArchive)
                {
                    BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    // undoAction is called on the step's activity. No action lookup happens, and
                    // the entity's CurrentStep stays as it was.
                    a.CurrProgress.undoAction(a);
                }
            }
            // Set on every path, including after a failed update, so a repeat call with the same
            // IsArchive does not move the flow again.
            e.LastIsArchive = e.IsArchive;
            return rc;
        }

        #endregion

        #region UpdateService
        /// <summary>
        /// 更新报事(手机段)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode UpdateService(ServiceEntity e)
        {
            // Writes the editable ticket fields, then moves the flow according to where the ticket
            // stands. At step 1 it submits once through doFlowAction. At step 0, with no progress
            // on the entity or in the database, it starts the default flow for the style, user and
            // precinct and submits step 1. Other steps only get the field update. Exceptions from
            // GetAction and the flow calls are not caught here.
            Hashtable ht = new Hashtable();
            ht.Add("PrecinctID", e.PrecinctID);
            ht.Add("ServiceKind", e.ServiceKind);
            ht.Add("CustomerRoomName", e.CustomerRoomName);
            ht.Add("CustomerRoomID", e.CustomerRoomID);
            ht.Add("CustomerName", e.CustomerName);
            ht.Add("CustomerUserID", e.CustomerUserID);
            ht.Add("CustomerDepartmentID", e.CustomerDepartmentID);
            ht.Add("CustomerDepartmentName", e.CustomerDepartmentName);
            ht.Add("CustomerID", e.CustomerID);
            ht.Add("CustomerRemark", e.CustomerRemark);
            ht.Add("ContactName", e.ContactName);
            ht.Add("ContactPhone", e.ContactPhone);
            ht.Add("ReceptionDate", e.ReceptionDate);
            ht.Add("Sources", e.Sources);
            ht.Add("ServiceLevel", e.ServiceLevel);
            ht.Add("ServiceTypeID", e.ServiceTypeID);
            ht.Add("IsChargePay", e.IsChargePay);
            ht.Add("Title", e.Title);
            ht.Add("Content", e.Content);

            // CNullToDate with a date-only format decides whether a date is set. An empty result
            // writes the text "NULL"; anything else is sent as yyyy-MM-dd HH:mm. The (object) cast
            // gives both branches one type.
            ht.Add("AppointDate", string.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointDate, "yyyy-MM-dd")) ? (object)"NULL" : e.AppointDate.ToString("yyyy-MM-dd HH:mm"));
            ht.Add("ExpectedDate", string.IsNullOrEmpty(PublicFuction.CNullToDate(e.ExpectedDate, "yyyy-MM-dd")) ? (object)"NULL" : e.ExpectedDate.ToString("yyyy-MM-dd HH:mm"));

            // UpdateService on ServiceLib.Service writes ht to the ticket with the given ID.
            ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, ht);

            if (rc.Code > 0)
            {
                // Step 1 means the flow already sits at its first step, and one submit moves it
                // on. The next branch also checks the database with GetProgressID, so a ticket
                // whose entity lacks a ProgressID does not get a second flow.
                if (e.CurrentStep == 1)//详细
                {
                    doFlowAction(ref e);
                }
                else if (e.CurrentStep == 0 && e.ProgressID == 0 && GetProgressID(e.BusinessID) == 0)
                {
                    //--------启动流程-------

                    int ToFlowID = GetDefaultFlowID(e.StyleID, SystemUsers.UserID, e.PrecinctID);
                    // Returns -3 after the field update is already done, with no flow started.
                    if (ToFlowID <= 0)
                    {
                        rc.Code = -3;
                        rc.Summary = "找不到当前项目对应的流程，请先设置相应流程！";
                        return rc;
                    }
                    int ToStepID = 1;

                    // Looked up before StartFlow, so a flow without a step-1 action throws before
                    // any progress is created.
                    FlowStep fs = GetAction(ToFlowID, ToStepID);
                    // StartFlow also registers the current user on step 1 of the new progress.
                    int ProgressID = StartFlow(ToFlowID.ToString(), e.BusinessID, e.Title);
                    BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, ToFlowID, 1);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                    info.UserId = SystemUsers.UserID;
                    // e.CurrentStep is not updated on this path, while
                    // CreateService(ServiceEntity) sets it after the same kind of submit.
                    a.CurrProgress.doAction(a, PublicFuction.CNullToInt(fs.ActionID), info);


                }
            }
            return rc;
        }
        /// <summary>
        /// 报事维护,详细初次生成更新字段
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public Hashtable GetUpDateServiceHashtable(ServiceEntity e)
        {
            // Builds the column map for a ticket update from the entity, adding column groups for
            // each interface token in e.InterfaceID. Some groups act before anything is written:
            // token 18 creates a dispatch order, and tokens 22, 1 (with StyleID W), 15, 16 and 25
            // can allocate file IDs and attach uploads through SetFileID. Hashtable.Add throws on
            // a key that already exists, so groups that may follow another group writing the same
            // column use the indexer instead.
            Hashtable ht = new Hashtable();
            ht.Add("PrecinctID", e.PrecinctID);
            ht.Add("ServiceKind", e.ServiceKind);
            ht.Add("CustomerRoomName", e.CustomerRoomName);
            ht.Add("CustomerRoomID", e.CustomerRoomID);
            ht.Add("CustomerName", e.CustomerName);
            ht.Add("CustomerUserID", e.CustomerUserID);
            ht.Add("CustomerDepartmentID", e.CustomerDepartmentID);
            ht.Add("CustomerDepartmentName", e.CustomerDepartmentName);
            ht.Add("CustomerID", e.CustomerID);
            ht.Add("CustomerRemark", e.CustomerRemark);
            ht.Add("ContactName", e.ContactName);
            ht.Add("ContactPhone", e.ContactPhone);
            ht.Add("ReceptionDate", e.ReceptionDate);
            ht.Add("Sources", e.Sources);
            ht.Add("ServiceLevel", e.ServiceLevel);
            ht.Add("ServiceTypeID", e.ServiceTypeID);
            ht.Add("MultiServiceTypeID", PublicFuction.CNullToStr(e.MultiServiceTypeID));
            ht.Add("IsDirectReply", e.IsDirectReply);
            ht.Add("IsNightService", e.IsNightService);
            ht.Add("IsChargePay", e.IsChargePay);
            ht.Add("Site", e.Site);
            ht.Add("Title", e.Title);
            ht.Add("Content", e.Content);

            ht.Add("AppointDate", string.IsNullOrEmpty(PublicFuction.CNullToDate(e.AppointDate, "yyyy-MM-dd")) ? (object)"NULL" : e.AppointDate.ToString("yyyy-MM-dd HH:mm"));
            ht.Add("ExpectedDate", string.IsNullOrEmpty(PublicFuction.CNullToDate(e.ExpectedDate, "yyyy-MM-dd")) ? (object)"NULL" : e.ExpectedDate.ToString("yyyy-MM-dd HH:mm"));

            // With no token list, only the base fields are returned.
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                // Tokens are compared whole after the split; see IsInInterface.
                string[] InterFaceList = e.InterfaceID.ToString().Split(',');

                if (IsInInterface(InterFaceList, "18"))
                {

                    // Only the first entry of e.Order becomes a dispatch order; later entries are
                    // not used here.
                    if (e.Order != null && e.Order.Count > 0)
                    {
                        OrderEntity o = e.Order[0];
                        o.BusinessID = e.BusinessID;
                        o.FlowID = e.FlowID;
                        o.StepID = e.StepID;
                        // SubProgressID 1, and the current user as both creator and dispatcher,
                        // overwrite whatever the order object carried.
                        o.SubProgressID = 1;
                        o.CreateUserID = SystemUsers.UserID;
                        o.DispatchingUserID = o.CreateUserID;
                        o.DispatchingDepartment = SystemUsers.DepartmentID;
                        long OrderID = 0;
                        // Dispatching.Add returns the new order's ID through ref, and it becomes
                        // the ticket's LastDispatchingID.
                        new Dispatching().Add(o, ref OrderID);
                        o.ID = OrderID;

                        ht.Add("LastDispatchingID", o.ID);

                    }


                    // BaseFinishTime is written only when it formats to a non-empty date;
                    // DistributeDate is always set to now.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd")))
                        ht.Add("BaseFinishTime", e.BaseFinishTime);

                    ht.Add("DistributeDate", DateTime.Now);

                    ht.Add("OriginID", e.OriginID);
                    ht.Add("OrderUserID", e.OrderUserID);
                    ht.Add("OrderUserName", e.OrderUserName);
                    ht.Add("OrderDepartment", e.OrderDepartment);
                    ht.Add("OrderDepartmentName", e.OrderDepartmentName);
                    ht.Add("DispatchingUserID", e.DispatchingUserID);
                    ht.Add("DispatchingUserName", e.DispatchingUserName);
                    ht.Add("DispatchingRemark", e.DispatchingRemark);
                    ht.Add("OrderPostID", e.OrderPostID);
                    ht.Add("OrderPostName", e.OrderPostName);
                    ht.Add("MaterialsAmount", e.MaterialsAmount);

                }
                if (IsInInterface(InterFaceList, "21"))
                {
                    ht.Add("CheckDate", e.CheckDate);
                    ht.Add("CheckUserID", e.CheckUserID);
                    ht.Add("CheckUserName", e.CheckUserName);
                    ht.Add("CheckDepartment", e.CheckDepartment);
                    ht.Add("CheckDepartmentName", e.CheckDepartmentName);
                    ht.Add("CheckRemark", e.CheckRemark);

                }
                if (IsInInterface(InterFaceList, "23"))
                {

                    ht.Add("ReviewDate", e.ReviewDate);
                    ht.Add("ReviewUserID", e.ReviewUserID);
                    ht.Add("ReviewUserName", e.ReviewUserName);
                    ht.Add("ReviewDepartment", e.ReviewDepartment);
                    ht.Add("ReviewDepartmentName", e.ReviewDepartmentName);
                    ht.Add("ReviewRemark", e.ReviewRemark);

                }

                if (IsInInterface(InterFaceList, "22"))
                {

                    ht.Add("AcceptanceDate", e.AcceptanceDate);
                    ht.Add("AcceptanceUserID", e.AcceptanceUserID);
                    ht.Add("AcceptanceUserName", e.AcceptanceUserName);
                    ht.Add("AcceptanceResult", e.AcceptanceResult);
                    ht.Add("AcceptanceRemark", e.AcceptanceRemark);
                    // A photo ID of 0 means none has been assigned yet. A fresh ID comes from
                    // SystemFile.getFileId, and SetFileID then attaches the current user's
                    // unassigned uploads whose URL contains "AcceptancePhoto".
                    long id = e.AcceptancePhoto;
                    if (id == 0)
                        id = new SystemFile().getFileId();
                    ht.Add("AcceptancePhoto", id);
                    SetFileID(id, "AcceptancePhoto");
                }

                #region 维修

                // Applies only when token 1 is present and StyleID is exactly "W".
                if (IsInInterface(InterFaceList, "1") && e.StyleID == "W")
                {
                    ht.Add("ArriveDate", e.ArriveDate);
                    ht.Add("AccomplishTime", e.AccomplishTime);
                    ht.Add("SpotCircs", e.SpotCircs);
                    ht.Add("BackOrderUserID", e.BackOrderUserID);
                    ht.Add("BackOrderUserName", e.BackOrderUserName);
                    ht.Add("WorkHour", e.WorkHour);
                    ht.Add("IsBuildReason", e.IsBuildReason);

                    // Each of the three photo columns gets its own ID when it has none, and its
                    // own SetFileID pass keyed by the column name, so uploads are matched to
                    // columns by URL text.
                    long pid = e.PhotoAnnexID;
                    if (pid == 0)
                        pid = new SystemFile().getFileId();
                    ht.Add("PhotoAnnexID", pid);
                    SetFileID(pid, "PhotoAnnexID");

                    long dp = e.DealPhoto;
                    if (dp == 0)
                        dp = new SystemFile().getFileId();
                    ht.Add("DealPhoto", dp);
                    SetFileID(dp, "DealPhoto");

                    // EquipID is written only when it converts to a positive number; otherwise the
                    // stored value is left alone.
                    if (PublicFuction.CNullToInt64(e.EquipID) > 0)
                        ht.Add("EquipID", e.EquipID);

                    long dc = e.ConfirmationForm;
                    if (dc == 0)
                        dc = new SystemFile().getFileId();
                    ht.Add("ConfirmationForm", dc);
                    SetFileID(dc, "ConfirmationForm");
                }

                #endregion

                #region 绿化

                if (IsInInterface(InterFaceList, "15"))
                {
                    ht.Add("ProblemReason", e.ProblemReason);
                    ht.Add("Solution", e.Solution);
                    // Indexer writes replace SpotCircs and the back-order user if the token 1
                    // group already set them, and the current user replaces whatever the entity
                    // carried.
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);

                    // Reuses a DealPhoto ID that the token 1 group already stored, so "1,15"
                    // attaches uploads to a single ID. Example: group 1 stores 501, ContainsKey
                    // finds it here, dp stays 501, and SetFileID runs again for 501. The (long)
                    // unbox works because the earlier group stored a long.
                    long dp = ht.ContainsKey("DealPhoto") ? (long)ht["DealPhoto"] : e.DealPhoto;
                    if (dp == 0)
                        dp = new SystemFile().getFileId();
                    ht["DealPhoto"] = dp;
                    SetFileID(dp, "DealPhoto");
                }

                if (IsInInterface(InterFaceList, "16"))
                {
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);

                    // Same reuse of an existing DealPhoto ID as under token 15.
                    long dp = ht.ContainsKey("DealPhoto") ? (long)ht["DealPhoto"] : e.DealPhoto;
                    if (dp == 0)
                        dp = new SystemFile().getFileId();
                    ht["DealPhoto"] = dp;
                    SetFileID(dp, "DealPhoto");
                }
                // Token 17 sets the back-order fields but allocates no photo.
                if (IsInInterface(InterFaceList, "17"))
                {
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);

                }

                #endregion

                if (IsInInterface(InterFaceList, "20"))
                {
                    ht.Add("FeedBackUserID", e.FeedBackUserID);
                    ht.Add("FeedBackUserName", e.FeedBackUserName);
                    ht.Add("FeedBackArrangeUserID", e.FeedBackArrangeUserID);
                    ht.Add("FeedBackArrangeUserName", e.FeedBackArrangeUserName);
                    ht.Add("FeedBackArrangeDateTime", e.FeedBackArrangeDateTime);

                }

                #region 走访

                if (IsInInterface(InterFaceList, "25"))
                {

                    ht.Add("ContactUnitName", e.ContactUnitName);
                    ht.Add("ContactDateTime", e.ContactDateTime);
                    ht.Add("ContactFeedBackDetail", e.ContactFeedBackDetail);
                    ht.Add("ThirdUnit", e.ThirdUnit);
                    // The third-party contact fields and photo are added only when ThirdUnit is 1.
                    if (e.ThirdUnit == 1)
                    {
                        ht.Add("ThirdContactUnitName", e.ThirdContactUnitName);
                        ht.Add("ThirdContactFeedBackDetail", e.ThirdContactFeedBackDetail);

                        long tu = e.ThirdUnitPhoto;
                        if (tu == 0)
                            tu = new SystemFile().getFileId();
                        ht.Add("ThirdUnitPhoto", tu);
                        SetFileID(tu, "ThirdUnitPhoto");

                    }

                }

                if (IsInInterface(InterFaceList, "26"))
                {

                    ht.Add("SiteSurvey", e.SiteSurvey);
                    ht.Add("SiteDateTime", e.SiteDateTime);
                    ht.Add("SiteFeedBackDetail", e.SiteFeedBackDetail);
                    ht.Add("SiteReservationDateTime", e.SiteReservationDateTime);

                }
                #endregion
            }
            return ht;
        }

        /// <summary>
        /// 合并场合
        /// </summary>
        /// <param name="e"></param>
        /// <param name="BusinessID"></param>
        /// <param name="ProgressID"></param>
        /// <returns></returns>
        public Hashtable MergeServiceHashtable(ServiceEntity e, long BusinessID, int ProgressID)
        {
            // Builds the smaller column map that is copied to tickets merged with the one being
            // updated. It first overwrites e.BusinessID and e.ProgressID with the merged ticket's
            // values, so afterwards the entity refers to that ticket, and UpdateMergeService
            // relies on this. Token 18 creates a separate dispatch order for the merged ticket,
            // and DistributeDate is copied from the entity only when set, not stamped with now.
            e.BusinessID = BusinessID;
            e.ProgressID = ProgressID;
            Hashtable ht = new Hashtable();  

            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                string[] InterFaceList = e.InterfaceID.ToString().Split(',');

                if (IsInInterface(InterFaceList, "18"))
                {

                    // Uses the same first Order entry object, so its BusinessID and ID are
                    // overwritten again for each merged ticket.
                    if (e.Order != null && e.Order.Count > 0)
                    {
                        OrderEntity o = e.Order[0];
                        o.BusinessID = e.BusinessID;
                        o.FlowID = e.FlowID;
                        o.StepID = e.StepID;
                        o.SubProgressID = 1;
                        o.CreateUserID = SystemUsers.UserID;
                        o.DispatchingUserID = o.CreateUserID;
                        o.DispatchingDepartment = SystemUsers.DepartmentID;
                        long OrderID = 0;
                        new Dispatching().Add(o, ref OrderID);
                        o.ID = OrderID;
                        ht.Add("LastDispatchingID", o.ID);

                    }


                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd")))
                        ht.Add("BaseFinishTime", e.BaseFinishTime);

                    if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.DistributeDate, "yyyy-MM-dd")))
                        ht.Add("DistributeDate", e.DistributeDate);

                    ht.Add("OriginID", e.OriginID);
                    ht.Add("OrderUserID", e.OrderUserID);
                    ht.Add("OrderUserName", e.OrderUserName);
                    ht.Add("OrderDepartment", e.OrderDepartment);
                    ht.Add("OrderDepartmentName", e.OrderDepartmentName);
                    ht.Add("DispatchingUserID", e.DispatchingUserID);
                    ht.Add("DispatchingUserName", e.DispatchingUserName);
                    ht.Add("DispatchingRemark", e.DispatchingRemark);
                    ht.Add("OrderPostID", e.OrderPostID);
                    ht.Add("OrderPostName", e.OrderPostName);
                }

                #region 维修

                if (IsInInterface(InterFaceList, "1") && e.StyleID == "W")
                {
                    ht.Add("ArriveDate", e.ArriveDate);
                    ht.Add("AccomplishTime", e.AccomplishTime);
                    ht.Add("SpotCircs", e.SpotCircs);
                    ht.Add("BackOrderUserID", e.BackOrderUserID);
                    ht.Add("BackOrderUserName", e.BackOrderUserName);
                    ht.Add("WorkHour", e.WorkHour);

                    // File IDs follow the same allocate-when-zero and SetFileID pattern as
                    // GetUpDateServiceHashtable. IDs allocated here are not written back to the
                    // entity, so each merged ticket gets its own.
                    long pid = e.PhotoAnnexID;
                    if (pid == 0)
                        pid = new SystemFile().getFileId();
                    ht.Add("PhotoAnnexID", pid);
                    SetFileID(pid, "PhotoAnnexID");

                    long dp = e.DealPhoto;
                    if (dp == 0)
                        dp = new SystemFile().getFileId();
                    ht.Add("DealPhoto", dp);
                    SetFileID(dp, "DealPhoto");

                    long dc = e.ConfirmationForm;
                    if (dc == 0)
                        dc = new SystemFile().getFileId();
                    ht.Add("ConfirmationForm", dc);
                    SetFileID(dc, "ConfirmationForm");
                }

                #endregion

                #region 绿化

                // The token 15, 16 and 17 groups here only set text and the current user; there is
                // no DealPhoto handling.
                if (IsInInterface(InterFaceList, "15"))
                {
                    ht.Add("ProblemReason", e.ProblemReason);
                    ht.Add("Solution", e.Solution);
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                }

                if (IsInInterface(InterFaceList, "16"))
                {
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                }

                if (IsInInterface(InterFaceList, "17"))
                {
                    ht["SpotCircs"] = e.SpotCircs;
                    ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                    ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                }

                #endregion
            }
            return ht;
        }

        /// <summary>
        /// 按流程更新报事(兼容手机段)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode UpdateServiceNew(ServiceEntity e)
        {
            // Updates the ticket with GetUpDateServiceHashtable, then submits the flow from
            // e.StepID with the action the client chose in e.ActionId. Afterwards, token 0
            // refreshes the main progress title whatever the result. When the update and flow
            // submit succeeded and the ticket has a MergeID, tokens 18, 15, 16, 17, or 1 with
            // style W, replay the update on the merged tickets. Any exception in the flow part
            // becomes code -2 with the message appended.
            Hashtable ht = GetUpDateServiceHashtable(e);

            // The dispatch order and file attachments from GetUpDateServiceHashtable have already
            // happened, even if this update fails.
            ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, ht);

            if (rc.Code > 0)
            {
                try
                {
                    int ToStepID = e.StepID;
                    // GetAction throws when the chosen action does not belong to this step; the
                    // catch below turns that into -2.
                    FlowStep fs = GetAction(e.FlowID, ToStepID, e.ActionId);

                    BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, ToStepID);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();

                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", fs.ActionName);
                    info.UserId = SystemUsers.UserID;

                    // IsChoice 1 submits the chosen action and registers the users in e.BindUsers
                    // on the action's JumpStep. The message lists those users as department->name
                    // lines.
                    if (e.IsChoice == 1)
                    {
                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                        WorkFlowLib.WorkFlow W = new WorkFlowLib.WorkFlow();
                        W.WF_ProgressUserInsert(e.ProgressID, e.FlowID, fs.JumpStep, e.BindUsers);
                        if (GetNextSetpUserName(e.BindUsers) != "")
                        {
                            e.Message = "报事已提交至: \n" + GetNextSetpUserName(e.BindUsers);
                        }
                    }
                    else
                    {
                        // Without a user choice, a step with StepFlag 3 always submits, and any
                        // other step submits only when the chosen action's ActionFlag is 5. The
                        // two tests exclude each other, so at most one doAction runs.
                        if (e.StepFlag == 3)
                        {
                            a.CurrProgress.doAction(a, e.ActionId, info);
                            e.Message = "报事已完成";
                        }
                        FlowStep fs1 = GetAction(e.FlowID, e.StepID, e.ActionId);
                        if (e.StepFlag != 3 && fs1.ActionFlag == 5)
                        {
                            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                            e.Message = "报事已完成";
                        }
                    }
                }
                catch (Exception e1)
                {
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + e1.Message;
                }
            }
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                string[] InterFaceList = e.InterfaceID.ToString().Split(',');

                // This does not look at rc, so the title update runs even when the ticket update
                // failed.
                if (IsInInterface(InterFaceList, "0"))//主题变更，更新下主流程的title字段
                {
                    UpdateMainProgressTitle(e.BusinessID, e.Title);
                }
            }
            //合并场合
            if (e.InterfaceID != null && e.InterfaceID != "")
            {
                string[] InterFaceList = e.InterfaceID.ToString().Split(',');

                if (IsInInterface(InterFaceList, "18") || IsInInterface(InterFaceList, "15") || IsInInterface(InterFaceList, "16") || IsInInterface(InterFaceList, "17") || (IsInInterface(InterFaceList, "1") && e.StyleID == "W"))
                {
                    // Merged tickets get the same update only while in state 1, 2 or 6, and only
                    // when this ticket's update and step succeeded. Tickets further along are left
                    // alone.
                    if (rc.Code > 0 && e.MergeID > 0)
                    {
                        // GetMergeService leaves this ticket out. Each UpdateMergeService pass
                        // rewrites e.BusinessID and e.ProgressID, so after the loop the entity
                        // carries the last merged ticket's IDs.
                        DataTable dt = GetMergeService(e.MergeID, e.BusinessID);
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 1 || PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 2 || PublicFuction.CNullToInt(dt.Rows[i]["ServiceState"]) == 6)//未接单未派单备注
                                UpdateMergeService(e, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]), PublicFuction.CNullToInt(dt.Rows[i]["ProgressID"]));
                        }

                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// 按流程更新合并报事场合(兼容手机段)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode UpdateMergeService(ServiceEntity e, long BusinessID, int ProgressID)
        {
            // Applies the merge map to one merged ticket and submits its flow under the same rules
            // as UpdateServiceNew, without building messages. MergeServiceHashtable has already
            // set e.BusinessID and e.ProgressID to the merged ticket's values, so the update and
            // GetActivity target that ticket. FlowID, StepID and ActionId still come from the
            // entity as it was passed in. Exceptions set -2 and leave Summary as UpdateService
            // returned it.
            Hashtable ht = MergeServiceHashtable(e, BusinessID, ProgressID);

            ReturnCode rc = new ServiceLib.Service().UpdateService(e.BusinessID, ht);

            if (rc.Code > 0)
            {
                try
                {
                    int ToStepID = e.StepID;
                    FlowStep fs = GetAction(e.FlowID, ToStepID, e.ActionId);

                    BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, ToStepID);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();

                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", fs.ActionName);
                    info.UserId = SystemUsers.UserID;

                    if (e.IsChoice == 1)
                    {
                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                        WorkFlowLib.WorkFlow W = new WorkFlowLib.WorkFlow();
                        W.WF_ProgressUserInsert(e.ProgressID, e.FlowID, fs.JumpStep, e.BindUsers);
                    }
                    else
                    {
                        if (e.StepFlag == 3)
                        {
                            a.CurrProgress.doAction(a, e.ActionId, info);
                        }
                        FlowStep fs1 = GetAction(e.FlowID, e.StepID, e.ActionId);
                        if (e.StepFlag != 3 && fs1.ActionFlag == 5)
                        {
                            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                        }
                    }
                }
                catch (Exception)
                {
                    rc.Code = -2;
                }
            }
            return rc;
        }

        #endregion

        #region 同步CallCenter

        /// <summary>
        /// 同步CallCenter话务员话单
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode SyncRecord(ServiceEntity e)
        {
            // Creates a call-center record for the ticket unless one with the same LogID already
            // exists. The duplicate case returns code 100 with a summary, which callers testing
            // Code > 0 treat like success. e.ID must already hold the ticket ID because it is
            // stored as ServiceID, and CreateService sets it before the call.
            ReturnCode rc = new ReturnCode();

            if (new Record().IsLogIDExists(e.LogID))
            {
                rc.Code = 100;
                rc.Summary = string.Format("{0}已经存在", e.LogID);
                return rc;
            }
            Hashtable ht = new Hashtable();
            ht.Add("CustomerID", e.CustomerID);
            ht.Add("Title", e.Title);
            ht.Add("Content", e.Content);
            ht.Add("Kind", "0");//调度电话
            ht.Add("Status", "0");//已发送
            ht.Add("ServiceID", e.ID);
            ht.Add("PrecinctID", e.PrecinctID);
            ht.Add("LogID", e.LogID);
            ht.Add("CallInPhone", e.ContactPhone);
            // HouseID is left out when the room ID is 0 or negative.
            if (e.CustomerRoomID > 0) ht.Add("HouseID", e.CustomerRoomID);
            ht.Add("HouseName", e.CustomerRoomName);
            ht.Add("ContactName", e.ContactName);
            rc = new Record().Add(ht);
            return rc;
        }

        /// <summary>
        /// 同步CallCenter话务员话单,返回话单ID
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public long SyncRecordID(ServiceEntity e)
        {
            // Builds the same record map as SyncRecord and returns the new record's ID from
            // AddReturnRecordID; AddService stores it on the ticket as RecordID.
            ReturnCode rc = new ReturnCode();

            if (new Record().IsLogIDExists(e.LogID))
            {
                rc.Code = 100;
                rc.Summary = string.Format("{0}已经存在", e.LogID);
            }
            Hashtable ht = new Hashtable();
            ht.Add("CustomerID", e.CustomerID);
            ht.Add("Title", e.Title);
            ht.Add("Content", e.Content);
            ht.Add("Kind", "0");//调度电话
            ht.Add("Status", "0");//已发送
            ht.Add("ServiceID", e.ID);
            ht.Add("PrecinctID", e.PrecinctID);
            ht.Add("LogID", e.LogID);
            ht.Add("CallInPhone", e.ContactPhone);
            if (e.CustomerRoomID > 0) ht.Add("HouseID", e.CustomerRoomID);
            ht.Add("HouseName", e.CustomerRoomName);
            ht.Add("ContactName", e.ContactName);
            long rid = new Record().AddReturnRecordID(ht);
            return rid;
        }
        #endregion

        #region 设置归属人 和报事状态
        /// <summary>
        /// 设置归属人 和报事状态
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode SetLimit(ServiceEntity e)
        {
            // Hands the acting user, the ticket (e.ID, not BusinessID) and its current step to
            // SR_Service_SetLimit, and returns the proc's code as it is.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.ID);
            pl.addParameter("@CurrentStep", SqlDbType.BigInt, 0, e.CurrentStep);
            return DataSource.RunProc("SR_Service_SetLimit", pl);
        }
        #endregion

        #region 手机端建单
        /// <summary>
        /// 创建报事(已存在时更新)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode CreateService(ServiceEntity e)
        {
            // Creates a ticket from the mobile client and starts its flow, or updates the ticket
            // when the entity already carries an ID. The order is: check the login, find the
            // default flow and its step-1 action, insert, write the extra columns, then start the
            // flow and submit step 1. The entity's ID, FlowID, ProgressID and CurrentStep are
            // filled in along the way. A flow failure is reported as -2, and the inserted ticket
            // stays.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            // A missing login throws instead of returning a code.
            if (!(SystemUsers.UserID > 0))
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            // ID wins over BusinessID when it is positive. If either is positive, the call becomes
            // an update through UpdateService(ServiceEntity).
            e.BusinessID = e.ID > 0 ? e.ID : e.BusinessID;
            if (e.BusinessID > 0)
            {
                return UpdateService(e);
            }

            ServiceLib.Service bll = new ServiceLib.Service();
            // Customer type "1" when a customer is linked, otherwise the configured default from
            // GetCustomerTypeID.
            string customerTypeID = e.CustomerID > 0 ? "1" : GetCustomerTypeID();//客户类型
            int ToFlowID = GetDefaultFlowID(e.StyleID, SystemUsers.UserID, e.PrecinctID);
            if (ToFlowID <= 0)
            {
                rc.Code = -3;
                rc.Summary = "找不到当前项目对应的流程，请先设置相应流程！";
                return rc;
            }
            int ToStepID = 1;
            // Looked up before the insert, so a flow without a step-1 action throws before any
            // ticket row is written.
            FlowStep fs = GetAction(ToFlowID, ToStepID);
            // The positional arguments must line up with ServiceLib.Service.add's parameter list.
            // The receiving user falls back to the current user when ReceptionUserID is not
            // positive, and the flow ID is passed as text.
            long ServiceID = bll.add(e.PrecinctID, e.CustomerID.ToString(), customerTypeID, e.CustomerName, e.CustomerRoomID.ToString(), e.CustomerRoomName, e.ContactName, e.ContactPhone, e.ContactAddress, "", "", e.ServiceTypeID, e.ServiceLevel.ToString(), e.Sources, e.Title, e.Content,
                e.AppointDate, e.ExpectedDate, e.ReceptionDate,
                PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : SystemUsers.UserID), 0, "", "", 0, "0", "0", DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), e.Remark, "1", "", ToFlowID.ToString(), "", PublicFuction.CNullToStr(e.MultiServiceTypeID));
            if (ServiceID > 0)
            {
                // Set before SyncRecord, which stores e.ID as the record's ServiceID.
                e.ID = ServiceID;
                // A new file ID is always allocated for PhotoAnnexID on this path, and it is
                // attached below through SystemFile.SetFileID.
                long photoID = new SystemFile().getFileId();
                Hashtable ht = new Hashtable();
                ht.Add("PhotoAnnexID", photoID);
                ht.Add("ServiceKind", e.ServiceKind);
                ht.Add("CustomerUserID", e.CustomerUserID);
                ht.Add("CustomerDepartmentID", e.CustomerDepartmentID);
                ht.Add("CustomerDepartmentName", e.CustomerDepartmentName);
                ht.Add("IsChargePay", e.IsChargePay);
                ht.Add("CustomerRemark", e.CustomerRemark);
                // When there is a LogID, the call record is created and the ticket keeps the
                // LogID.
                if (e.LogID > 0)
                {
                    ht.Add("LogID", e.LogID);
                    SyncRecord(e);
                }
                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd")))
                    ht.Add("BaseFinishTime", e.BaseFinishTime);
                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.DistributeDate, "yyyy-MM-dd")))
                    ht.Add("DistributeDate", e.DistributeDate);
                if (e.OriginID > 0)
                {
                    ht.Add("OriginID", e.OriginID);
                }
                new SystemFile().SetFileID(photoID);

                // The dispatch order uses step 1 of the chosen flow. Its ID is set on the order
                // object but not written to the ticket on this path.
                if (e.Order != null && e.Order.Count > 0)
                {
                    OrderEntity o = e.Order[0];
                    o.BusinessID = ServiceID;
                    o.FlowID = ToFlowID;
                    o.StepID = ToStepID;
                    o.SubProgressID = 1;
                    o.CreateUserID = SystemUsers.UserID;
                    o.DispatchingUserID = o.CreateUserID;
                    o.DispatchingDepartment = SystemUsers.DepartmentID;
                    long OrderID = 0;
                    new Dispatching().Add(o, ref OrderID);
                    o.ID = OrderID;
                }
                // The return code is not checked. rc stays 100, so the flow is started anyway.
                new ServiceLib.Service().UpdateService(ServiceID, ht);
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "创建失败，数据异常，请联系管理员！";
            }
            // rc.Code is still 100 at this point unless the insert failed and set it to -1.
            if (rc.Code > 0)
            {
                try
                {
                    int ProgressID = StartFlow(ToFlowID.ToString(), ServiceID, e.Title);
                    BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, ToFlowID, ToStepID);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                    info.UserId = SystemUsers.UserID;
                    a.CurrProgress.doAction(a, PublicFuction.CNullToInt(fs.ActionID), info);
                    // Called without a user list, unlike the IsChoice paths, which pass
                    // e.BindUsers.
                    new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, ToFlowID, fs.JumpStep);
                    e.CurrentStep = fs.JumpStep;
                    e.FlowID = ToFlowID;
                    e.ProgressID = ProgressID;
                    // When an order is present, doFlowAction moves the ticket one more step,
                    // starting from the JumpStep just reached.
                    if (e.Order != null && e.Order.Count > 0)
                    {
                        doFlowAction(ref e);
                    }
                }
                catch (Exception ex)
                {
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + ex.Message;
                }
            }
            return rc;
        }

        /// <summary>
        /// Exact, case-sensitive match of one token against the split list. Example: "1,15" splits
        /// into "1" and "15", so "15" matches and "5" does not. "1, 15" gives " 15" with the space
        /// kept, which does not equal "15".
        /// </summary>
        private bool IsInInterface(string[] InterfaceList, string InterFaceID)
        {
            for (int i = 0; i < InterfaceList.Length; i++)
            {
                if (InterfaceList[i].Equals(InterFaceID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 新增报事,返回报事ID
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public long AddService(ServiceEntity e)
        {
            // Inserts a ticket, writes its extra columns and returns the new ID; the caller treats
            // <= 0 as failure. No flow is started here. A positive WyglEquipID selects
            // addProjectService with its shorter argument list; otherwise add is used, with the
            // repeat flag "1" when RepeatCount is positive. The token groups follow
            // GetUpDateServiceHashtable but guard SpotCircs with ContainsKey, because e.SpotCircs
            // may already have put it in the map and Hashtable.Add would throw.
            ServiceLib.Service bll = new ServiceLib.Service();
            string customerTypeID = e.CustomerID > 0 ? "1" : GetCustomerTypeID();//客户类型
            int ToStepID = e.StepID;
            long ServiceID = 0;
            if (e.WyglEquipID > 0)
            {
                ServiceID = bll.addProjectService(e.PrecinctID, e.ContactPhone, e.ContactAddress, e.Title, e.Content, e.AppointDate, e.ExpectedDate, e.ReceptionDate,
                    PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : SystemUsers.UserID), DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), e.WyglEquipID, e.Sources);
            }
            else
            {
                ServiceID = bll.add(e.PrecinctID, e.CustomerID.ToString(), customerTypeID, e.CustomerName, e.CustomerRoomID.ToString(), e.CustomerRoomName, e.ContactName, e.ContactPhone, e.ContactAddress, "", "", e.ServiceTypeID, e.ServiceLevel.ToString(), e.Sources, e.Title, e.Content,
                    e.AppointDate, e.ExpectedDate, e.ReceptionDate,
                    PublicFuction.CNullToInt(e.ReceptionUserID > 0 ? e.ReceptionUserID : SystemUsers.UserID), 0, "", "", 0, e.RepeatCount > 0 ? "1" : "0", "0", DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), e.Remark, "1", "", e.FlowID.ToString(), "", PublicFuction.CNullToStr(e.MultiServiceTypeID));
            }
            if (ServiceID > 0)
            {
                e.ID = ServiceID;
                // ReportPhoto gets a new file ID when the entity has none. SetFileID below then
                // attaches this user's unassigned uploads whose URL contains "ReportPhoto".
                long reportPhoto = PublicFuction.CNullToInt64(e.ReportPhoto);
                if (reportPhoto == 0)
                    reportPhoto = new SystemFile().getFileId();
                Hashtable ht = new Hashtable();
                ht.Add("ReportPhoto", reportPhoto);
                ht.Add("ServiceKind", e.ServiceKind);
                ht.Add("CustomerUserID", e.CustomerUserID);
                ht.Add("CustomerDepartmentID", e.CustomerDepartmentID);
                ht.Add("CustomerDepartmentName", e.CustomerDepartmentName);
                ht.Add("IsDirectReply", e.IsDirectReply);
                ht.Add("IsNightService", e.IsNightService);
                ht.Add("IsChargePay", e.IsChargePay);
                ht.Add("Site", e.Site);
                ht.Add("CustomerRemark", e.CustomerRemark);
                ht.Add("RepeatCount", e.RepeatCount);
                if (!string.IsNullOrEmpty(e.NWCode))
                {
                    ht.Add("NWCode", e.NWCode);
                }
                if (e.LogID > 0)
                {
                    ht.Add("LogID", e.LogID);
                    // SyncRecordID runs after e.ID is set, so the record points at the new ticket,
                    // and its ID is kept as RecordID.
                    long recordID = SyncRecordID(e);
                    ht.Add("RecordID", recordID);
                }
                if (e.OriginID > 0)
                {
                    ht.Add("OriginID", e.OriginID);
                }
                if (!string.IsNullOrEmpty(e.SpotCircs))
                {
                    ht.Add("SpotCircs", e.SpotCircs);
                }
                // RelateServiceID is written only together with a positive RelateID.
                if (e.RelateID > 0)
                {
                    ht.Add("RelateID", e.RelateID);
                    ht.Add("RelateServiceID", e.RelateServiceID);
                }
                SetFileID(reportPhoto, "ReportPhoto");

                if (e.InterfaceID != null && e.InterfaceID != "")
                {
                    string[] InterFaceList = e.InterfaceID.ToString().Split(',');

                    if (IsInInterface(InterFaceList, "18"))
                    {
                        // Here the dispatching columns are written only when an order entry
                        // exists, while GetUpDateServiceHashtable writes them for every token-18
                        // update.
                        if (e.Order != null && e.Order.Count > 0)
                        {
                            OrderEntity o = e.Order[0];
                            o.BusinessID = ServiceID;
                            o.FlowID = e.FlowID;
                            o.StepID = ToStepID;
                            o.SubProgressID = 1;
                            o.CreateUserID = SystemUsers.UserID;
                            o.DispatchingUserID = o.CreateUserID;
                            o.DispatchingDepartment = SystemUsers.DepartmentID;
                            long OrderID = 0;
                            new Dispatching().Add(o, ref OrderID);
                            o.ID = OrderID;

                            if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(e.BaseFinishTime, "yyyy-MM-dd")))
                                ht.Add("BaseFinishTime", e.BaseFinishTime);
                            ht.Add("DistributeDate", DateTime.Now);
                            ht.Add("OrderUserID", e.OrderUserID);
                            ht.Add("OrderUserName", e.OrderUserName);
                            ht.Add("OrderDepartment", e.OrderDepartment);
                            ht.Add("OrderDepartmentName", e.OrderDepartmentName);
                            ht.Add("DispatchingUserID", e.DispatchingUserID);
                            ht.Add("DispatchingUserName", e.DispatchingUserName);
                            ht.Add("DispatchingRemark", e.DispatchingRemark);
                            ht.Add("LastDispatchingID", o.ID);
                            ht.Add("OrderPostID", e.OrderPostID);
                            ht.Add("OrderPostName", e.OrderPostName);
                        }
                    }

                    #region 维修

                    if (IsInInterface(InterFaceList, "1") && e.StyleID == "W")
                    {
                        ht.Add("ArriveDate", e.ArriveDate);
                        ht.Add("AccomplishTime", e.AccomplishTime);
                        if (!ht.ContainsKey("SpotCircs"))
                            ht.Add("SpotCircs", e.SpotCircs);
                        ht.Add("BackOrderUserID", e.BackOrderUserID);
                        ht.Add("BackOrderUserName", e.BackOrderUserName);
                        ht.Add("WorkHour", e.WorkHour);

                        long pid = e.PhotoAnnexID;
                        if (pid == 0)
                            pid = new SystemFile().getFileId();
                        ht.Add("PhotoAnnexID", pid);
                        SetFileID(pid, "PhotoAnnexID");

                        long dp = e.DealPhoto;
                        if (dp == 0)
                            dp = new SystemFile().getFileId();
                        ht.Add("DealPhoto", dp);
                        SetFileID(dp, "DealPhoto");

                        long dc = e.ConfirmationForm;
                        if (dc == 0)
                            dc = new SystemFile().getFileId();
                        ht.Add("ConfirmationForm", dc);
                        SetFileID(dc, "ConfirmationForm");
                    }

                    #endregion

                    #region 绿化

                    if (IsInInterface(InterFaceList, "15"))
                    {
                        ht.Add("ProblemReason", e.ProblemReason);
                        ht.Add("Solution", e.Solution);
                        if (!ht.ContainsKey("SpotCircs"))
                            ht.Add("SpotCircs", e.SpotCircs);
                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    }

                    if (IsInInterface(InterFaceList, "16"))
                    {
                        if (!ht.ContainsKey("SpotCircs"))
                            ht.Add("SpotCircs", e.SpotCircs);
                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    }

                    if (IsInInterface(InterFaceList, "17"))
                    {
                        if (!ht.ContainsKey("SpotCircs"))
                            ht.Add("SpotCircs", e.SpotCircs);
                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                    }

                    #endregion

                    if (IsInInterface(InterFaceList, "20"))
                    {
                        ht.Add("FeedBackUserID", e.FeedBackUserID);
                        ht.Add("FeedBackUserName", e.FeedBackUserName);
                        ht.Add("FeedBackArrangeUserID", e.FeedBackArrangeUserID);
                        ht.Add("FeedBackArrangeUserName", e.FeedBackArrangeUserName);
                        ht.Add("FeedBackArrangeDateTime", e.FeedBackArrangeDateTime);
                    }
                }
                // The return code is ignored, so the ID is returned even if writing the extra
                // columns failed.
                new ServiceLib.Service().UpdateService(ServiceID, ht);
            }
            return ServiceID;
        }

        /// <summary>
        /// 按流程创建报事(可选择下一步处理人)
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode CreateServiceByPuser(ServiceEntity e)
        {
            // Creates or updates a ticket where the client picks the action and, optionally, the
            // next users. Existing tickets go to UpdateServiceNew, and in one case only after an
            // external call confirms the linked order is finished. New tickets are inserted with
            // AddService, then the flow is started and submitted at e.StepID with e.ActionId. A
            // flow failure gives -2, and the ticket is kept.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            if (!(SystemUsers.UserID > 0))
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            e.BusinessID = e.ID > 0 ? e.ID : e.BusinessID;
            // An empty ReceptionDate, as judged by CNullToDate, is replaced with now.
            e.ReceptionDate = string.IsNullOrEmpty(PublicFuction.CNullToDate(e.ReceptionDate, "yyyy-MM-dd")) ? DateTime.Now : e.ReceptionDate;
            if (e.BusinessID > 0)
            {
                // InterfaceID is compared as a whole string here, so a list such as "1,18" matches
                // none of these values and goes straight to UpdateServiceNew.
                if ((e.InterfaceID == "18" || e.InterfaceID == "15" || e.InterfaceID == "16" || e.InterfaceID == "17" || e.InterfaceID == "1") && e.StyleID == "W")
                {
                    // && binds tighter than ||, so the test is IsChoice 1 together with either
                    // Sources "6" and company 172, or Sources "12" and company 104.
                    if (e.IsChoice == 1 && (e.Sources == "6" && SystemCompany.Company.CompanyID == 172 || e.Sources == "12" && SystemCompany.Company.CompanyID == 104))
                    {
                        string companyName = SystemCompany.Company.CompanyID == 172 ? "甲公司" : "乙公司 ";
                        DataTable dt = new DataTable();
                        DataSource.Query("select ServicesID from SR_Services where ID=" + e.BusinessID, null, dt);
                        // If the ticket row is not found, none of the returns fire, and control
                        // falls through to the creation path below.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            new SystemOperationLog().add(string.Format("传给{0}接口的值:{1}", companyName, dt.Rows[0]["ServicesID"]));
                            // The external call can throw, since HttpGet does not catch. A false
                            // result blocks the update and returns -10080.
                            if (GetWelvenex(companyName, PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"])))
                            {
                                return UpdateServiceNew(e);
                            }
                            rc.Code = -10080;
                            rc.Summary = "警报未解除，提交失败";
                            return rc;
                        }
                    }
                    else
                    {
                        return UpdateServiceNew(e);
                    }
                }
                else
                {
                    return UpdateServiceNew(e);
                }
            }

            int ToStepID = e.StepID;
            // Looked up before AddService, so a step without that action throws before a ticket is
            // inserted.
            FlowStep fs = GetAction(e.FlowID, ToStepID, e.ActionId);
            long ServiceID = AddService(e);
            if (ServiceID <= 0)
            {
                rc.Code = -1;
                rc.Summary = "创建失败，数据异常，请联系管理员！";
            }
            // For NWCode "2520", the site, the code and, when present, PhotoAnnexID as ReportPhoto
            // are written again after the insert.
            if (ServiceID > 0 && e.NWCode == "2520")
            {
                Hashtable ht = new Hashtable();
                ht.Add("Site", PublicFuction.CNullToInt(e.Site));
                ht.Add("NWCode", PublicFuction.CNullToStr(e.NWCode));
                if (e.PhotoAnnexID > 0)
                {
                    ht.Add("ReportPhoto", e.PhotoAnnexID);
                }
                new ServiceLib.Service().UpdateService(ServiceID, ht);
            }
            // Only a failed insert (-1) skips the flow; otherwise rc is still 100.
            if (rc.Code > 0)
            {
                try
                {
                    // StartFlow registers the current user on step 1, while the activity is taken
                    // at e.StepID, which may be a later step.
                    int ProgressID = StartFlow(e.FlowID.ToString(), ServiceID, e.Title);
                    BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, e.FlowID, ToStepID);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                    info.UserId = SystemUsers.UserID;
                    if (e.IsChoice == 1)
                    {
                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                        new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, e.FlowID, fs.JumpStep, e.BindUsers);
                        if (GetNextSetpUserName(e.BindUsers) != "")
                        {
                            // GetServicesID supplies the ticket's display number for the message.
                            e.Message = "报事(" + GetServicesID(ServiceID) + ")已提交至: \n" + GetNextSetpUserName(e.BindUsers);
                        }
                    }
                    else
                    {
                        // Same query as fs above; an ActionFlag of 5 decides whether the ticket is
                        // submitted without a user choice.
                        FlowStep fs1 = GetAction(e.FlowID, e.StepID, e.ActionId);
                        if (fs1.ActionFlag == 5)
                        {
                            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(e.ActionId), info);
                            e.Message = "报事已完成";
                        }
                    }
                }
                catch (Exception ex)
                {
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + ex.Message;
                }
            }
            return rc;
        }
        #endregion

        #region 报事升级
        /// <summary>
        /// Creates a follow-up ticket from an existing one, starts a flow for it, assigns the next
        /// step to a manager and marks the old ticket as upgraded. When ServiceTypeID is not "0",
        /// the flow comes from GetNextProcessUser for style "8" in the ticket's precinct; when it
        /// is "0", the FlowID argument is used. The assignee is the user from GetDepartmentUserID
        /// when positive, otherwise the back-order user's DirectSupervisor. Codes: -103 already
        /// upgraded, -3 no flow, -102 step not past 2, -101 no handler, -100 no supervisor, -2 flow
        /// error.
        /// </summary>
        public BelleRia.Base.ReturnCode UpgradeService(long ID, long FlowID, string ServiceTypeID)
        {
            long ProjectFlowID = 0;
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            if (!(SystemUsers.UserID > 0))
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            DataTable dt = new ServiceLib.Service().findService(string.Format(" And A.ID={0}", ID));
            if (dt.Rows.Count > 0)
            {
                // UpdateOldService sets IsToUpgrade after a successful upgrade, and this check
                // then refuses a second one.
                if (PublicFuction.CNullToInt(dt.Rows[0]["IsToUpgrade"]) == 1)
                {
                    rc.Code = -103;
                    rc.Summary = "该报事已经升级，无需重复升级，请确认后闭单！";
                    return rc;
                }
                if (ServiceTypeID != "0")
                {
                    // Only the first row's FlowId is used.
                    DataTable dtflowid = GetNextProcessUser("8", PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]), "1", "1", "0");
                    if (dtflowid.Rows.Count > 0)
                        ProjectFlowID = PublicFuction.CNullToInt64(dtflowid.Rows[0]["FlowId"]);
                }
                else if (ServiceTypeID == "0")
                {
                    ProjectFlowID = FlowID;
                }
                if (!(ProjectFlowID > 0))
                {
                    rc.Code = -3;
                    rc.Summary = "找不到当前项目对应投诉流程，请先设置相应投诉流程！";
                    return rc;
                }
                // The ticket must be past step 2; steps 0 to 2 give -102.
                if (PublicFuction.CNullToInt64(dt.Rows[0]["CurrentStep"]) > 2)
                {
                    long X = GetDepartmentUserID(ID);
                    // GetDirectSupervisor is queried with the FlowID argument, not the
                    // ProjectFlowID chosen above.
                    DataTable dt1 = GetDirectSupervisor(PublicFuction.CNullToInt(FlowID), ID);
                    // Either a positive department user or at least one handler row is required;
                    // otherwise the result is -101.
                    if (dt1.Rows.Count > 0 || X > 0)
                    {
                        // X wins when it is positive, so dt1's first row is read only when dt1 has
                        // rows.
                        if (X > 0 || PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]) > 0)
                        {
                            ServiceLib.Service bll = new ServiceLib.Service();

                            // Copies the old ticket's fields with three changes: ServiceTypeID is
                            // replaced unless the argument is "0", the reception time is now, and
                            // the flow is ProjectFlowID.
                            long ServiceID = bll.add(PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerTypeID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomID"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactAddress"]), PublicFuction.CNullToStr(dt.Rows[0]["AgentName"]), PublicFuction.CNullToStr(dt.Rows[0]["AgentPhoto"]), PublicFuction.CNullToInt(ServiceTypeID == "0" ? dt.Rows[0]["ServiceTypeID"] : ServiceTypeID), PublicFuction.CNullToStr(dt.Rows[0]["ServiceLevel"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["Sources"]), PublicFuction.CNullToStr(dt.Rows[0]["Title"]), PublicFuction.CNullToStr(dt.Rows[0]["Content"]), PublicFuction.CNullToDate(dt.Rows[0]["AppointDate"]), PublicFuction.CNullToDate(dt.Rows[0]["ExpectedDate"]), DateTime.Now, PublicFuction.CNullToInt(dt.Rows[0]["ReceptionUserID"]), PublicFuction.CNullToInt(dt.Rows[0]["CustomerManager"]), PublicFuction.CNullToStr(dt.Rows[0]["Annex"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["RecordingAnnex"]), PublicFuction.CNullToDec(dt.Rows[0]["Costs"]), PublicFuction.CNullToStr(dt.Rows[0]["IsRepeat"]), PublicFuction.CNullToStr(dt.Rows[0]["RelatedServicesID"]), DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), (PublicFuction.CNullToStr(dt.Rows[0]["Remark"])), PublicFuction.CNullToStr(dt.Rows[0]["HouseType"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["ItemTypeID"]),
                                PublicFuction.CNullToStr(ProjectFlowID),
                                PublicFuction.CNullToStr(dt.Rows[0]["LeaderRemark"]),
                                ""
                                );

                            if (ServiceID > 0)
                            {
                                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                                ht.Add("ReportPhoto", PublicFuction.CNullToStr(dt.Rows[0]["ReportPhoto"]));
                                ht.Add("ServiceKind", PublicFuction.CNullToInt(dt.Rows[0]["ServiceKind"]));
                                ht.Add("CustomerUserID", PublicFuction.CNullToStr(dt.Rows[0]["CustomerUserID"]));
                                ht.Add("CustomerDepartmentID", PublicFuction.CNullToInt64(dt.Rows[0]["CustomerDepartmentID"]));
                                ht.Add("CustomerDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["CustomerDepartmentName"]));
                                ht.Add("IsDirectReply", PublicFuction.CNullToInt(dt.Rows[0]["IsDirectReply"]));
                                ht.Add("IsNightService", PublicFuction.CNullToInt(dt.Rows[0]["IsNightService"]));
                                ht.Add("IsChargePay", PublicFuction.CNullToInt(dt.Rows[0]["IsChargePay"]));
                                ht.Add("Site", PublicFuction.CNullToInt64(dt.Rows[0]["Site"]));
                                ht.Add("CustomerRemark", PublicFuction.CNullToStr(dt.Rows[0]["CustomerRemark"]));
                                ht.Add("OriginID", PublicFuction.CNullToInt(dt.Rows[0]["OriginID"]));
                                // The token groups come from the handler row's step InterfaceID,
                                // tested as in GetUpDateServiceHashtable, with StyleCatalog in the
                                // place of StyleID.
                                if (dt1.Rows.Count > 0 && dt1.Rows[0]["InterfaceID"] != null && PublicFuction.CNullToStr(dt1.Rows[0]["InterfaceID"]) != "")
                                {
                                    string[] InterFaceList = dt1.Rows[0]["InterfaceID"].ToString().Split(',');
                                    if (IsInInterface(InterFaceList, "1") && PublicFuction.CNullToStr(dt.Rows[0]["StyleCatalog"]) == "W")
                                    {

                                        ht.Add("ArriveDate", PublicFuction.CNullToDate(dt.Rows[0]["ArriveDate"]));
                                        ht.Add("AccomplishTime", PublicFuction.CNullToDate(dt.Rows[0]["AccomplishTime"]));
                                        ht.Add("SpotCircs", PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]));
                                        ht.Add("BackOrderUserID", PublicFuction.CNullToStr(dt.Rows[0]["BackOrderUserID"]));
                                        ht.Add("BackOrderUserName", PublicFuction.CNullToStr(dt.Rows[0]["BackOrderUserName"]));
                                        ht.Add("WorkHour", PublicFuction.CNullToDec(dt.Rows[0]["WorkHour"]));
                                        ht.Add("PhotoAnnexID", PublicFuction.CNullToStr(dt.Rows[0]["PhotoAnnexID"]));
                                        ht.Add("DealPhoto", PublicFuction.CNullToStr(dt.Rows[0]["DealPhoto"]));
                                        ht.Add("ConfirmationForm", PublicFuction.CNullToStr(dt.Rows[0]["ConfirmationForm"]));
                                    }

                                    if (IsInInterface(InterFaceList, "15"))
                                    {
                                        ht.Add("ProblemReason", PublicFuction.CNullToStr(dt.Rows[0]["ProblemReason"]));
                                        ht.Add("Solution", PublicFuction.CNullToStr(dt.Rows[0]["Solution"]));
                                        ht["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }
                                    if (IsInInterface(InterFaceList, "16"))
                                    {
                                        ht["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }
                                    if (IsInInterface(InterFaceList, "17"))
                                    {
                                        ht["SpotCircs"] = PublicFuction.CNullToStr(dt.Rows[0]["SpotCircs"]);
                                        ht["BackOrderUserID"] = PublicFuction.CNullToStr(SystemUsers.UserID);
                                        ht["BackOrderUserName"] = PublicFuction.CNullToStr(SystemUsers.UserName);
                                    }

                                }

                                // L is the old display number and Z the new one with an upgrade
                                // suffix. Example: L "S100" with UpgradeTimes 0 gives "S100-1". L
                                // "S100-1" with UpgradeTimes 1 cuts at the last dash and gives
                                // "S100-2". A leading dash or an UpgradeTimes of 0 appends a
                                // suffix instead, so "S-100" with 0 becomes "S-100-1".
                                string L = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                string Z = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);

                                if (L.IndexOf("-") > 0 && PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) > 0)
                                {

                                    Z = L.Substring(0, (L.LastIndexOf("-"))) + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }

                                else
                                {
                                    Z = L + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                ht.Add("ServicesID", Z);
                                ht.Add("LastID", PublicFuction.CNullToInt64(ID));
                                ht.Add("LastServicesID", PublicFuction.CNullToStr(L));
                                ht.Add("RepairType", 1);
                                ht.Add("UpgradeTimes", (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1));

                                // The return code is not checked; rc is still 100, so the flow is
                                // started next.
                                new ServiceLib.Service().UpdateService(ServiceID, ht);
                                if (rc.Code > 0)
                                {
                                    try
                                    {
                                        FlowStep fs = GetAction(PublicFuction.CNullToInt(ProjectFlowID), 1);
                                        int ProgressID = StartFlow(PublicFuction.CNullToStr(ProjectFlowID), ServiceID, PublicFuction.CNullToStr(dt.Rows[0]["Title"]));
                                        BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, ProjectFlowID, 1);
                                        if (!a.IsPersistent)
                                        {
                                            a.save();
                                        }
                                        a.read();
                                        BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                                        info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                                        info.UserId = SystemUsers.UserID;
                                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(fs.ActionID), info);
                                        // With a department user, that user is registered on the
                                        // jump step and the summary names the handler and the
                                        // department user; otherwise the direct supervisor is
                                        // registered. In both cases the old ticket is marked only
                                        // after the flow calls succeed, so a failure leaves it
                                        // open to another upgrade.
                                        if (X > 0)
                                        {
                                            new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, ProjectFlowID, fs.JumpStep, X.ToString());


                                            // When dt1 has no rows, the handler part of the
                                            // summary is empty.
                                            rc.Summary = (dt1.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) : "") + "的部门经理：" + GetNextSetpUserName(X.ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));
                                        }
                                        else
                                        {
                                            new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, ProjectFlowID, fs.JumpStep, PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]).ToString());
                                            rc.Summary = GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) + "的直属领导：" + GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]).ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        rc.Code = -2;
                                        rc.Summary = "创建失败,流程异常,原因:" + e.Message;
                                    }
                                }
                            }
                        }
                        else
                        {
                            rc.Code = -100;
                            rc.Summary = "该流程第二步处理人" + GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) + "没有直属领导!";
                        }
                    }
                    else
                    {
                        rc.Code = -101;
                        rc.Summary = "该流程第二步没有处理人";
                    }
                }
                else
                {
                    rc.Code = -102;
                    rc.Summary = "该流程设置有误,回访步骤必须在第三步或之后!";
                }
            }
            return rc;
        }
        /// <summary>
        /// Does the same copy-and-restart as UpgradeService for a later stage. The ticket must be
        /// past step 4, the new ticket keeps the old ServiceTypeID and runs on the FlowID argument,
        /// and more columns are copied, including the dispatch, check and review data. The flow
        /// starts at the step GetPGStepID finds for token 18 instead of step 1. This method does
        /// not check IsToUpgrade.
        /// </summary>
        public BelleRia.Base.ReturnCode UpgradeProject(long ID, long FlowID)
        {

           
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            if (!(SystemUsers.UserID > 0))
            {
                throw new Exception("您已经离线，请重新登录系统！");
            }
            DataTable dt = new ServiceLib.Service().findService(string.Format(" And A.ID={0}", ID));
            
            if (dt.Rows.Count > 0)
            {
               
                // Steps 0 to 4 give -102.
                if (PublicFuction.CNullToInt64(dt.Rows[0]["CurrentStep"]) > 4)
                {
                    long X = GetDepartmentUserID(ID);
                    DataTable dt1 = GetDirectSupervisor(PublicFuction.CNullToInt(FlowID), ID);
                        
                    if (dt1.Rows.Count > 0 || X > 0)
                    {
                        if (X > 0 || PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]) > 0)
                        {
                            ServiceLib.Service bll = new ServiceLib.Service();

                            long ServiceID = bll.add(PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerTypeID"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]), PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomID"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactPhone"]), PublicFuction.CNullToStr(dt.Rows[0]["ContactAddress"]), PublicFuction.CNullToStr(dt.Rows[0]["AgentName"]), PublicFuction.CNullToStr(dt.Rows[0]["AgentPhoto"]), PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]), PublicFuction.CNullToStr(dt.Rows[0]["ServiceLevel"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["Sources"]), PublicFuction.CNullToStr(dt.Rows[0]["Title"]), PublicFuction.CNullToStr(dt.Rows[0]["Content"]), PublicFuction.CNullToDate(dt.Rows[0]["AppointDate"]), PublicFuction.CNullToDate(dt.Rows[0]["ExpectedDate"]), DateTime.Now, PublicFuction.CNullToInt(dt.Rows[0]["ReceptionUserID"]), PublicFuction.CNullToInt(dt.Rows[0]["CustomerManager"]), PublicFuction.CNullToStr(dt.Rows[0]["Annex"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["RecordingAnnex"]), PublicFuction.CNullToDec(dt.Rows[0]["Costs"]), PublicFuction.CNullToStr(dt.Rows[0]["IsRepeat"]), PublicFuction.CNullToStr(dt.Rows[0]["RelatedServicesID"]), DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), (PublicFuction.CNullToStr(dt.Rows[0]["Remark"])), PublicFuction.CNullToStr(dt.Rows[0]["HouseType"]),
                                PublicFuction.CNullToStr(dt.Rows[0]["ItemTypeID"]),
                                PublicFuction.CNullToStr(FlowID),
                                PublicFuction.CNullToStr(dt.Rows[0]["LeaderRemark"]),
                                ""
                                );

                            if (ServiceID > 0)
                            {
                                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                                ht.Add("ReportPhoto", PublicFuction.CNullToStr(dt.Rows[0]["ReportPhoto"]));
                                ht.Add("ServiceKind", PublicFuction.CNullToInt(dt.Rows[0]["ServiceKind"]));
                                ht.Add("WyglEquipID", PublicFuction.CNullToInt(dt.Rows[0]["WyglEquipID"]));
                                // Dates are copied only when they format to a non-empty date, and
                                // the raw cell values are stored.
                                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(dt.Rows[0]["BaseFinishTime"], "yyyy-MM-dd")))
                                    ht.Add("BaseFinishTime", dt.Rows[0]["BaseFinishTime"]);

                                if (!string.IsNullOrEmpty(PublicFuction.CNullToDate(dt.Rows[0]["DistributeDate"], "yyyy-MM-dd")))
                                    ht.Add("DistributeDate", dt.Rows[0]["DistributeDate"]);

                                ht.Add("OriginID", PublicFuction.CNullToInt(dt.Rows[0]["OriginID"]));
                                ht.Add("OrderUserID", PublicFuction.CNullToStr(dt.Rows[0]["OrderUserID"]));
                                ht.Add("OrderUserName", PublicFuction.CNullToStr(dt.Rows[0]["OrderUserName"]));
                                ht.Add("OrderDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["OrderDepartment"]));
                                ht.Add("OrderDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["OrderDepartmentName"]));
                                ht.Add("DispatchingUserID", PublicFuction.CNullToInt64(dt.Rows[0]["DispatchingUserID"]));
                                ht.Add("DispatchingUserName", PublicFuction.CNullToStr(dt.Rows[0]["DispatchingUserName"]));
                                ht.Add("DispatchingRemark", PublicFuction.CNullToStr(dt.Rows[0]["DispatchingRemark"]));
                                ht.Add("OrderPostID", PublicFuction.CNullToInt64(dt.Rows[0]["OrderPostID"]));
                                ht.Add("OrderPostName", PublicFuction.CNullToStr(dt.Rows[0]["OrderPostName"]));
                                ht.Add("MaterialsAmount", PublicFuction.CNullToDec(dt.Rows[0]["MaterialsAmount"]));
                                ht.Add("CheckDate", PublicFuction.CNullToDate(dt.Rows[0]["CheckDate"]));
                                ht.Add("CheckUserID", PublicFuction.CNullToInt64(dt.Rows[0]["CheckUserID"]));
                                ht.Add("CheckUserName", PublicFuction.CNullToStr(dt.Rows[0]["CheckUserName"]));
                                ht.Add("CheckDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["CheckDepartment"]));
                                ht.Add("CheckDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["CheckDepartmentName"]));
                                ht.Add("CheckRemark", PublicFuction.CNullToStr(dt.Rows[0]["CheckRemark"]));
                                ht.Add("ReviewDate", PublicFuction.CNullToDate(dt.Rows[0]["ReviewDate"]));
                                ht.Add("ReviewUserID", PublicFuction.CNullToInt64(dt.Rows[0]["ReviewUserID"]));
                                ht.Add("ReviewUserName", PublicFuction.CNullToStr(dt.Rows[0]["ReviewUserName"]));
                                ht.Add("ReviewDepartment", PublicFuction.CNullToInt64(dt.Rows[0]["ReviewDepartment"]));
                                ht.Add("ReviewDepartmentName", PublicFuction.CNullToStr(dt.Rows[0]["ReviewDepartmentName"]));
                                ht.Add("ReviewRemark", PublicFuction.CNullToStr(dt.Rows[0]["ReviewRemark"]));

                                string L = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
                                string Z = PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);

                                if (L.IndexOf("-") > 0 && PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) > 0)
                                {

                                    Z = L.Substring(0, (L.LastIndexOf("-"))) + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }

                                else
                                {
                                    Z = L + "-" + (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1).ToString();
                                }
                                ht.Add("ServicesID", Z);
                                ht.Add("LastID", PublicFuction.CNullToInt64(ID));
                                ht.Add("LastServicesID", PublicFuction.CNullToStr(L));
                                ht.Add("RepairType", 1);
                                ht.Add("UpgradeTimes", (PublicFuction.CNullToInt(dt.Rows[0]["UpgradeTimes"]) + 1));
                                new ServiceLib.Service().UpdateService(ServiceID, ht);
                                if (rc.Code > 0)
                                {
                                    try
                                    {
                                        // When the flow has no token-18 step, GetPGStepID returns
                                        // 0 and GetAction throws for step 0. The catch then
                                        // reports -2 after the new ticket has already been
                                        // inserted.
                                        int Step = GetPGStepID(FlowID);
                                        FlowStep fs = GetAction(PublicFuction.CNullToInt(FlowID), Step);
                                        int ProgressID = StartFlow(PublicFuction.CNullToStr(FlowID), ServiceID, PublicFuction.CNullToStr(dt.Rows[0]["Title"]));
                                        BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, FlowID, Step);
                                        if (!a.IsPersistent)
                                        {
                                            a.save();
                                        }
                                        a.read();
                                        BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                                        info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
                                        info.UserId = SystemUsers.UserID;
                                        a.CurrProgress.doAction(a, PublicFuction.CNullToInt(fs.ActionID), info);
                                        if (X > 0)
                                        {
                                            new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, FlowID, fs.JumpStep, X.ToString());


                                            rc.Summary = (dt1.Rows.Count > 0 ? GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) : "") + "的部门经理：" + GetNextSetpUserName(X.ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));
                                        }
                                        else
                                        {
                                            new WorkFlowLib.WorkFlow().WF_ProgressUserInsert(ProgressID, FlowID, fs.JumpStep, PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]).ToString());
                                            rc.Summary = GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) + "的直属领导：" + GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["DirectSupervisor"]).ToString());
                                            UpdateOldService(PublicFuction.CNullToInt64(ID));
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        rc.Code = -2;
                                        rc.Summary = "创建失败,流程异常,原因:" + e.Message;
                                    }
                                }
                            }
                        }
                        else
                        {
                            rc.Code = -100;
                            rc.Summary = "该流程处理环节处理人" + GetNextSetpUserName(PublicFuction.CNullToInt64(dt1.Rows[0]["UserID"]).ToString()) + "没有直属领导!";
                        }
                    }
                    else
                    {
                        rc.Code = -101;
                        rc.Summary = "该流程处理环节没有处理人";
                    }
                }
                else
                {
                    rc.Code = -102;
                    rc.Summary = "该流程设置有误,验收步骤必须在第四步或之后!";
                }
            }
            return rc;
        }
        /// <summary>
        /// Returns, for ticket ID, each user named in its BackOrderUserID, or a permission row with
        /// UserID -1, together with that user's DirectSupervisor. Each row also carries the
        /// InterfaceID and JumpStep of the step-1 actions with ActionFlag 2 or 3 on the given flow.
        /// Spaces are removed from the list and users are matched as whole comma tokens. Example:
        /// "12, 34" becomes ",12,34," and matches users 12 and 34 but not 3. Callers read only the
        /// first row.
        /// </summary>
        public DataTable GetDirectSupervisor(int FlowID, long ID)
        {
            DataTable dt = new DataTable();
            string strSql = "  select  wsa.JumpStep ,s.UserID,sr.BackOrderUserID,wf.InterfaceID,s.DirectSupervisor    from SR_Services sr   WITH(NOLOCK) inner  join System_UserPermission  s   WITH(NOLOCK)    on  sr.BackOrderUserID is not null and (s.UserID=-1 or ','+replace(sr.BackOrderUserID,' ','')+',' like '%,'+cast(s.UserID as varchar(20))+',%')" +
                "  inner join   WF_FlowStep wf  WITH(NOLOCK) on sr.FlowID=wf.FlowID   inner join WF_StepAction wsa  WITH(NOLOCK) on wf.FlowID=wsa.FlowId and wf.StepID=wsa.StepId   and wsa.ActionFlag in (2,3)     where  wf.FlowID=" + FlowID + "  and wf.StepID=1  and sr.ID=" + ID + " ";
           
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Builds and executes a dynamic batch. If a remind rule with ChangeTargetType 2 exists for
        /// the ticket's service type and level, the batch returns, for each back-order user, the
        /// UserID of that user's department, or of the parent department when the user is the
        /// department's own UserID. The first value of the first row is returned, and 0 when the
        /// rule is absent or nothing matches.
        /// </summary>
        public long GetDepartmentUserID(long ID)
        {
            long X = 0;
            DataTable dt = new DataTable();
            string strSql = "  declare @backorderuser varchar(max)  select @backorderuser='IF EXISTS (SELECT 1 FROM SR_Service_Remind sr WITH(NOLOCK)  " +
                " INNER JOIN SR_Services s  WITH(NOLOCK)  ON  sr.ServiceTypeID=s.ServiceTypeID  and sr.ServiceLevelID=s.ServiceLevel WHERE sr.ChangeTargetType=2  AND S.ID=" + ID +
                " )  BEGIN   SELECT CASE when s3.UserID=su.UserID THEN s5.UserID ELSE s3.UserID END  FROM System_Users su  WITH(NOLOCK) " +
                " inner join System_Department s3  WITH(NOLOCK) on  su.DepartmentID=s3.DepartmentID " +
                " LEFT JOIN System_Department s5 WITH(NOLOCK) on  s3.FatherDepartmentID=s5.DepartmentID " +
                " WHERE su.UserID in (-1,'+(select BackOrderUserID from SR_Services where ID=" + ID + ")+')" +
                "  end ' exec (@backorderuser) ";
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0)
            {
               X= PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return X;
        }
        /// <summary>
        /// Marks the source ticket with IsToUpgrade 1 and ServiceState 8; UpgradeService reads
        /// IsToUpgrade to refuse a repeat upgrade.
        /// </summary>
        public void UpdateOldService(long ID)
        {
            string sql = "Update SR_Services  Set IsToUpgrade=1, ServiceState=8  Where ID=" + ID;
            DataSource.Execute(sql, null);
        }
        #endregion

        #region 流程辅助
        /// <summary>
        /// The increment happens inside the UPDATE statement itself, not as a read then write in
        /// code.
        /// </summary>
        public void UpdateFeedBackCount(long ID)
        {
            string sql = "Update SR_Services  Set FeedBackCount=FeedBackCount+1  Where ID=" + ID;
            DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Keeps WF_MainProgress.title in step with the ticket title, updating every main progress
        /// with this business ID.
        /// </summary>
        public void UpdateMainProgressTitle(long ID, string title)
        {
            string sql = "Update WF_MainProgress  Set title=@Title  Where BusinessID=" + ID;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Title", SqlDbType.VarChar, 0, title);
            DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// Attaches uploads to a file ID. Rows in System_File created by the current user, whose
        /// URL contains Condtion and whose FileID is still 0 or less, get FileID. Example: after
        /// two deal photos are uploaded, SetFileID(501, "DealPhoto") gives both of them 501, and a
        /// later call finds neither because their FileID is now positive.
        /// </summary>
        public ReturnCode SetFileID(long FileID, string Condtion)
        {
            string sql = "Update System_File With(ROWLOCK) Set FileID=" + FileID + " Where CreateUserID=" + SystemUsers.UserID + " and URL like '%'+@Condtion+'%' and   FileID<=0";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condtion", SqlDbType.VarChar, 0, Condtion);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 取下一步处理的流程动作
        /// </summary>
        public DataTable GetNextProcessUser(string StyleID, string PrecinctID, string Actionid, string Stepid, string FlowID)
        {
            // Looks up step actions by style catalog, precinct, action and step. ActionID "0"
            // drops the action filter and excludes every flow that has a step with token 21.
            // FlowID "0" searches within the precinct and, when that finds nothing, again across
            // all precincts. Any other FlowID queries that flow directly, without the precinct
            // filter. Every ID is passed as VarChar.
            DataTable dt = new DataTable();
            string sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and ss.StyleCatalog=@StyleID and  w.PrecinctID =@PrecinctID and actionid=@Actionid and wf.StepID=@Stepid";
            if (Actionid == "0")
            {
                sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and ss.StyleCatalog=@StyleID and  w.PrecinctID =@PrecinctID and wf.StepID=@Stepid";
            }
            if (FlowID == "0")
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                pl.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
                pl.addParameter("@Actionid", SqlDbType.VarChar, 0, Actionid);
                pl.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                DataSource.Query(sql, pl, dt);
                // Fallback when the precinct has no matching flow: the same filters without
                // PrecinctID.
                if (dt == null || dt.Rows.Count == 0)
                {
                    if (Actionid == "0")
                    {
                        sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and ss.StyleCatalog=@StyleID  and wf.StepID=@Stepid";
                    }
                    else
                    {
                        sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and ss.StyleCatalog=@StyleID  and actionid=@Actionid and wf.StepID=@Stepid";
                    }
                    ParameterList pl2 = new ParameterList();
                    pl2.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                    pl2.addParameter("@Actionid", SqlDbType.VarChar, 0, Actionid);
                    pl2.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                    DataSource.Query(sql, pl2, dt);
                }
            }
            else
            {
                sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and ss.StyleCatalog=@StyleID  and actionid=@Actionid and wf.StepID=@Stepid and wfs.FlowId=@FlowID";
                ParameterList pl = new ParameterList();
                pl.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                pl.addParameter("@Actionid", SqlDbType.VarChar, 0, Actionid);
                pl.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                pl.addParameter("@FlowID", SqlDbType.VarChar, 0, FlowID);
                DataSource.Query(sql, pl, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取流程及跳转步骤
        /// </summary>
        public DataTable GetFlowAndJumpStep(string StyleID, string PrecinctID, string Stepid, string FlowID, string ServiceTypeID)
        {
            // Finds submit actions (ActionFlag 2, 3 or 5) for a style catalog and step flag,
            // skipping flows that have a token-21 step. When FlowID is "0" and nothing matched,
            // flows with PrecinctID '-1' are tried. A specific FlowID uses a different query:
            // ActionFlag 2 or 3 only, filtered by StepID instead of StepFlag.
            DataTable dt = new DataTable();
            string sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3 or wfs.ActionFlag=5) and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and ss.StyleCatalog=@StyleID and wf.StepFlag=@Stepid";
            // A ServiceTypeID other than "0" narrows the search to the type's own flow when
            // SR_ServiceType gives one, otherwise to the precinct, ordered by FlowId descending.
            // With "0", the first query has no precinct filter and no ORDER BY; @PrecinctID is
            // still added below but the text does not use it.
            if (ServiceTypeID != "0")
            {
                DataTable dtType = new DataTable();
                ParameterList pt = new ParameterList();
                pt.addParameter("@ServiceTypeID", SqlDbType.VarChar, 0, ServiceTypeID);
                DataSource.Query("select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=@ServiceTypeID", pt, dtType);
                if (dtType != null && dtType.Rows.Count > 0 && PublicFuction.CNullToInt64(dtType.Rows[0]["FlowId"]) > 0)
                {
                    // The FlowId read from the database is appended to the SQL text.
                    sql = sql + " and w.FlowID=" + dtType.Rows[0]["FlowId"];
                }
                else
                {
                    sql = sql + " and w.PrecinctID =@PrecinctID";
                }
                sql += " order by wfs.FlowId desc";
            }
            if (FlowID == "0")
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                pl.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                pl.addParameter("@PrecinctID", SqlDbType.VarChar, 0, PrecinctID);
                DataSource.Query(sql, pl, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3 or wfs.ActionFlag=5) and wfs.FlowId not in (select FlowID from WF_FlowStep WITH(NOLOCK)  where ','+InterfaceID+',' like '%,21,%')  and w.PrecinctID ='-1' and ss.StyleCatalog=@StyleID  and wf.StepFlag=@Stepid order by wfs.FlowId desc";
                    ParameterList pl2 = new ParameterList();
                    pl2.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                    pl2.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                    DataSource.Query(sql, pl2, dt);
                }
            }
            else
            {
                sql = "select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3) and ss.StyleCatalog=@StyleID  and wf.StepID=@Stepid and wfs.FlowId=@FlowID order by wfs.FlowId desc";
                ParameterList pl = new ParameterList();
                pl.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
                pl.addParameter("@Stepid", SqlDbType.VarChar, 0, Stepid);
                pl.addParameter("@FlowID", SqlDbType.VarChar, 0, FlowID);
                DataSource.Query(sql, pl, dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns the step-1 actions of one flow with their JumpStep, the step's InterfaceID and
        /// the flow's StyleID.
        /// </summary>
        public DataTable GetFlowAndJumpStep2(string FlowID)
        {
            DataTable dt = new DataTable();
            string sql = "select wfs.FlowId,wf.InterfaceID ,  wfs.JumpStep,ss.StyleID  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs  WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and wf.StepID=1 and wfs.FlowId=@FlowID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FlowID", SqlDbType.VarChar, 0, FlowID);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Delegates to WorkFlowStepUser.BindHouseUser, whose argument order is precinct, room,
        /// flow, step, unlike this method's.
        /// </summary>
        public DataTable GetALLProcessUser(string FlowID, string StepID, string CustomerRoomID, string Precinctid)
        {
            DataTable dt = new WorkFlowLib.WorkFlowStepUser().BindHouseUser(Precinctid, CustomerRoomID, FlowID, StepID);
            return dt;
        }

        /// <summary>
        /// Lists the progress's sub-progress steps with their InterfaceID and StepFlag, from the
        /// earliest sub-progress at CurrentStep back to the start, newest first. If CurrentStep
        /// never occurs, the subquery yields NULL, the &lt;= test is never true, and the result is
        /// empty.
        /// </summary>
        public DataTable GetAllInterfaceIDByCurrentStep(int Flowid, int ProgressID, int CurrentStep)
        {
            string sql = " select distinct SubProgressID, wf.StepId,InterfaceID ,stepflag  from WF_FlowStep  wf  WITH(NOLOCK) ,   WF_SubProgress ws  WITH(NOLOCK)   where wf.FlowID=" + Flowid + "  and ProgressID=" + ProgressID + "  and wf.FlowID=ws.FlowID and wf.StepID=ws.StepID  and ws.SubProgressID <=(select top 1 SubProgressID from WF_SubProgress where  FlowID=" + Flowid + "  and ProgressID=" + ProgressID + " and StepID=" + CurrentStep + " order by  SubProgressID asc)  order by ws.SubProgressID desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        #region 流程处理拦截

        /// <summary>
        /// Submits the ticket's current step once. It takes the top action from GetAction(FlowID,
        /// CurrentStep) and the newest sub-progress for that step from GetActivity, saving it first
        /// when GetActivity had to build a new one. It then reads it and passes it to doAction with
        /// the current user and the action name as advice. e.CurrentStep is set to the action's
        /// JumpStep, and the caller sees it through ref. GetAction's exception for a step without
        /// actions is not caught.
        /// </summary>
        public void doFlowAction(ref ServiceEntity e)
        {
            FlowStep fs = GetAction(e.FlowID, e.CurrentStep);
            BelleRia.Business.Workflow.Activity a = GetActivity(e.ProgressID, e.FlowID, e.CurrentStep);
            if (!a.IsPersistent)
            {
                a.save();
            }
            a.read();
            BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
            info.Advice = string.Format("{0}", fs.ActionName, fs.JumpStepName);
            info.UserId = SystemUsers.UserID;
            a.CurrProgress.doAction(a, PublicFuction.CNullToInt(fs.ActionID), info);
            e.CurrentStep = fs.JumpStep;
        }
        #endregion

        #region 设计到客户的报事分开建单
        /// <summary>
        /// 建立到客户维修建单
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="customerID"></param>
        /// <param name="customerRoomID"></param>
        /// <param name="name"></param>
        /// <param name="phone"></param>
        /// <param name="address"></param>
        /// <param name="content"></param>
        /// <param name="site"></param>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ReturnCode CreateService(long precinctID, long customerID, long customerRoomID, string name,
            string phone, string address, string content, int site, string styleID, long photoAnnexID, string ActionName, string BindUsers, string ActionID, long NextStepID)
        {
            // Creates a ticket quickly from a few fields, deriving here the customer type, the
            // default service type and level, and a title shortened from the content. The ticket
            // is inserted with source "5" and 1900-01-01 appointment and expected dates, then
            // Site, NWCode "2520" and the photo are written. The flow is started and submitted
            // with the caller's ActionID and advice text. The chosen users are bound to
            // NextStepID, and WF_WorkFlowTransfer runs for the new sub-progress.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            ServiceLib.Service bll = new ServiceLib.Service();

            #region 按字段分析客变
            string customerTypeID = customerID > 0 ? "1" : GetCustomerTypeID();//客户类型
            // GetServiceTypeID throws when the style has no service type, before anything is
            // written.
            int serviceTypeID = GetServiceTypeID(styleID, site);//故障
            string serviceLevel = GetServiceLevel(styleID);//级别
            // ToShortString with 140 gives the flow title; the ticket's own title in the insert
            // uses 50.
            string title = StringExtend.ToShortString(content, 140);//主题
            #endregion

            int ToFlowID = GetDefaultFlowID(styleID, SystemUsers.UserID, precinctID);
            if (ToFlowID <= 0)
            {
                rc.Code = -3;
                rc.Summary = "找不到当前项目对应的流程模版，请联系管理员！";
                return rc;
            }
            int ToStepID = 1;
            long ServiceID = bll.add(precinctID, customerID.ToString(), customerTypeID, name, customerRoomID.ToString(), address, name, phone, address, "", "", serviceTypeID, serviceLevel, "5", StringExtend.ToShortString(content, 50), content,
                new DateTime(1900, 1, 1), new DateTime(1900, 1, 1), DateTimeExtend.ToSqlDateTime(System.DateTime.Now),
                PublicFuction.CNullToInt(SystemUsers.UserID), 0, "", "", 0, "0", "0", DateTime.Now, PublicFuction.CNullToInt(SystemUsers.UserID), "", "1", "", ToFlowID.ToString(), "", "");
            if (ServiceID > 0)
            {
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                ht.Add("Site", site);
                ht.Add("NWCode", "2520");//电话直录
                if (photoAnnexID > 0)
                {
                    ht.Add("ReportPhoto", photoAnnexID);//照片
                }
                new ServiceLib.Service().UpdateService(ServiceID, ht);
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "创建失败，数据异常，请联系管理员！";
            }
            if (rc.Code > 0)
            {
                try
                {
                    int ProgressID = StartFlow(ToFlowID.ToString(), ServiceID, title);
                    BelleRia.Business.Workflow.Activity a = GetActivity(ProgressID, ToFlowID, ToStepID);
                    if (!a.IsPersistent)
                    {
                        a.save();
                    }
                    a.read();
                    BelleRia.Entities.EInformation info = new BelleRia.Entities.EInformation();
                    info.Advice = ActionName;
                    info.UserId = PublicFuction.CNullToInt64(SystemUsers.UserID.ToString());
                    // ActionID arrives as text and is converted with CStrToInt64. The caller's
                    // action is submitted, not the one GetAction would choose.
                    a.CurrProgress.doAction(a, PublicFuction.CStrToInt64(ActionID), info);

                    WorkFlowLib.WorkFlow W = new WorkFlowLib.WorkFlow();
                    W.WF_ProgressUserInsert(ProgressID, ToFlowID, NextStepID, BindUsers);

                    WorkFlowLib.WorkFlowSubTransfer WFST = new WorkFlowLib.WorkFlowSubTransfer();

                    // a.Info.SubProgressID is the sub-progress this activity was built on.
                    WFST.WF_WorkFlowTransfer(ProgressID, a.Info.SubProgressID, ToFlowID, "");


                }
                catch (Exception e)
                {
                    rc.Code = -2;
                    rc.Summary = "创建失败,流程异常,原因:" + e.Message;
                }
            }
            return rc;
        }

        /// <summary>
        /// 获取进度对象
        /// </summary>
        /// <param name="ProgressID"></param>
        /// <param name="FlowID"></param>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public static BelleRia.Business.Workflow.Activity GetActivity(long ProgressID, long FlowID, long StepID)
        {
            // Loads the newest sub-progress for the progress, flow and step through the runtime
            // factory, sorted by subProgressID descending. When none exists, it prepares an
            // unsaved one with status 1, start time now and the current user. Callers check
            // IsPersistent and save it before read(). The method is static and uses only its
            // arguments and SystemUsers.
            string filter = "ProgressID=" + ProgressID + " and FlowID=" + FlowID + " and StepID=" + StepID;
            string sort = "ProgressID,subProgressID DESC";

            ESubProgress einfo = Runtime.GetFactory().GetObject(typeof(ESubProgress), filter, sort) as ESubProgress;
            if (einfo == null)
            {
                einfo = new ESubProgress();
                einfo.ProgressID = ProgressID;
                einfo.FlowID = FlowID;
                einfo.StepID = StepID;
                einfo.StartDate = DateTime.Now;
                einfo.OperatorStatus = 1;
                einfo.UserID = PublicFuction.CNullToInt64(SystemUsers.UserID);
            }
            BelleRia.Business.Workflow.Activity activity = new BelleRia.Business.Workflow.Activity(einfo);
            return activity;
        }

        /// <summary>
        /// Creates a main progress at stepid with status 1, then a sub-progress with status 3 at
        /// the flow's begin step, which need not be stepid. Returns the ProgressID cast to int,
        /// which wraps for values above int.MaxValue. If any step throws, the exception is
        /// swallowed and -100 is returned; a main progress that was already saved is not removed
        /// here.
        /// </summary>
        public int start2(string flowId, string businessId, string userId, string title, long stepid)
        {
            BelleRia.Business.Workflow.Progress p = new BelleRia.Business.Workflow.Progress(new EMainProgress()
            {
                FlowID = PublicFuction.CNullToInt64(flowId),
                BusinessID = PublicFuction.CNullToInt64(businessId),
                Writer = PublicFuction.CNullToInt64(userId),
                Title = title,
                ProgressStatus = 1,
                CurrentStep = stepid
            }
            );
            try
            {
                p.save();
                ESubProgress info = new ESubProgress();
                info.ProgressID = p.Info.ProgressID;
                info.FlowID = p.Info.FlowID;
                info.StepID = p.CurrFlow.BeginStep.Info.StepID;
                info.OperatorStatus = 3;//正要开始
                info.UserID = p.Info.Writer;
                BelleRia.Business.Workflow.Activity a = new BelleRia.Business.Workflow.Activity(info);
                a.save();
                return (int)p.Info.ProgressID;
            }
            catch { }
            return -100;
        }

        /// <summary>
        /// 启动到客户流程(从指定步骤开始)
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        private int StartFlowNew(string FlowID, long BusinessID, string title, long stepid)
        {
            // Starts a progress at stepid through start2, then registers the current user on step
            // 1. A -100 from start2 is passed to WF_ProgressUserInsert and returned as it is.
            WorkFlowLib.WorkFlow W = new WorkFlowLib.WorkFlow();

            int ProgressID = start2(FlowID, BusinessID.ToString(), SystemUsers.UserID.ToString(), title, stepid);

            //插入当前用户到流程审批链
            W.WF_ProgressUserInsert(ProgressID, long.Parse(FlowID), long.Parse("1"), SystemUsers.UserID.ToString());

            return ProgressID;

        }

        /// <summary>
        /// 启动到客户流程
        /// </summary>
        /// <param name="FlowID"></param>
        /// <param name="BusinessID"></param>
        /// <returns></returns>
        private int StartFlow(string FlowID, long BusinessID, string title)
        {
            // Starts a progress through WorkFlow.start2 and registers the current user on step 1.
            // The create and upgrade paths in this class use it.
            WorkFlowLib.WorkFlow W = new WorkFlowLib.WorkFlow();
            int ProgressID = W.start2(FlowID, BusinessID.ToString(), SystemUsers.UserID.ToString(), title);

            //插入当前用户到流程审批链
            W.WF_ProgressUserInsert(ProgressID, long.Parse(FlowID), long.Parse("1"), SystemUsers.UserID.ToString());

            return ProgressID;

        }



        /// <summary>
        /// 取默认紧急级别
        /// </summary>
        /// <param name="styleID">报事类型</param>
        /// <returns>默认紧急级别ID</returns>
        private string GetServiceLevel(string styleID)
        {
            // Returns the lowest LevelID configured for the style, or "" when there is none. IN
            // with a single parameter works as an equality test.
            string sql = "SELECT LevelID  From  SR_ServiceLevel Where StyleID IN(@StyleID)  Order By LevelID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleID", SqlDbType.VarChar, 0, styleID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string serviceLevel = "";
            if (dt.Rows.Count > 0)
            {
                serviceLevel = dt.Rows[0]["LevelID"].ToString();
            }
            return serviceLevel;
        }
        /// <summary>
        /// 取得默认故障类型
        /// </summary>
        /// <param name="styleID">报事类别</param>
        /// <returns>默认故障类型ID</returns>
        private int GetServiceTypeID(string styleID, int site)//默认故障
        {
            // Builds one batch that picks a default service type in stages and stops at the first
            // non-zero result. First, for style W with site 1, it tries the type with a fixed
            // name. Then, for styles W, 8, J and K, it tries the type whose name matches a
            // parameter value configured for that style. Last, it takes the style's first type by
            // LayerID, then ServiceTypeID. If the result is still 0 after all stages, it throws
            // with the flow title in the message.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" DECLARE @ServiceTypeID INT");
            // 公共维修
            if ("W".Equals(styleID.ToUpper()) && site == 1)
            {
                strSql.Append(@" SELECT @ServiceTypeID = ServiceTypeID  From  SR_ServiceType Where StyleID='W' and ServiceTypeName='公共维修'");
            }
            strSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            strSql.AppendLine("Begin");
            // Styles other than W, 8, J and K add nothing in this block and go on to the last
            // stage.
            switch (styleID.ToUpper())
            {
                case "W":
                    strSql.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A  WITH(NOLOCK) Where 1=1 And A.StyleID='W' And A.ServiceTypeName='" + new SystemParamValue().getParamValue("60200009", "1").CStrToSqlStr() + "' ");
                    break;

                case "8":
                    strSql.AppendLine(" SELECT @ServiceTypeID =A.ServiceTypeID  From  SR_ServiceType A  WITH(NOLOCK) Where 1=1 And A.StyleID='8' And A.ServiceTypeName='" + new SystemParamValue().getParamValue("60200009", "2").CStrToSqlStr() + "'");
                    break;

                case "J":
                    strSql.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A  WITH(NOLOCK) Where 1=1  And A.StyleID='J' And A.ServiceTypeName='" + new SystemParamValue().getParamValue("60200009", "3").CStrToSqlStr() + "'");
                    break;

                case "K":
                    strSql.AppendLine(" SELECT @ServiceTypeID = A.ServiceTypeID  From  SR_ServiceType A  WITH(NOLOCK) Where 1=1 And A.StyleID='K' And A.ServiceTypeName='" + new SystemParamValue().getParamValue("60200009", "4").CStrToSqlStr() + "'");
                    break;

            }
            strSql.AppendLine("End");
            strSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            strSql.AppendLine(" BEGIN");
            strSql.AppendLine(" \tSELECT @ServiceTypeID = ServiceTypeID  From  SR_ServiceType  WITH(NOLOCK) Where StyleID=@StyleID order by LayerID,ServiceTypeID");
            strSql.AppendLine(" END");
            strSql.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@StyleID", SqlDbType.VarChar, 0, styleID);

            DataSource.Query(strSql.ToString(), pl, dt);
            int serviceType = 0;
            if (dt.Rows.Count > 0)
            {
                serviceType = PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            }
            if (serviceType == 0) throw new Exception(string.Format("{0}事务还没设置分类，请到设置中心->事务设置-事分分类设置中设置{0}分类!",
                ServiceLib.Service.getflowTitle(styleID)));
            return serviceType;
        }

        /// <summary>
        /// 取得默认客户类别
        /// </summary>
        /// <returns>默认客户类别</returns>
        private string GetCustomerTypeID()
        {
            // Reads the customer type from parameter type 3055, preferring the entry with a fixed
            // name and otherwise any entry of that type. The final SELECT has no FROM and always
            // returns one row, so the "4" branch runs only if the query returns no row at all. A
            // NULL value comes back as whatever CNullToStr gives.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" DECLARE @ServiceTypeID INT ");
            strSql.AppendLine(" SELECT @ServiceTypeID = ParamValue  From  dbo.System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID='3055' and ParamValueName='其他'");
            strSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            strSql.AppendLine(" BEGIN");
            strSql.AppendLine(" \tSELECT @ServiceTypeID = ParamValue  From  dbo.System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID='3055' \t");
            strSql.AppendLine(" END");
            strSql.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");
            strSql.AppendLine(" ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            string serviceType = "";
            if (dt.Rows.Count > 0)
            {
                serviceType = PublicFuction.CNullToStr(dt.Rows[0]["ServiceTypeID"]);
            }
            else
            {
                serviceType = "4";//其他
            }

            return serviceType;

        }

        /// <summary>
        ///取流程
        /// </summary>
        /// <param name="StyleID"></param>
        /// <returns></returns>
        private int GetDefaultFlowID(string StyleID, long CreateUserID, long precinctID)
        {
            // Delegates to ServiceLib.Service.FindDefaultFlowID; callers treat 0 or below as no
            // configured flow and return -3.
            int serviceType = 0;
            serviceType = new ServiceLib.Service().FindDefaultFlowID(StyleID, CreateUserID, precinctID);

            return serviceType;
        }

        #endregion
        #region 报事统计
        /// <summary>
        /// 报事统计
        /// </summary>
        /// <param name="ht">查询参数</param>
        /// <returns>返回报事统计</returns>
        public DataTable GetServiceReport(Hashtable ht)
        {
            // Passes every hashtable entry, after CStrToSqlStr, as a VarChar(2000) parameter,
            // together with @UserID from the web session, to the report proc. Keys must be
            // parameter names. Any exception, including a missing session or a null entry value,
            // is swallowed, and the table is returned as it is, possibly empty.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                System.Collections.IDictionaryEnumerator ienum = ht.GetEnumerator();
                while (ienum.MoveNext())
                {
                    pl.addParameter(ienum.Key.ToString(), SqlDbType.VarChar, 2000, ienum.Value.ToString().CStrToSqlStr());
                }
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                DataSource.RunProc("Services_MonthBind_Mobile", pl, dt);
                return dt;
            }
            catch
            {
                return dt;
            }

        }

        /// <summary>
        /// 管理处管理的房屋报事统计
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable SummaryByManageObject(Hashtable ht)
        {
            // Same parameter handling and exception swallowing as GetServiceReport, for the
            // summary per managed object.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                System.Collections.IDictionaryEnumerator ienum = ht.GetEnumerator();
                while (ienum.MoveNext())
                {
                    pl.addParameter(ienum.Key.ToString(), SqlDbType.VarChar, 2000, ienum.Value.ToString().CStrToSqlStr());
                }
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                DataSource.RunProc("Services_SummaryByManageObject", pl, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        /// <summary>
        /// 管理处报事趋势
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable SummaryTrendByManageObject(Hashtable ht)
        {
            // Same parameter handling and exception swallowing as GetServiceReport, for the trend
            // per managed object.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                System.Collections.IDictionaryEnumerator ienum = ht.GetEnumerator();
                while (ienum.MoveNext())
                {
                    pl.addParameter(ienum.Key.ToString(), SqlDbType.VarChar, 2000, ienum.Value.ToString().CStrToSqlStr());
                }
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                DataSource.RunProc("Services_SummaryTrendByManageObject", pl, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }
        #endregion


        #region  获取房屋信息
        public HouseEntity GetHouseInfo(long HouseID)
        {
            // Maps CRM_HouseInfo rows to HouseEntity through NSList and returns the first one.
            // When nothing matches, it returns a new entity with only ID and HouseID set to the
            // argument, so callers never get null.
            string strSQL = string.Format(@"Select * From CRM_HouseInfo Where ID={0}", HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            List<HouseEntity> le = new NSList<HouseEntity>(dt);
            if (le.Count > 0) return le[0];
            return new HouseEntity()
            {
                ID = HouseID,
                HouseID = HouseID
            };
        }

        #endregion


        #region 取客户报事当前所以环节的操作人id
        /// <summary>
        /// 取客户报事当前所以环节的操作人ID
        /// </summary>
        /// <returns></returns>
        public long GetCurrentStepUserID(long ServiceID)
        {
            // Returns the user of one of the ticket's sub-progresses whose OperatorStatus is not 4
            // or 5, or -1 when all of them have one of those statuses. The query has no ORDER BY,
            // so when several are open, which one comes first is not fixed.
            string strSQL = @"
                select SB.UserID from SR_services a WITH(NOLOCK) ,WF_SubProgress SB WITH(NOLOCK) ,WF_MainProgress mp WITH(NOLOCK)  where  
				a.ID = mp.BusinessID and mp.ProgressID = SB.ProgressID 
                and a.ID = @ID
                and sb.OperatorStatus not in(4,5)
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ServiceID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
            }
            return -1;
        }

        /// <summary>
        /// 取部门名称
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetNextSetpUserName(string userid)
        {
            // Builds department->user entries for the comma-separated IDs, separated by a comma
            // and a newline. Example: users 12 and 34 give "A->u12,\nB->u34" in row order, and no
            // match gives an empty string, which callers test before building messages. The ID
            // list passes through PublicFuction.FormatIN before it goes into IN (...).
            StringBuilder sb = new StringBuilder();
            string sql = @"Select 
        D.AncestorName,
        A.UserName 
        From System_Users A WITH(NOLOCK) 
        Left Join System_Department D WITH(NOLOCK)  On A.DepartmentID=D.DepartmentID
        Where A.UserID in (" + PublicFuction.FormatIN(userid) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == dt.Rows.Count - 1)
                        sb.Append(string.Format("{0}->{1}", dt.Rows[i]["AncestorName"].ToString(), dt.Rows[i]["UserName"].ToString()));
                    else
                        sb.Append(string.Format("{0}->{1},\n", dt.Rows[i]["AncestorName"].ToString(), dt.Rows[i]["UserName"].ToString()));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 取用户名称
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetUserName(string userid)
        {
            // Same as GetNextSetpUserName but with user names only.
            StringBuilder sb = new StringBuilder();
            string sql = @"Select 
        A.UserName 
        From System_Users A WITH(NOLOCK) 
        Where A.UserID in (" + PublicFuction.FormatIN(userid) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == dt.Rows.Count - 1)
                        sb.Append(string.Format("{0}", dt.Rows[i]["UserName"].ToString()));
                    else
                        sb.Append(string.Format("{0},\n", dt.Rows[i]["UserName"].ToString()));
                }
            }
            return sb.ToString();
        }

        #endregion

        #region 查找下一个待回访报事
        /// <summary>
        /// 查找下一个待回访报事
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string WaitFeedBack(string BackResult, string StyleID, string ID)
        {
            // Finds the ticket to show after ID in the current user's list of tickets waiting at a
            // token-9 step in state 7, ordered by room and then start date. Example: for list 5,
            // 9, 12, ID "9" gives "12", "12" wraps to "5", and an ID not in the list gives "5". An
            // empty list gives "0". BackResult "0" keeps tickets with no result value, "1" keeps
            // those with one, and "-1" keeps all.
            DataTable dt = new DataTable();
            string sql2 = "";
            string sql1 = @"  select distinct s.ID,s.Title,s.ContactName,s.ContactPhone,s.CustomerRoomID,S.CustomerRoomName,wfmp.BeginDate,s.LastFeedBackID,   case when sf.BackResultValue is null then '未回访' else p.ParamValueName end as BackResult,  case s.IsBackDelay when 1 then '已超时' else '未超时' end as IsBackDelay, s.FeedBackCount,   case st.StyleID when '8' then '投诉回访' when 'W' then '维修回访' when 'J' then '服务回访'   when 'K' then '咨询回访' else '其他回访' end as ServiceTypeName  from WF_MainProgress wfmp WITH(NOLOCK)  inner join SR_Services s WITH(NOLOCK)  on s.ID=wfmp.BusinessID   inner join WF_SubProgress_View wfsp WITH(NOLOCK)  on   wfsp.ProgressID=wfmp.ProgressID  inner join WF_ProgressUser wfpu  WITH(NOLOCK) on   wfpu.ProgressID=wfsp.ProgressID and wfpu.SubProgressID=wfsp.SubProgressID and wfpu.FlowID=wfsp.FlowID  and wfpu.UserID=@UserID  inner join  WF_FlowStep wffs  WITH(NOLOCK) on wffs.FlowID=wfmp.FlowID and  wffs.StepID=wfmp.CurrentStep       left join System_Users su  WITH(NOLOCK) on su.UserID=wfsp.UserID left join SR_ServiceType  st  WITH(NOLOCK) on st.ServiceTypeID=s.ServiceTypeID   left join SR_Feedback sf  WITH(NOLOCK) on sf.ServiceID=s.ID and s.LastFeedBackID=sf.ID   and (sf.BackResult is null or sf.BackResult=0)   left join System_ParamValue p  WITH(NOLOCK) on p.ParamTypeID='60204001'    and sf.BackResultValue=p.ParamValueID  left join System_ParamValue p2  WITH(NOLOCK) on p2.ParamTypeID='3015' and   p2.ParamValueID=s.Sources where wfmp.ProgressStatus in(1,2,3,4)  and s.ServiceState=7   and wfsp.operatorstatus  in (1,2,3,0,4) and  ','+wffs.InterfaceID+',' like '%,9,%' ";
            if (BackResult != "-1")
            {
                if (BackResult == "0")
                    sql2 += "and  sf.BackResultValue is null  ";
                if (BackResult == "1")
                    sql2 += "and  sf.BackResultValue is not null  ";
                else
                    sql2 = sql2 ?? "";
            }
            if (StyleID != "-1")
            {
                sql2 = sql2 + "and st.StyleID=@StyleID";
            }
            string sql3 = " order by s.CustomerRoomID asc, wfmp.BeginDate asc ";
            string sql = sql1 + sql2 + sql3;
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // @StyleID is always added, even when StyleID is "-1" and the SQL text does not use
            // it.
            p.addParameter("@StyleID", SqlDbType.VarChar, 0, StyleID);
            DataSource.Query(sql, p, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (ID == dt.Rows[i]["ID"].ToString())
                    {
                        if (i < dt.Rows.Count - 1)
                            return dt.Rows[i + 1]["ID"].ToString();
                        else
                            return dt.Rows[0]["ID"].ToString();
                    }

                }
                return dt.Rows[0]["ID"].ToString();
            }
            else
                return PublicFuction.CNullToStr(0);
        }

        #endregion

        #region 查询合并报事
        /// <summary>
        /// 查询ID相同的合并报事
        /// </summary>
        /// <param name="MergeID"></param>
        /// <returns></returns>
        public DataTable GetMergeService(long MergeID, long BusinessID)
        {
            // Returns the other tickets sharing MergeID, with ProgressID and CurrentStep from
            // their main progress. A ticket with several main progress rows appears once per row.
            string sql = "select s.*,w.ProgressID,w.CurrentStep from SR_services s,WF_MainProgress w  where s.ID=w.BusinessID and  s.MergeID=@MergeID  and s.ID!=@BusinessID";

            ParameterList p = new ParameterList();
            p.addParameter("@MergeID", SqlDbType.BigInt, 0, MergeID);
            p.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;
        }

        /// <summary>
        /// 查找以此报事为关联报事下的报事,
        /// </summary>
        /// <returns></returns>
        public DataTable GetRelateService(long RelateID)
        {
            // Lists the tickets whose RelateID points here, leaving out this ticket itself, with a
            // status name from parameter type 3040. The handler column shows a fixed placeholder
            // while no order user is set, then the order user until a back-order user exists, then
            // the back-order user.
            string sql = "select case when A.OrderUserName is null then '未派单'  when A.BackOrderUserName is null and  A.OrderUserName is not null then A.OrderUserName  when  A.BackOrderUserName is not null then A.BackOrderUserName end as BackOrderUserName, A.ID,A.Title,S.ParamValueName from SR_services A  WITH(NOLOCK)  left join  System_ParamValue S WITH(NOLOCK)  on S.ParamTypeID='3040' and A.ServiceState=S.ParamValue  where A.RelateID=@RelateID  and A.ID!=@RelateID";

            ParameterList p = new ParameterList();
            p.addParameter("@RelateID", SqlDbType.BigInt, 0, RelateID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;

        }
        /// <summary>
        /// 查找属于该报事的报事
        /// </summary>
        /// <returns></returns>
        public DataTable GetRelateService2(long RelateID)
        {
            // Same columns, for the ticket itself.
            string sql = "select case when A.OrderUserName is null then '未派单'  when A.BackOrderUserName is null and  A.OrderUserName is not null then A.OrderUserName  when  A.BackOrderUserName is not null then A.BackOrderUserName end as BackOrderUserName, A.ID,A.Title,S.ParamValueName from SR_services A  WITH(NOLOCK)  left join  System_ParamValue S  WITH(NOLOCK) on S.ParamTypeID='3040' and A.ServiceState=S.ParamValue  where A.ID=@RelateID";
            ParameterList p = new ParameterList();
            p.addParameter("@RelateID", SqlDbType.BigInt, 0, RelateID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, p, dt);
            return dt;

        }

        public DataTable GetProjectFlowID()
        {
            // Returns steps that carry token 21, matched as a whole comma token.
            string sql = "select * from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public DataTable GetProjectServiceTypeID()
        {
            // Returns the top-level (LayerID 1) service types of style W.
            string sql = "select * from SR_serviceType WITH(NOLOCK)  where LayerID=1 and styleID='W' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        public int GetPGStepID(long flowid)
        {
            // Returns the first step of the flow that carries token 18, or 0 when there is none;
            // UpgradeProject passes that 0 to GetAction.
            string sql = "select * from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,18,%' and  flowid=" + flowid;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }
        public void FeedBackFromApp()
        {
            // Batch close-out: gives an automatic rating to every ticket with source "8", state 7,
            // and an AccomplishTime more than 7 days old and before 9999-01-01. Example: a ticket
            // completed 10 days ago qualifies, one completed 3 days ago does not. When the flow
            // has a token-9 step, the progress is moved to that step or closed at it,
            // ProgressStatus becomes 5 and ServiceState becomes 3. A feedback row is inserted in
            // every case, including flows without such a step.
            string sql = "select s.ID,M.ProgressID,s.FlowID,CurrentStep from SR_Services s WITH(NOLOCK) , WF_MainProgress m WITH(NOLOCK)  where s.Sources='8' and  s.AccomplishTime<'9999-01-01'  and Dateadd(day,7,s.AccomplishTime)<GETDATE() and  s.ServiceState=7  and s.ID=m.BusinessID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FeedBackEntity e = new FeedBackEntity();
                    // The same fixed values for mode, user, result, user type and satisfaction go
                    // into every rating created by this batch.
                    e.ProgressID = PublicFuction.CNullToInt64(dt.Rows[i]["ProgressID"]);
                    e.FlowID = PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                    e.CurrentStep = PublicFuction.CNullToInt(dt.Rows[i]["CurrentStep"]);
                    e.Mode = 3;
                    e.BusinessID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                    e.BackUserID = 0;
                    e.BackResult = 1;
                    e.FeedBackUserType = 1;
                    e.Satisfaction = 1;

                    int FeedBackStepID = GetFeedBackStepID((long)e.FlowID);
                    int MaxSubProgress = GetMaxSubProgress(e.ProgressID);
                    if (FeedBackStepID > 0)
                    {
                        // The ticket is already at the feedback step, so that step's newest
                        // sub-progress is closed in place.
                        if (FeedBackStepID == e.CurrentStep)
                        {
                            UpdateSubProgress(MaxSubProgress, e.ProgressID, "5星");
                            UpdateMainProgress(e.BusinessID, e.CurrentStep);

                            FinishService(e.BusinessID);
                        }
                        // The ticket is at another step, so a closed sub-progress is added at the
                        // feedback step and the main progress jumps there. The two tests exclude
                        // each other, so only one branch runs.
                        if (FeedBackStepID != e.CurrentStep)
                        {
                            new WorkFlowLib.WorkFlowSubProgress().add(PublicFuction.CNullToStr(e.ProgressID),
                            PublicFuction.CNullToStr(e.FlowID),
                            PublicFuction.CNullToStr(FeedBackStepID),
                            "0", "4", PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"),
                            PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"), "7天后App业主评价5星满意闭单", "0");
                            this.UpdateMainProgress(e.BusinessID, FeedBackStepID);

                            FinishService(e.BusinessID);
                        }

                    }

                    // The single-entity overload inserts a new row each time. Only tickets without
                    // a token-9 step come up again on the next run, since the others are left in
                    // ServiceState 3 and the query needs state 7.
                    FeedBackFromApp(e);
                }
            }
        }

        public string GetServicesID(long ID)
        {
            // Returns the ticket's display number, or "" when it is not found.
            string sql = "select ServicesID from  SR_Services WITH(NOLOCK)  where ID=" + ID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
            }
            return "";
        }
        /// <summary>
        /// 第三方报事完成通知接口
        /// </summary>
        /// <param name="companyName"></param>
        /// <param name="ServicesID"></param>
        /// <returns></returns>
        public bool GetWelvenex(string companyName, string ServicesID)
        {
            // Asks an external service whether the order linked to ServicesID is finished. The app
            // id, URL and signing value come from GetParamValue with IDs 2, 4 and 3. The request
            // carries the version, method, timestamp and a params JSON with servicesId; it is
            // signed by GetSign, sent as a GET query, and the reply is logged. Returns true only
            // when the reply has a data object whose result_status converts to 0. HTTP and JSON
            // errors are not caught.
            string app_id = GetParamValue(2);//appid
            string RequestUrl = GetParamValue(4);

            bool result = false;

            //时间戳为当前UTC时间的秒数
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // ts is computed once and used for both the signed and the sent timestamp, so the two
            // agree; the value is whole seconds since the Unix epoch.
            Dictionary<String, string> map = new Dictionary<string, string>();
            map.Add("ver", "1.0");
            map.Add("app_id", app_id);
            map.Add("method", "property.ebaOrderLinkage.orderFinish");
            map.Add("timestamp", ((long)ts.TotalSeconds).ToString());
            // The signed params value must match the text sent below. GetSign re-serialises it
            // with sorted keys, which for this one-key object gives the same text.
            map.Add("params", "{\"servicesId\":\"" + ServicesID + "\"}");
            string sign = GetSign(map);
            //组织发送内容
            string postContent = "ver=1.0";
            postContent += "&timestamp=" + (long)ts.TotalSeconds;
            postContent += "&method=property.ebaOrderLinkage.orderFinish";
            postContent += "&params={\"servicesId\":\"" + ServicesID + "\"}";//传递报事编号
            postContent += "&app_id=" + app_id;
            postContent += "&sign=" + sign;
            //发送请求到第三方
            string responseContent = HttpGet(RequestUrl, postContent);
            new SystemOperationLog().add(string.Format("{0}接口返回的结果:{1}", companyName, responseContent));
            //json字符串转成实体对象
            ResultResponse responseData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultResponse>(responseContent);
            if (responseData != null)
            {
                if (responseData.data != null)
                {
                    if (PublicFuction.CNullToInt64(responseData.data.result_status) == 0)
                    { result = true; }
                    
                }
            }
            // When no status was received, an empty string is logged.
            string resultStatus = responseData != null && responseData.data != null ? responseData.data.result_status : string.Empty;
            new SystemOperationLog().add(string.Format("结果:{0}", resultStatus));
            new SystemOperationLog().add(string.Format("{0}接口返回的结果:{1}", companyName, result));
            return result;
        }
        #endregion
    }
}
