/*
 * Connects year-evaluation fill requests to the BPM workflow. Every save or post binds the
 * evaluation row to the task and to the period taken from the form table. When the flow finishes,
 * the HR_BPM_YearEvaluationFill procedure is run with status 1. The reject, abort and delete
 * hooks, and the checks before them, call the same procedure through GOBPM with an @ActionName
 * naming the hook, so the database can accept or refuse each transition. GOBPM throws
 * NSBPMException on a negative result, so a refusal surfaces as an exception and not as a false
 * return.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;
using Obtelix.Interface;
using BelleRia.Ado;

namespace PrideNex.Process
{
    public class UserYearEvaluationFillBPM : CustomBPMHandler
    {
        public UserYearEvaluationFillBPM()
        {
            this.processName = "";
        }
        public UserYearEvaluationFillBPM(int taskid)
            : base(taskid)
        {
            this.TaskID = taskid;
            this.processName = "";
        }
        public UserYearEvaluationFillBPM(int taskid, string processName)
            : base(taskid, processName)
        { }

        /// <summary>
        /// 驳回后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string Reject(bool fromBPM)
        {
            // Reject and Abort ignore GOBPM's return value, but a negative result still throws
            // from inside GOBPM.
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "Reject");
            GOBPM(ht);
            return string.Empty;
        }

        /// <summary>
        /// 驳回前控制
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeReject(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "BeforeReject");
            // GOBPM either returns true or throws, so this hook never returns false itself.
            return GOBPM(ht);
        }

        /// <summary>
        /// 重办前的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "BeforeRecedeRestart");
            return GOBPM(ht);
        }
        /// <summary>
        /// 重办后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns></returns>
        public override string RecedeRestart(bool fromBPM)
        {
            return string.Empty;
        }

        /// <summary>
        /// 退办前的动作
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            // The step-back hooks do not consult the database and allow every move.
            return true;
        }

        /// <summary>
        /// 退办后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            return string.Empty;
        }


        /// <summary>
        /// 终止流程后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string Abort(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "Abort");
            GOBPM(ht);
            return string.Empty;
        }


        /// <summary>
        /// 终止前的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "BeforeAbort");
            return GOBPM(ht);
        }

        /// <summary>
        /// 收回重办后动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string PickBackRestart(bool fromBPM)
        {
            return string.Empty;
        }
        /// <summary>
        /// 继续后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string Continue(bool fromBPM)
        {
            return string.Empty;
        }


        /// <summary>
        /// 继续流转前的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeContinue(bool fromBPM)
        {
            return true;
        }

        /// <summary>
        /// 审批后的动作
        /// </summary>
        public override string Approved()
        {
            // The business write for a finished flow happens in DoCustomBusiness when IsFinished
            // is "1", not here.
            return string.Empty;
        }

        /// <summary>
        /// 删除前动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", this.TaskID);
            ht.Add("@ActionName", "BeforeDelete");
            // Deletion is decided by the procedure under ActionName "BeforeDelete", and a refusal
            // arrives as an exception.
            return GOBPM(ht);
        }


        /// <summary>
        /// 流程被删除后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string TaskDelete(bool fromBPM)
        {
            return string.Empty;
        }


        /// <summary>
        /// 单据保存或提交时做的动作
        /// </summary>
        /// <param name="TaskID">流程ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="Method">保存或提交方式（save或post）</param>
        /// <param name="IsFinished">是否流程结束0否1是</param>
        /// <param name="doc">单据</param>
        /// <param name="isSaved">是否已经保存过（0否1是）</param>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            #region 绑定业务数据
            // Looks up the GUID and 发放年月 stored with this task in BPM_考评填报表. It then writes the
            // task and that period onto the HR_YearEvaluationFill row with the same GUID. This
            // runs on every save and post. If the task has no form row, @GUID stays NULL and,
            // under default ANSI null handling, the update matches nothing.
            string sql = @"Declare @GUID  VARCHAR(50)  
 Declare @Years  VARCHAR(20)  
 SELECT @GUID=[GUID],@Years=发放年月 FROM BPM_考评填报表 WITH(NOLOCK) WHERE TaskID=@TaskID  
 Update HR_YearEvaluationFill Set TaskID=@TaskID,Years=@Years 
 Where GUID=@GUID 
";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
            DataSource.Execute(sql, paramList);
            #endregion
            // Only the final step runs the procedure, with a fixed @Status of 1 and no
            // @ActionName, unlike the hook calls made through GOBPM.
            if (IsFinished == "1")
            {
                ParameterList paramlist = new ParameterList();
                paramlist.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
                paramlist.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
                paramlist.addParameter("@Status", SqlDbType.BigInt, 0, 1);
                paramlist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataSource.RunProc("HR_BPM_YearEvaluationFill", paramlist);
            }
            return "";
        }

        public bool GOBPM(Hashtable ht)
        {
            // Unlike UserWorkList.GOBPM, this adds the current user without checking that the ID
            // is positive.
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable p = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            try
            {
                returnCode = DataSource.RunProc("HR_BPM_YearEvaluationFill", pl, p);
                if (p != null && p.Rows.Count > 0)
                {
                    string s = p.Rows[0][0].ToString();
                    // A first cell shaped "code|summary" overrides the return code, so "-2|text"
                    // gives Code -2 and Summary "text". A pipe at position 0 is ignored.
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
                // Exceptions from the call are mapped to Code -999, which the check below turns
                // into an NSBPMException carrying the replaced message.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }

            // Any negative code aborts the calling hook by throwing; zero and positive codes count
            // as success.
            if (returnCode.Code < 0)
            {
                throw new NSBPMException(returnCode.Summary.ToString());
            }
            return true;
        }

    }
}
