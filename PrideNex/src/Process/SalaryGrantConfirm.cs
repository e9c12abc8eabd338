/*
 * Keeps salary grant confirmation records in step with an approval task. On post or process
 * actions, DoCustomBusiness first links the detail row named in the form to the task with status
 * 1. When the form's StepFlag is 2, it then marks that detail 2 and recounts the detail's parent
 * batch. Abort, Reject and TaskDelete find the detail through the task's process row and set its
 * status to 4, 3 or 0. A negative ReturnCode from any database call becomes the message handed
 * back to the workflow.
 */
using System;
using System.Xml;
using BelleRia.Base;
using System.Data;
using BelleRia.BPMWorkFlow;
using BelleRia;

namespace PrideNex.Process
{
    public class SalaryGrantConfirm : CustomBPMHandler
    {
        public SalaryGrantConfirm()
        {
            this.processName = "薪资发放确认流程";
        }

        public SalaryGrantConfirm(int taskid)
            : base(taskid)
        {
            this.processName = "薪资发放确认流程";
        }

        /// <summary>
        /// processName is not assigned here, so it keeps whatever value the base constructor gives
        /// it.
        /// </summary>
        public SalaryGrantConfirm(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Method is compared after lowering its case. Any other action leaves the business
            // data untouched and reports success with an empty string.
            if (!"post".Equals(Method.ToLower()) && !"process".Equals(Method.ToLower())) return "";
            XmlNode GrantConfirmDetailIDNode = doc.SelectSingleNode("XForm/FormData/HR_Salary_GrantConfirm_Process/GrantConfirmDetailID");
            // CNullToInt64 turns the node text into a number, so only a positive ID links the
            // detail; an empty or zero value skips this step.
            if (GrantConfirmDetailIDNode != null && PublicFuction.CNullToInt64(GrantConfirmDetailIDNode.InnerText) > 0)
            {
                //第一次提交审批的时候,此时应该更新业务数据
                ReturnCode rc1 = UpdateTaskInfo(1, PublicFuction.CNullToInt64(GrantConfirmDetailIDNode.InnerText));
                // The method stops at the first failure, so a failed link also skips the finish
                // update below.
                if (rc1.Code < 0)
                {
                    return "更新业务数据发生错误,原因:" + rc1.Summary;
                }
            }

            XmlNode StepFlagNode = doc.SelectSingleNode("XForm/FormData/HR_Salary_GrantConfirm_Process/StepFlag");
            // This runs after the linking step, so when both apply in one call the detail ends at
            // status 2 rather than 1.
            if (StepFlagNode != null && PublicFuction.CNullToInt64(StepFlagNode.InnerText) == 2)
            {
                ReturnCode rc2 = UpdateForFinish();
                if (rc2.Code < 0)
                {
                    return "更新业务数据发生错误,原因:" + rc2.Summary;
                }
            }
            return "";
        }

        private ReturnCode UpdateForFinish()
        {
            // The detail is found through the process row for this task, and the batch through the
            // detail. Statuses 2 and 3 both count as confirmed: a batch of five details where
            // three hold 2 or 3 gets ConfirmCount 3 and UnConfirmCount 2.
            string sql = @"
            declare @GrantConfirmDetailID bigint,
                    @GrantConfirmID bigint,
                    @UnConfirmCount int,
                    @ConfirmCount int
            select @GrantConfirmDetailID = GrantConfirmDetailID from HR_Salary_GrantConfirm_Process where TaskID=@TaskID
            select @GrantConfirmID =GrantConfirmID  from HR_Salary_GrantConfirm_Detail where id=@GrantConfirmDetailID
                update HR_Salary_GrantConfirm_Detail set TaskStatus=2 where ID=@GrantConfirmDetailID
                select @UnConfirmCount =count(1) from HR_Salary_GrantConfirm_Detail where GrantConfirmID = @GrantConfirmID and TaskStatus not in (2,3)
                select @ConfirmCount =count(1) from HR_Salary_GrantConfirm_Detail where GrantConfirmID = @GrantConfirmID and TaskStatus in (2,3)
                update HR_Salary_GrantConfirm set UnConfirmCount=@UnConfirmCount,ConfirmCount=@ConfirmCount where ID=@GrantConfirmID
            ";
            ParameterList pl = new ParameterList();
            // TaskID here is the handler's own task, not the string passed to DoCustomBusiness.
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            return DataSource.Execute(sql, pl);
        }
        private ReturnCode UpdateTaskInfo(int state, long grantConfirmDetailID)
        {
            // Stamps the current task onto the detail row and sets its status in one statement;
            // the row is matched by its ID alone.
            string sql = @"update HR_Salary_GrantConfirm_Detail set TaskID = @TaskID , TaskStatus=@TaskStatus where ID=@GrantConfirmDetailID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);

            pl.addParameter("@TaskStatus", SqlDbType.Int, 0, state);

            pl.addParameter("@GrantConfirmDetailID", SqlDbType.BigInt, 0, grantConfirmDetailID);

            return DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// Abort and Reject run the same statement twice with the same parameter list (the data access
        /// releases the list's parameters after each run); it only sets a value, so the second run
        /// gives the same result, and only the second run's outcome is reported.
        /// </summary>
        public override string Abort(bool fromBPM)
        {
            string sql = @"
            declare @GrantConfirmDetailID bigint,
                    @GrantConfirmID bigint
            select @GrantConfirmDetailID = GrantConfirmDetailID from HR_Salary_GrantConfirm_Process where TaskID=@TaskID
                update HR_Salary_GrantConfirm_Detail set TaskStatus=4 where ID=@GrantConfirmDetailID
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            DataSource.Execute(sql, pl);
            ReturnCode rc1 = DataSource.Execute(sql, pl);
            return rc1.Code < 0 ? rc1.Summary : "";
        }

        public override string Reject(bool fromBPM)
        {
            string sql = @"
            declare @GrantConfirmDetailID bigint,
                    @GrantConfirmID bigint
            select @GrantConfirmDetailID = GrantConfirmDetailID from HR_Salary_GrantConfirm_Process where TaskID=@TaskID
                update HR_Salary_GrantConfirm_Detail set TaskStatus=3 where ID=@GrantConfirmDetailID
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            DataSource.Execute(sql, pl);
            ReturnCode rc1 = DataSource.Execute(sql, pl);
            return rc1.Code < 0 ? rc1.Summary : "";
        }

        public override string TaskDelete(bool fromBPM)
        {
            string sql = @"
            declare @GrantConfirmDetailID bigint,
                    @GrantConfirmID bigint
            select @GrantConfirmDetailID = GrantConfirmDetailID from HR_Salary_GrantConfirm_Process where TaskID=@TaskID
                update HR_Salary_GrantConfirm_Detail set TaskStatus=0 where ID=@GrantConfirmDetailID
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            // Unlike Abort and Reject, the status reset here runs once.
            ReturnCode rc1 = DataSource.Execute(sql, pl);
            return rc1.Code < 0 ? rc1.Summary : "";
        }
    }
}
