/*
 * Static helpers for a BPM workflow database. The class caches a few settings from system
 * parameters and app configuration, reads steps, tasks, routes and role users into DataTables, and
 * writes save and pick-back traces, cancels or deletes steps, and runs workflow stored procedures.
 * Most SQL goes through DataSource with a ParameterList. Some methods open a SqlConnection on a
 * connection string the caller supplies, and a few use BPMDataSource instead. The pick-back path
 * loads the task's route rows with GetAfterStep or a similar query, then walks them recursively
 * (IsStepCanPickBack, DoGetPickFromSteps) by following FromStepID to StepID. The cached settings
 * live in static fields shared by every caller; they are filled on first read, and only the
 * connection string has a setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Configuration;

namespace BelleRia.BPMWorkFlow
{

    /// <summary>
    /// Most members are static. GetBPMInfo, GetLastTaskID, GetAttachment and GetTodo are instance
    /// methods, so callers must create an instance to use them.
    /// </summary>
    public class BPMUtility
    {
        /// <summary>
        /// 获取BPM数据库名称
        /// </summary>
        /// <param name="formBPM"></param>
        /// <returns></returns>
        public static string GetDbName(bool formBPM)
        {
            // Some callers add ".." to this name to address tables in that database, as in
            // FindHumanStepByTask and GetStepName, while other queries use BPMDBSetting.DBNameSql
            // directly as a prefix.
            return BPMDBSetting.DBName;
        }

        /// <summary>
        /// 确认后再提交
        /// </summary>
        private static string _confirmBeforeSubmit;
        /// <summary>
        /// 确认后再提交
        /// </summary>
        public static string ConfirmBeforeSubmit
        {
            get
            {
                // Null means not loaded yet. The looked-up value is kept in a static field for the
                // life of the application domain, so a changed parameter is seen only after a
                // restart. If the lookup itself yields null, the field stays null and the next
                // read queries again.
                if (_confirmBeforeSubmit == null)
                {
                    _confirmBeforeSubmit = new BelleRia.Ado.SystemParamValue().getParamValue("2045","1");
                }
                return BPMUtility._confirmBeforeSubmit;
            }
        }

        /// <summary>
        /// 流程提交查看完毕后是否允许继续上传附件。-1未初始化 
        /// </summary>
        private static int _canUploadFileAfterSubmit = -1;

        public static bool IsCanUploadFileAfterSubmit
        {
            get
            {
                // -1 marks the field as not loaded. The converted parameter is cached, and only
                // the value 1 turns the feature on, so 0, 2 or any other number reads as false. A
                // value that converts to -1 would be fetched again on every read.
                if (_canUploadFileAfterSubmit == -1)
                {
                    _canUploadFileAfterSubmit = BelleRia.Base.PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("90100580", "20"));
                }
                return _canUploadFileAfterSubmit == 1;
            }
        }

        /// <summary>
        /// 流程是否允许在线编辑office文档。-1未初始化
        /// </summary>
        private static int _isCanEditOfficeDocument = -1;

        public static bool IsCanEditOfficeDocument
        {
            get
            {
                if (_isCanEditOfficeDocument == -1)
                {
                    // Same lazy pattern as IsCanUploadFileAfterSubmit: -1 means not loaded, and
                    // only a cached value of 1 returns true.
                    _isCanEditOfficeDocument = BelleRia.Base.PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("90100580", "21"));
                }
                return _isCanEditOfficeDocument == 1;
            }
        }

        /// <summary>
        /// 选项默认选择 -1未初始化
        /// </summary>
        private static int _isSelectOptionDefault = -1;

        public static bool IsSelectOptionDefault
        {
            get
            {
                if (_isSelectOptionDefault == -1)
                {
                    // Same lazy pattern: -1 means not loaded, and only a cached 1 means options
                    // start selected by default.
                    _isSelectOptionDefault = BelleRia.Base.PublicFuction.CNullToInt(new BelleRia.Ado.SystemParamValue().getParamValue("90100580", "22"));
                }
                return _isSelectOptionDefault == 1;
            }
        }

        /// <summary>
        /// 选项默认值
        /// </summary>
        private static string _subOptionDefault = "";

        public static string SubOptionDefault
        {
            get
            {
                // The empty string doubles as the "not loaded" marker, so a parameter whose stored
                // value is empty is queried again on every read.
                if (_subOptionDefault == "")
                {
                    _subOptionDefault = BelleRia.Base.PublicFuction.CNullToStr(new BelleRia.Ado.SystemParamValue().getParamValue("90100580", "36"));
                }
                return _subOptionDefault;
            }
        }

        /// <summary>
        /// BPM主数据连接字符串
        /// </summary>
        private static string _BPMDBConnectionString = null;

        /// <summary>
        /// BPM主数据连接串
        /// </summary>
        public static string BPMDBConnectionString
        {
            get
            {
                if (_BPMDBConnectionString == null)
                {
                    // Reads the ConnectionString_BPM app setting and decrypts it. A missing key
                    // caches string.Empty rather than null, so the config is not read again.
                    _BPMDBConnectionString =  ConfigurationSettings.AppSettings["ConnectionString_BPM"] != null ? BelleRia.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString_BPM"].ToString()) : string.Empty;
                }
                return _BPMDBConnectionString;
            }
            // Setting null makes the next get reload the value from configuration; any other value
            // replaces the cached one.
            set { _BPMDBConnectionString = value; }
        }

        /// <summary>
        /// 根据步骤编号查询得到步骤信息
        /// </summary>
        /// <returns></returns>
        public static DataTable FindStep(int pid)
        {
            // Left joins keep the step row even when no user matches HandlerAccount or no
            // parameter value is named after the process. In those cases HandlerUserName or
            // ProcessTag is null. VerifySaveState and VerifyRecedeBack read HandlerUserName from
            // this result.
            string strSQL = @"select p.*,u.UserName as HandlerUserName,pv.ParamValue as ProcessTag from " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps p  WITH(NOLOCK) 
                left join System_Users u  WITH(NOLOCK) on p.HandlerAccount = u.Account  
                left join System_ParamValue pv  WITH(NOLOCK) on pv.ParamValueName = p.ProcessName and pv.ParamTypeID='100810'
                where p. StepID = @StepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, pid);
            DataTable dtp = new DataTable();
            // An unknown StepID yields an empty table with the query's columns, not null.
            DataSource.Query(strSQL, pl, dtp);
            return dtp;
        }

        /// <summary>
        /// 根据某段时间、处理人账号、处理步骤名称查询办理任务
        /// </summary>
        /// <param name="finishBeginDate">办理开始日期</param>
        /// <param name="finishEndDate">办理结束日期</param>
        /// <param name="HandlerAccount">处理人账号</param>
        /// <param name="ProcessName">处理步骤（任务）名称</param>
        /// <returns></returns>
        public static DataTable FindStep(DateTime finishBeginDate,DateTime finishEndDate,string HandlerAccount,string ProcessName)
        {
            // Only human steps finished by the given account within the date window, for the named
            // process, are returned.
            string strSQL = @"select p.*,u.UserName as HandlerUserName,pv.ParamValue as ProcessTag from " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps p  WITH(NOLOCK) 
                left join System_Users u  WITH(NOLOCK) on p.HandlerAccount = u.Account  
                left join System_ParamValue pv  WITH(NOLOCK) on pv.ParamValueName = p.ProcessName and pv.ParamTypeID='100810'
                where p.FinishAt >= @FinishBeginDate
                    and p.FinishAt <= @FinishEndDate
                    and p.HandlerAccount = @HandlerAccount
                    and p.ProcessName = @ProcessName
                    and p.HumanStep=1
                ";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@FinishBeginDate", SqlDbType.DateTime, 0, finishBeginDate);
            // One day is added so the whole end day is included. An end date at midnight becomes
            // midnight of the next day, so a step finished late on the end day matches. Because
            // the test is <=, a step finished exactly at that next midnight also matches.
            pl.addParameter("@FinishEndDate", SqlDbType.DateTime, 0, finishEndDate.AddDays(1));
            pl.addParameter("@HandlerAccount", SqlDbType.NVarChar, 50, HandlerAccount);
            pl.addParameter("@ProcessName", SqlDbType.NVarChar, 500, ProcessName);
            DataTable dtp = new DataTable();
            DataSource.Query(strSQL, pl, dtp);
            return dtp;
        }

        /// <summary>
        /// 根据任务流水号查找人工处理步骤
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static DataTable FindHumanStepByTask(int taskId)
        {
            // Returns every human step of the task, in no defined order.
            string strSQL = "select * from " + GetDbName(false) + "..BPMInstProcSteps  WITH(NOLOCK) where TaskID = @TaskID and HumanStep=1";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskId);
            DataTable dtp = new DataTable();
            DataSource.Query(strSQL, pl, dtp);
            return dtp;
        }

        /// <summary>
        /// 取得指定的step的节点名
        /// </summary>
        /// <param name="stepID"></param>
        public static string GetStepName(int stepID)
        {
            string nodeName = "";
            string strSQL = "select NodeName from " + GetDbName(false) + "..BPMInstProcSteps  WITH(NOLOCK) where StepID = @StepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            // Exactly one row is required. No row, or duplicate rows for the same StepID, return
            // the empty string.
            if (dt != null && dt.Rows.Count == 1)
            {
                nodeName = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["NodeName"]);

            }
            return nodeName;
        }
        /// <summary>
        /// 取得指定的step的存储字段的值
        /// </summary>
        /// <param name="stepID"></param>
        public static string GetSelAction(int stepID)
        {
            string Result = "";
            string strSQL = "select SelAction from " + GetDbName(false) + "..BPMInstProcSteps  WITH(NOLOCK) where StepID = @StepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            // As in GetStepName, only a single matching row gives a value; otherwise the result is
            // "".
            if (dt != null && dt.Rows.Count == 1)
            {
                Result = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["SelAction"]);
            }
            return Result;
        }
        /// <summary>
        /// Top 1 ordered by StepID descending picks the task's highest-numbered step. The left join
        /// adds the BusinessCode mapped to its process name, or null when WF_Business2BPM has no
        /// matching BPMName.
        /// </summary>
        public DataTable GetBPMInfo(int TaskID)
        {
            string strSQL = @"Select Top 1 A.TaskID,A.StepID,A.ProcessName,P.BusinessCode From " + GetDbName(false) + @"..BPMInstProcSteps A  WITH(NOLOCK) 
Left Join WF_Business2BPM P  WITH(NOLOCK) On A.ProcessName=P.BPMName 
Where A.TaskID =@TaskID 
Order By A.StepID Desc 
";
            BelleRia.Base.ParameterList PL = new BelleRia.Base.ParameterList();
            PL.addParameter("@TaskID", SqlDbType.BigInt, 0, TaskID);

            DataTable dtInfo = new DataTable();
            DataSource.Query(strSQL, PL, dtInfo);
            PL.clareParameters();
            return dtInfo;
        }
        /// <summary>
        /// 获取当前BPM数据库中最后的步骤,以及最后处理的HumanStep(除了sysTaskOpt任务)
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public static DataTable GetLastStepAndLastHumanStep(bool fromBPM, int taskID)
        {
            // Two queries are joined with UNION ALL. Row 0 is the task's highest StepID; row 1 is
            // its highest human step whose node is not sysTaskOpt. When that human step is also
            // the latest step, the same row appears twice. A task with no qualifying human step
            // returns only one row, so callers must check Rows.Count before reading by position.
            string strSQL = " SELECT * FROM( select top 1 * from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps  WITH(NOLOCK)  where TaskID =  " + taskID + " order by StepID DESC ) AS a UNION all "
                + " SELECT * FROM( select top 1 * from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps  WITH(NOLOCK)  where TaskID = " + taskID + " AND HumanStep=1 AND NodeName<>'sysTaskOpt' order by StepID DESC ) AS b";
            DataTable dt = new DataTable();

            // The flag chooses only the data source that runs the query; the SQL text is the same
            // either way.
            if (fromBPM)
            {
                BPMDataSource.Query(strSQL, null, dt);
            }
            else
            {
                DataSource.Query(strSQL.ToString(), null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取当前BPM数据库中最后处理的HumanStep(除了sysTaskOpt任务)
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public static DataTable GetLastHumanStep(bool fromBPM, int taskID)
        {
            DataTable dt = new DataTable();
            // Returns zero or one row: the latest human step of the task, skipping sysTaskOpt
            // nodes.
            string strSQL = "select top 1 * from " + GetDbName(fromBPM) + "..BPMInstProcSteps WITH(NOLOCK)  where HumanStep=1 and NodeName<>'sysTaskOpt' and TaskID=" + taskID + " order by StepID desc";
            if (fromBPM)
            {
                BPMDataSource.Query(strSQL, null, dt);
            }
            else
            {
                DataSource.Query(strSQL.ToString(), null, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取上级的用户、角色
        /// </summary>
        /// <param name="departIDs">以英文逗号分隔的一组部门ID</param>
        /// <param name="roleName">要查询的角色名称</param>
        /// <returns></returns>
        public static DataTable GetUpDepartRoleUser2(String departIDs, String roleName)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            // Each id becomes its own parameter, and departParams holds their names for the IN
            // lists below.
            string departParams = AddInParameters(pl, "@DepartID", departIDs);
            StringBuilder sb = new StringBuilder();
            sb.Append(" select dp1.DepartmentID, r.RoleID,ru.UserID,u.Account,dp1.AncestorName,u.UserName from System_RoleUser ru WITH(NOLOCK) ,System_Roles r WITH(NOLOCK) ,System_Users u WITH(NOLOCK) ,System_Department dp1 WITH(NOLOCK) ");
            sb.Append(" where ru.RoleID = r.RoleID");
            //query the given departments and all their parent departments
            sb.Append(" and r.DepartmentID in( ");
            sb.Append(" select dp.DepartmentID from System_department dp  WITH(NOLOCK) where dp.DepartmentID in (" + departParams + ") ");
            // A department qualifies when it is one of the given ids or appears, wrapped in '|',
            // inside the AncestorID path of one of them. So the given departments and all their
            // ancestors are searched. This requires AncestorID to carry a '|' on both sides of
            // every id, including the first and last.
            sb.Append(" or exists ( select 1 from System_department t  WITH(NOLOCK) where CHARINDEX( '|' + dp.DepartmentID + '|',t.AncestorID)>0 and t.DepartmentID in (" + departParams + ") )");

            sb.Append(" )");
            sb.Append(" and ru.UserID = u.UserID");
            sb.Append(" and u.DepartmentID = dp1.DepartmentID");
            sb.Append(" and ru.UserID = (");
            // For each department and role, only the member with the smallest UserID is kept,
            // giving at most one user per department per role.
            sb.Append("    select MIN(u1.UserID) from System_RoleUser ru1 WITH(NOLOCK) , System_Users u1 WITH(NOLOCK) , System_Department dp2  WITH(NOLOCK) where  ru1.UserID=u1.UserID and u1.DepartmentID = dp2.DepartmentID and dp2.DepartmentID = dp1.DepartmentID and ru1.RoleID = ru.RoleID )");

            sb.Append(" and r.RoleName =@RoleName");
            // The parameter size comes from roleName.Length, so a null roleName throws before any
            // query runs.
            pl.addParameter("@RoleName", SqlDbType.VarChar, roleName.Length + 1, roleName);
            DataTable dtp = new DataTable();
            DataSource.Query(sb.ToString(), pl, dtp);
            return dtp;

        }

        /// <summary>
        /// 把以英文逗号分隔的一组值添加为参数，返回参数名列表
        /// </summary>
        private static string AddInParameters(BelleRia.Base.ParameterList pl, string prefix, string values)
        {
            List<string> names = new List<string>();
            // A null list is treated as empty.
            string[] items = (values ?? "").Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Spaces and single quotes are stripped, so "'A', 'B'" becomes the values A and B,
                // and blank items are skipped.
                string item = items[i].Trim().Trim('\'').Trim();
                if (item.Length == 0)
                {
                    continue;
                }
                // The suffix is the position in the split array, not a running count. So "A,,B"
                // gives @DepartID0 and @DepartID2.
                string name = prefix + i;
                pl.addParameter(name, SqlDbType.VarChar, item.Length + 1, item);
                names.Add(name);
            }
            // With no usable values the placeholder is NULL. The SQL then reads "in (NULL)", which
            // is still valid and matches no row.
            return names.Count > 0 ? string.Join(",", names.ToArray()) : "NULL";
        }

        /// <summary>
        /// 获取上级的用户、角色
        /// </summary>
        /// <param name="account">当前登录用户账号</param>
        /// <param name="roleName">角色名</param>
        /// <returns></returns>
        public static DataTable GetUpDepartRoleUser(String account, String roleName)
        {
            StringBuilder sb = new StringBuilder();
            // This is one T-SQL batch. The two variables hold the user's own department and its
            // '|' delimited ancestor path for the role lookup that follows.
            sb.Append("declare @departID varchar(20),@AncestorID varchar(1000)");
            // If the account has no user or department row, both variables stay NULL, no
            // department qualifies below, and the result is empty.
            sb.Append(" select @departID =d.DepartmentID,@AncestorID=d.AncestorID from System_Department d WITH(NOLOCK) ,System_Users u WITH(NOLOCK)  where u.Account=@Account and d.DepartmentID = u.DepartmentID");
            // Only one row is returned. With no ORDER BY, which matching role user comes back is
            // up to the server.
            sb.Append(" select top 1 r.RoleID,ru.UserID,u.Account,dp.AncestorName,u.UserName from System_RoleUser ru WITH(NOLOCK) ,System_Roles r WITH(NOLOCK) ,System_Users u WITH(NOLOCK) ,System_Department dp WITH(NOLOCK) ");
            sb.Append(" where ru.RoleID = r.RoleID");
            //query all parent department
            sb.Append(" and r.DepartmentID in( ");
            sb.Append(" select d.DepartmentID from System_Department d  WITH(NOLOCK) ");
            sb.Append(" where d.DepartmentID = @departID or CHARINDEX('|' + d.DepartmentID + '|', @AncestorID)>0");
            sb.Append(" )");
            sb.Append(" and ru.UserID = u.UserID");
            sb.Append(" and u.DepartmentID = dp.DepartmentID");
            sb.Append(" and r.RoleName =@AreaPrincipalRoleName");
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 20, account);
            pl.addParameter("@AreaPrincipalRoleName", SqlDbType.VarChar, 20, roleName);
            DataTable dtp = new DataTable();
            DataSource.Query(sb.ToString(), pl, dtp);
            return dtp;
        }

        /// <summary>
        /// 根据部门ID和角色名获取对应的用户
        /// </summary>
        /// <param name="departID">为空则不限定部门</param>
        /// <param name="rolename"></param>
        /// <returns></returns>
        public static DataTable GetUserByDepartRole(string departID, string rolename)
        {
            // Only users with UserStatus 1 are returned. An empty departID makes the department
            // test pass for every role with that name. A user holding several matching roles
            // appears once per role.
            string sql0 = "select u.*,dp.* from System_Users u WITH(NOLOCK)  left join System_Department dp  WITH(NOLOCK) on u.DepartmentID = dp.DepartmentID,System_RoleUser r WITH(NOLOCK)   where u.UserID = r.UserID and u.UserStatus=1  and r.RoleID in (SELECT RoleID From System_Roles  WITH(NOLOCK) where RoleName =@RoleName and (DepartmentID = @DepartmentID or @DepartmentID=''))";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@RoleName", SqlDbType.VarChar, 20, rolename);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 20, departID);
            DataTable dt = new DataTable();
            DataSource.Query(sql0, pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取指定用户在任务中可撤回的步骤
        /// </summary>
        /// <param name="conStr">BPM、HRM等库的链接串</param>
        /// <param name="taskID"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        public static DataTable GetPickableSteps(string conStr, int taskID, string account)
        {
            // Passing 0 as the step takes the branch of GetAfterStep that returns every route of
            // the task.
            DataTable dt = GetAfterStep(conStr, taskID, 0);
            DataTable result = dt.Clone();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bool bHumanStep = Convert.ToBoolean(dt.Rows[i]["HumanStep"]);
                bool autoProcess = Convert.ToBoolean(dt.Rows[i]["AutoProcess"]);
                int stepID = BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[i]["StepID"]);
                // A step reached by several routes appears once per route, so rows already copied
                // for that StepID are skipped.
                if (result.Select(" StepID=" + stepID).Length > 0)
                {
                    continue;
                }
                // Only the given user's own human steps that were not auto-processed are
                // candidates. The account comparison is ordinal and case-sensitive.
                if (BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["HandlerAccount"]).Equals(account) && bHumanStep && !autoProcess)
                {

                    if (IsStepCanPickBack(dt, stepID))
                    {
                        // ItemArray copies the values into the cloned table, so the result does
                        // not share rows with dt.
                        result.Rows.Add(dt.Rows[i].ItemArray);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Decides whether a step can still be taken back by walking its successors in the route
        /// rows. Auto-processed steps, and non-human steps other than unfinished merge or split
        /// nodes, are passed through by recursing into their own successors. Any real successor
        /// that is finished, marked 保存 by AddSaveTrace, or marked sysPickBackNew blocks the
        /// pick-back. Example: 10→11 (auto)→12 (human, open, not saved) gives true, but false once
        /// 12 has FinishAt.
        /// </summary>
        private static bool IsStepCanPickBack(DataTable dt,int cuurStepID)
        {
            bool result = true;
            DataRow[] drs = dt.Select(" FromStepID=" + cuurStepID);
            if (drs != null && drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    bool bHumanStep = Convert.ToBoolean(drs[i]["HumanStep"]);
                    bool autoProcess = Convert.ToBoolean(drs[i]["AutoProcess"]);
                    // IndexOf equal to 0 means the node name starts with 合流 or 分流. Such a node
                    // that is still unfinished is treated like a human successor rather than
                    // passed through.
                    bool IsShuntStep = drs[i]["NodeName"].ToString().IndexOf("合流") == 0 || drs[i]["NodeName"].ToString().IndexOf("分流") == 0;
                    string finishAt = BelleRia.Base.PublicFuction.CNullToStr(drs[i]["FinishAt"]);

                    // This branch is the pass-through case. The first false result from a deeper
                    // step stops the loop and is returned.
                    if (autoProcess || !(bHumanStep || (IsShuntStep && finishAt.Equals(""))))
                    {
                        result = IsStepCanPickBack(dt, Convert.ToInt32(drs[i]["StepID"]));
                        if (!result)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A finished, saved or already picked-back successor means the work has
                        // moved on, so the walk stops with false.
                        if (!finishAt.Equals("") || (BelleRia.Base.PublicFuction.CNullToStr(drs[i]["SelAction"]).Equals("保存") || BelleRia.Base.PublicFuction.CNullToStr(drs[i]["Memo"]).Equals("sysPickBackNew")))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // With no successors, the answer is whether the step itself is human. A
                // pass-through step at the end of a chain therefore returns false. A StepID
                // missing from dt leaves the result true.
                DataRow[] dr = dt.Select(" StepID=" + cuurStepID);
                if (dr != null && dr.Length > 0)
                {
                    bool bHumanStep = Convert.ToBoolean(dr[0]["HumanStep"]);
                    result = bHumanStep;
                }
            }
            return result;
        }

        /// <summary>
        /// 查询指定任务的全部路由信息
        /// </summary>
        public static DataTable GetTaskRouting(string conStr, int taskID)
        {
            // Table names are unqualified, so they resolve in whichever database conStr points to.
            string sql = "select * from BPMInstRouting WITH(NOLOCK) where TaskID=@TaskID order by TaskID,FromStepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(conStr);
            DataSource.Query(conn, sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 返回某个任务中指定用户处理过的步骤
        /// </summary>
        public static DataTable GetHandleStep(string conStr, int taskID, string account)
        {
            // A step with several outgoing routes would repeat through the routing join, and
            // distinct collapses those copies. Only finished, manual, non-auto steps of the given
            // handler are returned.
            string sql = "select distinct ps.StepID,ps.TaskID,ps.HandlerAccount,ps.ProcessName,ps.NodeName,ps.OwnerAccount,ps.FinishAt,ps.SelAction "
                + " from BPMInstProcSteps ps  WITH(NOLOCK) left join BPMInstRouting r  WITH(NOLOCK)  on ps.TaskID = r.TaskID and ps.StepID = r.FromStepID "
                + " where  ps.TaskID=@TaskID and HandlerAccount=@Account and FinishAt is not null and HumanStep=1 and AutoProcess=0";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@Account", SqlDbType.VarChar, 20, account);
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(conStr);
            DataSource.Query(conn, sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取当前任务环节流转后的全部步骤
        /// </summary>
        public static DataTable GetAfterStep(string conStr, int taskID, int cuurStepID)
        {
            // Each row is one route whose target step exists, with the target's fields and the
            // source node's name. Three kinds of route are included: routes leaving cuurStepID;
            // routes of the task whose source was reached by a route from a StepID at or above
            // cuurStepID; and, when cuurStepID is 0, every route of the task. The second kind
            // compares StepID order rather than following the chain step by step.
            string sql = "select a.TaskID,a.FromStepID,p.StepID,p1.NodeName as FromNodeName,p.NodeName,p.OwnerAccount,p.FinishAt,p.SelAction,p.Share,p.HumanStep,p.HandlerAccount,p.AutoProcess,p.Memo"
                + " from BPMInstRouting a WITH(NOLOCK)  left join BPMInstProcSteps p  WITH(NOLOCK) on a.ToStepID = p.StepID"
                + " left join BPMInstProcSteps p1  WITH(NOLOCK) on a.FromStepID = p1.StepID where p.StepID is not null and ( "
                + "FromStepID=@StepID "
                + " or (("
                + "(a.FromStepID in( "
                + "  select b.ToStepID from BPMInstRouting b WITH(NOLOCK)  where b.ToStepID = a.FromStepID "
                + "  and b.FromStepID>=@StepID  "
                + "  ) and a.TaskID=@TaskID"
                + ")or (@StepID=0 and a.TaskID=@TaskID))))";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@StepID", SqlDbType.Int, 0, cuurStepID);
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(conStr);
            DataSource.Query(conn, sql, pl, dt);
            return dt;
        }

        public static List<DataRow> GetPickFromSteps(string conStr, int taskID, int cuurStepID)
        {
            // Same columns as GetAfterStep, but with no StepID threshold. For a nonzero step it
            // also returns every route of the task whose source step has an incoming route.
            string sql = "select a.TaskID,a.FromStepID,p.StepID,p1.NodeName as FromNodeName,p.NodeName,p.OwnerAccount,p.FinishAt,p.SelAction,p.Share,p.HumanStep,p.HandlerAccount,p.AutoProcess,p.Memo"
                + " from BPMInstRouting a WITH(NOLOCK)  left join BPMInstProcSteps p  WITH(NOLOCK) on a.ToStepID = p.StepID"
                + " left join BPMInstProcSteps p1  WITH(NOLOCK) on a.FromStepID = p1.StepID where p.StepID is not null and ( "
                + "FromStepID=@StepID "
                + " or (("
                + "(a.FromStepID in( "
                + "  select b.ToStepID from BPMInstRouting b  WITH(NOLOCK) where b.ToStepID = a.FromStepID "
                + "  ) and a.TaskID=@TaskID "
                + ")or (@StepID=0 and a.TaskID=@TaskID))))";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@StepID", SqlDbType.Int, 0, cuurStepID);
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(conStr);
            DataSource.Query(conn, sql, pl, dt);

            List<DataRow> result = new List<DataRow>();
            // If the walk hits a blocking successor, any rows gathered so far are dropped and an
            // empty list is returned.
            if (DoGetPickFromSteps(dt, cuurStepID, result))
            {
                return result;
            }
            return new List<DataRow>();
        }

        /// <summary>
        /// Walks the same graph as IsStepCanPickBack but collects the first real successors: human
        /// steps or open merge and split nodes reached through pass-through steps. They are added
        /// once per StepID into result. It returns false as soon as one of them is finished, saved
        /// or marked sysPickBackNew. Unlike IsStepCanPickBack, a step with no successors returns
        /// true.
        /// </summary>
        public static bool DoGetPickFromSteps(DataTable dt, int cuurStepID, List<DataRow> result)
        {
            DataRow[] drs = dt.Select(" FromStepID=" + cuurStepID);
            bool bContinue = true;
            if (drs != null && drs.Length > 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    bool bHumanStep = Convert.ToBoolean(drs[i]["HumanStep"]);
                    bool autoProcess = Convert.ToBoolean(drs[i]["AutoProcess"]);
                    bool IsShuntStep = drs[i]["NodeName"].ToString().IndexOf("合流") == 0 || drs[i]["NodeName"].ToString().IndexOf("分流") == 0;
                    string finishAt = BelleRia.Base.PublicFuction.CNullToStr(drs[i]["FinishAt"]);

                    if (autoProcess || !(bHumanStep || (IsShuntStep && finishAt.Equals(""))))
                    {
                        bContinue = DoGetPickFromSteps(dt, Convert.ToInt32(drs[i]["StepID"]), result);
                        if (!bContinue)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // The blocking rule matches IsStepCanPickBack: a finished, saved or
                        // already picked-back successor stops the walk.
                        if (!finishAt.Equals("") || (BelleRia.Base.PublicFuction.CNullToStr(drs[i]["SelAction"]).Equals("保存") || BelleRia.Base.PublicFuction.CNullToStr(drs[i]["Memo"]).Equals("sysPickBackNew")))
                        {
                            bContinue = false;
                            break;
                        }

                        bool isExists = false;
                        //判断是否在result中已经存在当前行
                        for (int j = 0; j < result.Count; j++)
                        {
                            // StepIDs are compared as text, and a step already in result is not
                            // added again.
                            if (drs[i]["StepID"].ToString() == result[j]["StepID"].ToString())
                            {
                                isExists = true;
                                break;
                            }
                        }

                        //如果result中不存在当前行则添加步骤到list
                        if (!isExists)
                        {
                            result.Add(drs[i]);
                        }
                    }
                }
            }
            return bContinue;
        }

        /// <summary>
        /// 增加撤回痕迹
        /// </summary>
        public static BelleRia.Base.ReturnCode AddPickBackTrace(string conStr, int fromStepID, int newStepID, int toStepID)
        {
            // One batch does four things. The origin step is marked sysPickBack and its comments
            // are cleared. The new step is flagged sysPickBackNew and its RecedeFromStep is
            // cleared. The target is marked sysPickBackTo. Finally, when the target belongs to a
            // consignment (BelongConsignID > 0), its consignment id and owner are copied onto the
            // new step.
            string sql = "update BPMInstProcSteps set  SelAction='sysPickBack', Comments =null where StepID=@FromStepID"
                + "\nupdate BPMInstProcSteps set Memo='sysPickBackNew' , RecedeFromStep=null where StepID=@NewStepID"
                + "\nupdate BPMInstProcSteps set Memo='sysPickBackTo' where StepID=@ToStepID"
                + "\r\ndeclare @BelongConsignID int=0,@ConsignOwnerAccount varchar(100)=''\r\nselect @BelongConsignID = BelongConsignID,@ConsignOwnerAccount = ConsignOwnerAccount"
                + "\r\nfrom BPMInstProcSteps where StepID = @ToStepID"
                + "\r\nif(@BelongConsignID>0)\r\nbegin"
                + "\r\n\tupdate BPMInstProcSteps set BelongConsignID=@BelongConsignID,ConsignOwnerAccount = @ConsignOwnerAccount"
                + "\r\n\twhere StepID = @NewStepID\r\nend";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@FromStepID", SqlDbType.Int, 0, fromStepID);
            pl.addParameter("@NewStepID", SqlDbType.Int, 0, newStepID);
            pl.addParameter("@ToStepID", SqlDbType.Int, 0, toStepID);
            SqlConnection conn = new SqlConnection(conStr);
            return DataSource.Execute(conn, sql, pl);
        }
        /// <summary>
        /// 取消步骤操作
        /// </summary>
        public static BelleRia.Base.ReturnCode CancelStepSubmit(string conStr, int stepID)
        {
            // Puts the step back into an unhandled state, then removes its outgoing routes so it
            // can be submitted again.
            string sql = "update BPMInstProcSteps set FinishAt = null,SelAction=null,HandlerAccount=null,Comments=null,UsedMinutes=null,UsedMinutesWork=null where StepID = @StepID";
            sql += "\n delete BPMInstRouting where FromStepID=@StepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            SqlConnection conn = new SqlConnection(conStr);
            return DataSource.Execute(conn, sql, pl);
        }

        /// <summary>
        /// 取消会签步骤操作
        /// </summary>
        public static BelleRia.Base.ReturnCode CancelStepConfluence(string conStr, int taskID, int stepID, string OwnerAccount)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@OwnerAccount", SqlDbType.VarChar, 0, OwnerAccount);
            // All the work is done by the stored procedure BPM_PickBackConfluenceStep, run through
            // DataSource.
            return DataSource.RunProc("BPM_PickBackConfluenceStep", pl);
        }
        /// <summary>
        /// 增加保存痕迹
        /// </summary>
        public static BelleRia.Base.ReturnCode AddSaveTrace(string conStr, int stepID)
        {
            // Marks the step with 保存. IsStepCanPickBack and DoGetPickFromSteps treat that mark as
            // blocking.
            string sql = "update BPMInstProcSteps set SelAction='保存' where StepID = @StepID \r\n";
            // For open steps of the listed processes at node 参阅, saving also finishes the step now
            // and inserts a route with FromStepID -1 into it.
            sql += "if (exists (select 1 from BPMInstProcSteps where StepID = @StepID and FinishAt is null and ProcessName in ('退认筹审批流程','退认购审批流程','退房申请审批流程','换房申请审批流程','更名审批流程','合同变更审批流程' ) and NodeName in ('参阅'))) \r\nbegin \r\n     update BPMInstProcSteps set FinishAt = getdate() where StepID = @StepID \r\n     insert into BPMInstRouting(TaskID,FromStepID,ToStepID) \r\n     select TaskID,-1,StepID from BPMInstProcSteps where StepID = @StepID \r\nend ";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            SqlConnection conn = new SqlConnection(conStr);
            return DataSource.Execute(conn, sql, pl);
        }
        /// <summary>
        /// 根据当前用户账号及客户编码，查询待处理、正常的任务记录集
        /// </summary>
        /// <param name="account"></param>
        /// <param name="bCode"></param>
        /// <param name="BPMState"></param>
        /// <param name="iTopCount"></param>
        /// <returns></returns>
        public static DataTable QueryTask(string account, string bCode,string BPMState, int iTopCount)
        {
            // Empty @State matches any task state, and empty @Account matches any handler. The
            // account is compared with AgentAccount when the step has an agent, otherwise with
            // OwnerAccount. A BusinessCode of 0 skips the process filter. TOP applies after
            // ordering by StepID descending, so the newest open steps come first.
            string strSQL = "SELECT top (@TopCount) p.TaskID,p.StepID,t.ProcessName,t.OwnerAccount,t.AgentAccount, t.CreateAt,t.Description,p.NodeName,p.ReceiveAt,t.State FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps p WITH(NOLOCK)  INNER JOIN " + BPMDBSetting.DBNameSql + "BPMInstTasks t  WITH(NOLOCK)  ON p.TaskID = t.TaskID "
                + " WHERE (t.State=@State OR  @State='') AND p.FinishAt IS NULL AND ( " 
                + "\t(p.AgentAccount IS NULL AND p.OwnerAccount=@Account)  " 
                + "\tOR (p.AgentAccount IS NOT NULL AND p.AgentAccount=@Account) " 
                + "\tOR @Account='' " 
                + " )  "
                + "AND ( " 
                + "\tt.ProcessName = (select b.BPMName from WF_Business2BPM b  WITH(NOLOCK) where BusinessCode=@BusinessCode " 
                + " ) " 
                + "\tOR @BusinessCode=0 " 
                + ") ORDER BY p.StepID DESC";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, account);
            pl.addParameter("@TopCount", SqlDbType.Int, 0, iTopCount);
            pl.addParameter("@BusinessCode", SqlDbType.Int, 0, bCode);
            pl.addParameter("@State", SqlDbType.VarChar, 20, BPMState);
            DataTable myDataTable = new DataTable();
            DataSource.Query(strSQL, pl, myDataTable);



            return myDataTable;
        }

        /// <summary>
        /// 把memo字段的sysPickBackNew标识清空
        /// </summary>
        /// <param name="conStr"></param>
        /// <param name="newStepID"></param>
        public static void DoAfterRecedeBack(String conStr, int newStepID)
        {
            // Only a Memo still equal to sysPickBackNew is cleared, removing the flag
            // AddPickBackTrace set. The Execute result is not returned.
            string sql = "update BPMInstProcSteps set Memo='' where Memo='sysPickBackNew' and StepID=@StepID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@StepID", SqlDbType.Int, 0, newStepID);
            SqlConnection conn = new SqlConnection(conStr);
            DataSource.Execute(conn, sql, pl);
        }

        /// <summary>
        /// 删除指定步骤、路由。
        /// </summary>
        public static BelleRia.Base.ReturnCode DeleteStep(string conStr, int fromStepID, int toStepID)
        {
            // Both deletes run inside one explicit transaction: first the target step, then the
            // route into it from fromStepID.
            string sql = "begin transaction delete BPMInstProcSteps where StepID=@toStepID "
                    + " if @@Error<>0 begin rollback transaction  end  "
                    + " delete BPMInstRouting where FromStepID=@fromStepID and ToStepID=@toStepID "
                    + " if @@Error<>0 begin rollback transaction  end  "
                    + " commit transaction ";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@fromStepID", SqlDbType.Int, 0, fromStepID);
            pl.addParameter("@toStepID", SqlDbType.Int, 0, toStepID);
            SqlConnection conn = new SqlConnection(conStr);
            return DataSource.Execute(conn, sql, pl);
        }

        /// <summary>
        /// 已办任务撤回至上一步骤
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="stepID"></param>
        /// <returns></returns>
        public static BelleRia.Base.ReturnCode CancelApprovedTaskToPrevStep(int taskID, int stepID)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            return DataSource.RunProc("BPM_CancelApprovedTaskToPrevStep", pl);
        }

        public static BelleRia.Base.ReturnCode CancelRunningTaskToPrevStep(int taskID, int stepID)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            pl.addParameter("@StepID", SqlDbType.Int, 0, stepID);
            return DataSource.RunProc("BPM_CancelRunningTaskToPrevStep", pl);
        }
        /// <summary>
        /// 将指定任务标记为已删除。
        /// </summary>
        public static BelleRia.Base.ReturnCode DeleteTask(int taskID)
        {
            StringBuilder sbSQL = new StringBuilder();
            // The state is written with trailing spaces. GetTaskStateName trims its input, so this
            // value still maps to 已删除.
            sbSQL.AppendLine("update " + BPMDBSetting.DBNameSql + "BPMInstTasks set State = 'Deleted   ' where TaskID = @TaskID\n");
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
            return DataSource.Execute(sbSQL.ToString(), pl);
        }

        /// <summary>
        /// 根据taskID查找任务
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public static DataTable FindTask(int taskID)
        {
            DataTable dtp = new DataTable();
            // A taskID of 0 or less skips the query and returns a table with no columns and no
            // rows.
            if (taskID > 0)
            {
                string strSQL = @"select t.*,pv.ParamValue as ProcessTag from " + BPMDBSetting.DBNameSql + @"BPMInstTasks t WITH(NOLOCK) 
                left join System_ParamValue pv  WITH(NOLOCK) on pv.ParamValueName = t.ProcessName and pv.ParamTypeID='100810'
                where TaskID = @TaskID";
                BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
                pl.addParameter("@TaskID", SqlDbType.Int, 0, taskID);
                DataSource.Query(strSQL, pl, dtp);
            }
            return dtp;
        }

        /// <summary>
        /// 根据stateValue得到stateValueName
        /// </summary>
        /// <param name="stateValue"></param>
        /// <returns></returns>
        public static string GetTaskStateName(string stateValue)
        {
            if (stateValue == null) return "";
            string stateValueName = "";
            // Trimming lets padded database values such as the one DeleteTask writes match these
            // cases. Any unlisted state returns "".
            switch (stateValue.Trim())
            {
                case "Approved":
                    stateValueName = "已批准";
                    break;
                case "Running":
                    stateValueName = "处理中";
                    break;
                case "Rejected":
                    stateValueName = "已拒绝";
                    break;
                case "Aborted":
                    stateValueName = "已撤销";
                    break;
                case "Deleted":
                    stateValueName = "已删除";
                    break;
                default:
                    break;
            }
            return stateValueName;
        }


        /// <summary>
        /// 根据UrgentLevel得到UrgentLevelName
        /// </summary>
        /// <param name="UrgentLevel"></param>
        /// <returns></returns>
        public static string GetTaskUrgentLevelName(int UrgentLevel)
        {
            string urgentLevelName = "";
            // Levels other than 0, 1 and 2 return "".
            switch (UrgentLevel)
            {
                case 0:
                    urgentLevelName = "一般";
                    break;
                case 1:
                    urgentLevelName = "紧急";
                    break;
                case 2:
                    urgentLevelName = "加急";
                    break;
                default:
                    break;
            }
            return urgentLevelName;
        }

        /// <summary>
        /// 保存前判断某个步骤是否已经被用户处理
        /// </summary>
        /// <param name="stepIDStr">BPMInstProcSteps表的StepID</param>
        /// <returns></returns>
        public static BelleRia.Base.ReturnCode VerifySaveState(string stepIDStr)
        {
            int stepID = BelleRia.Base.PublicFuction.CNullToInt(stepIDStr);
            BelleRia.Base.ReturnCode resultCode = new BelleRia.Base.ReturnCode();
            // Code 100 means the step can be saved. -1 means the id is not positive, and -2 means
            // the step is already handled or could not be loaded.
            resultCode.Code = 100;
            if (stepID > 0)
            {
                DataTable dt = FindStep(stepID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime overAt = BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["FinishAt"]);
                    // Only a FinishAt other than DateTime.MinValue and DateTime.MaxValue counts as
                    // handled. The summary then names the finish time and the handler's name and
                    // account.
                    if (overAt != DateTime.MinValue && overAt != DateTime.MaxValue)
                    {
                        string overUserName = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["HandlerUserName"]);
                        resultCode.Code = -2;
                        resultCode.Summary = "该步骤已经处理。处理时间：" + BelleRia.Base.DateTimeExtend.ToDateTimeString(overAt) +
                            "，处理人：" + overUserName + "(" + dt.Rows[0]["HandlerAccount"] + ")";
                    }
                }
                else
                {
                    resultCode.Code = -2;
                    resultCode.Summary = "获取步骤信息失败。stepid=" + stepID;
                }
            }
            else
            {
                resultCode.Code = -1;
                resultCode.Summary = "步骤编号有误。stepid=" + stepIDStr;
            }
            return resultCode;
        }

        /// <summary>
        /// 回退前判断某个步骤是否已经被用户处理
        /// </summary>
        /// <param name="stepID">BPMInstProcSteps表的StepID</param>
        /// <returns></returns>
        public static BelleRia.Base.ReturnCode VerifyRecedeBack(int stepID)
        {
            // Same checks and codes as VerifySaveState, but it takes an int, so no string
            // conversion is needed.
            BelleRia.Base.ReturnCode resultCode = new BelleRia.Base.ReturnCode();
            resultCode.Code = 100;
            if (stepID > 0)
            {
                DataTable dt = FindStep(stepID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime overAt = BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[0]["FinishAt"]);
                    if (overAt != DateTime.MinValue && overAt != DateTime.MaxValue)
                    {
                        string overUserName = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["HandlerUserName"]);
                        resultCode.Code = -2;
                        resultCode.Summary = "该步骤已经处理。处理时间：" + BelleRia.Base.DateTimeExtend.ToDateTimeString(overAt) +
                            "，处理人：" + overUserName + "(" + dt.Rows[0]["HandlerAccount"] + ")";
                    }
                }
                else
                {
                    resultCode.Code = -2;
                    resultCode.Summary = "获取步骤信息失败。stepid=" + stepID;
                }
            }
            else
            {
                resultCode.Code = -1;
                resultCode.Summary = "步骤编号有误。stepid=" + stepID;
            }
            return resultCode;
        }
        /// <summary>
        /// 记录BPM异常日志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="processName"></param>
        /// <param name="errorInfo"></param>
        /// <param name="errorData"></param>
        public static void RecordErrorLog(long userId,int taskId, string processName, String errorInfo, string errorData)
        {
            // Inserts one row into the BPM error log. The Execute result is ignored, so the caller
            // is not told whether the insert succeeded.
            string sql = "insert into System_BPM_ErrorLog(UserID,TaskID,ProcessName,ErrorInfo,ErrorData)values(@UserID,@TaskID,@ProcessName,@ErrorInfo,@ErrorData)";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            pl.addParameter("@TaskID", SqlDbType.Int, 0, taskId);
            pl.addParameter("@ProcessName", SqlDbType.VarChar, 100, processName);
            pl.addParameter("@ErrorInfo", SqlDbType.NVarChar, 0, errorInfo);
            pl.addParameter("@ErrorData", SqlDbType.NVarChar, 0, errorData);
            DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 判断任务中是否存在从prev步骤到next步骤的路由
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="prev"></param>
        /// <param name="next"></param>
        /// <returns></returns>
        public static bool IsNextStep(int taskid, int prev, int next)
        {
            // All three ids are integers written into the SQL text. Any matching route row returns
            // true.
            string sql = "SELECT * FROM " + BPMDBSetting.DBNameSql + "BPMInstRouting  WITH(NOLOCK)  WHERE ToStepID=" + next + " AND FromStepID=" + prev + " AND TaskID=" + taskid;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt.Rows.Count > 0;            
        }

        /// <summary>
        /// 从起始步骤撤回至业务系统提交审批节点
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        public static BelleRia.Base.ReturnCode RecedeToPrevStep(int tid)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, tid);
            // The current user's ID is passed to BPM_RecedeToPrevStep as the operator.
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            BelleRia.Base.ReturnCode rc = DataSource.RunProc("BPM_RecedeToPrevStep", pl);
            return rc;
        }

        /// <summary>
        /// 约定为Return的委托为回退
        /// </summary>
        /// <param name="ConsignID"></param>
        /// <returns></returns>
        public static bool IsConsignReturn(int ConsignID)
        {
            string sql = "SELECT ReturnType FROM " + BPMDBSetting.DBNameSql + "BPMInstConsign  WITH(NOLOCK) WHERE ConsignID=" + ConsignID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // Only the exact text Return in the first column counts; any other value, or no
                // row, returns false.
                return dt.Rows[0][0].ToString() == "Return";
            }
            return false;
        }

        /// <summary>
        /// 是否为我正在办理
        /// </summary>
        /// <returns></returns>
        public static int IsMyHandlingTask(int TaskID, String Account)
        {
            // Returns the StepID of an open step the account owns in the task, or 0 when there is
            // none. With no ORDER BY, if several steps are open, which one is returned is up to
            // the server.
            string sql = "select StepID from " + BPMDBSetting.DBNameSql + "BPMInstProcSteps  WITH(NOLOCK) where TaskID=@TaskID and OwnerAccount =@Account and FinishAt is null";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@TaskID", SqlDbType.Int, 0, TaskID);
            pl.addParameter("@Account", SqlDbType.VarChar, 100, Account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            else
            {
                return 0;
            }
        }

        public DataTable GetLastTaskID(Hashtable ht)
        {
            // When the caller supplies no @UserIDs, the current user's ID is added to the caller's
            // own Hashtable before it is turned into parameters.
            if (ht["@UserIDs"] == null) ht.Add("@UserIDs", BelleRia.Ado.SystemUsers.UserID);
            BelleRia.Base.ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);

            DataTable dt = new DataTable();
            DataSource.RunProc("BPM_LastTaskID_Query", pl, dt);
            return dt;
        }

        // 取得接口附件信息
        public DataTable GetAttachment(String fileIds)
        {
            // The comma-separated id list is split on the server by f_splitstr, and the parameter
            // holds at most 1000 characters.
            string strSQL = "SELECT FileID,Name,Size FROM " + BPMDBSetting.DBNameSql + "YZAppAttachment WITH(NOLOCK) WHERE FileID in (select F1 from f_splitstr(@FileID,','))";
            DataTable dt = new DataTable();

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@FileID", SqlDbType.NVarChar, 1000, fileIds);
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        public DataTable GetTodo()
        {
            // Lists every open human step across all tasks, with the task owner's user name. The
            // inner join drops tasks whose owner account has no System_Users row.
            string strSQL = @"SELECT step.TaskID,step.StepID,task.OwnerAccount,u.UserName OnwerName,task.Description,
task.CreateAt,step.OwnerAccount executorAccount
	FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps step  INNER JOIN
		 " + BPMDBSetting.DBNameSql + @"BPMInstTasks task on step.TaskID = task.TaskID
INNER JOIN System_Users u on u.account = task.OwnerAccount where HumanStep = 1 and step.FinishAt is null
";
            DataTable dt = new DataTable();
            // Unlike most queries here, this one always runs through BPMDataSource.
            BPMDataSource.Query(strSQL, null, dt);
            return dt;
        }
    }
}
