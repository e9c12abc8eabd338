/*
 * Connects the archive-use approval workflow to an external archive service and to the borrow-list
 * tables. When an approval step is approved or rejected, or when the AutoRejected batch runs, it
 * fetches a client-credentials token and posts a hand-built JSON message to the service; on the
 * approval and return steps it also updates the borrow rows. GetToken must run before each post,
 * because it is what loads serviceUrl and the credentials from configuration into the instance
 * fields. Every reply is parsed into ResponseData, and only respCode "0000" counts as success.
 * Each request and reply is written to the operation log with the token replaced by "***".
 */
using Obtelix.Interface.CloudCustomerPlatform;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text;

namespace PrideNex.Process
{
    ///<summary>
    /// 档案利用流程
    ///</summary>
    public class FileUse : BelleRia.BPMWorkFlow.CustomBPMHandler
    {
        //档案调阅
        public string tokenUrl = string.Empty;
        /// <summary>
        /// These fields, together with tokenUrl, stay empty until GetToken reads them from the
        /// interface configuration, and GetToken overwrites them on every call. Every post to
        /// serviceUrl below runs after a GetToken call made in the same method.
        /// </summary>
        public string serviceUrl = string.Empty;
        public string client_id = string.Empty;
        public string client_secret = string.Empty;
        /// <summary>
        /// All three constructors store the same fixed process name.
        /// </summary>
        public FileUse()
        {
            this.processName = "02.02.10 档案利用流程";
        }

        public FileUse(int taskid)
            : base(taskid)
        {
            this.processName = "02.02.10 档案利用流程";
        }

        public FileUse(int taskid, string processName)
            : base(taskid, processName)
        {
            // The processName argument is passed to the base constructor but then replaced by the
            // fixed name, so callers cannot change it.
            this.processName = "02.02.10 档案利用流程";
        }
        /// <summary>
        /// //审批节点操作前
        /// </summary>
        /// <param name="isBatchApproved">批量审批标志</param>
        /// <param name="Method">审批方法</param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            //同意
            if (Method.Equals("Process"))
            {
                // Only the "Process" method reaches this point. For any other Method value, and
                // for any step other than the two named below, the hook changes nothing and
                // returns true.
                try
                {
                    // The external service is told "1" first, and the borrow rows are set to 1
                    // only after it answers "0000". A failed post throws before the update, so the
                    // table is left untouched.
                    if (this.StepName.Equals("档案利用提示"))//审批
                    {
                        string errMsg = string.Empty;
                        bool flag = SendCheckStatus("1", out errMsg);//审批通过可借阅
                        if (!flag)
                        {
                            throw new BelleRia.BPMWorkFlow.NSBPMException("接口出错:" + errMsg);
                        }
                        UpdateBorrowStatus(1);//更新借阅清单，允许借阅
                    }
                    else if (this.StepName.Equals("档案归还情况"))//归还
                    {
                        // The return step works only on rows with UseType 4 for this task. If
                        // there are none, nothing is posted and the step is approved unchanged.
                        DataTable borrowList = BorrowDetail();
                        if (borrowList != null && borrowList.Rows.Count > 0)
                        {
                            string uuids = string.Empty;
                            foreach (DataRow dr in borrowList.Rows)
                            {
                                // Each uuid is followed by a comma. For rows "a" and "b" this
                                // builds "a,b,", and TrimEnd below turns it into "a,b", which is
                                // sent as one value.
                                uuids += BelleRia.Base.PublicFuction.CNullToStr(dr["uuid"]) + ",";
                            }
                            string errMsg = string.Empty;
                            bool flag = ReturnBackFile(uuids.TrimEnd(','), out errMsg);//归还档案
                            if (!flag)
                            {
                                throw new BelleRia.BPMWorkFlow.NSBPMException("接口出错:" + errMsg);
                            }
                            // BorrowStatus is reset to 0 only after the service confirms the
                            // return.
                            UpdateBorrowStatus(0);//更新借阅清单
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including the NSBPMException thrown above, is raised again
                    // as NSBPMException carrying only its message. The "接口出错:" prefix therefore
                    // still reaches the workflow.
                    throw new BelleRia.BPMWorkFlow.NSBPMException(ex.Message);
                }
            }
            return true;
        }
        /// <summary>
        /// 流程不同意
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeReject(bool fromBPM)
        {
            // Runs on any rejection, whatever the step or the fromBPM flag. It sends pass "0" and
            // does not touch the borrow rows.
            string errMsg = string.Empty;
            bool flag = SendCheckStatus("0",out errMsg);//审批不通过
            if (!flag)
            {
                throw new BelleRia.BPMWorkFlow.NSBPMException("接口出错:" + errMsg);
            }
            return true;
        }
        
        #region 档案利用接口信息

        /// <summary>
        /// 获取档案利用申请单uuid
        /// </summary>
        /// <returns></returns>
        private string ListUuid()
        {
            // Returns the uuid from the first matching row, or an empty string when the task has
            // no application row. An empty result makes SendCheckStatus fail without posting.
            string uuid = string.Empty;
            DataTable dt = new DataTable();
            // The database name comes from a system parameter and is used as a prefix with "..",
            // so the table is resolved in that database under the default schema.
            string dBName = new BelleRia.Ado.SystemParamValue().getParamValue("100801", "2"); //取数据库名
            string sql = string.Empty;
            // TaskID is appended directly into the SQL text.
            sql = "select uuid from " + dBName + "..BPM_2017_020210档案利用流程 where TaskID=" + this.TaskID;
            BelleRia.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                uuid = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return uuid;
        }
        /// <summary>
        /// 获取还没有归还的档案uuid
        /// </summary>
        /// <returns></returns>
        private DataTable BorrowDetail()
        {
            DataTable dt = new DataTable();
            string dBName = new BelleRia.Ado.SystemParamValue().getParamValue("100801", "2"); //取数据库名
            string sql = string.Empty;
            // Uses the same UseType=4 and TaskID filter as UpdateBorrowStatus, so the rows whose
            // uuids are sent are the same rows whose status is updated afterwards. The caller
            // reads only the uuid column.
            sql = "select * from " + dBName + "..BPM_档案利用流程_利用清单 where UseType=4 and TaskID=" + this.TaskID;
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 更新借阅记录的处理标记
        /// </summary>
        /// <param name="status"></param>
        private void UpdateBorrowStatus(int status)
        {
            string dBName = new BelleRia.Ado.SystemParamValue().getParamValue("100801", "2"); //取数据库名
            string sql = string.Empty;
            // Updates every UseType 4 row of the task in one statement. Status 1 is written after
            // approval and 0 after return.
            sql = "update " + dBName + "..BPM_档案利用流程_利用清单  set BorrowStatus=" + status + " where UseType=4 and TaskID=" + this.TaskID;
            BelleRia.DataSource.Execute(sql, null);
        }
        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="msg"></param>
        private static void AddLog(string msg)
        {
            // The time is taken from the database server by GETDATE(); IP is written as empty and
            // TypeID as 0. The user is the current system user, so entries from AutoRejected also
            // carry whoever runs it.
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            BelleRia.Base.ParameterList para = new BelleRia.Base.ParameterList();
            para.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            para.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            BelleRia.DataSource.Execute(sql, para);
        }
        /// <summary>
        /// 获取档案利用接口的token
        /// </summary>
        /// <returns></returns>
        private string GetToken()
        {
            string token = string.Empty;
            // Configuration rows are looked up by ParamValueID: 1 is the token URL, 2 the service
            // URL, 3 the client id and 4 the secret. If any row is missing, Select returns an
            // empty array, and indexing [0] throws inside the try. The error is then logged and an
            // empty token is returned.
            System.Data.DataTable dtInterfaceConfig = new BelleRia.Ado.SystemParamValue().queryParam(90100905L);
            // When the configuration table is null, no request is made, the URL and credential
            // fields keep their earlier values, and an empty token is returned.
            if (dtInterfaceConfig != null)
            {
                try
                {
                    tokenUrl = BelleRia.Base.PublicFuction.CNullToStr(dtInterfaceConfig.Select("ParamValueID=1")[0]["ParamValue"]);
                    client_id = BelleRia.Base.PublicFuction.CNullToStr(dtInterfaceConfig.Select("ParamValueID=3")[0]["ParamValue"]);
                    client_secret = BelleRia.Base.PublicFuction.CNullToStr(dtInterfaceConfig.Select("ParamValueID=4")[0]["ParamValue"]);
                    serviceUrl = BelleRia.Base.PublicFuction.CNullToStr(dtInterfaceConfig.Select("ParamValueID=2")[0]["ParamValue"]);
                    // The credentials are sent as a form-style body. The values are appended
                    // exactly as stored.
                    string postString = "client_id=" + client_id + "&client_secret=" + client_secret
                        + "&grant_type=client_credentials&scope=ALL&state=6";
                    Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper helper = new
                        Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper();
                    string tokenJson = helper.PostHttp(tokenUrl, postString);

                    TokenEntity tokenEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<TokenEntity>(tokenJson);
                    // Only state and the error fields are logged, never the token. If the reply
                    // deserializes to null, an empty summary is logged and the next line throws;
                    // the catch then logs that error and the method returns an empty token.
                    AddLog("taskid=" + this.TaskID + ";身份验证获取接口信息:" + (tokenEntity == null ? string.Empty : tokenEntity.state + "," + tokenEntity.error + "," + tokenEntity.error_description));
                    token = tokenEntity.access_token;
                }
                catch (Exception ex)
                {
                    AddLog("taskid=" + this.TaskID + ";身份验证获取令牌出错:" + ex.Message);
                }
            }
            // Every failure shows up as an empty string, and all callers treat an empty token as
            // failure and do not post.
            return token;
        }
        /// <summary>
        /// 审批结果信息发送
        /// </summary>
        /// <param name="pass">0不通过，1通过，2审批中</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool SendCheckStatus(string pass, out string msg)
        {
            // Expects pass values "0" or "1". ListUuid runs before GetToken, but both always run,
            // so a token is requested even when the uuid is empty.
            bool flag = true;
            msg = string.Empty;
            string uuid = this.ListUuid();//申请单标识
            string token = this.GetToken();//获取接口身份令牌
            if (!string.IsNullOrEmpty(uuid) && !string.IsNullOrEmpty(token))
            {
                Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper helper = new Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("{");
                sb.AppendLine("\"meta\":{");
                sb.AppendLine("\"ver\":\"01\",");
                sb.AppendLine("\"serviceCode\":\"NSOA001\",");
                sb.AppendLine("\"state\":\"132713\",");
                // The token is placed into the JSON as-is. The same exact fragment is searched for
                // when masking the log line below.
                sb.AppendLine("\"token\":\"" + token + "\"");
                sb.AppendLine("},");
                sb.AppendLine("\"data\":{");
                sb.AppendLine("\"uuid\":\"" + uuid + "\",");
                sb.AppendLine("\"pass\":\"" + pass + "\"");//审批结果信息
                sb.AppendLine("}");
                sb.AppendLine("}");
                try
                {
                    // Masking uses Replace on a copy of the text. The body that is actually posted
                    // still contains the real token.
                    AddLog("taskid=" + this.TaskID + ";发送审批结果报文:" + sb.ToString().Replace("\"token\":\"" + token + "\"", "\"token\":\"***\""));
                    string result = helper.PostHttp(serviceUrl, sb.ToString(), "application/json;charset=utf-8");
                    AddLog("taskid=" + this.TaskID + ";发送审批结果返回信息:" + result);
                    ResponseData respData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(result);
                    // If the reply has no meta or no respCode, this line throws. The catch turns
                    // that into false, with the exception message as msg.
                    if (!respData.meta.respCode.Equals("0000"))
                    {
                        flag = false;
                        msg = respData.meta.respMsg;
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    msg = ex.Message;//获取信息出错
                }
            }
            else
            {
                flag = false;
                msg = "清单标识或身份令牌出错";
            }
            return flag;
        }
        /// <summary>
        /// 归还档案
        /// </summary>
        /// <param name="uuids"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ReturnBackFile(string uuids, out string msg)
        {
            // Sends every comma-joined uuid in the single "uuid" field under service code NSOA002,
            // with no pass field. It calls no ListUuid and takes its identifiers from the caller.
            bool flag = true;
            msg = "";
            string token = this.GetToken();//获取接口身份令牌
            // An empty uuids string gives the same failure message as a missing token.
            if (!string.IsNullOrEmpty(uuids) && !string.IsNullOrEmpty(token))
            {
                Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper helper = new Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("{");
                sb.AppendLine("\"meta\":{");
                sb.AppendLine("\"ver\":\"01\",");
                sb.AppendLine("\"serviceCode\":\"NSOA002\",");
                sb.AppendLine("\"state\":\"123345\",");
                sb.AppendLine("\"token\":\"" + token + "\"");
                sb.AppendLine("},");
                sb.AppendLine("\"data\":{");
                sb.AppendLine("\"uuid\":\"" + uuids + "\"");
                sb.AppendLine("}");
                sb.AppendLine("}");
                try
                {
                    AddLog("taskid=" + this.TaskID + ";归还档案发送报文:" + sb.ToString().Replace("\"token\":\"" + token + "\"", "\"token\":\"***\""));
                    string result = helper.PostHttp(serviceUrl, sb.ToString(), "application/json;charset=utf-8");
                    AddLog("taskid=" + this.TaskID + ";归还档案返回信息:" + result);
                    ResponseData respData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(result);
                    if (!respData.meta.respCode.Equals("0000"))
                    {
                        flag = false;
                        msg = respData.meta.respMsg;
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    msg = ex.Message;//获取信息出错
                }
            }
            else
            {
                flag = false;
                msg = "清单标识或身份令牌出错";
            }
            return flag;
        }
        #endregion
        /// <summary>
        /// 自动拒绝流程处理
        /// </summary>
        public void AutoRejected()
        {
            // Not a workflow hook: a batch method that takes uuid and TaskID rows from the stored
            // procedure and posts a rejection for each. Nothing is thrown and the borrow rows are
            // not changed; every outcome goes only to the log.
            DataSet ds = new DataSet();
            BelleRia.DataSource.RunProc("Proc_FileFlow_AutoRejected", null, ds);
            if (ds != null)
            {
                // Requires the procedure to return at least one result set.
                DataTable dt = ds.Tables[0];
                // One token is fetched for the whole batch. If it is empty, every row is skipped
                // without a log entry.
                string token = this.GetToken();//获取接口身份令牌
                foreach (DataRow dr in dt.Rows)
                {
                    string uuid = BelleRia.Base.PublicFuction.CNullToStr(dr["uuid"]);
                    if (!string.IsNullOrEmpty(uuid) && !string.IsNullOrEmpty(token))
                    {
                        Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper helper = new Obtelix.Interface.CloudCustomerPlatform.InterfaceHelper();
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("{");
                        sb.AppendLine("\"meta\":{");
                        sb.AppendLine("\"ver\":\"01\",");
                        sb.AppendLine("\"serviceCode\":\"NSOA001\",");
                        sb.AppendLine("\"state\":\"132713\",");
                        sb.AppendLine("\"token\":\"" + token + "\"");
                        sb.AppendLine("},");
                        sb.AppendLine("\"data\":{");
                        sb.AppendLine("\"uuid\":\"" + uuid + "\",");
                        // The pass value is the integer value of PASSTYPE.REJECTED, written as a
                        // JSON string in the same way SendCheckStatus writes its pass literal.
                        sb.AppendLine("\"pass\":\"" + (int)PASSTYPE.REJECTED + "\"");//审批结果信息
                        sb.AppendLine("}");
                        sb.AppendLine("}");
                        AddLog("taskid=" + BelleRia.Base.PublicFuction.CNullToInt64(dr["TaskID"]) + ";发送审批结果(自动拒绝)报文:" + sb.ToString().Replace("\"token\":\"" + token + "\"", "\"token\":\"***\""));
                        // Each post is handled on its own so one failing post does not stop the
                        // rest of the batch; a response other than "0000" is logged as an error.
                        try
                        {
                            string result = helper.PostHttp(serviceUrl, sb.ToString(), "application/json;charset=utf-8");
                            AddLog("taskid=" + BelleRia.Base.PublicFuction.CNullToInt64(dr["TaskID"]) + ";发送审批结果(自动拒绝)返回信息:" + result);
                            ResponseData respData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseData>(result);
                            // Unlike SendCheckStatus, a null reply or a missing meta is checked
                            // here and logged, not thrown.
                            if (respData == null || respData.meta == null || !"0000".Equals(respData.meta.respCode))
                            {
                                AddLog("taskid=" + BelleRia.Base.PublicFuction.CNullToInt64(dr["TaskID"]) + ";发送审批结果(自动拒绝)出错:" + (respData == null || respData.meta == null ? string.Empty : respData.meta.respMsg));
                            }
                        }
                        catch (Exception ex)
                        {
                            AddLog("taskid=" + BelleRia.Base.PublicFuction.CNullToInt64(dr["TaskID"]) + ";发送审批结果(自动拒绝)出错:" + ex.Message);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Json.NET fills these properties from matching reply keys. Only access_token is used to
        /// authorize the later posts, while state, error and error_description are only logged.
        /// </summary>
        public class TokenEntity
        {
            private string _access_token;
            public string access_token
            {
                get { return _access_token; }
                set { _access_token = value; }
            }

            private string _expires_in;
            public string expires_in
            {
                get { return _expires_in; }
                set { _expires_in = value; }
            }

            private string _state;
            public string state
            {
                get { return _state; }
                set { _state = value; }
            }

            private string _error;
            public string error
            {
                get { return _error; }
                set { _error = value; }
            }

            private string _error_description;
            public string error_description
            {
                get { return _error_description; }
                set { _error_description = value; }
            }
        }

        /// <summary>
        /// Only meta is modeled, so any other content in a service reply is dropped during
        /// deserialization.
        /// </summary>
        public class ResponseData
        {
            private Meta _meta;
            public Meta meta
            {
                get { return _meta; }
                set { _meta = value; }
            }
        }

        /// <summary>
        /// respCode "0000" is the only value treated as success. respMsg is the text returned to
        /// the workflow as the error message, or logged, when any other code comes back.
        /// </summary>
        public class Meta
        {
            private string _ver;
            public string ver
            {
                get { return _ver; }
                set { _ver = value; }
            }

            private string _serviceCode;
            public string serviceCode
            {
                get { return _serviceCode; }
                set { _serviceCode = value; }
            }

            private string _state;
            public string state
            {
                get { return _state; }
                set { _state = value; }
            }


            private string _respCode;
            public string respCode
            {
                get { return _respCode; }
                set { _respCode = value; }
            }


            private string _respMsg;
            public string respMsg
            {
                get { return _respMsg; }
                set { _respMsg = value; }
            }
        }
    }
}
