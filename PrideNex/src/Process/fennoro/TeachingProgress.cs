/*
 * Reports a new-employee teaching cycle to an external data interface while an approval task is
 * under way. DoCustomBusiness reads the cycle ID and the applicant account from the form, resolves
 * the account to a user ID and sends both with the task ID. It returns an empty string on every
 * path.
 */
using System;
using BelleRia;

using System.Xml;
using System.Data;
using BelleRia.Base;
using System.Data.SqlClient;
using Obtelix.Interface;
using BelleRia.Ado;
using System.Collections;

namespace PrideNex.Process.fennoro
{
    public class TeachingProgress : BelleRia.BPMWorkFlow.CustomBPMHandler
    {
        public TeachingProgress()
        {
            this.processName = "新员工369实践课程计划和总结";
        }

        public TeachingProgress(int taskid)
            : base(taskid)
        {
            this.processName = "新员工369实践课程计划和总结";
        }

        public TeachingProgress(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            XmlNode nodeTeachingCycleId = doc.SelectSingleNode("XForm/FormData/BPM_带教辅导填报表单/带教周期ID");
            XmlNode AccountNode = doc.SelectSingleNode("XForm/FormData/BPM_带教辅导填报表单/申请人账号");
            // This runs only while the task is unfinished, with a non-empty cycle ID, a TaskID
            // that is neither empty nor "-1", and an IsHuman flag of "1".
            if (IsFinished.Equals("0") && nodeTeachingCycleId != null && !nodeTeachingCycleId.InnerText.Equals("") && !TaskID.Equals("") && !TaskID.Equals("-1"))
            {
                XmlNode ishumanNode = doc.SelectSingleNode("XForm/FormData/BPM_带教辅导填报表单/IsHuman");
                if (ishumanNode != null && ishumanNode.InnerText.Equals("1"))
                {
                    // A missing or empty account becomes "0". When no user matches, userid stays 0
                    // and the request is still sent.
                    string account = AccountNode != null && !AccountNode.InnerText.Equals("") ? AccountNode.InnerText : "0";
                    SystemUsers user = new SystemUsers();
                    // Single quotes are doubled because the account is placed inside a SQL string
                    // literal.
                    DataTable userDt = user.findCondition(" and a.Account = '" + account.Replace("'", "''") + "'", null);
                    long userid = 0;
                    if (userDt != null && userDt.Rows.Count > 0)
                    {
                        userid = PublicFuction.CNullToInt64(userDt.Rows[0]["UserID"]);
                    }
                    V9DataInterface dataInt = new V9DataInterface();
                    Hashtable req = new Hashtable();
                    // base.TaskID is sent here rather than the TaskID string passed into the
                    // method.
                    req.Add("taskId", base.TaskID);
                    req.Add("teachingCycleId", nodeTeachingCycleId.InnerText);
                    req.Add("userId", userid);
                    // The interface's reply is stored in returnvale but never checked.
                    string returnvale = dataInt.SendRequest("HR_addTeachingProgress", req);
                }
            }


            return "";
        }

        /// <summary>
        /// Reads this task's rows from the form table over its own connection, built from
        /// HandleGreanTownOA.BPMConnectionString.
        /// </summary>
        private DataTable GetDetail()
        {
            string gsql = @"select * from BPM_带教辅导填报表单 where taskID=@TaskID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);

            DataTable gdt = new DataTable();
            DataSource.Query(new SqlConnection(HandleGreanTownOA.BPMConnectionString), gsql, pl, gdt);
            return gdt;
        }
    }
}
