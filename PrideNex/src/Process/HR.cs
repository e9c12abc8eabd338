using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Xml;

using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;


namespace PrideNex.Process
{
    /// <summary>
    /// 人事流程 的摘要说明
    /// </summary>
    public class HR : CustomBPMHandler
    {
        /// <summary>
        /// The parameterless form only clears processName and assigns no TaskID. Every GOBPM-based
        /// override reads TaskID, so an instance built this way needs TaskID set before any action
        /// runs.
        /// </summary>
        public HR()
        {
            // An empty processName is the starting value in both of the first two constructors.
            processName = "";
        }
        /// <summary>
        /// TaskID is passed to the base constructor and then assigned again here. This instance
        /// therefore holds the id whatever the base constructor does with it.
        /// </summary>
        public HR(int taskid)
            : base(taskid)
        {
            // Every procedure call and check in this class reads TaskID, so this assignment is
            // what ties them to one workflow instance.
            TaskID = taskid;
            processName = "";
        }
        /// <summary>
        /// Both values go only to the base constructor. Unlike the two overloads above, this one
        /// neither clears processName nor assigns TaskID itself.
        /// </summary>
        public HR(int taskid, string processName)
            : base(taskid, processName)
        {
        }


        /// <summary>
        /// Sends the Reject action for this task to the procedure. GOBPM's bool is discarded
        /// because a refusal comes back as an NSBPMException, not false. fromBPM is not consulted,
        /// and the result string is always empty.
        /// </summary>
        public override string Reject(bool fromBPM)
        {
            // Each key becomes a parameter of HR_BMP_Business2BPM when GOBPM turns the table into
            // a ParameterList, which is why the keys carry the SQL parameter prefix @.
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            // The action name is the only value that tells the one procedure which workflow event
            // it is handling. Every override here shares the same procedure and differs only in
            // this string and the extra step keys.
            ht.Add("@ActionName", "Reject");
            GOBPM(ht);
            return String.Empty;
        }

        /// <summary>
        /// Asks the procedure whether rejection may go ahead. The return value is GOBPM's, which is
        /// true whenever it returns at all, so a veto shows up as an exception from this call.
        /// </summary>
        public override bool BeforeReject(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "BeforeReject");
            return GOBPM(ht);
        }

        /// <summary>
        /// Pre-check before a recede-and-restart. It has the same shape as BeforeReject with a
        /// different action name. A negative code from the procedure throws rather than returning
        /// false.
        /// </summary>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "BeforeRecedeRestart");
            return GOBPM(ht);
        }

        /// <summary>
        /// Reports the RecedeRestart action after the engine has decided to restart. The
        /// procedure's verdict only matters if it is negative, in which case GOBPM throws out of
        /// this method.
        /// </summary>
        public override string RecedeRestart(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "RecedeRestart");
            GOBPM(ht);
            return string.Empty;
        }

        /// <summary>
        /// Each target step is checked in order. Because of &amp;&amp;, once one returns false the
        /// later GOBPM calls are skipped. A failing call throws anyway, so in practice either all
        /// pass or an exception stops the loop. An empty array returns true.
        /// </summary>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            bool re = true;
            // c holds the array length, so the loop makes one GOBPM call per target step. A null
            // toStepIDs throws a NullReferenceException here before any call is made.
            for (int i = 0, c = toStepIDs.Length; i < c; i++)
            {
                Hashtable ht = new Hashtable();
                ht.Add("@TaskID", TaskID);
                // @StepID carries the target step. fromStepID is accepted but not sent in this
                // pre-check, unlike RecedeBack, which also sends @FromStepID.
                ht.Add("@StepID", toStepIDs[i]);
                ht.Add("@ActionName", "BeforeRecedeBack");
                re = re && this.GOBPM(ht);

            }
            return re;
        }
        /// <summary>
        /// Each target step is reported together with the step being left. The combined result is
        /// not returned, and a failing call surfaces as an exception.
        /// </summary>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // re only steers the && short-circuit inside the loop. The method's string result does
            // not depend on it.
            bool re = true;
            for (int i = 0, c = toStepIDs.Length; i < c; i++)
            {
                Hashtable ht = new Hashtable();
                ht.Add("@TaskID", TaskID);
                // The origin step goes with every target, so the procedure sees each from-to pair.
                // With fromStepID 7 and toStepIDs {3, 5} it receives (7, 3) and then (7, 5).
                ht.Add("@FromStepID", fromStepID);
                ht.Add("@StepID", toStepIDs[i]);
                ht.Add("@ActionName", "RecedeBack");
                // Once re is false, && stops calling GOBPM, so the remaining target steps would
                // not be reported. In practice GOBPM throws instead of returning false, so the
                // loop either finishes or is cut off by an exception.
                re = re && this.GOBPM(ht);

            }
            return string.Empty;
        }

        /// <summary>
        /// Reports Abort for this task. As with Reject, only an exception from GOBPM can stop the
        /// caller. The bool result is dropped and fromBPM is not consulted.
        /// </summary>
        public override string Abort(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "Abort");
            GOBPM(ht);
            return string.Empty;
        }

        /// <summary>
        /// Pre-check before abort. A negative code from the procedure becomes an NSBPMException
        /// inside GOBPM, so the caller never sees false from this method.
        /// </summary>
        public override bool BeforeAbort(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "BeforeAbort");
            return GOBPM(ht);
        }

        /// <summary>
        /// Reports PickBackRestart to the procedure. This class has no matching Before hook for
        /// that action, so the procedure is consulted only after the engine has acted.
        /// </summary>
        public override string PickBackRestart(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "PickBackRestart");
            GOBPM(ht);
            return String.Empty;
        }

        /// <summary>
        /// Reports that the task has been resumed, after BeforeContinue's checks have passed. The
        /// message stored in rc is only used if GOBPM returns false.
        /// </summary>
        public override string Continue(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "Continue");
            // rc stays at its default unless GOBPM returns false. GOBPM throws on failure rather
            // than returning false, so the -99 branch and the check below act only as a second
            // guard.
            ReturnCode rc = new ReturnCode();
            // GOBPM either returns true or throws, so addrslt is true whenever this line
            // completes.
            bool addrslt = GOBPM(ht);
            if (!addrslt)
            {
                // -99 is the same code BeforeContinue uses for its HR-workflow conflict. Here it
                // only fills rc for the throw that follows.
                rc.Code = -99;
                rc.Summary = "不能进行恢复操作！";
            }
            // -999 is left out of this throw.
            if (rc.Code < 0 && rc.Code != -999)
            {
                // NSBPMException is the type the workflow engine receives, the same one GOBPM
                // throws for a negative procedure code.
                throw new BelleRia.BPMWorkFlow.NSBPMException(rc.Summary.ToString());
            }
            // The resume outcome is carried by exceptions, not by this return value, which is
            // always empty.
            return string.Empty;
        }

        /// <summary>
        /// Before resuming, a salary-approval task whose payout batch already has another task
        /// Running or Approved is blocked. Then any task whose staff have another open HR workflow
        /// is blocked. Only after both checks is the procedure asked.
        /// </summary>
        public override bool BeforeContinue(bool fromBPM)
        {

            // rc only holds the code and message for the exception thrown below. It is never
            // returned or passed to the procedure.
            ReturnCode rc = new ReturnCode();
            // The batch declares two variables, reads the BPM database name, builds a query text
            // and executes it. All of this runs as one call to DataSource.Query.
            string sql = "";
            sql += " DECLARE @BPMDB VARCHAR(20)   \n";
            sql += " DECLARE @SQL  VARCHAR(4000)  \n";
            // The BPM database name is read from parameter table row 100801/2 and spliced into
            // dynamic SQL, so every query against BPM tables goes through exec. VARCHAR(20) limits
            // that database name to 20 characters.
            sql += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            // TaskID is an int, so it lands in the dynamic text as a bare number. For TaskID 42
            // the executed query is SELECT a.* FROM <bpmdb>..BPMInstTasks a where a.TaskID = 42.
            sql += " SELECT @SQL=' SELECT a.* FROM '+@BPMDB+'..BPMInstTasks  a where a.TaskID = " + TaskID + " '";
            // exec runs the built text. The result set it produces is what DataSource.Query puts
            // into dt.
            sql += " exec(@SQL) ";
            DataTable dt = new DataTable();
            // Query fills the passed table in place. If no BPMInstTasks row exists for the task,
            // the salary check is skipped and only the HR-workflow check below runs.
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Only ProcessName is read from the task row. The other selected columns are not
                // used.
                string processname = dt.Rows[0]["ProcessName"].ToString();
                // The process-name match is an exact string compare against the Chinese name. A
                // renamed process skips the salary check.
                if (processname == "工资审批流程")
                {
                    // The salary batch is identified by the task's 发放ID row in BPM_员工工资审批流程, so a
                    // task without such a row never matches here.
                    if (isExistsSalaryInBPMDB(TaskID))
                    {
                        // -98 separates the salary-batch block from the -99 staff conflict below.
                        // Both end in the same exception type and differ only in their message.
                        rc.Code = -98;
                        rc.Summary = "该工资发放表已经在走或者已走完流程，不允许恢复该流程！";
                        throw new BelleRia.BPMWorkFlow.NSBPMException(rc.Summary.ToString());
                    }
                }
            }
            // This runs for every process, including salary approvals that passed the check above.
            // Its query filters on the 1001–1007 business codes.
            if (isExistsHRInBPMDB(TaskID))
            {
                rc.Code = -99;
                rc.Summary = "当前流程下的员工有在走的人事流程，不允许恢复该流程！";
                throw new BelleRia.BPMWorkFlow.NSBPMException(rc.Summary.ToString());
            }

            // The procedure is asked only after both database checks have passed without throwing.
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "BeforeContinue");
            // The procedure can still refuse the resume. GOBPM then throws with the procedure's
            // own message.
            return GOBPM(ht);
        }

        /// <summary>
        /// Returns true when any other open record (Status = 0, BusinessCode 1001–1007) in
        /// WF_BusinessUserBPM shares a user with this task. The inner query picks this task's user
        /// as the first positive UserID, checked in the order a, b, c, d, e, f, g, m. The outer
        /// query then matches that user against every joined table's UserID. Table h is joined but
        /// takes no part in either the CASE or the match.
        /// </summary>
        public bool isExistsHRInBPMDB(int TaskIDValue)
        {
            // The whole lookup is a single T-SQL batch. @BPMDB is filled from the parameter table
            // and then spliced into the @SQL text that exec runs.
            string sql = "";
            sql += " DECLARE @BPMDB VARCHAR(20)   \n";
            sql += " DECLARE @SQL  VARCHAR(4000)  \n";
            // If the parameter row is missing, @BPMDB stays NULL. Under SQL Server's default null
            // concatenation, @SQL is then NULL as well.
            sql += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            // The outer query starts from WF_BusinessUserBPM. Each HR form table is left-joined by
            // TaskID, so every open record carries whichever form's UserID is filled.
            sql += " SELECT @SQL=' SELECT TOP 1 1 FROM WF_BusinessUserBPM a ' ";
            // The alias letters b–g and m are the same in the outer and inner queries. The CASE in
            // the inner query and the WHERE in the outer one depend on that.
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_录用 b ON a.TaskID = b.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_转正 c ON a.TaskID = c.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人员调动 d ON a.TaskID = d.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事任免 e ON a.TaskID = e.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_薪资调整 f ON a.TaskID = f.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_离职 g ON a.TaskID = g.TaskID ' ";
            // BPM_人事变动 is joined as h but never referenced afterwards, so adding or removing it
            // does not change which rows match.
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事变动 h ON a.TaskID = h.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事变动_明细 m ON a.TaskID = m.TaskID ' ";
            // TOP 1 without ORDER BY means that when the task has several rows, which user is
            // taken is not fixed.
            sql += " + ' LEFT JOIN (select top 1 CASE WHEN ISNULL(a.UserID,0) > 0 THEN a.UserID '";
            // The CASE takes the first positive id. For example, with a.UserID null, b.UserID 0
            // and c.UserID 88, the task's user is 88.
            sql += " + ' WHEN ISNULL(b.UserID,0) > 0 THEN b.UserID '";
            sql += " + ' WHEN ISNULL(c.UserID,0) > 0 THEN c.UserID '";
            sql += " + ' WHEN ISNULL(d.UserID,0) > 0 THEN d.UserID '";
            sql += " + ' WHEN ISNULL(e.UserID,0) > 0 THEN e.UserID '";
            sql += " + ' WHEN ISNULL(f.UserID,0) > 0 THEN f.UserID '";
            sql += " + ' WHEN ISNULL(g.UserID,0) > 0 THEN g.UserID '";
            sql += " + ' WHEN ISNULL(m.UserID,0) > 0 THEN m.UserID '";
            sql += " + ' ELSE 0 END AS UserID '";
            // The inner derived table n repeats the same joins, this time filtered to the task
            // being checked, to work out which user to look for.
            sql += " + ' from WF_BusinessUserBPM a  '";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_录用 b ON a.TaskID = b.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_转正 c ON a.TaskID = c.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人员调动 d ON a.TaskID = d.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事任免 e ON a.TaskID = e.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_薪资调整 f ON a.TaskID = f.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_离职 g ON a.TaskID = g.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事变动 h ON a.TaskID = h.TaskID ' ";
            sql += " + ' LEFT JOIN '+@BPMDB+'..BPM_人事变动_明细 m ON a.TaskID = m.TaskID ' ";
            // If this task has no rows, n is an all-null row. "ISNULL(x,0) IN (NULL)" never
            // matches, so the result is false.
            sql += " + ' where a.TaskID = " + TaskIDValue + " and a.BusinessCode in (1001,1002,1003,1004,1005,1006,1007) ) n on 1=1 '";
            // Each table's UserID is compared with n.UserID. When n.UserID is 0, any record whose
            // UserID is null or 0 in one of the tables also matches, because ISNULL maps it to 0.
            sql += " + ' where (ISNULL(a.UserID,0) in( n.UserID) OR ISNULL(b.UserID,0) IN (n.UserID) '";
            // The IN list has one element, so each test acts as an equality.
            sql += " + ' OR ISNULL(c.UserID,0) IN (n.UserID) OR ISNULL(d.UserID,0) IN (n.UserID) OR ISNULL(e.UserID,0) IN (n.UserID) '";
            // The checks on f, g and m complete the comparison across every joined form table
            // except h.
            sql += " + ' OR ISNULL(f.UserID,0) IN (n.UserID) OR ISNULL(g.UserID,0) IN (n.UserID) OR ISNULL(m.UserID,0) IN (n.UserID) '";
            // The 4000-character @SQL holds this whole query. Growing the join list risks silent
            // truncation of the dynamic text.
            sql += " + ' ) and a.BusinessCode in (1001,1002,1003,1004,1005,1006,1007) and a.Status = 0 ' \n";
            // The outer query has no TaskID filter. The task's own WF_BusinessUserBPM record
            // therefore counts as well whenever its Status is 0.
            sql += " exec(@SQL) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // TOP 1 1 returns at most one row, so only whether a row exists matters.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True when any task sharing a 发放ID with this task is in the Running or Approved state.
        /// This can include this task itself if it is still Running.
        /// </summary>
        public bool isExistsSalaryInBPMDB(int TaskIDValue)
        {
            // The same database-name lookup as isExistsHRInBPMDB, done in a separate batch.
            string sql = "";
            sql += " DECLARE @BPMDB VARCHAR(20)   \n";
            sql += " DECLARE @SQL  VARCHAR(4000)  \n";
            sql += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            // The salary form table is joined to BPMInstTasks so the State of each task in the
            // same payout batch can be read.
            sql += " SELECT @SQL=' SELECT TOP 1 1 FROM '+@BPMDB+'..BPM_员工工资审批流程 a ' ";
            // A LEFT JOIN combined with the State filter below behaves like an inner join. Salary
            // rows with no task row can never match.
            sql += " +' LEFT JOIN '+@BPMDB+'..BPMInstTasks b ON a.TaskID = b.TaskID '";
            // The TaskID is placed inside doubled quotes so that, once exec'd, it becomes a quoted
            // string literal compared with TaskID.
            sql += " +' WHERE a.发放ID in (select 发放ID from '+@BPMDB+'..BPM_员工工资审批流程 where TaskID = ''' +'" + TaskIDValue;
            // The closing doubled quotes end the literal. For TaskID 42 the executed text ends in
            // TaskID = '42' ) AND b.State IN ('Running','Approved'). Tasks in any other State do
            // not block.
            sql += "'+''' ) AND b.State IN (''Running'',''Approved'')'";
            // exec runs the built text, and its rows land in dt through DataSource.Query.
            sql += " exec(@SQL) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Only whether at least one row exists is used. TOP 1 1 yields either zero rows or
            // one.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Central bridge to HR_BMP_Business2BPM for every action override. It fills in the acting
        /// user, runs the procedure, reads a code and message from the first result cell, and turns
        /// any negative code into an NSBPMException.
        /// </summary>
        public bool GOBPM(Hashtable ht)
        {

            // @UserID is added only when the caller has not set it. The session's UserID is used,
            // or "-1" when the session has none. Outside a web request HttpContext.Current is
            // null, and this line throws a NullReferenceException.
            if (ht["@UserID"] == null)
                ht.Add("@UserID", System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "-1");
            // Hashtable2Pl turns the table into the ParameterList that RunProc takes. The
            // @-prefixed keys become the parameter names.
            ParameterList addpl = PublicFunction.Hashtable2Pl(ht);
            DataTable dt = new DataTable();


            // addrslt starts as a fresh ReturnCode, and RunProc then replaces it. The catch block
            // below relies on it not being null.
            ReturnCode addrslt = new ReturnCode();
            try
            {

                // RunProc both fills dt and returns a ReturnCode. That returned code is the
                // starting value, and the result row can overwrite it below.
                addrslt = DataSource.RunProc("HR_BMP_Business2BPM", addpl, dt);
                // With no result rows, the code RunProc returned is the one the negative check
                // below judges.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first column of the first row is read. Any further result columns
                    // or rows are ignored.
                    string returnstr = dt.Rows[0][0].ToString();

                    // IndexOf must be greater than 0, so a result such as "|text" with nothing
                    // before the bar is not split. A row like "-5|message" gives Code -5 and
                    // Summary "message". Data2Code then reads the same table into the code again.
                    if (returnstr.IndexOf("|") > 0)
                    {
                        // CNullToInt converts the text before the bar. For "-5|message" the code
                        // becomes -5.
                        addrslt.Code = PublicFuction.CNullToInt(returnstr.Split('|')[0]);
                        // Split('|')[1] keeps only the text up to a second bar. For "-5|a|b" the
                        // Summary is "a".
                        addrslt.Summary = returnstr.Split('|')[1];
                    }
                    PublicFunction.Data2Code(dt, ref addrslt);
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the procedure call or the parsing becomes code -999. Its
                // message passes through GetReplacedMessage, and it reaches the caller as an
                // NSBPMException from the throw below, not as the original exception type.
                PublicFrame Pf = new BelleRia.PublicFrame();
                addrslt.Summary = Pf.GetReplacedMessage(e.Message);
                addrslt.Code = -999;
            }

            // Every negative code throws, including -999. The procedure therefore blocks a step by
            // returning a negative code, and any non-negative code lets it through.
            if (addrslt.Code < 0)
            {
                // Summary is the procedure's message or the replaced exception text, so the user
                // sees the refusal reason.
                throw new BelleRia.BPMWorkFlow.NSBPMException(addrslt.Summary.ToString());
            }
            // Reaching this return means the final code was zero or positive.
            return true;
        }

        /// <summary>
        /// Reports final approval, with Status "1", for the task's current step and business code.
        /// It does nothing if BPMUtility returns no row for the task.
        /// </summary>
        public override string Approved()
        {
            // BPMUtility supplies the task's current StepID and BusinessCode from stored data, so
            // the code sent matches the stored task and not a form.
            BPMUtility bpmu = new BPMUtility();
            DataTable dt = bpmu.GetBPMInfo(TaskID);
            if (dt.Rows.Count > 0)
            {
                // StepID and BusinessCode are read as text. Business2BPM converts them when it
                // builds the BigInt parameters.
                string stepID = dt.Rows[0]["StepID"].ToString();
                string businessCode = dt.Rows[0]["BusinessCode"].ToString();

                // Status "1" marks final approval, where DoCustomBusiness passes the engine's
                // IsFinished flag instead.
                Business2BPM(TaskID.ToString(), stepID, businessCode, "1");

            }

            // The result string is always empty. A failure in the log or the procedure call
            // surfaces only as an exception from Business2BPM.
            return string.Empty;
        }

        /// <summary>
        /// Asks the procedure whether the task may be deleted. As with the other Before hooks, a
        /// refusal arrives as an NSBPMException.
        /// </summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            Hashtable ht = new Hashtable();
            ht.Add("@TaskID", TaskID);
            ht.Add("@ActionName", "BeforeDelete");
            return GOBPM(ht);
        }

        /// <summary>
        /// Unlike GOBPM, this builds its own parameter list and takes the user from
        /// SystemUsers.UserID instead of the session. The procedure's return code is not examined,
        /// so a negative code does not throw here.
        /// </summary>
        public override string TaskDelete(bool fromBPM)
        {
            ParameterList pl = new ParameterList();
            // @TaskID is left out entirely when TaskID is 0 or less, so the procedure then
            // receives only the action and the user.
            if (PublicFuction.CNullToInt(TaskID) > 0)
                pl.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
            // The action is "Delete", not "TaskDelete", which keeps it apart from the
            // "BeforeDelete" pre-check name.
            pl.addParameter("@ActionName", SqlDbType.VarChar, 0, "Delete");
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // This RunProc overload passes no DataTable, so any result row the procedure returns
            // is not read.
            DataSource.RunProc("HR_BMP_Business2BPM", pl);
            return String.Empty;
        }

        /// <summary>
        /// Routes each custom-business call to XML2Business. That method derives the business code
        /// from the form's root element and forwards IsFinished as the status.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // The TaskID and StepID arguments here are the engine's strings, not this instance's
            // int TaskID field.
            XML2Business(doc, TaskID, StepID, IsFinished);
            // The empty result string does not depend on what Business2BPM did.
            return "";
        }

        /// <summary>
        /// A "post" (start) checks the form XML, with TaskID 0, so no existing task is excluded
        /// from duplicate searches. A "process" step passes the real TaskID so the task does not
        /// count against itself. A batch approval has no form to read, so it reloads the saved row
        /// by business code instead. Any failed check throws; the return is always true.
        /// </summary>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            // Method is lower-cased before the compare, so "POST" and "Post" also match. Any value
            // other than post or process runs no check, and a null Method throws here.
            if (Method.ToLower().Equals("post"))
            {
                #region "post检查"
                // nodeName stays empty when there is no FormData node, and an empty name matches
                // no case in the switch.
                string nodeName = "";
                // The form type is the name of the first child of FormData. If FormData is
                // missing, nodeName stays empty and no check runs. A non-element first child, such
                // as whitespace, would also give a name that matches no case.
                XmlNodeList xmln = doc.SelectNodes("//XForm/FormData");
                // SelectNodes returns an empty list rather than null when nothing matches, so
                // Count is the test for a missing FormData.
                if (xmln.Count > 0)
                {
                    // FirstChild is null when FormData has no children, so an empty FormData
                    // element throws here.
                    nodeName = xmln.Item(0).FirstChild.Name;
                }
                switch (nodeName)
                {
                    case "BPM_录用":
                        // On a post, the form XML is the only source of data because no stored row
                        // can be relied on yet.
                        CheckJoin(doc, 0);
                        break;
                    case "BPM_转正":
                        CheckZhuanZheng(doc, 0);
                        break;
                    case "BPM_人员调动":
                        CheckTransfer(doc, 0);
                        break;
                    case "BPM_人事任免":
                        CheckAppoint(doc, 0);
                        break;
                    case "BPM_薪资调整":
                        CheckSalaryAdjust(doc, 0);
                        break;
                    case "BPM_请假单":
                        // Leave is the one post case that passes the instance's TaskID, so its
                        // conflict queries leave out records written by this task.
                        CheckQingJia(doc, TaskID);
                        break;
                    case "BPM_离职":
                        // CheckFire, CheckPostTrain and CheckKaoQin have no TaskID parameter in
                        // their form versions. CheckPostTrain passes 0 on to IsExistsBPM, so
                        // nothing is excluded.
                        CheckFire(doc);
                        break;
                    case "BPM_见习经理实岗见习备案流程表":
                        CheckPostTrain(doc);
                        break;
                    // Attendance (BPM_KaoQinBiao) is checked only on post. It has no process or
                    // batch branch.
                    case "BPM_KaoQinBiao":
                        CheckKaoQin(doc);
                        break;
                }
                #endregion
            }
            else if (Method.ToLower().Equals("process"))
            {
                // isBatchApproved picks the data source. false reads the submitted form, and true
                // reloads the stored row, since no per-task form is supplied for a batch.
                if (!isBatchApproved)
                {
                    #region "process检查"
                    string nodeName = "";
                    // This repeats the post path's rule that the form type is the first child of
                    // FormData.
                    XmlNodeList xmln = doc.SelectNodes("//XForm/FormData");
                    if (xmln.Count > 0)
                    {
                        nodeName = xmln.Item(0).FirstChild.Name;
                    }
                    switch (nodeName)
                    {
                        case "BPM_录用":
                            // Passing TaskID lets each check's duplicate searches skip records
                            // that belong to this same task.
                            CheckJoin(doc, TaskID);
                            break;
                        case "BPM_转正":
                            CheckZhuanZheng(doc, TaskID);
                            break;
                        case "BPM_人员调动":
                            CheckTransfer(doc, TaskID);
                            break;
                        case "BPM_人事任免":
                            CheckAppoint(doc, TaskID);
                            break;
                        case "BPM_薪资调整":
                            CheckSalaryAdjust(doc, TaskID);
                            break;
                        case "BPM_请假单":
                            CheckQingJia(doc, TaskID);
                            break;
                        case "BPM_离职":
                            CheckFire(doc);
                            break;
                        case "BPM_见习经理实岗见习备案流程表":
                            CheckPostTrain(doc);
                            break;
                    }
                    #endregion
                }
                else
                {
                    // TaskID 0 has no stored form, so the batch path skips all checks. 1011 is
                    // leave, and 10350040 is the same code that CheckPostTrain uses for its
                    // duplicate search.
                    if (TaskID != 0)
                    {
                        // businessCode stays empty when GetBPMInfo returns no row, and an empty
                        // code matches no case below.
                        string businessCode = "";

                        // GetBPMInfo gives the stored business code, which selects the stored-row
                        // overload of each check.
                        DataTable dt = new BPMUtility().GetBPMInfo(TaskID);
                        if (dt.Rows.Count > 0)
                        {
                            businessCode = dt.Rows[0]["BusinessCode"].ToString();
                        }
                        // The codes follow the mapping in XML2Business. For example, 1003 comes
                        // from BPM_人员调动, so each batch check reads the table that its code maps
                        // from.
                        switch (businessCode)
                        {
                            case "1001":
                                CheckJoin(TaskID);
                                break;
                            case "1002":
                                CheckZhuanZheng(TaskID);
                                break;
                            case "1003":
                                CheckTransfer(TaskID);
                                break;
                            case "1004":
                                CheckAppoint(TaskID);
                                break;
                            case "1005":
                                CheckSalaryAdjust(TaskID);
                                break;
                            case "1011":
                                CheckQingJia(TaskID);
                                break;
                            case "1006":
                                CheckFire(TaskID);
                                break;
                            case "10350040":
                                CheckPostTrain(TaskID);
                                break;

                        }
                    }
                }
            }

            // A false result never comes from this method. Failures travel as exceptions from the
            // Check methods.
            return true;

        }

        /// <summary>
        /// Returns "-100" if an entrant record for this ID card has a join date after WorkDate with
        /// ReportStatus 1 or 2 (this task excluded). Otherwise returns "-200" if a change record
        /// for a user whose PostTitle equals the ID card is later than WorkDate. Otherwise returns
        /// "100". The dates are compared as strings by SQL Server, so WorkDate must be in a form it
        /// converts, such as yyyy-MM-dd.
        /// </summary>
        public string CheckUserDate(string IDCard, string WorkDate, int TaskID)
        {
            // Two lookups run in order, on the entrant table and then on change history. The first
            // hit decides the result string.
            string sql = "";
            // IDCard and WorkDate are escaped for the quoted literals. ReportStatus 1 and 2 are
            // the only statuses counted.
            sql = @"SELECT * FROM HR_Recruitting_Entrant A  WITH(NOLOCK)
                WHERE A.IDCard='" + EscapeSql(IDCard) + "' AND A.JoinDate > '" + EscapeSql(WorkDate) + "' AND ReportStatus IN(1,2)";
            // TaskID is wrapped in quotes. SQL Server converts '42' when it compares it with the
            // TaskID column.
            if (TaskID != 0)
                sql += " AND A.TaskID <> '" + TaskID + "'";
            DataTable dtr = new DataTable();
            // DataSource.Query fills dtr in place with the matching rows.
            DataSource.Query(sql, null, dtr);
            // The change-history query runs only when no entrant row was found, so -100 takes
            // priority over -200.
            if (dtr.Rows.Count > 0)
            {

                // -100 is interpreted by CheckJoin, which turns it into the entrant-date message.
                return "-100";

            }
            else
            {
                // The ID card is matched against System_Users.PostTitle, not a column named
                // IDCard.
                sql = @"SELECT * FROM dbo.HR_ChangeDetail_View A
                    LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserId=B.UserID
                    WHERE B.PostTitle='" + EscapeSql(IDCard) + "' AND A.ForceDate>'" + EscapeSql(WorkDate) + "'";
                // A second table keeps the change-history rows separate from the entrant rows.
                DataTable dtrchange = new DataTable();
                DataSource.Query(sql, null, dtrchange);
                if (dtrchange.Rows.Count > 0)
                {

                    // -200 is the same code the other CheckUserDate overload returns for a later
                    // change record, so callers share one message switch.
                    return "-200";
                }
                else
                {

                    // "100" is the pass value. Callers compare only against "-100" and "-200".
                    return "100";
                }
            }

        }

        /// <summary>
        /// Looks up by UserID when one is given, else by Account. With both empty, no query runs
        /// and the result is "100".
        /// </summary>
        public string CheckUserDate(string UserID, string Account, string WorkDate)
        {
            // Overload resolution picks this form when the third argument is a string. The other
            // form takes an int TaskID, so the argument types decide which query runs.
            DataTable dtr = new DataTable();
            // The base text has no WHERE, so it is never run alone. Each branch below appends its
            // own clause.
            string sql = @"SELECT * FROM dbo.HR_ChangeDetail_View A
                    LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserId=B.UserID ";
            if (UserID != "")
            {
                // With UserID set, Account is ignored even if it was supplied.
                sql += " WHERE A.UserID='" + EscapeSql(UserID) + "' AND A.ForceDate>'" + EscapeSql(WorkDate) + "'";
                DataSource.Query(sql, null, dtr);
            }
            else if (Account != "")
            {
                // The Account branch matches through System_Users, because the change view is
                // joined by UserId only.
                sql += " WHERE B.Account='" + EscapeSql(Account) + "' AND A.ForceDate>'" + EscapeSql(WorkDate) + "'";
                DataSource.Query(sql, null, dtr);
            }
            // If neither branch queried, dtr is still the empty table and the pass value is
            // returned.
            if (dtr.Rows.Count > 0)
            {

                // Every caller treats "-200" as a date earlier than the user's latest change and
                // throws its own message.
                return "-200";
            }
            else
            {

                return "100";
            }
        }

        /// <summary>
        /// True if the user is blocked from a new hire: an open 1001 record for this BusinessID; or
        /// an entrant row with ReportStatus 0; or, when the status is not "1", a System_Users row
        /// with IsDifficulty 1 or 2. The current task is excluded from the first two searches when
        /// TaskID is non-zero.
        /// </summary>
        public bool CheckUserExists(long userID, string UserStatus, int TaskID)
        {
            // userID is a long, so it is concatenated as a number. BusinessCode is compared as the
            // quoted string '1001'.
            string sql = "select 1 from WF_BusinessUserBPM where Status=0 and BusinessCode='1001' and BusinessID=" + userID;
            // TaskID goes in quoted, and only a non-zero value adds the exclusion, so a form post
            // with TaskID 0 counts every open hire record.
            if (TaskID != 0)
                sql += " AND TaskID <> '" + TaskID + "'";


            DataTable dt = new DataTable();
            // A row in WF_BusinessUserBPM with Status 0 and code 1001 counts as an open hire for
            // this user.
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return true;

            else
            {
                // The entrant search keys on UserID, where the workflow search above used
                // BusinessID.
                sql = "select 1 from HR_Recruitting_Entrant a where a.ReportStatus=0 and a.UserID=" + userID;
                if (TaskID != 0)
                    sql += " AND TaskID <> '" + TaskID + "'";
                DataTable dtEntrant = new DataTable();
                DataSource.Query(sql, null, dtEntrant);
                if (dtEntrant.Rows.Count > 0)
                    return true;
                else
                {
                    // A UserStatus of "1" skips the IsDifficulty check. Any other value applies
                    // it, including empty. For example, status "" with IsDifficulty 2 returns
                    // true.
                    if (!UserStatus.Equals("1"))
                    {
                        sql = "select 1 from System_Users a where a.IsDifficulty in(1,2) and a.UserID=" + userID;
                        DataTable dtUser = new DataTable();
                        DataSource.Query(sql, null, dtUser);
                        if (dtUser.Rows.Count > 0)
                        {
                            return true;
                        }
                    }
                    // false is reached only when every search that ran found nothing.
                    return false;
                }
            }
        }

        /// <summary>
        /// Same entrant query as the first CheckUserDate overload but without the change-history
        /// fallback, so it returns only "-100" or "100".
        /// </summary>
        public string CheckJobSeekerDate(string IDCard, string WorkDate, int TaskID)
        {
            // The talent-pool path has no System_Users row to check against, which is why only the
            // entrant table is searched.
            string sql = @"SELECT * FROM HR_Recruitting_Entrant A WITH(NOLOCK)
                WHERE A.IDCard='" + EscapeSql(IDCard) + "' AND A.JoinDate > '" + EscapeSql(WorkDate) + "' AND ReportStatus IN(1,2)";
            if (TaskID != 0)
                sql += " AND A.TaskID <> '" + TaskID + "'";
            DataTable dtr = new DataTable();
            DataSource.Query(sql, null, dtr);
            if (dtr.Rows.Count > 0)
            {

                return "-100";

            }
            else
            {

                return "100";
            }
        }


        /// <summary>
        /// Unlike CheckUserExists, the entrant search here does not exclude the current task. It
        /// counts every ReportStatus other than 2.
        /// </summary>
        public bool CheckJobSeekerExists(long jobSeekerID, int TaskID)
        {
            // The talent-pool id is matched on JobSeekerID, while the employee version matches
            // BusinessID.
            string sql = "select 1 from WF_BusinessUserBPM where Status=0 and BusinessCode='1001' and JobSeekerID=" + jobSeekerID;
            if (TaskID != 0)
                sql += " and TaskID <> '" + TaskID + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return true;
            else
            {
                // ReportStatus<>2 leaves out NULL statuses as well, since a comparison with NULL
                // is not true.
                sql = "select 1 from HR_Recruitting_Entrant a where a.ReportStatus<>2 and a.JobSeekerID=" + jobSeekerID;
                DataTable dtEntrant = new DataTable();
                DataSource.Query(sql, null, dtEntrant);
                if (dtEntrant.Rows.Count > 0)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// Returns true when WEB_JobSeeker has a row with this ID. The long id is concatenated as a
        /// number.
        /// </summary>
        public bool IsJobSeekerExists(long jobSeekerID)
        {
            string sql = "select 1 from WEB_JobSeeker where ID=" + jobSeekerID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// BusinessCode, UserID and Account are compared as quoted strings. An empty Account
        /// matches users whose Account is empty.
        /// </summary>
        public bool IsExistsBPM(string UserID, string Account, string BusinessCode, int TaskID)
        {
            // The left join to System_Users lets a record be found by its user's Account. A record
            // matches when its UserID equals UserID or its user's Account equals Account.
            string sql = "select 1 from WF_BusinessUserBPM A WITH(NOLOCK) \n " +
                          "Left Join dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n" +
                          " where A.Status=0 and A.BusinessCode='" + EscapeSql(BusinessCode) + "' and (A.UserID='" + EscapeSql(UserID) + "' or B.Account='" + EscapeSql(Account) + "')";
            // CheckPostTrain's form overload passes 0 here, so no open record is excluded. Its
            // stored-row overload passes the task id.
            if (TaskID != 0)
                sql += " AND A.TaskID <> '" + TaskID + "'";

            DataTable dt = new DataTable();
            // Any row at all means an open workflow of that business code exists for the user.
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Throws unless at least one of UserID or Account is non-empty and a user matches either
        /// one. The clause is appended to SystemUsers.Query's own WHERE, so it must start with AND.
        /// </summary>
        public bool CheckUserIsExists(string UserID, string Account)
        {
            string sql = "";
            // Both ids empty is rejected before any query, with the same message as a failed
            // lookup.
            if (UserID == "" && Account == "")
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            DataTable dt = new DataTable();
            sql += " AND (A.UserID='" + EscapeSql(UserID) + "' OR A.Account='" + EscapeSql(Account) + "')";
            // SystemUsers.Query returns the user rows that match the appended clause. Zero rows
            // means neither id matched.
            dt = new SystemUsers().Query(sql);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            // The true result carries no information, since every failure throws.
            return true;
        }

        /// <summary>
        /// Checks each comma-separated id separately; empty items from ",," or a trailing comma are
        /// skipped. Account is used only when UserID is empty, never both.
        /// </summary>
        public bool CheckMoreUserIsExists(string UserID, string Account)
        {
            string sql = "";


            // UserID takes precedence. When it is non-empty, the Account list is not examined even
            // if it names other people.
            if (UserID != "")
            {
                // For example, "12,,34," splits into "12", "", "34" and "". Only 12 and 34 are
                // queried, one query each.
                string[] users = UserID.Split(',');
                for (int i = 0; i < users.Length; i++)
                {
                    if (users[i] != "")
                    {
                        // Each id is escaped separately, and the clause is rebuilt on every pass,
                        // so earlier ids never leak into later queries.
                        sql = " AND (A.UserID='" + EscapeSql(users[i]) + "')";
                        DataTable dt = new DataTable();
                        dt = new SystemUsers().Query(sql);
                        if (dt.Rows.Count == 0)
                        {
                            // The first missing person stops the loop. The message does not name
                            // which id failed.
                            throw new Exception("选择的员工中有不存在的人，请重新选择！");
                        }
                    }
                }
            }
            else if (Account != "")
            {
                // The Account list is split and checked the same way as the UserID list.
                string[] accounts = Account.Split(',');
                for (int i = 0; i < accounts.Length; i++)
                {
                    if (accounts[i] != "")
                    {
                        sql = " AND (A.Account='" + EscapeSql(accounts[i]) + "')";
                        DataTable dt = new DataTable();
                        dt = new SystemUsers().Query(sql);
                        if (dt.Rows.Count == 0)
                        {
                            throw new Exception("选择的员工中有不存在的人，请重新选择！");
                        }
                    }
                }
            }
            // With both arguments empty nothing is checked and true is returned.
            return true;
        }

        /// <summary>
        /// Validates a new-hire form. It picks the employee, talent-pool or headcount path from
        /// UserType and a system parameter, then runs department, duplicate and date checks that
        /// throw on failure.
        /// </summary>
        public bool CheckJoin(XmlDocument doc, int TaskID)
        {
            // Each field is optional. A missing node leaves its value empty, and the branches
            // below choose their checks by which fields are present.
            XmlNode joinType = doc.SelectSingleNode("XForm/FormData/BPM_录用/UserType");
            XmlNode joinStatus = doc.SelectSingleNode("XForm/FormData/BPM_录用/职业现状");
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_录用/预计到岗时间");
            XmlNode IDCard = doc.SelectSingleNode("XForm/FormData/BPM_录用/身份证号码");
            XmlNode depFullName = doc.SelectSingleNode("XForm/FormData/BPM_录用/用人部门全称");
            XmlNode depID = doc.SelectSingleNode("XForm/FormData/BPM_录用/用人部门");
            // DepID comes from the full-name field, and DepIDValue from the plain department
            // field, which is used as a fallback.
            string WorkDate = "", IDCardValue = "", DepID = "", DepIDValue = "";
            if (depFullName != null)
            {
                DepID = depFullName.InnerText;
                string[] arr = DepID.Replace("ObtelixOU://", "").Split('-');
                DepID = arr[0].ToString();
            }
            if (depID != null)
            {
                DepIDValue = depID.InnerText;
                // The plain department field is parsed the same way, so both sources yield a bare
                // id.
                string[] arr = DepIDValue.Replace("ObtelixOU://", "").Split('-');
                DepIDValue = arr[0].ToString();
            }
            // The pattern accepts digits with at most one dot. If the full-name field gives
            // something else, such as "abc", the plain 用人部门 id replaces it.
            if (DepID != "" && !System.Text.RegularExpressions.Regex.IsMatch(DepID, @"^\d*[.]?\d*$"))
            {
                DepID = DepIDValue;
            }
            if (forceDate != null)
            {
                WorkDate = forceDate.InnerText;
            }
            if (WorkDate == "")
            {
                // A missing or blank arrival date defaults to today in yyyy-MM-dd, the form that
                // the date queries compare against.
                WorkDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            if (IDCard != null)
            {
                IDCardValue = IDCard.InnerText;
            }
            bool hasJobseeker = false;
            bool isOut = false;
            // returlStr starts at "100", the pass value, so paths that skip the date lookup leave
            // it passing.
            string returlStr = "100";
            if (joinType != null)//第一种情况 判断人员类型
            {
                // UserType "3" needs only a non-empty UserID and skips every other hire check.
                // SelectSingleNode returns null if the UserID node is absent, so InnerText then
                // throws a NullReferenceException instead of the message.
                if (joinType.InnerText.Equals("3"))
                {
                    // userIDNode is fetched only for UserType "3", the one type that needs nothing
                    // beyond a user id.
                    XmlNode userIDNode = doc.SelectSingleNode("XForm/FormData/BPM_录用/UserID");
                    if (userIDNode.InnerText == "")
                    {
                        throw new Exception("员工不存在，请重新选择！");
                    }

                    return true;
                }
                // UserType "2" takes the talent-pool path using JobSeekerID. Any other type takes
                // the employee path, but only when parameter 1040102505 (default "1") is "1".
                // Otherwise it falls to the headcount branch below.
                isOut = joinType.InnerText.Equals("2");
                if (isOut)
                {
                    // hasJobseeker means the duplicate and date checks will run, not only for
                    // talent-pool candidates.
                    hasJobseeker = true;
                }
                else
                {
                    SystemParamValue spm = new SystemParamValue();

                    // getParamValue returns "1" when the parameter is not set, so by default
                    // employee hires also go through the duplicate checks.
                    bool IfGetInfo = spm.getParamValue("1040102505", "1").Equals("1");
                    if (IfGetInfo)
                    {
                        hasJobseeker = true;
                    }
                }
                // When hasJobseeker is false, the else branch further down runs the department and
                // headcount checks instead.
                if (hasJobseeker)
                {
                    // The id node follows the path: JobSeekerID for the talent pool, UserID
                    // otherwise.
                    string userValue = isOut ? "JobSeekerID" : "UserID";
                    XmlNode userIDNode = doc.SelectSingleNode("XForm/FormData/BPM_录用/" + userValue);
                    // If that node is missing, the whole block is skipped and the method returns
                    // true without duplicate or date checks.
                    if (userIDNode != null)
                    {
                        bool hadjoinProcess = false;

                        if (isOut)
                        {
                            if (userIDNode.InnerText == "")
                            {
                                throw new Exception("通过人才库发起流程，但是人才库不存在，请重新选择！");
                            }
                            // A non-numeric id becomes whatever CNullToInt64 returns for it, and
                            // the WEB_JobSeeker lookup then decides.
                            if (!this.IsJobSeekerExists(PublicFuction.CNullToInt64(userIDNode.InnerText)))
                            {
                                throw new Exception("通过人才库发起流程，但是人才库不存在，请重新选择！");
                            }
                            // Only the job seeker id is passed, so when DepID is empty
                            // CheckDepIsStop falls back to the job seeker's own department.
                            CheckDepIsStop("", "", userIDNode.InnerText, DepID);
                            // The date check compares the ID card's entrant records with the
                            // arrival date, leaving out this task when TaskID is set.
                            returlStr = this.CheckJobSeekerDate(IDCardValue, WorkDate, TaskID);
                            hadjoinProcess = this.CheckJobSeekerExists(PublicFuction.CNullToInt64(userIDNode.InnerText), TaskID);
                        }
                        else
                        {
                            if (userIDNode.InnerText == "")
                            {
                                throw new Exception("通过员工发起流程，但是员工不存在，请重新选择！");
                            }
                            // Passing the user id lets CheckDepIsStop fall back to the employee's
                            // current department when no target department was found.
                            CheckDepIsStop(userIDNode.InnerText, "", "", DepID);
                            string stattus = "";
                            if (joinStatus != null)
                            {
                                // The value of 职业现状 is passed to CheckUserExists, where "1" skips
                                // the IsDifficulty condition.
                                stattus = joinStatus.InnerText;
                            }
                            // The int TaskID argument selects the ID-card overload of
                            // CheckUserDate, which can return "-100" or "-200".
                            returlStr = this.CheckUserDate(IDCardValue, WorkDate, TaskID);

                            hadjoinProcess = this.CheckUserExists(PublicFuction.CNullToInt64(userIDNode.InnerText), stattus, TaskID);
                        }
                        // The duplicate-hire check runs before the date result is reported. So a
                        // person with both problems sees the duplicate message.
                        if (hadjoinProcess)
                        {
                            throw new Exception("该人员已通过录用审批或正在审批中，不能重复发起！");
                        }
                        string returnInfo = "";
                        // Only "-100" and "-200" produce a message. "100" leaves returnInfo empty.
                        switch (returlStr)
                        {
                            case "-100":
                                returnInfo = "该员工入职报到中存在已报道和未报到的日期大于入职或者复职日期的记录！";
                                break;
                            case "-200":
                                returnInfo = "该员工最后一条变动日期大于入职或者复职日期！";
                                break;
                        }
                        if (returnInfo != "")
                        {
                            throw new Exception(returnInfo);
                        }
                    }

                }
                else
                {
                    // This branch is reached for non-pool hires when parameter 1040102505 is not
                    // "1". It skips the duplicate and date checks.
                    XmlNode userIDNode = doc.SelectSingleNode("XForm/FormData/BPM_录用/UserID");
                    XmlNode drafAccount = doc.SelectSingleNode("XForm/FormData/BPM_录用/DraftAccount");
                    XmlNode drafAccount2 = doc.SelectSingleNode("XForm/FormData/BPM_录用/录用人员帐号");
                    string uid = "";
                    string acc = "";
                    if (userIDNode != null)
                    {
                        uid = userIDNode.InnerText;
                    }
                    // DraftAccount wins whenever its node exists, even if it is empty. 录用人员帐号 is
                    // read only when the DraftAccount node is absent.
                    if (drafAccount != null)
                    {
                        acc = drafAccount.InnerText;
                    }
                    else if (drafAccount2 != null)
                    {
                        acc = drafAccount2.InnerText;
                    }
                    // The stop check runs before the headcount limit, so a stopped department is
                    // reported first.
                    CheckDepIsStop(uid, acc, "", DepID);
                    SystemParamValue spm = new SystemParamValue();
                    // Parameter 10400561 (default "1") switches on the department headcount limit.
                    // OverDeptFixed gets an empty user id because this is a new head.
                    string IfLimitFixed = spm.getParamValue("10400561", "1");
                    // Only the exact value "1" turns the limit on, so any other setting skips it.
                    if (IfLimitFixed == "1")
                    {
                        if (new SystemUsers().OverDeptFixed(DepID, ""))
                        {
                            throw new Exception("当前部门定编人员已满，不能再新增员工！");
                        }
                    }
                }
            }
            else
            {
                // With no UserType node, the employee must already exist. The date check,
                // department stop check and headcount check all run, with the department falling
                // back to the user's current one.
                XmlNode userIDNode = doc.SelectSingleNode("XForm/FormData/BPM_录用/UserID");
                XmlNode drafAccount = doc.SelectSingleNode("XForm/FormData/BPM_录用/DraftAccount");
                XmlNode drafAccount2 = doc.SelectSingleNode("XForm/FormData/BPM_录用/录用人员帐号");
                string uid = "";
                string acc = "";
                if (userIDNode != null)
                {
                    uid = userIDNode.InnerText;
                }
                if (drafAccount != null)
                {
                    acc = drafAccount.InnerText;
                }
                else if (drafAccount2 != null)
                {
                    acc = drafAccount2.InnerText;
                }
                // This throws when neither id is given or no user matches, so the checks below
                // work on an existing user.
                this.CheckUserIsExists(uid, acc);
                // WorkDate was already defaulted to today, so the date check runs whenever either
                // id is present.
                if ((uid != "" || acc != "") && WorkDate != "")
                {
                    returlStr = CheckUserDate(uid, acc, WorkDate);
                }
                if (returlStr == "-200")
                {
                    throw new Exception("该员工最后一条变动日期大于入职或者复职日期！");
                }
                // With no department on the form, the user's current DepartmentID is read.
                if (string.IsNullOrEmpty(DepID))
                {
                    string sql = " AND (A.UserID='" + EscapeSql(uid) + "' OR A.Account='" + EscapeSql(acc) + "') ";
                    DataTable dt = new DataTable();

                    dt = new SystemUsers().Query(sql);
                    if (dt.Rows.Count > 0)
                    {
                        // If SystemUsers.Query finds no row, DepID stays empty, and CheckDepIsStop
                        // then checks the user's own department instead.
                        DepID = PublicFuction.CNullToStr(dt.Rows[0]["DepartmentID"]);
                    }
                }
                // uid and acc are passed as well, so an empty DepID still leads to a department
                // lookup through the user.
                CheckDepIsStop(uid, acc, "", DepID);
                SystemParamValue spm = new SystemParamValue();
                string IfLimitFixed = spm.getParamValue("10400561", "1");
                if (IfLimitFixed == "1")
                {
                    // The empty second argument means no existing employee is excluded from the
                    // headcount.
                    if (new SystemUsers().OverDeptFixed(DepID, ""))
                    {
                        throw new Exception("当前部门定编人员已满，不能再新增员工！");
                    }
                }
            }
            // true is returned only after every applicable check has passed without throwing.
            return true;
        }

        /// <summary>
        /// Throws when the department found has Status 0. By the message, 0 marks a stopped
        /// department. An explicit DepartmentID wins. Otherwise the user's or job seeker's own
        /// department is checked. With all ids empty, nothing is queried and it passes.
        /// </summary>
        public bool CheckDepIsStop(string UserID, string Account, string JobSeekerID, string DepartmentID)
        {
            // dt stays empty when no branch runs a query, so the final test passes.
            DataTable dt = new DataTable();
            if (DepartmentID != "")
            {
                // SystemDepartment.Query takes a clause that starts with AND, like
                // SystemUsers.Query, and adds the Status 0 filter.
                string sql = " AND A.DepartmentID='" + EscapeSql(DepartmentID) + "' AND A.Status=0";
                dt = new SystemDepartment().Query(sql);
            }
            else
            {
                string sql = "";
                // UserID or Account takes precedence over JobSeekerID when both kinds of id are
                // given.
                if (UserID != "" || Account != "")
                {
                    // The left join with a B.Status=0 filter means a user whose department row is
                    // missing is not reported.
                    sql = @"SELECT 1 FROM dbo.System_Users A WITH(NOLOCK) 
 LEFT JOIN dbo.System_Department B WITH(NOLOCK) ON A.DepartmentID=B.DepartmentID 
 WHERE B.Status=0 AND (A.UserID='" + EscapeSql(UserID) + "' OR A.Account='" + EscapeSql(Account) + "')";
                    DataSource.Query(sql, null, dt);
                }
                else if (JobSeekerID != "")
                {
                    // Job seekers carry their own DepartmentID in WEB_JobSeeker, so the same stop
                    // test applies to them.
                    sql = @"SELECT 1 FROM dbo.WEB_JobSeeker A WITH(NOLOCK) 
 LEFT JOIN dbo.System_Department B WITH(NOLOCK) ON A.DepartmentID=B.DepartmentID 
 WHERE B.Status=0 AND A.ID='" + EscapeSql(JobSeekerID) + "'";
                    DataSource.Query(sql, null, dt);
                }
            }
            if (dt.Rows.Count > 0)
            {
                // The same message covers all three lookup paths, since each one hires or rehires
                // into a department.
                throw new Exception("入职或复职部门已经停用，请重新选择！");
            }
            return true;
        }

        /// <summary>
        /// Returns the saved form rows of TableName for one task, inner-joined to BPMInstTasks, so
        /// a task missing from BPMInstTasks yields no rows. TableName is spliced into the SQL, so
        /// it must be a known table name.
        /// </summary>
        public DataTable GetBPMTable(string TableName, int TaskID)
        {
            // The result table is filled by the exec'd query and returned as is. An empty table
            // means no stored row.
            DataTable dt = new DataTable();
            string sql = " DECLARE @BPMDB VARCHAR(20)   \n";
            sql += " DECLARE @SQL  VARCHAR(4000)  \n";
            sql += " SELECT @BPMDB = ParamValue FROM System_ParamValue WHERE ParamTypeID = 100801 AND ParamValueID = 2  \n";
            sql += " SELECT @SQL=' SELECT * FROM ' ";
            // TableName goes in without escaping, between the database prefix and the alias A.
            sql += "    +@BPMDB+'.." + TableName + " A with(nolock) Inner Join '";
            sql += "    +@BPMDB+'..BPMInstTasks B with(nolock) ON A.TaskID=B.TaskID ";
            // TaskID ends up quoted in the executed text. For 42 the text reads Where
            // A.TaskID='42'.
            sql += " Where A.TaskID=''" + TaskID + "''' ";
            sql += " exec(@SQL) ";
            // Callers other than the leave-detail loop read only Rows[0], so any further rows for
            // the same task are ignored there.
            DataSource.Query(sql, null, dt);
            return dt;
        }



        /// <summary>
        /// Batch form of CheckJoin, using the stored row. The flow differs from the XML version:
        /// the parameter 1040102505 gates even the UserType "3" and talent-pool paths. A stored row
        /// with neither JobSeekerID nor UserID passes without checks.
        /// </summary>
        public bool CheckJoin(int TaskID)
        {
            // The stored BPM_录用 row stands in for the form XML used by the other CheckJoin.
            DataTable dt = GetBPMTable("BPM_录用", TaskID);
            string userId = "", accounts = "", workDate = "", IDCard = "", joinStatus = "", userType = "", jobSeekerID = "", serialNum = "", DepID = "";
            // An unknown or unsaved task passes without checks.
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                // Column names match the form's node names, so the values carry the same meaning
                // as in the XML version.
                workDate = dt.Rows[0]["预计到岗时间"].ToString();
                IDCard = dt.Rows[0]["身份证号码"].ToString();
                userType = dt.Rows[0]["UserType"].ToString();
                joinStatus = dt.Rows[0]["职业现状"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                jobSeekerID = dt.Rows[0]["JobSeekerID"].ToString();
                // DraftAccount wins; 录用人员帐号 is used only when DraftAccount is empty.
                accounts = dt.Rows[0]["DraftAccount"].ToString() == "" ? dt.Rows[0]["录用人员帐号"].ToString() : dt.Rows[0]["DraftAccount"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
                // Unlike the form version, only 用人部门全称 is used, and no fallback on the numeric
                // pattern is applied.
                DepID = dt.Rows[0]["用人部门全称"].ToString();
                string[] arr = DepID.Replace("ObtelixOU://", "").Split('-');
                DepID = arr[0].ToString();
                if (workDate == "")
                {
                    // A blank arrival date becomes today, as in the form version.
                    workDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                }
            }

            bool hasJobseeker = false;
            string returlStr = "100";
            SystemParamValue spm = new SystemParamValue();
            // Here the parameter comes first. When it is off, even UserType "3" and talent-pool
            // rows take the headcount branch.
            bool IfGetInfo = spm.getParamValue("1040102505", "1").Equals("1");
            if (IfGetInfo)
            {
                if (userType.Equals("3"))
                {
                    if (userId == "")
                    {
                        throw new Exception("流水号：" + serialNum + ",员工不存在，请重新选择！");
                    }
                    return true;
                }

                // userType "2" selects the talent pool. Anything else, including empty, takes the
                // employee path.
                hasJobseeker = userType.Equals("2");
                if (jobSeekerID != "" || userId != "")
                {
                    bool hadjoinProcess = false;

                    if (hasJobseeker)
                    {
                        if (jobSeekerID == "")
                        {
                            throw new Exception("流水号：" + serialNum + ",通过人才库发起流程，但是人才库不存在，请重新选择！");
                        }
                        if (!this.IsJobSeekerExists(PublicFuction.CNullToInt64(jobSeekerID)))
                        {
                            throw new Exception("流水号：" + serialNum + ",通过人才库发起流程，但是人才库不存在，请重新选择！");
                        }
                        // The talent-pool department check uses the job seeker id, as in the form
                        // version.
                        CheckDepIsStop("", "", jobSeekerID, DepID);

                        returlStr = this.CheckJobSeekerDate(IDCard, workDate, TaskID);
                        // The talent-pool duplicate search excludes this task only in its workflow
                        // query, not in the entrant query.
                        hadjoinProcess = this.CheckJobSeekerExists(PublicFuction.CNullToInt64(jobSeekerID), TaskID);
                    }
                    else
                    {
                        if (userId == "")
                        {
                            throw new Exception("流水号：" + serialNum + ",通过员工发起流程，但是员工不存在，请重新选择！");
                        }
                        CheckDepIsStop(userId, "", "", DepID);
                        returlStr = this.CheckUserDate(IDCard, workDate, TaskID);

                        // The stored 职业现状 value plays the same role as the form field in
                        // CheckUserExists.
                        hadjoinProcess = this.CheckUserExists(PublicFuction.CNullToInt64(userId), joinStatus, TaskID);
                    }
                    if (hadjoinProcess)
                    {
                        // Each batch message starts with the serial number so the failing row can
                        // be identified in a batch.
                        throw new Exception("流水号：" + serialNum + ",该人员已通过录用审批或正在审批中，不能重复发起！");
                    }
                    string returnInfo = "";
                    switch (returlStr)
                    {
                        case "-100":
                            returnInfo = "流水号：" + serialNum + ",该员工入职报到中存在已报道和未报到的日期大于入职或者复职日期的记录！";
                            break;
                        case "-200":
                            returnInfo = "流水号：" + serialNum + ",该员工最后一条变动日期大于入职或者复职日期！";
                            break;
                    }
                    if (returnInfo != "")
                    {
                        throw new Exception(returnInfo);
                    }
                }
            }
            else
            {
                // This branch mirrors the form version's branch with no UserType: existence,
                // change date, department stop and headcount checks, in that order.
                CheckUserIsExists(userId, accounts);
                if ((userId != "" || accounts != "") && workDate != "")
                {
                    returlStr = CheckUserDate(userId, accounts, workDate);
                }
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",该员工最后一条变动日期大于入职或者复职日期！");
                }
                // The stored department is used when present. Otherwise the user's current
                // department is looked up.
                if (string.IsNullOrEmpty(DepID))
                {
                    string sql = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accounts) + "') ";
                    DataTable dt2 = new DataTable();

                    dt2 = new SystemUsers().Query(sql);
                    if (dt2.Rows.Count > 0)
                    {
                        DepID = PublicFuction.CNullToStr(dt2.Rows[0]["DepartmentID"]);
                    }
                }
                // accounts here is DraftAccount, or 录用人员帐号 when DraftAccount is empty.
                CheckDepIsStop(userId, accounts, "", DepID);
                SystemParamValue spm2 = new SystemParamValue();
                string IfLimitFixed = spm2.getParamValue("10400561", "1");
                if (IfLimitFixed == "1")
                {
                    if (new SystemUsers().OverDeptFixed(DepID, ""))
                    {
                        // This headcount message has no serial-number prefix, unlike the other
                        // messages in this method.
                        throw new Exception("当前部门定编人员已满，不能再新增员工！");
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Confirmation: the employee must exist and have IsDifficulty 1. The message treats 1 as
        /// on probation. A trial-post form (isprobationPost "1") returns before the status and date
        /// checks. A blank date means today. The date must parse and must not be before the
        /// employee's latest change.
        /// </summary>
        public bool CheckZhuanZheng(XmlDocument doc, int TaskID)
        {
            // Fields are read from the 转正 form node. Missing nodes become empty strings.
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_转正/ForceDate");
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_转正/UserID");
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_转正/Account");
            XmlNode probation = doc.SelectSingleNode("XForm/FormData/BPM_转正/isprobationPost");//判断是否试岗 1为是 0为否
            string userIDValue = "";
            string accountValue = "";
            string forceDateValue = "";
            string probationPost = "";
            DateTime? forceDateTime = null;
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            if (forceDate != null)
            {
                forceDateValue = forceDate.InnerText;
            }
            // Existence is checked before the trial-post shortcut, so even a trial-post form needs
            // a real user.
            this.CheckUserIsExists(userIDValue, accountValue);

            if (probation != null)
            {
                probationPost = probation.InnerText;
            }
            if (probationPost == "1")
            {
                return true;
            }

            // Both ids are matched with OR, so a user found by either id and on IsDifficulty 1
            // passes.
            string userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1) ";

            DataTable dt = new DataTable();
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用，不能转正！");
            }

            // A blank date defaults to today before parsing, so the date check always has a value.
            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                // Parsing only validates the text. The string, not the parsed DateTime, is passed
                // on to CheckUserDate.
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("转正时间格式不正确！");
            }
            DataTable dt2 = new DataTable();
            // Always true here, since a blank date was replaced above.
            if (forceDateValue != "")
            {
                // "-200" means a change record is dated after this date. For example, a change on
                // day 10 with confirmation on day 5 is refused.
                string returlStr = CheckUserDate(userIDValue, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("转正时间小于最后一次变动时间，不能转正！");
                }
            }

            return true;
        }


        /// <summary>
        /// Stored-row form of the confirmation check. It reads ForceDate, UserID, Account and
        /// IsprobationPost and puts the serial number at the front of each message.
        /// </summary>
        public bool CheckZhuanZheng(int TaskID)
        {
            DataTable dt = GetBPMTable("BPM_转正", TaskID);
            string userId = "", forceDateValue = "", accountValue = "", serialNum = "", probation = "";
            DateTime? forceDateTime = null;
            if (dt.Rows.Count == 0)
            {
                // No stored 转正 row means nothing to check, and the task passes.
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                forceDateValue = dt.Rows[0]["ForceDate"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                accountValue = dt.Rows[0]["Account"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
                probation = dt.Rows[0]["IsprobationPost"].ToString();
            }


            // The user must exist before the trial-post flag is honoured, the same order as the
            // form version.
            this.CheckUserIsExists(userId, accountValue);
            if (probation == "1")
            {
                return true;
            }
            // The same IsDifficulty 1 filter as the form version.
            string userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1) ";
            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用，不能转正！");
            }

            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                // A stored date that fails to parse is reported with the serial number.
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("流水号：" + serialNum + ",转正时间格式不正确！");
            }
            DataTable dt3 = new DataTable();
            string returlStr = "";
            if (forceDateValue != "")
            {
                // The change-date check compares against the latest change for this user or
                // account.
                returlStr = CheckUserDate(userId, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",转正时间小于最后一次变动时间，不能转正！");
                }
            }
            return true;
        }

        /// <summary>
        /// Transfer: the employee must have IsDifficulty 1 or 2 and a date no earlier than the last
        /// change. The headcount limit is applied only when the target department differs from the
        /// current one. The employee's own id is passed so they are not counted against the target.
        /// </summary>
        public bool CheckTransfer(XmlDocument doc, int TaskID)
        {
            // The transfer date is read from 调动日期, and the target department from
            // ToDepartFullName.
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_人员调动/调动日期");
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_人员调动/UserID");
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_人员调动/Account");
            XmlNode ToDepartFullName = doc.SelectSingleNode("XForm/FormData/BPM_人员调动/ToDepartFullName");
            string userIDValue = "";
            string accountValue = "";
            string forceDateValue = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            string DepID = "";
            // The target department is parsed like the hire form's: prefix removed, text before
            // the first '-' kept.
            if (ToDepartFullName != null)
            {
                DepID = ToDepartFullName.InnerText;
                string[] arr = DepID.Replace("ObtelixOU://", "").Split('-');
                DepID = arr[0].ToString();
            }
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            if (forceDate != null)
            {
                forceDateValue = forceDate.InnerText;
            }
            // The user must exist before any status or date check.
            this.CheckUserIsExists(userIDValue, accountValue);
            // IsDifficulty 1 or 2 is accepted here, wider than the confirmation check's 1.
            userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";

            DataTable dt = new DataTable();
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用或正常，不能进行变动！");
            }

            // A blank transfer date defaults to today.
            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("变动时间格式不正确！");
            }
            DataTable dt2 = new DataTable();
            if (forceDateValue != "")
            {
                // The same "-200" rule as elsewhere: the transfer date may not be earlier than the
                // user's latest change.
                string returlStr = CheckUserDate(userIDValue, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("变动时间小于最后一次变动时间，不能进行变动！");
                }
            }
            // dt is the employee's current row from the status query, so DepartmentID and UserID
            // come from it.
            if (dt.Rows.Count > 0 && DepID != "")
            {
                // For example, current 12 and target 12 skips the limit, while current 12 and
                // target 30 checks department 30 with this user excluded.
                if (dt.Rows[0]["DepartmentID"].ToString() != DepID)
                {
                    SystemParamValue spm = new SystemParamValue();
                    // Parameter 10400561 gates the limit, the same switch used by CheckJoin.
                    string IfLimitFixed = spm.getParamValue("10400561", "1");
                    if (IfLimitFixed == "1")
                    {
                        if (new SystemUsers().OverDeptFixed(DepID, dt.Rows[0]["UserID"].ToString()))
                        {
                            throw new Exception("当前部门定编人员已满，不能再新增员工！");
                        }
                    }
                }
            }
            // true means every transfer rule passed.
            return true;
        }


        /// <summary>
        /// Same rules as the XML transfer check, read from the stored row. DepartFullName holds the
        /// parsed department id by this point.
        /// </summary>
        public bool CheckTransfer(int TaskID)
        {
            // The stored row replaces the XML, and the same checks run in the same order.
            DataTable dt = GetBPMTable("BPM_人员调动", TaskID);
            string userId = "", forceDateValue = "", accountValue = "", serialNum = "", DepartFullName = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                forceDateValue = dt.Rows[0]["调动日期"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                accountValue = dt.Rows[0]["Account"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
                // ToDepartFullName is parsed in place, so afterwards DepartFullName holds a bare
                // id such as "30".
                DepartFullName = dt.Rows[0]["ToDepartFullName"].ToString();
                string[] arr = DepartFullName.Replace("ObtelixOU://", "").Split('-');
                DepartFullName = arr[0].ToString();
            }

            // Existence and status are checked with the stored UserID and Account.
            this.CheckUserIsExists(userId, accountValue);
            userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";
            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用或正常，不能进行变动！");
            }


            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("流水号：" + serialNum + ",变动时间格式不正确！");
            }
            DataTable dt3 = new DataTable();
            string returlStr = "";
            if (forceDateValue != "")
            {
                returlStr = CheckUserDate(userId, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",变动时间小于最后一次变动时间，不能进行变动！");
                }
            }
            // dt2 supplies the current department here, where the form version uses dt.
            if (dt2.Rows.Count > 0 && DepartFullName != "")
            {
                if (dt2.Rows[0]["DepartmentID"].ToString() != DepartFullName)
                {
                    SystemParamValue spm = new SystemParamValue();
                    string IfLimitFixed = spm.getParamValue("10400561", "1");
                    if (IfLimitFixed == "1")
                    {
                        // The employee's own UserID is passed, so they are not counted against the
                        // target department.
                        if (new SystemUsers().OverDeptFixed(DepartFullName, dt2.Rows[0]["UserID"].ToString()))
                        {
                            throw new Exception("当前部门定编人员已满，不能再新增员工！");
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appointment: the employee must exist and have IsDifficulty 1 or 2, and the date must
        /// parse and not precede the last change.
        /// </summary>
        public bool CheckAppoint(XmlDocument doc, int TaskID)
        {
            // Reads the appointment date, user id and account from the 人事任免 form node.
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_人事任免/ForceDate");
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_人事任免/UserID");
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_人事任免/Account");
            string userIDValue = "";
            string accountValue = "";
            string forceDateValue = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            if (forceDate != null)
            {
                forceDateValue = forceDate.InnerText;
            }
            // The same existence, status and date sequence as CheckTransfer, without the
            // department step.
            this.CheckUserIsExists(userIDValue, accountValue);
            // Accepts IsDifficulty 1 or 2, the same status set as transfers.
            userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";

            DataTable dt = new DataTable();
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用或正常，不能进行任免！");
            }
            // A blank appointment date defaults to today.
            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("变动时间格式不正确！");
            }
            DataTable dt2 = new DataTable();
            if (forceDateValue != "")
            {
                // "-200" means a later change record exists, and the appointment is refused.
                string returlStr = CheckUserDate(userIDValue, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("变动时间小于最后一次变动时间，不能进行任免！");
                }
            }
            return true;
        }


        /// <summary>
        /// Stored-row form of CheckAppoint. A task with no BPM_人事任免 row passes.
        /// </summary>
        public bool CheckAppoint(int TaskID)
        {
            DataTable dt = GetBPMTable("BPM_人事任免", TaskID);
            string userId = "", forceDateValue = "", accountValue = "", serialNum = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                // ForceDate, UserID, Account and SerialNum are the only stored columns used.
                forceDateValue = dt.Rows[0]["ForceDate"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                accountValue = dt.Rows[0]["Account"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
            }
            // Existence is checked before the status filter, so a missing user gets the existence
            // message.
            this.CheckUserIsExists(userId, accountValue);
            userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";


            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用或正常，不能进行任免！");
            }


            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("流水号：" + serialNum + ",变动时间格式不正确！");
            }
            DataTable dt3 = new DataTable();
            string returlStr = "";
            if (forceDateValue != "")
            {
                // The date check mirrors the form version, with a serial-number prefix on failure.
                returlStr = CheckUserDate(userId, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",变动时间小于最后一次变动时间，不能进行任免！");
                }
            }
            return true;
        }

        /// <summary>
        /// Salary change: the same status and date rules as an appointment, plus a required
        /// NewSalaryLevel. The empty-level check comes after the date parse, so a bad date is
        /// reported first.
        /// </summary>
        public bool CheckSalaryAdjust(XmlDocument doc, int TaskID)
        {
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_薪资调整/ForceDate");
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_薪资调整/UserID");
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_薪资调整/Account");
            // NewSalaryLevel is the extra field that the salary form adds over the appointment
            // form.
            XmlNode newSalaryLevel = doc.SelectSingleNode("XForm/FormData/BPM_薪资调整/NewSalaryLevel");
            string userIDValue = "";
            string accountValue = "";
            string forceDateValue = "";
            string userClause = "";
            string newSalaryLevelValue = "";
            DateTime? forceDateTime = null;
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            if (forceDate != null)
            {
                forceDateValue = forceDate.InnerText;
            }
            if (newSalaryLevel != null)
            {
                newSalaryLevelValue = newSalaryLevel.InnerText;
            }
            // The user must exist before the level or dates are considered.
            this.CheckUserIsExists(userIDValue, accountValue);

            // The status rule is the same IsDifficulty 1 or 2 as transfers and appointments.
            userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";
            DataTable dt = new DataTable();
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用或正常，不能进行！");
            }

            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("调薪时间格式不正确！");
            }
            if (newSalaryLevelValue == "")
            {
                throw new Exception("调整薪酬档级不能为空！");
            }
            DataTable dt2 = new DataTable();
            if (forceDateValue != "")
            {
                // The change-date rule is applied last, after the level check.
                string returlStr = CheckUserDate(userIDValue, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("调薪时间小于最后一次变动时间，不能变动！");
                }
            }
            return true;
        }


        /// <summary>
        /// Stored-row form of the salary check. NewSalaryLevel comes from the row, and its
        /// emptiness is checked after the date parse.
        /// </summary>
        public bool CheckSalaryAdjust(int TaskID)
        {
            DataTable dt = GetBPMTable("BPM_薪资调整", TaskID);
            string userId = "", forceDateValue = "", accountValue = "", serialNum = "";
            string userClause = "", newSalaryLevelValue = "";
            DateTime? forceDateTime = null;
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                forceDateValue = dt.Rows[0]["ForceDate"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                accountValue = dt.Rows[0]["Account"].ToString();
                // An empty stored level is refused with the serial number.
                newSalaryLevelValue = dt.Rows[0]["NewSalaryLevel"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
            }

            this.CheckUserIsExists(userId, accountValue);
            userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";
            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用或正常，不能进行！");
            }


            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("流水号：" + serialNum + ",调薪时间格式不正确！");
            }
            if (newSalaryLevelValue == "")
            {
                throw new Exception("流水号：" + serialNum + ",调整薪酬档级不能为空！");
            }
            DataTable dt3 = new DataTable();
            string returlStr = "";
            if (forceDateValue != "")
            {
                // The final date check uses the stored user and account.
                returlStr = CheckUserDate(userId, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",调薪时间小于最后一次变动时间，不能变动！");
                }
            }
            return true;
        }

        /// <summary>
        /// Leave or overtime form. The header row and every detail row each pass the same chain:
        /// the users exist; the start is not before the join date; the end is not before the leave
        /// date; the month is not already audited; then either conflict checks for a new request or
        /// record checks for a cancellation. Dates are normalised to yyyy-MM-dd before they go into
        /// SQL.
        /// </summary>
        public bool CheckQingJia(XmlDocument doc, int TaskID)
        {
            // Header fields are single nodes. Detail fields below are node lists with one entry
            // per detail row.
            XmlNode beginDate = doc.SelectSingleNode("XForm/FormData/BPM_请假单/开始日期");
            XmlNode endDate = doc.SelectSingleNode("XForm/FormData/BPM_请假单/结束日期");
            XmlNode leaveUserId = doc.SelectSingleNode("XForm/FormData/BPM_请假单/请假人UserID");
            XmlNode leaveAccount = doc.SelectSingleNode("XForm/FormData/BPM_请假单/请假人Account");
            XmlNode WorkCheckType = doc.SelectSingleNode("XForm/FormData/BPM_请假单/请休假类别ID");
            XmlNode CheckType = doc.SelectSingleNode("XForm/FormData/BPM_请假单/异常考勤类型ID");
            XmlNode isBack = doc.SelectSingleNode("XForm/FormData/BPM_请假单/是否为销假");
            // QTaskID and QingjiaID identify the original leave being cancelled. Only CheckBack
            // uses them.
            XmlNode TaskIDNode = doc.SelectSingleNode("XForm/FormData/BPM_请假单/QTaskID");
            XmlNode QingjiaIDNode = doc.SelectSingleNode("XForm/FormData/BPM_请假单/QingjiaID");
            XmlNode isSkip = doc.SelectSingleNode("XForm/FormData/BPM_请假单/是否跳过公休");
            // The detail lists are read by position, so the nth node of each list is taken as row
            // n.
            XmlNodeList leaveUserIdDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/请假人UserID");
            XmlNodeList leaveAccountDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/请假人Account");
            XmlNodeList beginDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/开始日期");
            XmlNodeList endDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/结束日期");
            XmlNodeList workCheckTypeDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/请休假类别ID");
            XmlNodeList checkTypeDetail = doc.SelectNodes("XForm/FormData/BPM_请假单_明细/异常考勤类型ID");
            // The cancellation and skip flags default to "0" when their nodes are missing.
            string isBackValue = "0";
            if (isBack != null)
            {
                isBackValue = isBack.InnerText;
            }
            string isSkipValue = "0";
            if (isSkip != null)
            {
                isSkipValue = isSkip.InnerText;
            }
            string beginDateValue = "";
            string endDateValue = "";
            string userClause = "";
            string userIDValue = "";
            string accountValue = "";
            string userIDValueDetail = "";
            string accountValueDetail = "";
            string workCheckTypeValue = "";
            string workCheckTypeValueD = "";
            string checkTypeValue = "";
            string checkTypeValueD = "";
            string beginDetailV = "";
            string endDetailV = "";
            DateTime? beginDateTime = null;
            DateTime? endDateTime = null;
            DateTime? beginDetailVs = null;
            DateTime? endDetailVs = null;


            // Both switches are read once per call, and the header and every detail row use them
            // alike.
            string Error_WorkCheck_Approved = new SystemParamValue().getParamValue("1040051342", "1");
            string Error_WorkCheck_ApprovedType = new SystemParamValue().getParamValue("1040051348", "1");

            if (leaveUserId != null)
            {
                userIDValue = leaveUserId.InnerText;
            }
            if (leaveAccount != null)
            {
                accountValue = leaveAccount.InnerText;
            }
            // SelectNodes never returns null, so the detail half of this test is always false. An
            // empty header user therefore still reaches the detail loop.
            if (userIDValue == "" && accountValue == "" && leaveUserIdDetail == null && leaveAccountDetail == null)
            {
                throw new Exception("员工不存在，请重新选择！");
            }
            if (userIDValue != "" || accountValue != "")
            {
                // UserID and Account can hold comma lists, and every listed person must exist.
                this.CheckMoreUserIsExists(userIDValue, accountValue);
            }
            if (CheckType != null)
            {
                checkTypeValue = CheckType.InnerText;
            }
            if (WorkCheckType != null)
            {
                workCheckTypeValue = WorkCheckType.InnerText;
            }
            string TaskIDValue = "";
            string QingjiaIDValue = "";
            if (TaskIDNode != null)
            {
                TaskIDValue = TaskIDNode.InnerText;
            }
            if (QingjiaIDNode != null)
            {
                QingjiaIDValue = QingjiaIDNode.InnerText;
            }
            // A missing begin node is allowed and skips the header checks, but a present empty one
            // throws.
            if (beginDate != null)
            {
                beginDateValue = beginDate.InnerText;
                if (beginDateValue == "")
                {
                    throw new Exception("开始时间不能为空！");
                }

                try
                {
                    beginDateTime = System.DateTime.Parse(beginDateValue);
                }
                catch
                {
                    throw new Exception("开始时间格式不正确！");
                }
                // Normalising after Parse turns a date such as one with single-digit month and day
                // into zero-padded yyyy-MM-dd for the SQL literals.
                beginDateValue = PublicFuction.CNullToDate(beginDateValue).ToString("yyyy-MM-dd");

            }
            if (endDate != null)
            {
                endDateValue = endDate.InnerText;
                if (endDateValue == "")
                {
                    throw new Exception("结束时间不能为空！");
                }
                try
                {
                    endDateTime = System.DateTime.Parse(endDateValue);
                }
                catch
                {
                    throw new Exception("结束时间格式不正确！");
                }
                // The end date is normalised the same way, so both ends share one format in the
                // queries.
                endDateValue = PublicFuction.CNullToDate(endDateValue).ToString("yyyy-MM-dd");
            }
            // The order check runs only when both dates were given.
            if (beginDateTime != null && endDateTime != null && beginDateTime > endDateTime)
            {
                throw new Exception("开始时间不能大于结束时间！");
            }
            DataTable dt = new DataTable();

            // All per-user checks on the header run only when a begin date is present. The
            // end-date checks also need an end date.
            if (beginDateValue != "")
            {
                if (userIDValue != "")
                {
                    // f_splitstr splits the comma list so each named user is tested. A Workdate
                    // later than the begin date means the leave starts before that user joined.
                    userClause += " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValue) + "',',')) " +
                        "AND A.Workdate >'" + beginDateValue + "'";
                }
                else
                {
                    userClause += " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValue) + "',',')) " +
                        "AND A.Workdate >'" + beginDateValue + "'";
                }
                // Any matching user rejects the whole form.
                dt = new SystemUsers().Query(userClause);
                if (dt.Rows.Count > 0)
                {
                    throw new Exception("开始时间小于员工的入职时间，不能发起流程！");
                }

                if (endDateValue != "")
                {
                    if (userIDValue != "")
                    {
                        // IsDifficulty 3 with Children before the end date matches a user whose
                        // leaving date, per the message, precedes the end of the leave.
                        userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValue) + "',',')) " +
                            "AND A.IsDifficulty=3 AND A.Children <'" + endDateValue + "'";
                    }
                    else
                    {
                        userClause = " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValue) + "',',')) " +
                            "AND A.IsDifficulty=3 AND A.Children <'" + endDateValue + "'";
                    }
                    dt = new SystemUsers().Query(userClause);
                    if (dt.Rows.Count > 0)
                    {
                        throw new Exception("员工已经离职，并且结束时间小于员工的离职时间，不能发起流程！");
                    }
                    // The audit check runs for both new requests and cancellations, before either
                    // branch below.
                    CheckAudit(userIDValue, accountValue, beginDateValue, endDateValue);
                    // Conflict checks run only for a new request ("是否为销假" not "1") with a leave
                    // type and no abnormal-attendance type. A cancellation instead checks that the
                    // original records exist.
                    if (isBackValue != "1" && checkTypeValue == "" && workCheckTypeValue != "")
                    {
                        #region 是否有冲突考勤记录

                        // CheckHoliday throws if the leave type is a holiday type and any day in
                        // the range is not a holiday.
                        CheckHoliday(workCheckTypeValue, beginDateValue, endDateValue);
                        if (userIDValue != "")
                        {
                            // Records carrying this task's own TaskID are left out of the conflict
                            // search. TaskID is an int, so the comparison is numeric.
                            userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValue) + "',',')) " +
                                "AND A.CheckDate <='" + endDateValue + "' AND A.CheckDate>='" + beginDateValue + "' AND A.TaskID <>" + TaskID;
                        }
                        else
                        {
                            // The account branch uses CheckDate <= end, as the UserID branch does.
                            // So by account, a conflict on the end date itself is also found.
                            userClause = " AND U.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValue) + "',',')) " +
                                "AND A.CheckDate <='" + endDateValue + "' AND A.CheckDate>='" + beginDateValue + "' AND A.TaskID <>" + TaskID;
                        }
                        // Parameter 1040051348 "1" means any existing leave or overtime conflicts.
                        // Any other value limits the conflict to the same leave type.
                        if (Error_WorkCheck_ApprovedType != "1")
                        {
                            // With the same-type rule, a sick-leave request would not clash with
                            // an annual-leave record on the same day.
                            userClause += " AND A.WorkCheckType='" + EscapeSql(workCheckTypeValue) + "'";
                        }
                        // Parameter 1040051342 (default "1") turns on both the saved-record
                        // conflict check and the running-workflow conflict check.
                        if (Error_WorkCheck_Approved == "1")
                        {
                            // HR_WorkCheck holds saved attendance rows. The join to System_Users
                            // serves the Account branch.
                            string sqlCheck = " Select top 1 1 \n" +
                                            "From HR_WorkCheck A WITH(NOLOCK) \n" +
                                            "Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID \n" +
                                            "where 1=1 \n" + userClause;
                            DataTable dtCheck = new DataTable();
                            DataSource.Query(sqlCheck, null, dtCheck);
                            if (dtCheck.Rows.Count > 0)
                            {
                                throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间已经存在请假或者加班，不能发起流程！");
                            }

                            DataTable dtCheckBack = new DataTable();
                            // The second search covers running leave workflows in the BPM tables
                            // rather than saved HR_WorkCheck rows.
                            dtCheckBack = GetRuningQingJia(beginDateValue, endDateValue, workCheckTypeValue, userIDValue, accountValue, TaskID);

                            if (dtCheckBack.Rows.Count > 0)
                            {
                                #region 提示流水号列表
                                string serialNum = "";
                                for (int i = 0; i < dtCheckBack.Rows.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        // Serial numbers are joined with commas for the message,
                                        // for example two conflicts give "A1,A2".
                                        serialNum += dtCheckBack.Rows[i]["SerialNum"].ToString();
                                    }
                                    else
                                    {
                                        serialNum += "," + dtCheckBack.Rows[i]["SerialNum"].ToString();
                                    }
                                }
                                #endregion

                                throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间已经存在正在走的请假或者加班流程(" + serialNum + "),不能发起流程！");
                            }
                        }
                        // The schedule check runs only when the form's 是否跳过公休 flag is "1".
                        if (isSkipValue == "1")
                        {
                            //取员工排班，判断是否排班
                            string returnStr = IsExistsUserWorkClass(userIDValue, accountValue, beginDateValue, endDateValue);

                            if (returnStr == "-100")
                            {
                                throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间内没有排班，不能发起流程！");
                            }
                            else
                            {
                                if (returnStr == "-200")
                                {
                                    throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间内全部为休息类排班，不能发起流程！");
                                }
                            }
                        }

                        #endregion
                    }
                    else if (isBackValue == "1")
                    {
                        // CheckBack receives the current task id as a string, plus the original
                        // task and leave ids.
                        CheckBack(userIDValue, accountValue, beginDateValue, endDateValue, TaskID.ToString(), TaskIDValue, QingjiaIDValue);
                    }
                }
            }
            // Detail values fall back to the header when blank. The index i is used on every
            // detail list, so each list must have a node per detail row or the indexer returns
            // null and InnerText throws. Detail user and type variables keep the previous row's
            // value if a later list is empty.
            if (beginDetail != null)
            {
                // The detail loop runs once per begin-date node. With no detail rows, beginDetail
                // is empty and nothing runs.
                for (int i = 0; i < beginDetail.Count; i++)
                {
                    // userClause is reset each row, so clauses do not pile up across rows.
                    userClause = "";
                    beginDetailV = beginDetail[i].InnerText;

                    if (leaveUserIdDetail != null && leaveUserIdDetail.Count > 0)
                    {
                        userIDValueDetail = leaveUserIdDetail[i].InnerText;
                    }
                    if (userIDValueDetail == "")
                    {
                        // A blank detail user inherits the header's user list.
                        userIDValueDetail = userIDValue;
                    }
                    if (leaveAccountDetail != null && leaveAccountDetail.Count > 0)
                    {
                        accountValueDetail = leaveAccountDetail[i].InnerText;
                    }
                    if (accountValueDetail == "")
                    {
                        accountValueDetail = accountValue;
                    }
                    if (userIDValueDetail != "" || accountValueDetail != "")
                    {
                        // Existence is checked only when some user id or account is available for
                        // the row.
                        this.CheckMoreUserIsExists(userIDValueDetail, accountValueDetail);
                    }

                    if (beginDetailV == "")
                    {
                        // Row numbers in the messages are 1-based.
                        throw new Exception("第" + (i + 1) + "行开始时间不能为空！");
                    }

                    try
                    {
                        beginDetailVs = System.DateTime.Parse(beginDetailV);
                    }
                    catch
                    {
                        throw new Exception("第" + (i + 1) + "行开始时间格式不正确！");
                    }
                    beginDetailV = PublicFuction.CNullToDate(beginDetailV).ToString("yyyy-MM-dd");
                    // SelectNodes never returns null, so this block always runs for each row.
                    if (endDetail != null)
                    {
                        endDetailV = endDetail[i].InnerText;
                        if (endDetailV == "")
                        {
                            throw new Exception("第" + (i + 1) + "行结束时间不能为空！");
                        }

                        try
                        {
                            endDetailVs = System.DateTime.Parse(endDetailV);
                        }
                        catch
                        {
                            throw new Exception("第" + (i + 1) + "行结束时间格式不正确！");
                        }
                        endDetailV = PublicFuction.CNullToDate(endDetailV).ToString("yyyy-MM-dd");
                        // A row whose begin is after its end is refused before any query runs for
                        // it.
                        if (beginDetailVs > endDetailVs)
                        {
                            throw new Exception("第" + (i + 1) + "行开始时间不能大于结束时间！");
                        }
                        // Unlike the header, the detail checks the leaving date before the join
                        // date.
                        if (userIDValueDetail != "")
                        {
                            userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValueDetail) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDetailV + "'";
                        }
                        else
                        {
                            userClause = " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValueDetail) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDetailV + "'";
                        }
                        dt = new SystemUsers().Query(userClause);
                        if (dt.Rows.Count > 0)
                        {
                            throw new Exception("员工已经离职，并且结束时间小于员工的离职时间，不能发起流程！");
                        }
                        if (userIDValueDetail != "")
                        {
                            userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValueDetail) + "',',')) " +
                                "AND A.Workdate >'" + beginDetailV + "'";
                        }
                        else
                        {
                            userClause = " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValueDetail) + "',',')) " +
                                "AND A.Workdate >'" + beginDetailV + "'";
                        }
                        DataTable dt2 = new DataTable();
                        // dt2 is a fresh table for the join-date check, so the earlier result in
                        // dt does not affect it.
                        dt2 = new SystemUsers().Query(userClause);
                        if (dt2.Rows.Count > 0)
                        {
                            throw new Exception("第" + (i + 1) + "行开始时间小于员工的入职时间，不能发起流程！");
                        }
                        if (checkTypeDetail != null && checkTypeDetail.Count > 0)
                        {
                            checkTypeValueD = checkTypeDetail[i].InnerText;
                        }
                        // The abnormal-attendance type inherits the header only when blank. A
                        // detail value of "0" counts as set, which skips the conflict checks for
                        // that row.
                        if (checkTypeValueD == "")
                        {
                            checkTypeValueD = checkTypeValue;
                        }
                        if (workCheckTypeDetail != null && workCheckTypeDetail.Count > 0)
                        {
                            workCheckTypeValueD = workCheckTypeDetail[i].InnerText;
                        }
                        // A detail leave type of "0" counts as unset and inherits the header type.
                        if (workCheckTypeValueD == "" || workCheckTypeValueD == "0")
                        {
                            // Only the leave type treats "0" as unset.
                            workCheckTypeValueD = workCheckTypeValue;
                        }

                        // Each detail row is audited with its own dates and users.
                        CheckAudit(userIDValueDetail, accountValueDetail, beginDetailV, endDetailV);

                        // The same new-request test as the header, evaluated with this row's
                        // resolved types.
                        if (isBackValue != "1" && checkTypeValueD == "" && workCheckTypeValueD != "")
                        {
                            #region 是否有冲突考勤记录

                            // Holiday types must cover only holidays within this row's range.
                            CheckHoliday(workCheckTypeValueD, beginDetailV, endDetailV);
                            if (userIDValueDetail != "")
                            {
                                userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userIDValueDetail) + "',',')) " +
                                    "AND A.CheckDate <='" + endDetailV + "' AND A.CheckDate>='" + beginDetailV + "' AND A.TaskID <>" + TaskID;
                            }
                            else
                            {
                                userClause = " AND U.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accountValueDetail) + "',',')) " +
                                    "AND A.CheckDate <='" + endDetailV + "' AND A.CheckDate>='" + beginDetailV + "' AND A.TaskID <>" + TaskID;
                            }
                            if (Error_WorkCheck_ApprovedType != "1")
                            {
                                // The row's own resolved leave type is used when the same-type
                                // rule is on.
                                userClause += " AND A.WorkCheckType='" + EscapeSql(workCheckTypeValueD) + "'";
                            }
                            if (Error_WorkCheck_Approved == "1")
                            {
                                string sqlCheck = " Select top 1 1 \n" +
                                                "From HR_WorkCheck A WITH(NOLOCK) \n" +
                                                "Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID \n" +
                                                "where 1=1 \n" + userClause;
                                DataTable dtCheck = new DataTable();
                                DataSource.Query(sqlCheck, null, dtCheck);
                                if (dtCheck.Rows.Count > 0)
                                {
                                    throw new Exception("第" + (i + 1) + "行员工在" + beginDetailV + "到" + endDetailV + "期间已经存在请假或者加班，不能发起流程！");
                                }

                                DataTable dtCheckBack = new DataTable();
                                // The running-workflow search is repeated per row with the row's
                                // dates and users.
                                dtCheckBack = GetRuningQingJia(beginDetailV, endDetailV, workCheckTypeValueD, userIDValueDetail, accountValueDetail, TaskID);
                                if (dtCheckBack.Rows.Count > 0)
                                {
                                    #region 提示流水号列表
                                    string serialNum = "";
                                    for (int d = 0; d < dtCheckBack.Rows.Count; d++)
                                    {
                                        if (d == 0)
                                        {
                                            serialNum += dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                        else
                                        {
                                            serialNum += "," + dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                    }
                                    #endregion

                                    throw new Exception("第" + (i + 1) + "行员工在" + beginDetailV + "到" + endDetailV + "期间已经存在正在走的请假或者加班流程(" + serialNum + ")，不能发起流程！");
                                }
                            }
                            if (isSkipValue == "1")
                            {
                                //取员工排班，判断是否排班
                                string returnStr = IsExistsUserWorkClass(userIDValueDetail, accountValueDetail, beginDetailV, endDetailV);

                                // These messages print the header dates, not the detail row's
                                // dates.
                                if (returnStr == "-100")
                                {
                                    // Both schedule messages print the header dates, as noted
                                    // above.
                                    throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间内没有排班，不能发起流程！");
                                }
                                else
                                {
                                    if (returnStr == "-200")
                                    {
                                        throw new Exception("员工在" + beginDateValue + "到" + endDateValue + "期间内全部为休息类排班，不能发起流程！");
                                    }
                                }
                            }

                            #endregion
                        }
                        else if (isBackValue == "1")
                        {
                            // A cancellation row checks that the original records exist for its
                            // own dates.
                            CheckBack(userIDValueDetail, accountValueDetail, beginDetailV, endDetailV, TaskID.ToString(), TaskIDValue, QingjiaIDValue);
                        }
                    }
                }
            }
            // true only after the header and every detail row passed.
            return true;
        }

        /// <summary>
        /// 节假日类考勤的日期必须都是法定节假日
        /// </summary>
        /// <param name="WorkCheckType">请休假类别ID</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <returns>通过返回true</returns>
        public bool CheckHoliday(string WorkCheckType, string BeginDate, string EndDate)
        {
            DataTable dt = new DataTable();
            // A null IsHoliday counts as 0, so only types flagged 1 lead to the day-by-day check.
            string sql = @"Select 1 From HR_WorkCheckType A WITH(NOLOCK) Where ISNULL(A.IsHoliday,0)=1 AND A.ID='" + EscapeSql(WorkCheckType) + "'";
            DataSource.Query(sql, null, dt);

            if (dt.Rows.Count == 0)
            {// 不是节假日天数
                // A type that is not a holiday type passes without looking at the dates.
                return true;
            }
            else
            {//只能申请法定节假日
                // Walks each day from BeginDate to EndDate inclusive. Every day must be in
                // HR_WorkDay with WorkTypeID above 1, or it throws. With end before begin, the
                // loop does nothing.
                for (DateTime i = PublicFuction.CNullToDate(BeginDate); PublicFuction.CNullToDate(i) <= PublicFuction.CNullToDate(EndDate); i = i.AddDays(1))
                {//循环日期
                    // i is a DateTime concatenated with its default ToString. The query relies on
                    // SQL Server parsing that culture-dependent text.
                    sql = "SELECT 1 FROM  dbo.HR_WorkDay A WITH(NOLOCK) Where A.WorkDate='" + i + "' AND A.WorkTypeID>1";
                    // One query runs per day. For a three-day range, three lookups run, and the
                    // first non-holiday day throws.
                    DataTable dt2 = new DataTable();
                    DataSource.Query(sql, null, dt2);
                    if (dt2.Rows.Count == 0)
                    {//该日期不是节假日
                        // The message shows the original BeginDate and EndDate strings, not the
                        // failing day.
                        throw new Exception("员工在" + BeginDate + "到" + EndDate + "期间内有不为法定节假日的考勤，不能发起节假日考勤的流程！");
                    }
                }
            }
            // Reached when the type is not a holiday type or every day in the range qualified.
            return true;
        }

        /// <summary>
        /// 是否有排班
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Account"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        public string IsExistsUserWorkClass(string UserID, string Account, string BeginDate, string EndDate)
        {
            // First pass: every day from BeginDate to EndDate needs at least one schedule row. The
            // first missing day returns "-100".
            for (DateTime i = PublicFuction.CNullToDate(BeginDate); PublicFuction.CNullToDate(i) <= PublicFuction.CNullToDate(EndDate); i = i.AddDays(1))
            {
                string sql = @"SELECT 1 FROM dbo.HR_UserWorkClass A WITH(NOLOCK) 
 INNER JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID 
 WHERE  A.WorkDate='" + i + "' ";
                // UserID is preferred. Account is used only when UserID is null or empty.
                if (!string.IsNullOrEmpty(UserID))
                {
                    sql += " AND B.UserID='" + EscapeSql(UserID) + "'";
                }
                else
                {
                    sql += " AND B.Account='" + EscapeSql(Account) + "'";
                }
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count == 0)
                {
                    // Returning at the first gap means later days are not examined.
                    return "-100";
                }
            }
            // Second pass: at least one scheduled day in the range must use a class whose TypeID
            // is 1 or 2, otherwise "-200". A missing class row counts as TypeID 0.
            string sqlclass = @"SELECT 1 FROM dbo.HR_UserWorkClass A WITH(NOLOCK) 
 INNER JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID 
 LEFT JOIN dbo.HR_WorkClass C WITH(NOLOCK) ON C.ID=A.ClassID 
 WHERE  A.WorkDate>='" + EscapeSql(BeginDate) + "' AND A.WorkDate<='" + EscapeSql(EndDate) + "' AND ISNULL(C.TypeID,0) IN(1,2)";
            if (!string.IsNullOrEmpty(UserID))
            {
                sqlclass += " AND B.UserID='" + EscapeSql(UserID) + "'";
            }
            else
            {
                sqlclass += " AND B.Account='" + EscapeSql(Account) + "'";
            }
            DataTable dtclass = new DataTable();
            DataSource.Query(sqlclass, null, dtclass);
            // No working-type class anywhere in the range gives "-200".
            if (dtclass.Rows.Count == 0)
            {
                return "-200";
            }
            // "100" means every day is scheduled and at least one is a working class.
            return "100";
        }

        /// <summary>
        /// 报审不通过
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Account"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        public bool CheckAudit(string UserID, string Account, string BeginDate, string EndDate)
        {
            // Finds audits with AuditStatus 5 or 6 whose closing month overlaps the range and
            // whose audited department list contains a department of one of the users.
            string sql = @"SELECT D.DepartmentName,A.AuditMonth FROM dbo.HR_WorkCheckAudit A WITH(NOLOCK) 
 LEFT JOIN HR_WorkCheckAuditList B WITH(NOLOCK) ON A.ID=B.AuditID
 INNER JOIN ( SELECT CloseMonth
 FROM dbo.HR_MonthClosing
 WHERE BeginDate<='" + EscapeSql(EndDate) + "' AND EndDate>='" + EscapeSql(BeginDate) + "'" +//自然月交叉日期的属于起始月
 @" ) C ON A.CurrAuditMonth=C.CloseMonth 
 LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON B.DepartmentID=U.DepartmentID 
 LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON A.TrialDepartmentID=D.DepartmentID 
 WHERE A.AuditStatus IN(5,6) " + //已经审核的
 @" ";
            // UserID is preferred when given. Otherwise the account list is matched.
            if (UserID != "")
            {
                // The filter is on U, the users in the listed departments, so a match means the
                // user's current department is in an audited list.
                sql += @" AND  U.UserID IN(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(UserID) + "',',')) \n";
            }
            else
            {
                sql += @" AND  U.Account IN(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(Account) + "',',')) \n";
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the first row is reported, with its department name and audit month as
                // yyyy-MM-dd.
                string Dep = dt.Rows[0]["DepartmentName"].ToString();
                string AuditMonth = PublicFuction.CNullToDate(dt.Rows[0]["AuditMonth"]).ToString("yyyy-MM-dd");
                throw new Exception(Dep + "等部门" + AuditMonth + "已经报审,不能发起！");

            }

            // No overlapping audited month for these users lets the request continue.
            return true;

        }

        /// <summary>
        /// Runs only when a QingjiaID other than "0" is given. First, no other Running cancellation
        /// may exist for the same leave record. Then every day in the range must have an
        /// HR_WorkCheck row under the original task QTaskID.
        /// </summary>
        public bool CheckBack(string UserID, string Account, string BeginDate, string EndDate, string TaskID, string QTaskID, string QingjiaID)
        {
            string sql = "";
            // An empty QingjiaID or "0" skips both checks and returns true.
            if (QingjiaID != "" && QingjiaID != "0")
            {//验证重复销假
                // Values are escaped twice because they pass through two quote levels: once into
                // @sql, and again when exec runs @sql.
                sql = @"Declare @BPMDB	varchar(200) 
Declare @sql	varchar(4000) 
 Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2  
 Select @sql= 'SELECT 1 FROM HR_BPM_WorkCheckBackQingjia A WITH(NOLOCK) 
 INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State=''Running''
 WHERE A.QingjiaID=''" + EscapeSql(EscapeSql(QingjiaID)) + "'' \n";
                // The current cancellation task is left out of the duplicate search when it has an
                // id.
                if (TaskID != "" && TaskID != "0")
                {
                    sql += " AND A.TaskID <> ''" + EscapeSql(EscapeSql(TaskID)) + "''";
                }
                // The appended quote closes the @sql literal before EXEC runs it.
                sql += "'EXEC(@sql)";
                DataTable dt = new DataTable();
                // Any row means another cancellation is already running for the same leave record.
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    throw new Exception("对应的请假或加班记录已经存在正在走的销假或者销加班流程,不能重复发起！");
                }

                //验证对应的请假或加班记录
                for (DateTime i = PublicFuction.CNullToDate(BeginDate); PublicFuction.CNullToDate(i) <= PublicFuction.CNullToDate(EndDate); i = i.AddDays(1))
                {//循环开始日期到结束日期的员工请假或加班记录，必须存在
                    sql = "SELECT 1 FROM dbo.HR_WorkCheck A WITH(NOLOCK) LEFT JOIN dbo.System_Users B WITH(NOLOCK) ON A.UserID=B.UserID \n" +
                        "Where A.CheckDate='" + PublicFuction.CNullToDate(i).ToString("yyyy-MM-dd") + "'\n" +
                        "AND A.TaskID='" + EscapeSql(QTaskID) + "'\n";
                    // UserID is preferred. Otherwise the accounts are matched through
                    // System_Users.
                    if (UserID != "")
                    {
                        sql += " AND A.UserID in(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(UserID) + "',',')) \n";
                    }
                    else
                    {
                        sql += " AND B.Account in(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(Account) + "',',')) \n";
                    }
                    DataTable dt2 = new DataTable();
                    DataSource.Query(sql, null, dt2);
                    if (dt2.Rows.Count == 0)
                    {//该日期不存在请假或加班记录
                        // The first day without a matching record stops the loop.
                        throw new Exception("对应的请假或加班记录不存在,不能发起！");
                    }
                }
            }
            // true when no QingjiaID was given or every check passed.
            return true;
        }

        /// <summary>
        /// Batch form of CheckQingJia: the header checks run only when the header names a user.
        /// Then every stored detail row is checked, inheriting the header user and types when
        /// blank.
        /// </summary>
        public bool CheckQingJia(int TaskID)
        {
            // The stored header row replaces the form XML. Detail rows are loaded separately
            // further down.
            DataTable dt = GetBPMTable("BPM_请假单", TaskID);
            string userId = "", accounts = "", beginDateValue = "", endDateValue = "", serialNum = "";
            string userClause = "";
            DateTime? beginDateTime = null;
            DateTime? endDateTime = null;
            string isBack = "0";
            string isSkip = "0";
            string TaskIDValue = "";
            string QingjiaIDValue = "";

            string WorkCheckTypeID = "";
            string WorkCheckTypeIDDtl = "";
            string CheckTypeID = "";
            string CheckTypeIDDtl = "";

            // Both switches are read before the empty check, with the same defaults as the form
            // version.
            string Error_WorkCheck_Approved = new SystemParamValue().getParamValue("1040051342", "1");
            string Error_WorkCheck_ApprovedType = new SystemParamValue().getParamValue("1040051348", "1");
            if (dt.Rows.Count == 0)
            {
                // No stored header means the task passes without checking details.
                return true;
            }
            if (dt.Rows.Count > 0)
            {

                beginDateValue = dt.Rows[0]["开始日期"].ToString();
                endDateValue = dt.Rows[0]["结束日期"].ToString();
                userId = dt.Rows[0]["请假人UserID"].ToString();
                accounts = dt.Rows[0]["请假人Account"].ToString();
                isBack = dt.Rows[0]["是否为销假"].ToString();
                WorkCheckTypeID = dt.Rows[0]["请休假类别ID"].ToString();
                CheckTypeID = dt.Rows[0]["异常考勤类型ID"].ToString();
                isSkip = dt.Rows[0]["是否跳过公休"].ToString();
                TaskIDValue = dt.Rows[0]["QTaskID"].ToString();
                QingjiaIDValue = dt.Rows[0]["QingjiaID"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
            }
            // Header checks run only when the header names a user. Empty begin or end dates just
            // skip the checks that need them.
            if (userId != "" || accounts != "")
            {
                this.CheckMoreUserIsExists(userId, accounts);
                if (beginDateValue != "")
                {
                    // A stored date that fails to parse is reported with the serial number.
                    try
                    {
                        beginDateTime = System.DateTime.Parse(beginDateValue);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + serialNum + ",开始时间格式不正确！");
                    }
                }
                if (endDateValue != "")
                {
                    try
                    {
                        endDateTime = System.DateTime.Parse(endDateValue);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + serialNum + ",结束时间格式不正确！");
                    }
                }
                // The order check needs both dates to be present.
                if (beginDateTime != null && endDateTime != null && beginDateTime > endDateTime)
                {
                    throw new Exception("流水号：" + serialNum + ",开始时间不能大于结束时间！");
                }
                DataTable dt2 = new DataTable();

                if (beginDateValue != "")
                {
                    if (userId != "")
                    {
                        userClause += " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userId) + "',',')) " +
                            "AND A.Workdate >'" + EscapeSql(beginDateValue) + "'";
                    }
                    else
                    {
                        userClause += " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accounts) + "',',')) " +
                            "AND A.Workdate >'" + EscapeSql(beginDateValue) + "'";
                    }
                    // The join-date check matches the form version's header check.
                    dt2 = new SystemUsers().Query(userClause);
                    if (dt2.Rows.Count > 0)
                    {
                        throw new Exception("流水号：" + serialNum + ",开始时间小于员工的入职时间，不能发起流程！");
                    }
                    if (endDateValue != "")
                    {
                        // Only the end date is normalised here; the begin date goes into SQL as
                        // stored.
                        endDateValue = PublicFuction.CNullToDate(endDateValue).ToString("yyyy-MM-dd");
                        // The end date used below is the normalised one.
                        if (userId != "")
                        {
                            userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userId) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDateValue + "'";
                        }
                        else
                        {
                            userClause = " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accounts) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDateValue + "'";
                        }
                        DataTable dt3 = new DataTable();
                        dt3 = new SystemUsers().Query(userClause);
                        if (dt3.Rows.Count > 0)
                        {
                            throw new Exception("流水号：" + serialNum + ",员工已经离职，并且结束时间小于员工的离职时间，不能发起流程！");
                        }

                        // The audit check uses the raw begin date and the normalised end date.
                        CheckAudit(userId, accounts, beginDateValue, endDateValue);
                        // The new-request test is the same as in the form version: not a
                        // cancellation, no abnormal type, a leave type set.
                        if (isBack != "1" && CheckTypeID == "" && WorkCheckTypeID != "")
                        {
                            #region 是否有冲突考勤记录

                            CheckHoliday(WorkCheckTypeID, beginDateValue, endDateValue);
                            if (userId != "")
                            {
                                userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userId) + "',',')) " +
                                    "AND A.CheckDate <='" + endDateValue + "' AND A.CheckDate>='" + EscapeSql(beginDateValue) + "' AND A.TaskID <>" + TaskID;
                            }
                            else
                            {
                                userClause = " AND U.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(accounts) + "',',')) " +
                                    "AND A.CheckDate <='" + endDateValue + "' AND A.CheckDate>='" + EscapeSql(beginDateValue) + "' AND A.TaskID <>" + TaskID;
                            }
                            if (Error_WorkCheck_ApprovedType != "1")
                            {
                                userClause += " AND A.WorkCheckType='" + EscapeSql(WorkCheckTypeID) + "'";
                            }
                            // Parameter 1040051342 gates both conflict searches.
                            if (Error_WorkCheck_Approved == "1")
                            {
                                string sqlCheck = " Select top 1 1 \n" +
                                                "From HR_WorkCheck A WITH(NOLOCK) \n" +
                                                "Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID \n" +
                                                "where 1=1 \n" + userClause;
                                DataTable dtCheck = new DataTable();
                                DataSource.Query(sqlCheck, null, dtCheck);
                                if (dtCheck.Rows.Count > 0)
                                {
                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间已经存在请假或者加班，不能发起流程！");
                                }

                                DataTable dtCheckBack = new DataTable();
                                // Running workflows other than this task that overlap these dates
                                // are collected.
                                dtCheckBack = GetRuningQingJia(beginDateValue, endDateValue, WorkCheckTypeID, userId, accounts, TaskID);

                                if (dtCheckBack.Rows.Count > 0)
                                {
                                    #region 提示流水号列表
                                    string serialNum2 = "";
                                    for (int d = 0; d < dtCheckBack.Rows.Count; d++)
                                    {
                                        if (d == 0)
                                        {
                                            serialNum2 += dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                        else
                                        {
                                            serialNum2 += "," + dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                    }
                                    #endregion

                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间已经存在正在走的请假或者加班流程(" + serialNum2 + ")，不能发起流程！");
                                }
                            }
                            // The schedule check applies only when the skip flag is "1".
                            if (isSkip == "1")
                            {
                                //取员工排班，判断是否排班
                                string returnStr = IsExistsUserWorkClass(userId, accounts, beginDateValue, endDateValue);

                                if (returnStr == "-100")
                                {
                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间内没有排班，不能发起流程！");
                                }
                                else
                                {
                                    if (returnStr == "-200")
                                    {
                                        throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间内全部为休息类排班，不能发起流程！");
                                    }
                                }
                            }

                            #endregion
                        }
                        else if (isBack == "1")
                        {
                            // A cancellation verifies that the original leave records exist.
                            CheckBack(userId, accounts, beginDateValue, endDateValue, TaskID.ToString(), TaskIDValue, QingjiaIDValue);
                        }
                    }
                }
            }

            // Detail rows are loaded and checked even when the header had no user.
            DataTable dtDetail = GetBPMTable("BPM_请假单_明细", TaskID);
            string userDtlUserId = "", userDtlAccounts = "",
                beginDateValueDtl = "", endDateValueDtl = "";
            DateTime? beginDateTimeDtl = null;
            DateTime? endDateTimeDtl = null;
            // With no detail rows, nothing further runs.
            if (dtDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    // Each detail row's own values are read first, then inherit from the header
                    // where blank.
                    userDtlUserId = dtDetail.Rows[i]["请假人UserID"].ToString();
                    userDtlAccounts = dtDetail.Rows[i]["请假人Account"].ToString();
                    WorkCheckTypeIDDtl = dtDetail.Rows[i]["请休假类别ID"].ToString();
                    CheckTypeIDDtl = dtDetail.Rows[i]["异常考勤类型ID"].ToString();
                    // A detail row with no user of its own, on a header with no user, is rejected.
                    // Otherwise blanks inherit the header user.
                    if (userDtlUserId == "" && userDtlAccounts == "" && userId == "" && accounts == "")
                    {
                        throw new Exception("流水号：" + serialNum + ",员工不存在，不能提交！");
                    }
                    else
                    {
                        if (userDtlUserId == "")
                        {
                            userDtlUserId = userId;
                        }
                        if (userDtlAccounts == "")
                        {
                            userDtlAccounts = accounts;
                        }
                        this.CheckMoreUserIsExists(userDtlUserId, userDtlAccounts);
                    }
                    // Here both type fields treat "0" as unset, unlike the form version, where an
                    // abnormal type of "0" is kept.
                    if (WorkCheckTypeIDDtl == "" || WorkCheckTypeIDDtl == "0")
                    {
                        WorkCheckTypeIDDtl = WorkCheckTypeID;
                    }
                    if (CheckTypeIDDtl == "" || CheckTypeIDDtl == "0")
                    {
                        CheckTypeIDDtl = CheckTypeID;
                    }
                    // Detail dates are required, unlike the header dates in this method.
                    beginDateValueDtl = dtDetail.Rows[i]["开始日期"].ToString();
                    if (beginDateValueDtl == "")
                    {
                        throw new Exception("流水号：" + serialNum + ",第" + (i + 1) + "行开始时间不能为空！");
                    }
                    try
                    {
                        beginDateTimeDtl = System.DateTime.Parse(beginDateValueDtl);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + serialNum + ",第" + (i + 1) + "行开始时间格式不正确！");
                    }
                    beginDateValueDtl = PublicFuction.CNullToDate(beginDateValueDtl).ToString("yyyy-MM-dd");
                    endDateValueDtl = dtDetail.Rows[i]["结束日期"].ToString();
                    if (endDateValueDtl == "")
                    {
                        throw new Exception("流水号：" + serialNum + ",第" + (i + 1) + "行结束时间格式不能为空！");
                    }
                    try
                    {
                        endDateTimeDtl = System.DateTime.Parse(endDateValueDtl);
                    }
                    catch
                    {
                        throw new Exception("流水号：" + serialNum + ",第" + (i + 1) + "行结束时间格式不正确！");
                    }
                    // Both detail dates are normalised to yyyy-MM-dd before any query.
                    endDateValueDtl = PublicFuction.CNullToDate(endDateValueDtl).ToString("yyyy-MM-dd");
                    if (beginDateTimeDtl > endDateTimeDtl)
                    {
                        throw new Exception("流水号：" + serialNum + ",第" + (i + 1) + "行开始时间不能大于结束时间！");

                    }
                    // userClause is reset per row, so clauses do not accumulate across rows.
                    userClause = "";
                    if (userDtlUserId != "")
                    {
                        userClause += " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlUserId) + "',',')) " +
                            "AND A.Workdate >'" + beginDateValueDtl + "'";
                    }
                    else
                    {
                        userClause += " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlAccounts) + "',',')) " +
                            "AND A.Workdate >'" + beginDateValueDtl + "'";
                    }
                    DataTable dt2 = new DataTable();
                    dt2 = new SystemUsers().Query(userClause);
                    if (dt2.Rows.Count > 0)
                    {
                        throw new Exception("流水号：" + serialNum + ",开始时间小于员工的入职时间，不能发起流程！");
                    }
                    // This is always true here, because a blank end date threw above.
                    if (endDateValueDtl != "")
                    {
                        if (userDtlUserId != "")
                        {
                            userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlUserId) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDateValueDtl + "'";
                        }
                        else
                        {
                            userClause = " AND A.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlAccounts) + "',',')) " +
                                "AND A.IsDifficulty=3 AND A.Children <'" + endDateValueDtl + "'";
                        }
                        DataTable dt3 = new DataTable();
                        dt3 = new SystemUsers().Query(userClause);
                        if (dt3.Rows.Count > 0)
                        {
                            throw new Exception("流水号：" + serialNum + ",员工已经离职，并且结束时间小于员工的离职时间，不能发起流程！");
                        }
                        // Each detail row is audited with its normalised dates.
                        CheckAudit(userDtlUserId, userDtlAccounts, beginDateValueDtl, endDateValueDtl);
                        if (isBack != "1" && CheckTypeIDDtl == "" && WorkCheckTypeIDDtl != "")
                        {
                            #region 是否有冲突考勤记录

                            CheckHoliday(WorkCheckTypeIDDtl, beginDateValueDtl, endDateValueDtl);
                            if (userDtlUserId != "")
                            {
                                userClause = " AND A.UserID in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlUserId) + "',',')) " +
                                    "AND A.CheckDate <='" + endDateValueDtl + "' AND A.CheckDate>='" + beginDateValueDtl + "' AND A.TaskID <>" + TaskID;
                            }
                            else
                            {
                                userClause = " AND U.Account in (SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(userDtlAccounts) + "',',')) " +
                                    "AND A.CheckDate <='" + endDateValueDtl + "' AND A.CheckDate>='" + beginDateValueDtl + "' AND A.TaskID <>" + TaskID;
                            }
                            if (Error_WorkCheck_ApprovedType != "1")
                            {
                                userClause += " AND A.WorkCheckType='" + EscapeSql(WorkCheckTypeIDDtl) + "'";
                            }
                            if (Error_WorkCheck_Approved == "1")
                            {
                                string sqlCheck = " Select top 1 1 \n" +
                                                "From HR_WorkCheck A WITH(NOLOCK) \n" +
                                                "Left Join System_Users U WITH(NOLOCK) ON A.UserID=U.UserID \n" +
                                                "where 1=1 \n" + userClause;
                                DataTable dtCheck = new DataTable();
                                DataSource.Query(sqlCheck, null, dtCheck);
                                if (dtCheck.Rows.Count > 0)
                                {
                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValueDtl + "到" + endDateValueDtl + "期间已经存在请假或者加班，不能发起流程！");
                                }

                                DataTable dtCheckBack = new DataTable();
                                // The running-workflow search uses the row's resolved leave type.
                                dtCheckBack = GetRuningQingJia(beginDateValueDtl, endDateValueDtl, WorkCheckTypeIDDtl, userDtlUserId, userDtlAccounts, TaskID);

                                if (dtCheckBack.Rows.Count > 0)
                                {
                                    #region 提示流水号列表
                                    string serialNum2 = "";
                                    for (int d = 0; d < dtCheckBack.Rows.Count; d++)
                                    {
                                        if (d == 0)
                                        {
                                            serialNum2 += dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                        else
                                        {
                                            serialNum2 += "," + dtCheckBack.Rows[d]["SerialNum"].ToString();
                                        }
                                    }
                                    #endregion

                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValueDtl + "到" + endDateValueDtl + "期间已经存在正在走的请假或者加班流程(" + serialNum2 + "),不能发起流程！");
                                }
                            }
                            if (isSkip == "1")
                            {
                                //取员工排班，判断是否排班
                                string returnStr = IsExistsUserWorkClass(userDtlUserId, userDtlAccounts, beginDateValueDtl, endDateValueDtl);

                                if (returnStr == "-100")
                                {
                                    // These two schedule messages print the header dates.
                                    throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间内没有排班，不能发起流程！");
                                }
                                else
                                {
                                    if (returnStr == "-200")
                                    {
                                        throw new Exception("流水号：" + serialNum + ",员工在" + beginDateValue + "到" + endDateValue + "期间内全部为休息类排班，不能发起流程！");
                                    }
                                }
                            }
                            #endregion

                        }
                        else if (isBack == "1")
                        {
                            // A cancellation row checks its own dates against the original task.
                            CheckBack(userDtlUserId, userDtlAccounts, beginDateValueDtl, endDateValueDtl, TaskID.ToString(), TaskIDValue, QingjiaIDValue);
                        }
                    }
                }

            }

            // true when the header and every detail row passed.
            return true;
        }

        /// <summary>
        /// Collects running (not cancellation) leave tasks, other than TaskID, whose dates overlap
        /// the range. It uses three sources: header rows, detail rows falling back to header users,
        /// and headers whose detail rows overlap. Each comma-separated user list is split by a
        /// recursive CTE, and the distinct SerialNums touching the given users are returned.
        /// </summary>
        public DataTable GetRuningQingJia(string BeginDate, string EndDate, string WorkCheckTypeID, string UserID, string Account, int TaskID)
        {

            // Parameter 1040051348 is read again here, so the type filter on the first two queries
            // follows the same setting as the caller.
            string Error_WorkCheck_ApprovedType = new SystemParamValue().getParamValue("1040051348", "1");
            // Escaped twice because these values sit inside @Sql, which is itself a quoted literal
            // in the outer batch.
            string beginDateSql = EscapeSql(EscapeSql(BeginDate));
            // The end date is escaped the same way as the begin date.
            string endDateSql = EscapeSql(EscapeSql(EndDate));
            // The leave type is escaped for the same two quote levels.
            string workCheckTypeSql = EscapeSql(EscapeSql(WorkCheckTypeID));

            // @Temp_Users collects the user list, account list and serial number from each of the
            // three queries before splitting.
            string sql = "Declare @Temp_Users Table(Users Varchar(1000),Accounts Varchar(1000),SerialNum Varchar(100)) \n" +
            "Declare @BPMDB	varchar(200) \n Declare @Sql	varchar(max) \n Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2  \n" +
            " SELECT @Sql='SELECT A.请假人UserID,A.请假人Account,B.SerialNum  \n" +
                                " FROM '+@BPMDB+'..BPM_请假单 A WITH(NOLOCK)  \n" +
                                " INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'')  \n" +
                                " WHERE A.开始日期 <=''" + endDateSql + "'' AND A.结束日期>=''" + beginDateSql + "''";
            // When the parameter is not "1", only running leaves of the same type count as
            // overlapping.
            if (Error_WorkCheck_ApprovedType != "1")
            {
                sql += " AND ISNULL(A.请休假类别ID,'''')=''" + workCheckTypeSql + "''";
            }
            // Cancellation tasks are left out by 是否为销假 <> 1, with null counted as 0. This task is
            // left out by its id.
            sql += " AND isnull(A.是否为销假,0) <>1 AND A.TaskID<>" + TaskID + "' \n" +
                "Insert Into  @Temp_Users(Users,Accounts,SerialNum) exec(@Sql) \n" +
            " Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2  \n" +
            " SELECT @Sql='SELECT ISNULL(A.请假人UserID,C.请假人UserID),ISNULL(A.请假人Account,C.请假人Account),B.SerialNum  \n" +
                                " FROM '+@BPMDB+'..BPM_请假单_明细 A WITH(NOLOCK)  \n" +
                                " INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'')  \n" +
            " LEFT JOIN '+@BPMDB+'..BPM_请假单 C WITH(NOLOCK) ON A.TaskID=C.TaskID  \n" +
                                " WHERE A.开始日期 <=''" + endDateSql + "'' AND A.结束日期>=''" + beginDateSql + "''";

            // The detail query applies the same optional type filter to the detail row's own type.
            if (Error_WorkCheck_ApprovedType != "1")
            {
                sql += " AND ISNULL(A.请休假类别ID,'''')=''" + workCheckTypeSql + "''";
            }
            // The second query reads the cancellation flag from the header C, because the detail
            // row has none.
            sql += "  AND isnull(C.是否为销假,0) <>1 AND A.TaskID<>" + TaskID + "' \n" +
            "Insert Into  @Temp_Users(Users,Accounts,SerialNum) exec(@Sql) \n" +
            " Select @BPMDB=ParamValue From System_ParamValue WITH(NOLOCK) where ParamTypeID='100801' and ParamValueID=2  \n" +
            " SELECT @Sql='SELECT ISNULL(A.请假人UserID,C.请假人UserID),ISNULL(A.请假人Account,C.请假人Account),B.SerialNum  \n" +
                                " FROM '+@BPMDB+'..BPM_请假单 A WITH(NOLOCK)  \n" +
                                " INNER JOIN '+@BPMDB+'..BPMInstTasks B WITH(NOLOCK) ON A.TaskID=B.TaskID AND B.State IN(''Running'')  \n" +
            " LEFT JOIN '+@BPMDB+'..BPM_请假单_明细 C WITH(NOLOCK) ON A.TaskID=C.TaskID  \n" +
                                " WHERE C.开始日期 <=''" + endDateSql + "'' AND C.结束日期>=''" + beginDateSql + "''" +
                                " AND ISNULL(A.请休假类别ID,'''')=''" + workCheckTypeSql + "''";
            // The third query filters by leave type whatever the parameter says, unlike the first
            // two.
            sql += " AND isnull(A.是否为销假,0) <>1 AND A.TaskID<>" + TaskID + "' \n" +
                "Insert Into  @Temp_Users(Users,Accounts,SerialNum) exec(@Sql) \n";

            // UserID is matched when given, otherwise Account. Only the chosen column is split.
            if (UserID != "")
            {
                // The recursive CTE peels one item per step. For "12,34" it yields "12" then "34".
                // SQL Server's default limit of 100 recursion levels caps how many ids one row can
                // hold.
                sql += ";with CUsers as  \n" +
                " ( \n" +
                "    SELECT  UserID=cast(left(Users,charindex(',',Users+',')-1) as nvarchar(max)), \n" +
                "    Split=cast(stuff(Users+',',1,charindex(',',Users+','),'') as nvarchar(max)),SerialNum=SerialNum  \n" +
                "    FROM @Temp_Users  \n" +
                "    union all  \n" +
                "    select UserID=cast(left(Split,charindex(',',Split)-1) as nvarchar(max)), \n" +
                "    Split= cast(stuff(Split,1,charindex(',',Split),'') as nvarchar(max)),SerialNum=SerialNum \n" +
                "    from CUsers where Split>'' \n" +
                "  )  select DISTINCT SerialNum from  CUsers A \n" +
                " Where A.UserID in(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(UserID) + "',',')) ";
            }
            else
            {
                // The account CTE splits the Accounts column the same way the user CTE splits
                // Users.
                sql += ";with CUsers as  \n" +
                " ( \n" +
                "    SELECT  Account=cast(left(Accounts,charindex(',',Accounts+',')-1) as nvarchar(max)), \n" +
                "    Split=cast(stuff(Accounts+',',1,charindex(',',Accounts+','),'') as nvarchar(max)),SerialNum=SerialNum  \n" +
                "    FROM @Temp_Users  \n" +
                "    union all  \n" +
                "    select Account=cast(left(Split,charindex(',',Split)-1) as nvarchar(max)), \n" +
                "    Split= cast(stuff(Split,1,charindex(',',Split),'') as nvarchar(max)),SerialNum=SerialNum \n" +
                "    from CUsers where Split>'' \n" +
                "  )  select DISTINCT SerialNum from  CUsers A \n" +
                " Where A.Account in(SELECT F1 FROM dbo.f_splitstr('" + EscapeSql(Account) + "',',')) ";
            }
            DataTable dtCheckBack = new DataTable();
            // The whole batch runs as one Query, and its final SELECT gives the returned table.
            DataSource.Query(sql, null, dtCheckBack);
            // Callers only read SerialNum from the rows.
            return dtCheckBack;
        }


        /// <summary>
        /// Resignation: the employee named by UserID or DraftAccount must have IsDifficulty 1 or 2.
        /// The date, defaulting to today, must parse and not precede the last change.
        /// </summary>
        public bool CheckFire(XmlDocument doc)
        {
            XmlNode forceDate = doc.SelectSingleNode("XForm/FormData/BPM_离职/离职日期");
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_离职/UserID");
            // The account comes from DraftAccount, not from an Account node as in the other forms.
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_离职/DraftAccount");
            string userIDValue = "";
            string accountValue = "";
            string forceDateValue = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            if (forceDate != null)
            {
                forceDateValue = forceDate.InnerText;
            }
            // The user must exist before the status check.
            this.CheckUserIsExists(userIDValue, accountValue);
            // Only employees with IsDifficulty 1 or 2 can resign.
            userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";

            DataTable dt = new DataTable();
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用或正常，不能离职！");
            }

            if (forceDateValue == "")
            {
                // A blank resignation date defaults to today.
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("离职时间格式不正确！");
            }
            DataTable dt2 = new DataTable();
            if (forceDateValue != "")
            {
                // A resignation dated before the latest change is refused.
                string returlStr = CheckUserDate(userIDValue, accountValue, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("离职时间小于最后一次变动时间，不能离职！");
                }
            }
            return true;
        }


        /// <summary>
        /// Stored-row form of CheckFire. It reads 离职日期, UserID and DraftAccount.
        /// </summary>
        public bool CheckFire(int TaskID)
        {
            DataTable dt = GetBPMTable("BPM_离职", TaskID);
            string userId = "", forceDateValue = "", accounts = "", serialNum = "";
            string userClause = "";
            DateTime? forceDateTime = null;
            if (dt.Rows.Count == 0)
            {
                // No stored resignation row means nothing to check.
                return true;
            }
            if (dt.Rows.Count > 0)
            {
                forceDateValue = dt.Rows[0]["离职日期"].ToString();
                userId = dt.Rows[0]["UserID"].ToString();
                accounts = dt.Rows[0]["DraftAccount"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
            }
            // Existence comes first, then status, then the date checks.
            this.CheckUserIsExists(userId, accounts);
            userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accounts) + "') AND A.IsDifficulty in(1,2) ";
            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用或正常，不能离职！");
            }


            if (forceDateValue == "")
            {
                forceDateValue = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                forceDateTime = System.DateTime.Parse(forceDateValue);
            }
            catch
            {
                throw new Exception("流水号：" + serialNum + ",离职时间格式不正确！");
            }
            DataTable dt3 = new DataTable();
            string returlStr = "";
            if (forceDateValue != "")
            {
                // The change-date check uses the stored user and account.
                returlStr = CheckUserDate(userId, accounts, forceDateValue);
                if (returlStr == "-200")
                {
                    throw new Exception("流水号：" + serialNum + ",离职时间小于最后一次变动时间，不能离职！");
                }
            }
            return true;
        }

        /// <summary>
        /// The trial-post form needs an existing employee with IsDifficulty 1 or 2 and no other
        /// open 10350040 workflow. TaskID 0 here means no task is excluded.
        /// </summary>
        public bool CheckPostTrain(XmlDocument doc)//实岗见习检验事务，1个员工不能有多个流程
        {
            // Only the user id and account are read from the trial-post form.
            XmlNode userId = doc.SelectSingleNode("XForm/FormData/BPM_见习经理实岗见习备案流程表/UserID");
            XmlNode accounts = doc.SelectSingleNode("XForm/FormData/BPM_见习经理实岗见习备案流程表/Account");
            string userIDValue = "";
            string accountValue = "";
            string userClause = "";

            //必须至少有一个
            if (userId != null)
            {
                userIDValue = userId.InnerText;
            }
            if (accounts != null)
            {
                accountValue = accounts.InnerText;
            }
            // Both ids empty throws before any query.
            if (userIDValue == "" && accountValue == "")
            {
                throw new Exception("员工不存在，请重新选择！");
            }

            DataTable dt = new DataTable();

            userClause += @" AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "')";


            // The first query only confirms that the user exists. The second adds the status
            // filter, so the two failures get different messages.
            dt = new SystemUsers().Query(userClause);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("员工不存在，请重新选择！");
            }

            userClause = " AND (A.UserID='" + EscapeSql(userIDValue) + "' OR A.Account='" + EscapeSql(accountValue) + "') AND A.IsDifficulty in(1,2) ";

            DataTable dt2 = new DataTable();
            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("员工状态不为试用或正常！");
            }

            // 10350040 is the business code XML2Business gives this form.
            if (IsExistsBPM(userIDValue, accountValue, "10350040", 0))
            {
                throw new Exception("该员工有正在处理中的岗位见习流程！");
            }
            return true;
        }

        /// <summary>
        /// Batch form: existence goes through CheckUserIsExists, and TaskID is passed to
        /// IsExistsBPM, so this task's own record is excluded.
        /// </summary>
        public bool CheckPostTrain(int TaskID)
        {
            DataTable dt = GetBPMTable("BPM_见习经理实岗见习备案流程表", TaskID);
            string userId = "", accounts = "", serialNum = "";

            if (dt.Rows.Count == 0)
            {
                // No stored row means nothing to check.
                return true;
            }

            if (dt.Rows.Count > 0)
            {

                userId = dt.Rows[0]["UserID"].ToString();
                // The account column is DraftAccount, as in the resignation table.
                accounts = dt.Rows[0]["DraftAccount"].ToString();
                serialNum = dt.Rows[0]["SerialNum"].ToString();
            }
            this.CheckUserIsExists(userId, accounts);

            string userClause = " AND (A.UserID='" + EscapeSql(userId) + "' OR A.Account='" + EscapeSql(accounts) + "') AND A.IsDifficulty in(1,2) ";

            DataTable dt2 = new DataTable();

            dt2 = new SystemUsers().Query(userClause);
            if (dt2.Rows.Count == 0)
            {
                throw new Exception("流水号：" + serialNum + ",员工状态不为试用或正常");
            }

            // This task's own open record is excluded because TaskID is passed.
            if (IsExistsBPM(userId, accounts, "10350040", TaskID))
            {
                throw new Exception("流水号：" + serialNum + ",该员工有正在处理中的岗位见习流程！");
            }
            return true;
        }
        /// <summary>
        /// Passes only if the referenced HR_WorkCheckAudit row has AuditStatus 0 or 5, with null
        /// counting as 0.
        /// </summary>
        public bool CheckKaoQin(XmlDocument doc)
        {
            // WorkCheckID names the HR_WorkCheckAudit row that this attendance form refers to.
            XmlNode WorkCheckID = doc.SelectSingleNode("XForm/FormData/BPM_KaoQinBiao/WorkCheckID");
            string sql = "";
            string WorkCheckIDValue = "";
            if (WorkCheckID != null)
            {
                WorkCheckIDValue = WorkCheckID.InnerText;
            }
            if (WorkCheckIDValue == "")
            {
                // A missing or empty id is refused before any query.
                throw new Exception("考勤审核记录不存在，请重新报审！");
            }
            DataTable dt = new DataTable();
            // Any AuditStatus other than 0 or 5 fails this check.
            sql = "Select * from HR_WorkCheckAudit A WITH(NOLOCK) Where A.ID='" + EscapeSql(WorkCheckIDValue) + "' And isnull(A.AuditStatus,0) in (0,5) ";
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("不存在待审核的考勤数据，请重新报审！");
            }
            // true means an audit row with a qualifying status exists.
            return true;
        }
        /// <summary>
        /// Maps the form's root table to a business code. Both header and detail table names map to
        /// the same code, and any unknown form falls back to 1007.
        /// </summary>
        public void XML2Business(XmlDocument doc, string TaskID, string StepID, string IsFinished)
        {
            string node = "";
            XmlNodeList xmln = doc.SelectNodes("//XForm/FormData");
            if (xmln.Count > 0)
            {
                // Same first-child rule as BeforeStepApproved, so both agree on the form type.
                node = xmln.Item(0).FirstChild.Name;
            }
            // businessCode is always set, because the default case covers any other name.
            string businessCode = "";
            switch (node)
            {
                case "BPM_录用":
                    businessCode = "1001";
                    break;
                case "BPM_转正":
                    businessCode = "1002";
                    break;
                case "BPM_人员调动":
                    businessCode = "1003";
                    break;
                case "BPM_人事任免":
                    businessCode = "1004";
                    break;
                case "BPM_薪资调整":
                    businessCode = "1005";
                    break;
                case "BPM_离职":
                    businessCode = "1006";
                    break;
                case "BPM_人事变动_明细":
                case "BPM_人事变动":
                    businessCode = "1007";
                    break;
                case "BPM_KaoQinBiao":
                    businessCode = "1010";
                    break;
                case "BPM_请假单":
                case "BPM_请假单_明细":
                    businessCode = "1011";
                    break;
                case "BPM_员工工资审批流程":
                    businessCode = "1015";
                    break;
                case "BPM_操作员开通申请":
                    businessCode = "1020";
                    break;
                case "BPM_MH_续签劳动合同审批流程":
                    businessCode = "1009";
                    break;
                case "BPM_见习经理实岗见习备案流程表":
                    businessCode = "10350040";
                    break;
                case "BPM_排班审批表":
                    businessCode = "1012";
                    break;
                default:
                    // An empty node name from a missing FormData also lands here and is reported
                    // as 1007.
                    businessCode = "1007";
                    break;
            }
            // TaskID, StepID and IsFinished pass through unchanged as strings.
            Business2BPM(TaskID, StepID, businessCode, IsFinished);
        }

        /// <summary>
        /// Writes an operation log line before calling the procedure. TaskID and StepID are sent
        /// only when positive. The procedure's result is not checked.
        /// </summary>
        public void Business2BPM(string TaskID, string StepID, string BusinessCode, string Status)
        {
            // For TaskID 42, StepID 3, code 1001 and status 1 the log text is
            // 人事流程业务执行,TaskID：42,StepID:3,BusinessCode:1001,Status:1.
            string sqllog = "人事流程业务执行," + "TaskID：" + TaskID + ",StepID:" + StepID + ",BusinessCode:" + BusinessCode + ",Status:" + Status;
            // The log line is written under code 10400510 before the procedure runs.
            ReturnCode rs = new SystemOperationLog().add(sqllog, "10400510");
            ParameterList pl = new ParameterList();
            // TaskID and StepID are sent only when positive, so 0 or non-numeric text omits them.
            if (PublicFuction.CNullToInt(TaskID) > 0)
                pl.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);
            if (PublicFuction.CNullToInt(StepID) > 0)
                pl.addParameter("@StepID", SqlDbType.BigInt, 0, StepID);
            // BusinessCode and Status are sent as BigInt, so they must be numeric strings such as
            // "1001" and "1".
            pl.addParameter("@BusinessCode", SqlDbType.BigInt, 0, BusinessCode);
            pl.addParameter("@Status", SqlDbType.BigInt, 0, Status);
            // The user comes from SystemUsers.UserID, not from the session that GOBPM reads.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("HR_BMP_Business2BPM", pl);

        }

        /// <summary>
        /// Used for string values spliced into quoted literals. int and long ids are concatenated
        /// without it.
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value can sit inside a T-SQL string literal, e.g. O'Neil
            // becomes O''Neil. A null value comes back as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return false;
        }
    }
}
