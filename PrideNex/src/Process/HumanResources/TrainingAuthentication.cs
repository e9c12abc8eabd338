/*
 * Keeps the HR_Training_Student row linked to this process in step with the form's workflow.
 * DoCustomBusiness reads StepFlag and TrainingStudentID from the submitted XForm. Flag 1 with a
 * positive ID stores the current TaskID and the state 'Running' on that student row. Flag 2 marks
 * the row 'Approved', finding the student through the task's saved form table. An empty return
 * string means success; any other string is the error text handed back to the workflow.
 */
using System;
using System.Xml;
using System.Data;
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Base;

namespace PrideNex.Process.HumanResources
{
    /// <summary>
    /// 见习经理身份认证表
    /// </summary>
    public class TrainingAuthentication : CustomBPMHandler
    {

        public TrainingAuthentication() : base() { 
            processName = "见习经理实岗见习备案流程";
        }

        public TrainingAuthentication(int taskid) : base(taskid) {
            processName = "见习经理实岗见习备案流程";
        }

        public TrainingAuthentication(int taskid, string processName) : base(taskid,processName) { }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // Only the post and process methods, compared case-insensitively, touch business data;
            // every other method returns success at once.
            if (!"post".Equals(Method.ToLower())
                && !"process".Equals(Method.ToLower()))
            {
                return "";
            }

            XmlNode isSubmit =
                          doc.SelectSingleNode("XForm/FormData/BPM_见习经理实岗见习备案流程表/StepFlag");
            XmlNode ID = doc.SelectSingleNode("XForm/FormData/BPM_见习经理实岗见习备案流程表/TrainingStudentID");
            ReturnCode result;
            // Both branches test the same StepFlag node, so at most one of the two updates runs
            // per call. A missing node or an ID of 0 or less skips this branch.
            if (ID != null && PublicFuction.CNullToInt64(ID.InnerText) > 0
                && isSubmit != null && PublicFuction.CNullToInt64(isSubmit.InnerText) == 1)
            {
                result = UpdateTaskInfo(PublicFuction.CNullToInt64(ID.InnerText));
                if (result.Code < 0)
                {
                    return "更新业务数据发生错误,原因:" + result.Summary;
                }
            }

            if (isSubmit != null && PublicFuction.CNullToInt64(isSubmit.InnerText) == 2)
            {
                result = UpdateForFinish();
                if (result.Code < 0)
                {
                    return "更新业务数据发生错误,原因:" + result.Summary;
                }
            }
            return "";
        }

        private ReturnCode UpdateForFinish()
        {
            // The student ID comes from the saved form row for this TaskID, not from the XML. If
            // no row exists, the variable stays NULL and the update changes nothing.
            string sql = @"
            declare @TrainingStudentID bigint
            select @TrainingStudentID = TrainingStudentID from BPM_见习经理实岗见习备案流程表 where TaskID=@TaskID
                update HR_Training_Student set  MemoProcessTaskState='Approved' where ID=@TrainingStudentID
            ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, TaskID);
            return DataSource.Execute(sql, parameters);
        }

        private ReturnCode UpdateTaskInfo(long grantConfirmDetailID)
        {
            string sql = @"update HR_Training_Student set MemoProcessTaskID = @TaskID , MemoProcessTaskState=@TaskStatus where ID=@TrainingStudentID ";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TaskID", System.Data.SqlDbType.Int, 0, TaskID);
            parameters.addParameter("@TaskStatus", System.Data.SqlDbType.VarChar, 20, "Running");
            parameters.addParameter("@TrainingStudentID", System.Data.SqlDbType.BigInt, 0, grantConfirmDetailID);
            return DataSource.Execute(sql, parameters);
        }

       
    }
}
