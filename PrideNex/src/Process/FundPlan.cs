/*
 * Ties the fund-plan workflow hooks to stored procedures: each hook sends the task id and the
 * session user id to its own Sales_FundPlan_BPM_* procedure. Most hooks then read the first cell
 * of the result as "code|message", treat code 100 as success and return an empty string, and
 * otherwise return the message. Any exception becomes code -999, so the string hooks report it as
 * text, while BeforeDelete throws it to block the delete. RecedeRestart uses the procedure's
 * return code instead and may pass it on to HandleMinoFenOA, and BeforeContinue always refuses.
 */
using System;
using System.Data;
using System.Xml;
using BelleRia.Ado;
using BelleRia.Base;
using Obtelix.Interface;
using Obtelix.Interface.CloudCustomerPlatform;
namespace PrideNex.Process
{
    ///<summary>
    /// 资金计划申报流程
    ///</summary>
    public class FundPlan : BelleRia.BPMWorkFlow.CustomBPMHandler
    {
        /// <summary>
        /// The parameterless constructor sets the same process name as the taskid overload, so both
        /// report under this process.
        /// </summary>
        public FundPlan()
        {
            this.processName = "资金计划申报流程";
        }


        public FundPlan(int taskid) : base(taskid)
        {
            this.processName = "资金计划申报流程";
        }

        /// <summary>
        /// Unlike the other two constructors, this one does not overwrite processName, so its value
        /// is whatever the base constructor leaves.
        /// </summary>
        public FundPlan(int taskid, string processName) : base(taskid, processName)
        {

        }

        public override string Reject(bool fromBPM)
        {
            DataTable dt = new DataTable();
            // The catch always overwrites rc, and without an exception RunProc replaces it, so
            // this initial value never reaches the return.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                // Convert.ToInt32 throws when TaskID cannot be converted, and the catch below
                // turns that into code -999 instead of letting it escape.
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                // Falls back to user id "1" when the session has no UserID, so calls with no
                // session still run.
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                string proc = @"Sales_FundPlan_BPM_Reject";

                // The procedure reports through its first result cell as "code|message"; that
                // overrides the ReturnCode from RunProc.
                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                // With a null or empty table, the ReturnCode from RunProc stands as is, so the
                // procedure's own return code decides the outcome.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A DBNull cell turns into an empty string, which has no bar, so the
                    // ReturnCode from RunProc is again kept.
                    string msg = dt.Rows[0][0].ToString();
                    // The check needs > 0, so a cell starting with "|" or with no "|" leaves rc as
                    // RunProc returned it.
                    if (msg.IndexOf("|") > 0)
                    {
                        // Example: a cell "100|done" gives Code 100 and Summary "done"; with
                        // "-1|a|b" only "a", the text between the first and second bar, becomes
                        // the Summary.
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                // The exception text goes through GetReplacedMessage before it becomes the message
                // returned to the workflow.
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            // Code 100 means success and returns an empty string; any other code returns the
            // message text to the workflow.
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }
        
        public override string RecedeRestart(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                // Outside a web request HttpContext.Current is null, so this line throws before
                // the session fallback applies, and the catch reports -999.
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                string proc = @"Sales_FundPlan_BPM_RecedeRestart";

                // The result table is never read here; the outcome rests only on the ReturnCode
                // from RunProc.
                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                //添加中间库
                if (rc.Code > 0)
                {
                    // IsConnectToOA returning "1" turns the sync on; any other value skips it.
                    string ret = HandleMinoFenOA.IsConnectToOA();
                    if (ret == "1")
                    {
                        HandleMinoFenOA gt = new HandleMinoFenOA();
                        int handleType = 0;

                        // The positive return code becomes the task id string; for example Code
                        // 5321 gives "5321" for both JudgeSendToThird and DoMiddleProcess.
                        string TaskID_tmp = rc.Code.ToString();
                        // JudgeSendToThird fills handleType by ref, and DoMiddleProcess runs only
                        // when it returns true.
                        if (gt.JudgeSendToThird(TaskID_tmp, "-1", ref handleType))
                        {
                            gt.DoMiddleProcess("-1", TaskID_tmp, handleType);
                        }                      
                    }
                }
                
            }
            catch (Exception exp)
            {
                // An exception from the sync after a successful procedure also lands here, so the
                // restart reports error text even though the procedure has already run.
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            // Returns the message when the procedure failed or an exception occurred; otherwise an
            // empty string.
            return rc.Code < 0 ? rc.Summary : "";
        }

        ///<summary>
        ///任务删除前触发
        ///</summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                string proc = @"Sales_FundPlan_BPM_BeforeDelete";

                // As in Reject, a "code|message" first cell overrides this ReturnCode.
                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            // Unlike the string handlers, a failure here throws, and that blocks the delete.
            if (rc.Code == 100)
            {
                return true;
            }
            else
            {
                // For example a cell "0|in use" gives Code 0, and "in use" becomes the thrown
                // message; a -999 from the catch is thrown the same way.
                throw new BelleRia.BPMWorkFlow.NSBPMException(rc.Summary.ToString());
            }
        }
        ///<summary>
        ///任务删除触发
        ///</summary>
        public override string TaskDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                // Sales_FundPlan_BPM_Delete also runs from Abort, so a change to its result format
                // affects both hooks.
                string proc = @"Sales_FundPlan_BPM_Delete";

                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            // Only code 100 gives an empty string; any other code, parsed or -999, returns the
            // Summary as the delete message.
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        ///<summary>
        ///流程中止
        ///</summary>
        public override string Abort(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                // Abort uses the same procedure as TaskDelete, so an aborted plan is cleaned up
                // exactly like a deleted one.
                string proc = @"Sales_FundPlan_BPM_Delete";

                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            // Same mapping as TaskDelete: 100 gives an empty string, and anything else returns the
            // Summary as the abort message.
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }
        ///<summary>
        ///流程继续
        ///</summary>
        public override bool BeforeContinue(bool fromBPM)
        {
            // Always throws, so this process can never be continued.
            throw new BelleRia.BPMWorkFlow.NSBPMException("流程对应的业务已删除或已撤销");
        }

        ///<summary>
        ///流程同意(资金计划申报流程，用的是最后一步的出口使用；所以这里需要调用SP)
        ///</summary>
        public override string Approved()
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList para = new ParameterList();
                para.addParameter("@TaskID", SqlDbType.Int, 0, System.Convert.ToInt32(this.TaskID));
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                // This procedure name differs from the one in DoCustomBusiness, which runs on
                // every task action and not only at the final exit.
                string proc = @"Sales_FundPlan_BPM_Approved";

                // The approval procedure runs here because the plan leaves through the final
                // step's exit.
                rc = BelleRia.DataSource.RunProc(proc, para, dt);

                // The approval result is read from the same first-cell "code|message" format as
                // the other hooks.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }


        ///<summary>
        ///任务处理自动触发业务执行
        ///</summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished,
                                                System.Xml.XmlDocument doc, string isSaved)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList para = new ParameterList();
                // Unlike the other handlers, the ids are passed as varchar(50) strings exactly as
                // received, not converted to int.
                para.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                para.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                // isSaved and IsFinished pass through as text with no check, so the procedure must
                // accept whatever strings the workflow sends.
                para.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                para.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                para.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));

                string proc = @"Sales_FundPlan_BPM_CustomBusiness";

                // RunProc's ReturnCode is used only when the table gives no usable "code|message"
                // cell.
                rc = BelleRia.DataSource.RunProc(proc, para, dt);


                if (dt != null && dt.Rows.Count > 0)
                {
                    string msg = dt.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(msg.Split('|')[0]);
                        rc.Summary = msg.Split('|')[1];
                    }
                }

            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new BelleRia.PublicFrame().GetReplacedMessage(exp.Message);
            }
        
            // An empty string means success to the caller; any other code, including -999 from the
            // catch, returns the Summary text.
            return rc.Code == 100 ? "" : rc.Summary;
        }


    }
}
