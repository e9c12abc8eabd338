/*
 * Runs the work-list approval's business step only when the workflow reports the form as finished.
 * DoCustomBusiness calls XML2Business, which passes the TaskID to GOBPM. GOBPM fills in the
 * current user, runs the HR_BPM_UserWorkList procedure and turns its result into true or false. On
 * failure the message is kept in lastSummary so that DoCustomBusiness can return it to the
 * workflow.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;
using BelleRia.Ado;

namespace PrideNex.Process
{
    /// <summary>
    /// 排班调整审批流程
    /// </summary>
    public class UserWorkList : CustomBPMHandler
    {
        /// <summary>
        /// Holds the summary from the most recent failed GOBPM call; a later successful call does
        /// not clear it.
        /// </summary>
        private string lastSummary = string.Empty;

        public UserWorkList()
        {
            this.processName = "";
        }
        public UserWorkList(int taskid)
            : base(taskid)
        {
            this.TaskID = taskid;
            this.processName = "";
        }
        public UserWorkList(int taskid, string processName)
            : base(taskid, processName)
        { }

        public bool GOBPM(Hashtable ht)
        {
            // A missing @UserID is filled from the logged-in user. When there is no positive user
            // ID, an NSBPMException is thrown and the procedure is not called.
            if (ht["@UserID"] == null)
            {
                if (SystemUsers.UserID > 0)
                {
                    ht.Add("@UserID", SystemUsers.UserID);
                }
                else
                {
                    throw new NSBPMException("读取不到当前操作员信息，可能登录时间过长，请刷新后重试！");
                }
            }
            if (ht["@TaskID"] == null)
                ht.Add("@TaskID", this.TaskID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable p = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {
                returnCode = DataSource.RunProc("HR_BPM_UserWorkList", pl, p);
                if (p != null && p.Rows.Count > 0)
                {
                    string s = p.Rows[0][0].ToString();
                    // A first cell of the form "code|summary" overrides the return code, so
                    // "-1|text" gives Code -1 and Summary "text". The pipe must not be the first
                    // character, and only the text between the first and second pipes is kept.
                    if (s.IndexOf("|") > 0)
                    {
                        returnCode.Code = PublicFuction.CNullToInt(s.Split('|')[0]);
                        returnCode.Summary = s.Split('|')[1];
                    }
                    PublicFunction.Data2Code(p, ref returnCode);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call becomes Code -999 with a replaced message, so it is
                // reported through lastSummary instead of being rethrown.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }

            if (returnCode.Code < 0)
            {
                this.lastSummary = returnCode.Summary;
                return false;
            }
            return true;
        }


        /// <summary>
        /// 删除前动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            return true;
        }


        /// <summary>
        /// 删除流程后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string TaskDelete(bool fromBPM)
        {
            return string.Empty;
        }

        /// <summary>
        /// 单据保存或提交时做的动作
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="Method"></param>
        /// <param name="IsFinished"></param>
        /// <param name="doc"></param>
        /// <param name="isSaved"></param>
        /// <returns></returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // XML2Business returns "False" only when GOBPM failed; an empty result or "True"
            // counts as success. A blank summary falls back to a fixed failure text.
            if (XML2Business(doc, TaskID, StepID, IsFinished) == bool.FalseString)
                return string.IsNullOrEmpty(this.lastSummary) ? "业务数据写入失败！" : this.lastSummary;
            return "";
        }


        /// <summary>
        /// 把xml写入数据库
        /// </summary>
        /// <param name="doc">传入的xml</param>
        /// <param name="TaskID">流程ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="IsFinished">是否是结束步骤：1=结束：0=未结束</param>
        public string XML2Business(System.Xml.XmlDocument doc, string TaskID, string StepID, string IsFinished)
        {


            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);

            // Before the final step nothing is written, and DoCustomBusiness treats the empty
            // string as success.
            if (IsFinished == "1")
            {
                return GOBPM(ht).ToString();
            }
            else
            {
                return string.Empty;
            }

        }

    }
}
