/*
 * Validates and applies shift-adjustment requests as they move through the BPM workflow. Before a
 * step is approved, one of the two CheckUserWorkClass overloads checks each detail row. It reads
 * the rows from the submitted form XML, or from the stored form tables during batch approval, and
 * throws an Exception whose message names the failing row. On every save or post, and again after
 * approval, XML2Business logs the action and passes TaskID, StepID, the current user and the
 * finished flag to the HR_BPM_UserWorkClassAdjust procedure. BeforeDelete calls the same procedure
 * with a delete flag, and its return code decides whether deletion may go ahead. Most other
 * workflow hooks do nothing and allow the transition.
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
    /// 排班调班审批流程
    /// </summary>
    public class UserWorkClassAdjust : CustomBPMHandler
    {
        public UserWorkClassAdjust()
        {
            this.processName = "";
        }
        public UserWorkClassAdjust(int taskid)
            : base(taskid)
        {
            this.TaskID = taskid;
            this.processName = "";
        }
        public UserWorkClassAdjust(int taskid, string processName)
            : base(taskid, processName)
        { }

        /// <summary>
        /// 驳回后的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        public override string Reject(bool fromBPM)
        {
            return string.Empty;
        }

        /// <summary>
        /// 驳回前控制
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeReject(bool fromBPM)
        {
            // Allows every rejection; the shift schedule is only checked in BeforeStepApproved.
            return true;
        }

        /// <summary>
        /// 重办前的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            return true;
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
            return string.Empty;
        }


        /// <summary>
        /// 终止前的动作
        /// </summary>
        /// <param name="fromBPM">是否从BPM调用</param>
        /// <returns>bool</returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            return true;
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
            // GetBPMInfo supplies the task's current step, and only the first row's StepID is
            // used. When the task has no row, nothing is written.
            DataTable dt = new BPMUtility().GetBPMInfo(this.TaskID);
            if (dt.Rows.Count > 0)
            {
                // Passes "1" as the finished flag, so the procedure receives @Status 1 after
                // approval. DoCustomBusiness only sends that value when the form reports the flow
                // as finished.
                XML2Business(this.TaskID.ToString(), dt.Rows[0]["StepID"].ToString(), "1");
            }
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
            ParameterList paramlist = new ParameterList();
            // TaskID and StepID are sent only when they convert to a positive integer; otherwise
            // the parameter is left out of the call.
            if (PublicFuction.CNullToInt(this.TaskID) > 0)
                paramlist.addParameter("@TaskID", SqlDbType.BigInt, 0, this.TaskID);
            if (PublicFuction.CNullToInt(this.StepID) > 0)
                paramlist.addParameter("@StepID", SqlDbType.BigInt, 0, this.StepID);
            paramlist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // @IsDel=1 marks this call as the delete check, as opposed to the business write done
            // by XML2Business, which sends @Status instead.
            paramlist.addParameter("@IsDel", SqlDbType.Int, 0, 1);
            ReturnCode returnCode = DataSource.RunProc("HR_BPM_UserWorkClassAdjust", paramlist);
            // Deletion is allowed only when the procedure returns a positive code; zero or a
            // negative code blocks it.
            if (returnCode.Code > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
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
            // Runs on every save or post whatever Method is, and forwards IsFinished unchanged so
            // it becomes the procedure's @Status.
            XML2Business(TaskID, StepID, IsFinished);
            return "";
        }

        /// <summary>
        /// 在节点审批前需要做的动作
        /// </summary>
        /// <param name="isBatchApproved">是否批量审批</param>
        /// <param name="Method">审批方法</param>
        /// <param name="doc">审批意见xml</param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, System.Xml.XmlDocument doc)
        {
            // Method is compared case-insensitively. For "post", and for a single "process"
            // approval, the form XML passed in is checked. A batch approval has no single form, so
            // the stored tables for this task are read instead, and the check is skipped when
            // TaskID is 0. Any other Method skips validation entirely.
            if (Method.ToLower().Equals("post"))
            {
                CheckUserWorkClass(doc);
            }
            else if (Method.ToLower().Equals("process"))
            {
                if (!isBatchApproved)
                {
                    CheckUserWorkClass(doc);
                }
                else
                {
                    if (this.TaskID != 0)
                    {
                        CheckUserWorkClass(this.TaskID);
                    }
                }
            }
            // Validation failures surface as exceptions thrown from CheckUserWorkClass, so any
            // call that reaches this line returns true.
            return true;
        }

        /// <summary>
        /// Only documents whose first FormData child is BPM_调班审批表 are validated; any other form
        /// returns true untouched. Detail rows are matched by position across the 开始日期, 结束日期,
        /// 调整前班次ID and 调整后班次ID node lists, so item i of each list must come from the same detail
        /// line. The first rule that fails throws an Exception whose message counts rows from 1.
        /// </summary>
        public bool CheckUserWorkClass(System.Xml.XmlDocument doc)
        {
            string FormName = "";
            System.Xml.XmlNodeList xmlFormData = doc.SelectNodes("//XForm/FormData");
            if (xmlFormData.Count > 0)
            {
                // Only the name of the first child under the first FormData node is taken; without
                // a FormData node, FormName stays empty and no check runs.
                FormName = xmlFormData.Item(0).FirstChild.Name;
            }
            if ("BPM_调班审批表".Equals(FormName))
            {
                System.Xml.XmlNode UserIDNode = doc.SelectSingleNode("XForm/FormData/BPM_调班审批表/调班人UserID");
                System.Xml.XmlNode JoinDateNode = doc.SelectSingleNode("XForm/FormData/BPM_调班审批表/入职日期");
                System.Xml.XmlNodeList StartDateNodes = doc.SelectNodes("XForm/FormData/BPM_调班审批明细表/开始日期");
                System.Xml.XmlNodeList EndDateNodes = doc.SelectNodes("XForm/FormData/BPM_调班审批明细表/结束日期");
                System.Xml.XmlNodeList OldClassNameNodes = doc.SelectNodes("XForm/FormData/BPM_调班审批明细表/调整前班次");
                System.Xml.XmlNodeList OldClassIDNodes = doc.SelectNodes("XForm/FormData/BPM_调班审批明细表/调整前班次ID");
                System.Xml.XmlNodeList NewClassIDNodes = doc.SelectNodes("XForm/FormData/BPM_调班审批明细表/调整后班次ID");
                string JoinDate = "";   //入职日期
                string UserID = "";     //调班人
                string StartDate = "";  //开始日期
                string EndDate = "";    //结束日期
                Nullable<DateTime> dtStartDate = null;    //开始日期
                Nullable<DateTime> dtEndDate = null;      //结束日期
                string OldClassID = ""; //调整前班次ID
                string OldClassName = ""; //调整前班次
                string NewClassID = "";   //调整后班次ID
                string wherestr = "";
                if (JoinDateNode != null)
                {
                    JoinDate = JoinDateNode.InnerText;
                }
                if (UserIDNode != null)
                {
                    UserID = UserIDNode.InnerText;
                }
                if (StartDateNodes != null)
                {
                    // The start-date list drives the loop, so the number of 开始日期 nodes sets how
                    // many detail rows are checked.
                    for (int i = 0; i < StartDateNodes.Count; i++)
                    {
                        StartDate = StartDateNodes[i].InnerText;
                        if (StartDate == "")
                        {
                            // Empty text is rejected before parsing so the message can tell a
                            // missing date apart from a malformed one.
                            throw new Exception("第" + (i + 1) + "行开始时间格式不能为空！");
                        }
                        try
                        {
                            // DateTime.Parse uses the current culture, and any parse failure is
                            // turned into a row-numbered message.
                            dtStartDate =  DateTime.Parse(StartDate);
                        }
                        catch
                        {
                            throw new Exception("第" + (i + 1) + "行开始时间格式不正确！");
                        }
                        //开始时间小于入职日期，不能发起考勤流程
                        if (EndDateNodes != null)
                        {
                            EndDate = EndDateNodes[i].InnerText;
                            if (EndDate == "")
                            {
                                throw new Exception("第" + (i + 1) + "行结束时间格式不能为空！");
                            }
                            try
                            {
                                dtEndDate = DateTime.Parse(EndDate);
                            }
                            catch
                            {
                                throw new Exception("第" + (i + 1) + "行结束时间格式不正确！");
                            }
                            // Equal start and end dates pass and give a one-day range.
                            if (dtStartDate > dtEndDate)
                            {
                                throw new Exception("第" + (i + 1) + "行开始时间不能大于结束时间！");
                            }
                        }
                        wherestr = "";
                        if (UserID != "")
                        {
                            // Builds a SystemUsers.Query filter for the user's ID with A.Workdate
                            // strictly after the start date, doubling single quotes for the SQL
                            // literal. When UserID is empty the filter stays empty.
                            wherestr += " AND A.UserID in ('" + UserID.Replace("'", "''") + "') AND A.Workdate >'" + StartDate.Replace("'", "''") + "'";
                        }
                        DataTable dt1 = new DataTable();
                        dt1 = new SystemUsers().Query(wherestr);
                        // Any returned row blocks the request with the join-date message.
                        if (dt1.Rows.Count > 0)
                        {
                            throw new Exception("开始时间小于员工的入职时间，不能发起流程！");
                        }
                        if (OldClassIDNodes != null)
                        {
                            // OldClassID is declared outside the loop, so it keeps the previous
                            // row's value when this row has no 调整前班次ID node.
                            if (OldClassIDNodes[i] != null)
                            {
                                OldClassID = OldClassIDNodes[i].InnerText;
                            }
                        }
                        if (NewClassIDNodes != null)
                        {
                            NewClassID = NewClassIDNodes[i].InnerText;
                            if (NewClassID == "")
                            {
                                throw new Exception("第" + (i + 1) + "行请选择调整后班次！");
                            }
                        }

                        wherestr = "";
                        if (UserID != "")
                        {
                            // Selects the user's HR_UserWorkClass rows whose Workdate lies between
                            // StartDate and EndDate inclusive, comparing against the raw form
                            // strings.
                            wherestr += " AND A.UserID in ('" + UserID.Replace("'", "''") + "') AND A.Workdate >='" + StartDate.Replace("'", "''") + "' And A.Workdate<='" + EndDate.Replace("'", "''") + "'";
                        }
                        DataTable dt = new DataTable();
                        string sqlstr = @"Select A.* From HR_UserWorkClass A 
 Where 1=1 
" + wherestr;
                        DataSource.Query(sqlstr, null, dt);
                        // The day-by-day comparison runs only when a previous shift is given;
                        // without one, any existing schedule is accepted.
                        if (OldClassID != "")
                        {
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                throw new Exception("未找到该员工" + StartDate + "到" + EndDate + "的排班！");
                            }
                            // dtStartDate is parsed again from the raw start string because the
                            // loop below advances it one day at a time.
                            dtStartDate = DateTime.Parse(StartDate);
                            if (OldClassNameNodes != null)
                            {
                                OldClassName = OldClassNameNodes[i].InnerText;
                            }
                            // Walks every calendar day from start to end inclusive and requires a
                            // schedule row on that day whose ClassID equals OldClassID. For
                            // example, a three-day range needs three matching rows, and a single
                            // day with a different or missing class throws. The filter embeds
                            // dtStartDate in its default string form.
                            while (dtStartDate <= dtEndDate)
                            {
                                DataRow[] drarr = dt.Select("Workdate='" + dtStartDate + "' AND ClassID='" + OldClassID + "'");
                                if (drarr.Length == 0)
                                {
                                    throw new Exception(StartDate + "到" + EndDate + "之间，存在班次不为" + OldClassName + "的排班");
                                }
                                //下一天
                                dtStartDate = DateTime.Parse(dtStartDate.ToString()).AddDays(1);
                            }
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检查调班流程
        /// </summary>
        /// <param name="TaskID">流程ID</param>
        /// <returns></returns>
        public bool CheckUserWorkClass(int TaskID)
        {
            //Begin获取流程数据
            DataTable dtCheck = new DataTable();
            // Reads the BPM database name from a System_ParamValue row and runs a dynamic query
            // against BPM_调班审批表 in that database, joined to BPMInstTasks for this task. The
            // doubled quotes inside the outer literal become single quotes around TaskID in the
            // executed statement.
            string strCheck = " DECLARE @BPMDB VARCHAR(20)   \n";
            strCheck += " DECLARE @SQL  VARCHAR(4000)  \n";
            strCheck += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            strCheck += " SELECT @SQL=' SELECT * FROM ' ";
            strCheck += "    +@BPMDB+'..BPM_调班审批表 A with(nolock) Inner Join '";
            strCheck += "    +@BPMDB+'..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID ";
            strCheck += " Where A.TaskID=''" + TaskID + "''' ";
            strCheck += " exec(@SQL) ";
            DataSource.Query(strCheck, null, dtCheck);
            // A task without a form header row has nothing to validate and passes.
            if (dtCheck.Rows.Count == 0)
            {
                return true;
            }
            string JoinDate = "";//入职日期
            string UserID = "";//调班人
            string SerialNum = "";//流水号
            if (dtCheck.Rows.Count > 0)
            {
                // Only the first header row is used. SerialNum prefixes every error message so
                // that a batch approval shows which request failed.
                JoinDate = dtCheck.Rows[0]["入职日期"].ToString();
                UserID = dtCheck.Rows[0]["调班人UserID"].ToString();
                SerialNum = dtCheck.Rows[0]["SerialNum"].ToString();
            }

            DataTable dtCheckDetail = new DataTable();
            // The same dynamic query shape reads every detail row of the task from BPM_调班审批明细表.
            strCheck = " DECLARE @BPMDB VARCHAR(20)   \n";
            strCheck += " DECLARE @SQL  VARCHAR(4000)  \n";
            strCheck += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            strCheck += " SELECT @SQL=' SELECT * FROM ' ";
            strCheck += "    +@BPMDB+'..BPM_调班审批明细表 A with(nolock) Inner Join '";
            strCheck += "    +@BPMDB+'..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID ";
            strCheck += " Where A.TaskID=''" + TaskID + "''' ";
            strCheck += " exec(@SQL) ";
            DataSource.Query(strCheck, null, dtCheckDetail);
            // With no detail rows there is nothing to check.
            if (dtCheckDetail.Rows.Count == 0)
            {
                return true;
            }
            string StartDate = "";  //开始日期
            string EndDate = "";    //结束日期
            Nullable<DateTime> dtStartDate = null;    //开始日期
            Nullable<DateTime> dtEndDate = null;      //结束日期
            string OldClassID = ""; //调整前班次ID
            string OldClassName = ""; //调整前班次
            string NewClassID = "";   //调整后班次ID
            string wherestr = "";
            // Applies the rules of the XML overload to each stored detail row. An empty date is
            // not rejected here: it leaves the parsed value from the previous row in place, or
            // null on the first row.
            for (int i = 0; i < dtCheckDetail.Rows.Count; i++)
            {
                StartDate = dtCheckDetail.Rows[i]["开始日期"].ToString();
                if (StartDate != "")
                {
                    try
                    {
                        dtStartDate = DateTime.Parse(StartDate);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + SerialNum + ",第" + (i + 1) + "行开始时间格式不正确！");
                    }
                }
                EndDate = dtCheckDetail.Rows[i]["结束日期"].ToString();
                if (EndDate != "")
                {
                    try
                    {
                        dtEndDate = DateTime.Parse(EndDate);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + SerialNum + ",第" + (i + 1) + "行结束时间格式不正确！");
                    }
                    if (dtStartDate > dtEndDate)
                    {
                        throw new Exception("流水号：" + SerialNum + ",第" + (i + 1) + "行开始时间不能大于结束时间！");
                    }
                }
                // Repeats the order check for rows whose end date was empty. A lifted comparison
                // involving a null value is false, so a missing date never raises this error.
                if (dtStartDate > dtEndDate)
                {
                    throw new Exception("流水号：" + SerialNum + ",第" + (i + 1) + "行开始时间不能大于结束时间！");
                }
                //开始时间小于入职日期，不能发起考勤流程
                if (UserID != "")
                {
                    // wherestr is assigned here rather than appended, and it is cleared only after
                    // the join-date query has used it.
                    wherestr = " AND A.UserID in ('" + UserID.Replace("'", "''") + "') AND A.Workdate >'" + StartDate.Replace("'", "''") + "'";
                }
                DataTable dt1 = new DataTable();
                dt1 = new SystemUsers().Query(wherestr);
                if (dt1.Rows.Count > 0)
                {
                    throw new Exception("流水号：" + SerialNum + ",开始时间小于员工的入职时间，不能发起流程！");
                }
                OldClassID = dtCheckDetail.Rows[i]["调整前班次ID"].ToString();
                OldClassName = dtCheckDetail.Rows[i]["调整前班次"].ToString();
                NewClassID = dtCheckDetail.Rows[i]["调整后班次ID"].ToString();
                if (NewClassID == "")
                {
                    throw new Exception("流水号：" + SerialNum + ",第" + (i + 1) + "行请选择调整后班次！");
                }

                wherestr = "";
                if (UserID != "")
                {
                    wherestr += " AND A.UserID in ('" + UserID.Replace("'", "''") + "') AND A.Workdate >='" + StartDate.Replace("'", "''") + "' And A.Workdate<='" + EndDate.Replace("'", "''") + "'";
                }
                DataTable dt = new DataTable();
                strCheck = @"Select A.* From HR_UserWorkClass A 
 Where 1=1 
" + wherestr;
                DataSource.Query(strCheck, null, dt);
                if (OldClassID != "")
                {
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new Exception("流水号：" + SerialNum + ",未找到该员工" + StartDate + "到" + EndDate + "的排班！");
                    }
                    dtStartDate = DateTime.Parse(StartDate);
                    // Walks each day inclusive, as in the XML overload, requiring a row whose
                    // ClassID equals OldClassID on every date.
                    while (dtStartDate <= dtEndDate)
                    {
                        DataRow[] drarr = dt.Select("Workdate='" + dtStartDate + "' AND ClassID='" + OldClassID + "'");
                        if (drarr.Length == 0)
                        {
                            throw new Exception("流水号：" + SerialNum + "," + StartDate + "到" + EndDate + "之间，存在班次不为" + OldClassName + "的排班");
                        }
                        //下一天
                        dtStartDate = DateTime.Parse(dtStartDate.ToString()).AddDays(1);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 把xml写入数据库
        /// </summary>
        /// <param name="TaskID">流程ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="IsFinished">是否结束0=否；1=是</param>
        public void XML2Business(string TaskID, string StepID, string IsFinished)
        {
            // Records an operation-log entry carrying TaskID and StepID before calling the
            // procedure.
            string logtime = "调班流程业务执行,TaskID：" + TaskID + ",StepID:" + StepID;
            BelleRia.Ado.SystemOperationLog oplog = new BelleRia.Ado.SystemOperationLog();
            ReturnCode rc = oplog.add(logtime, "10400510");
            ParameterList paramlist = new ParameterList();
            // As in BeforeDelete, non-positive or non-numeric IDs are left out of the parameter
            // list.
            if (PublicFuction.CNullToInt(TaskID) > 0)
                paramlist.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
            if (PublicFuction.CNullToInt(StepID) > 0)
                paramlist.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            paramlist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // IsFinished becomes @Status. The procedure's ReturnCode is not read here, so the
            // caller sees no result from this write.
            paramlist.addParameter("@Status", SqlDbType.BigInt, 0, IsFinished);
            DataSource.RunProc("HR_BPM_UserWorkClassAdjust", paramlist);
        }
        /// <summary>
        /// Returns false for every jump request, unlike the Before hooks in this class, which
        /// return true.
        /// </summary>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return false;
        }

    }
}
