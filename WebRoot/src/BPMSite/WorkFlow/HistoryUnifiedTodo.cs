/*
 * Pushes the workflow's pending tasks to an external to-do service in one batch each time the
 * handler is requested. It reads the task rows from BPMUtility.GetTodo, fetches an access token
 * from the service with an HTTP GET, then turns each row into one task record with a jump link
 * back into BPM and posts it with the token in a request header. The two URL fields feed this
 * path: one is the base of the jump links, the other is the service domain used for both calls.
 * Request bodies and replies are written to the database log, and the plain-text response reports
 * success or the exception message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Log;
using BPM.Client;
using BelleRia;
using BelleRia.BPMWorkFlow;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace WebRoot.BPMSite.WorkFlow
{
    /// <summary>
    /// 批量推送历史工作流到待办中心
    /// </summary>
    public class HistoryUnifiedTodo : IHttpHandler
    {
        /// <summary>
        /// 日志记录
        /// </summary>
        private ILogger dbLog = new DBLogger();

        /// <summary>
        /// Base address of the BPM page that the pushed jump links open; like the service domain
        /// below, it is read from system parameters when each handler instance is created.
        /// </summary>
        string bpmUrl = new SystemParamValue().getParamValue("10087025", "1");
        /// <summary>
        /// 待办中心域
        /// </summary>
        string url = new SystemParamValue().getParamValue("10087025", "2");

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            try
            {
                dbLog.LogMessage("批量推送待办处理开始");
                // Any exception from here on, whether from the token call, a row or a post, ends
                // the whole batch in the catch block, so rows after the failing one are not pushed
                // in this request.
                DataTable todoTable = new BPMUtility().GetTodo();
                if (todoTable != null && todoTable.Rows.Count > 0)
                {
                    dbLog.LogMessage("待推送待办条数:"+ todoTable.Rows.Count);
                    //读取参数获取Token
                    string urlToken = url + "/api/oauth/oauth/getToken?useraccount=admin&appid=YOUR_APP_ID&appsecret=YOUR_APP_SECRET&timestamp=1692589122";
                    string resulttoken = DoHttpGet.HttpGet(urlToken, "");

                    // The token is read from resultData.token; a reply that is not JSON or lacks
                    // that path throws here, and then no row is sent.
                    JObject jobjToken = JObject.Parse(resulttoken);
                    string token =(string) jobjToken["resultData"]["token"];
                    for (int i = 0; i < todoTable.Rows.Count; i++)
                    {
                        // Each row becomes its own request: fixed enterprise, organization and
                        // precinct values and category, both statuses set to 1, plus the row's
                        // description, task and step IDs, executor and initiator columns.
                        Hashtable todoHashTable = new Hashtable();
                        todoHashTable.Add("enterpriseId", 107);
                        todoHashTable.Add("organizationId", 0);
                        todoHashTable.Add("precinctId", 0);
                        todoHashTable.Add("title", PublicFuction.CNullToStr(todoTable.Rows[i]["Description"]));
                        todoHashTable.Add("category", "BPM");
                        todoHashTable.Add("taskRecordNo", PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]));
                        todoHashTable.Add("taskRecordId", PublicFuction.CNullToStr(todoTable.Rows[i]["StepID"]));
                        todoHashTable.Add("serviceStatus", "1");
                        todoHashTable.Add("taskStatus", "1");
                        todoHashTable.Add("executorAccount", PublicFuction.CNullToStr(todoTable.Rows[i]["executorAccount"]));
                        todoHashTable.Add("initiationTime", PublicFuction.CNullToStr( todoTable.Rows[i]["CreateAt"]));
                        todoHashTable.Add("initiatorAccount", PublicFuction.CNullToStr(todoTable.Rows[i]["OwnerAccount"]));
                        todoHashTable.Add("initiatorName", PublicFuction.CNullToStr(todoTable.Rows[i]["OnwerName"]));
                        //跳转链接
                        string AESJsonStr = string.Empty;
                        string executorAccount =  PublicFuction.CNullToStr(PublicFuction.CNullToStr(todoTable.Rows[i]["executorAccount"]));
                        // The executor account is encrypted to a hex string and sent as the
                        // session parameter of both links, next to the escaped token that
                        // SecurityHelper generates from the TaskID.
                        AESJsonStr = new OADes().EncryStrHex(executorAccount);
                        string jumpLink = bpmUrl + "?tid=" + PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]) + "&pid=" + PublicFuction.CNullToStr(todoTable.Rows[i]["StepID"]) + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]))) + "&session=" + AESJsonStr;
                        string jumpLinkPC = bpmUrl + "?tid=" + PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]) + "&pid=" + PublicFuction.CNullToStr(todoTable.Rows[i]["StepID"]) + "&token=" + PublicFunction.escape(XFormDesigner.Framework.SecurityHelper.GenToken(PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]))) + "&session=" + AESJsonStr;
                        todoHashTable.Add("jumpLink", jumpLink);
                        todoHashTable.Add("jumpLinkPC", jumpLinkPC);
                        // Wrapping the single record in a list makes the JSON body an array
                        // holding one object.
                        List<Hashtable> todoHashTableList = new List<Hashtable>();
                        todoHashTableList.Add(todoHashTable);
                        string todoEntities = JsonConvert.SerializeObject(todoHashTableList);
                        string resultmessage = string.Format("发送待办信息到示例待办中心 TaskID={0} 调用接口[{1}]", PublicFuction.CNullToStr(todoTable.Rows[i]["TaskID"]), todoEntities);
                        Hashtable httpheader = new System.Collections.Hashtable();
                        httpheader.Add("token", token);
                        dbLog.LogMessage(todoEntities);
                        // The token travels in a header named token; the service's reply is only
                        // logged, so a rejected record does not stop the loop.
                        string result = DoHttpPost.DoPost(todoEntities, url + "/api/backlog/myBackLog/receiveTask", httpheader, "application/json");
                        dbLog.LogMessage(result);
                    }
                }
                // Written whenever no exception occurred, including when GetTodo returned no rows.
                context.Response.Write("成功");
                dbLog.LogMessage("批量推送待办处理完成");
            }
            catch (Exception e)
            {
                dbLog.LogException("待办同步处理异常", e);
                context.Response.ContentType = "text/plain";
                context.Response.Write("失败,失败原因:" + e.Message);
            }
        }

        /// <summary>
        /// False, so ASP.NET builds a new handler for every request and the parameter-backed fields
        /// are read again each time.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
