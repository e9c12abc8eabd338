/*
 * Implements the workflow event handlers for one approval process on top of CustomBPMHandler. Each
 * handler runs a stored procedure with the task and user IDs and reads the first result cell,
 * shaped "code|summary": code 100 gives an empty string or true, and any other code gives the
 * summary text or an NSBPMException. When a partition database is in use, several handlers also
 * run the procedure on the partition connection. That connection comes from a page DBAccess, or
 * from the UsingDBAccess setting equal to "1", with GetBllServer resolving it from the main server
 * by the task's DBID. DoCustomBusiness copies the task's header and detail tables to the partition
 * with an empty StepID, checks and recopies them on later steps, and marks IsSubmitCheck 2 in both
 * databases when the process finishes. AddLog writes progress entries to System_OperationLog
 * through the default DataSource.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Xml;
//引用框架
using BelleRia;
using BelleRia.BPMWorkFlow;
using BelleRia.Ado;
using BelleRia.Base;



namespace PrideNex.Process
{
    /// <summary>
    /// 违约金减免流程实现
    /// </summary>
    public class ShouldChargeDelayDiscount : CustomBPMHandler
    {

        /// <summary>
        /// 构造函数,请不要删除
        /// </summary>
        public ShouldChargeDelayDiscount()
        {
            // Sets the fixed process name for this handler; the other two constructors assign the
            // same value.
            this.processName = "违约金减免流程";
        }

        /// <summary>
        /// 构造函数，请不要删除
        /// </summary>
        /// <param name="taskid"></param>
        public ShouldChargeDelayDiscount(int taskid)
            : base(taskid)
        {
            this.processName = "违约金减免流程";
        }

        /// <summary>
        /// 构造函数，请不要删除
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="processName">流程名称</param>
        public ShouldChargeDelayDiscount(int taskid, string processName)
            : base(taskid, processName)
        {
            // The processName argument reaches the base constructor, but this assignment then
            // overwrites the field with the fixed name, so the argument has no lasting effect on
            // processName.
            this.processName = "违约金减免流程";
        }

        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码

            DataTable dt = new DataTable();
            // rc ends as one of three things: the result of the last RunProc, a code parsed from
            // the procedure's first result cell, or -999 from the catch. Only Code 100 yields the
            // empty success string.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // When the session has no UserID, the procedure receives 1 as the user. If
                // HttpContext.Current is missing, this access throws and the catch reports -999.
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_Reject";

                BelleRia.Base.DBAccessPageUrl dbAccessPageUrl = new BelleRia.Base.DBAccessPageUrl();
                // A non-null DBAccess from the page means a partition database is in play; null
                // falls back to the UsingDBAccess app setting below.
                DBAccess dbAccess = dbAccessPageUrl.GetDBAccess();

                SqlConnection cn = null;
                if (dbAccess != null)
                {
                    string connString = string.Empty;
                    var mainConn = dbAccessPageUrl.GetMainServer();
                    // GetBllServer looks up the partition connection string on the main server,
                    // using the DBID stored on this task's header row. It returns null and an
                    // empty connString when no row is found or the lookup throws.
                    cn = GetBllServer(mainConn, out connString);
                    rc = DataSource.RunProc(procName, prms, dt);
                    // The procedure runs first through the default DataSource and then on the
                    // partition connection, so both databases receive the reject. rc keeps the
                    // second call's result, and both calls are given the same dt.
                    rc = DataSource.RunProc(cn, procName, prms, dt);
                    string logMsg = string.Format("违约金减免流程TaskID={0} 流程拒绝状态同步", this.TaskID);
                    AddLog(logMsg);
                }
                else
                {
                    // A missing setting or any value other than "1" means no partition, so only
                    // the default database is updated.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        rc = DataSource.RunProc(procName, prms, dt);
                    }
                    else
                    {
                        // UsingDBAccess is "1" but the page supplied no DBAccess, so the partition
                        // is still resolved from the main server and updated the same way; only
                        // the log text differs on this path.
                        string connString = string.Empty;
                        var mainConn = dbAccessPageUrl.GetMainServer();
                        cn = GetBllServer(mainConn, out connString);
                        rc = DataSource.RunProc(procName, prms, dt);
                        rc = DataSource.RunProc(cn, procName, prms, dt);
                        string logMsg = string.Format("违约金减免流程(主服务器拒绝)TaskID={0} 流程拒绝状态同步", this.TaskID);
                        AddLog(logMsg);
                    }
                }

                // The procedure reports its outcome as "code|summary" in the first cell of the
                // first row. For example, "100|done" gives Code 100 and Summary "done", which the
                // method then turns into an empty string.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    // IndexOf must be greater than 0, so a cell that starts with "|" or has no
                    // pipe leaves rc as RunProc returned it. With several pipes, only the text
                    // between the first and second pipe becomes Summary: "2|a|b" gives "a".
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception in parameter building, the connection lookups or the procedure
                // calls becomes Code -999 with the message passed through GetReplacedMessage. The
                // caller therefore receives text instead of an exception.
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            // An empty string is returned only for Code 100; any other code returns Summary as it
            // stands.
            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
            #endregion
        }

        /// <summary>
        /// 退回重填 请不要修改参数
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string RecedeRestart(bool fromBPM)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码

            DataTable dt = new DataTable();
            // Result handling matches Reject; the difference is how the partition connection is
            // chosen when the page supplies a DBAccess.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_RecedeRestart";

                BelleRia.Base.DBAccessPageUrl dbAccessPageUrl = new BelleRia.Base.DBAccessPageUrl();
                DBAccess dbAccess = dbAccessPageUrl.GetDBAccess();
                SqlConnection cn = null;
                if (dbAccess != null)
                {
                    // Unlike Reject, this path builds the partition connection directly from the
                    // page's DBAccess.ConnStr after Decrypt, without asking the main server for
                    // the task's DBID.
                    cn = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(dbAccess.ConnStr));
                    rc = DataSource.RunProc(procName, prms, dt);
                    rc = DataSource.RunProc(cn, procName, prms, dt);
                    string logMsg = string.Format("违约金减免流程TaskID={0} 流程退回重填状态同步", this.TaskID);
                    AddLog(logMsg);
                }
                else
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        rc = DataSource.RunProc(procName, prms, dt);
                    }
                    else
                    {
                        // With UsingDBAccess "1" and no page DBAccess, the partition is resolved
                        // through GetBllServer as in Reject, and the procedure runs on both
                        // databases.
                        string connString = string.Empty;
                        var mainConn = dbAccessPageUrl.GetMainServer();
                        cn = GetBllServer(mainConn, out connString);
                        rc = DataSource.RunProc(procName, prms, dt);
                        rc = DataSource.RunProc(cn, procName, prms, dt);
                        string logMsg = string.Format("违约金减免流程(主服务器退回重填)TaskID={0} 流程退回重填状态同步", this.TaskID);
                        AddLog(logMsg);
                    }
                }


                // Parsed with the same "code|summary" rule as the other handlers; a cell without a
                // pipe after its first character leaves rc from RunProc.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
            #endregion
        }

        /// <summary>
        /// 获取表数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private DataTable GetDataFromMain(string sql, string mainConn)
        {
            // Runs sql against whatever connection string is passed. CheckDataToSubServer uses it
            // for the partition as well as the main server, so the name does not restrict it to
            // the main database.
            DataTable dt = new DataTable();
            SqlConnection connCloud = new SqlConnection(mainConn);
            DataSource.Query(connCloud, sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取表字段信息
        /// </summary>
        /// <param name="subConn"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private Hashtable GetColumnName(string connStr, string tableName)
        {
            // Builds a name-to-name map of the table's columns on the connStr database. Any
            // failure returns null, which AddDataToSubServer then treats as having no explicit
            // column mappings.
            try
            {
                Hashtable ht = new Hashtable();
                DataTable colTable = new DataTable();
                SqlConnection connCloud = new SqlConnection(connStr);
                // syscolumns rows for the object id of tableName list its columns; a table that
                // does not exist there yields no rows and so an empty map.
                string colSql = "select name from syscolumns where id=object_id(N'" + tableName + "')";
                DataSource.Query(connCloud, colSql, null, colTable);
                if (colTable != null)
                {
                    for (int i = 0; i < colTable.Rows.Count; i++)
                    {
                        var fieldName = colTable.Rows[i]["name"].ToString();
                        // The comparison is case-insensitive, so ID, Id and id are all left out.
                        // Key and value hold the same name because the bulk copy maps each column
                        // to itself.
                        if (!fieldName.ToUpper().Equals("ID"))
                        {
                            ht.Add(fieldName, fieldName);
                        }
                    }
                }
                return ht;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 添加日志
        /// </summary>
        /// <param name="msg"></param>
        private void AddLog(string msg)
        {
            // Inserts one row into System_OperationLog through the default DataSource, with the
            // server's GETDATE() as the time, an empty IP and TypeID 0.
            string addLogSql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList lprms = new ParameterList();
            // The user comes from SystemUsers.UserID here, while the procedure calls in most
            // handlers take the session UserID.
            lprms.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            lprms.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            DataSource.Execute(addLogSql, lprms);
        }

        /// <summary>
        /// 添加数据到分区
        /// </summary>
        /// <param name="tableName">表名</param>
        private BelleRia.Base.ReturnCode AddDataToSubServer(string tableName, string mainConn, string subConn)
        {
            // Copies every row of tableName for this task from the main database into the
            // same-named table on the partition, inside one transaction on the partition
            // connection. The result is Code 100 after a commit and -100 after an exception; it is
            // left untouched when the main table has no rows for the task.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            SqlTransaction trans = null;
            SqlConnection cnSub = new SqlConnection(subConn);
            try
            {
                // taskID is the handler's field, so only the current task is copied. For example,
                // TaskID 25 copies every row with TaskID = 25 in one WriteToServer call.
                string mainSql = ("SELECT * FROM " + tableName + " WHERE TaskID = " + taskID);
                DataTable mainDt = GetDataFromMain(mainSql, mainConn);
                if (mainDt != null && mainDt.Rows.Count > 0)
                {
                    // Mappings come from the partition table's columns. Each mapped name must also
                    // exist in the main rows, or WriteToServer throws and the catch rolls back.
                    Hashtable subTableCol = GetColumnName(subConn, tableName);

                    if (cnSub.State == ConnectionState.Closed)
                    {
                        // The connection is opened only here, after rows are known to exist, so
                        // the no-data path never opens it.
                        cnSub.Open();
                    }
                    using (trans = cnSub.BeginTransaction())
                    {
                        // KeepIdentity only affects mapped identity columns, and ID is excluded
                        // from the mappings built below.
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cnSub, SqlBulkCopyOptions.KeepIdentity, trans))
                        {
                            // With a null map no mappings are added, and SqlBulkCopy then matches
                            // columns by ordinal position instead of by name.
                            if (subTableCol != null)
                            {
                                foreach (string key in subTableCol.Keys)
                                {
                                    // GetColumnName already drops every casing of ID; this
                                    // case-sensitive check repeats the exclusion for the exact
                                    // name.
                                    if (key != "ID")
                                    {
                                        bulkCopy.ColumnMappings.Add(key, subTableCol[key].ToString());
                                    }
                                }
                            }
                            bulkCopy.BatchSize = 3000;
                            // BulkCopyTimeout is in seconds, so the copy may run up to 6000
                            // seconds. BatchSize 3000 sends rows in groups of that size, all
                            // within the same transaction.
                            bulkCopy.BulkCopyTimeout = 6000;
                            bulkCopy.DestinationTableName = tableName;
                            bulkCopy.WriteToServer(mainDt);
                        }
                        // Nothing is committed until every batch has been written and the bulk
                        // copy object is disposed.
                        trans.Commit();
                    }
                    rc.Code = 100;
                    string logMsg = string.Format("违约金减免流程TaskID={0} 主服务器表{1}同步完成", taskID, tableName);
                    AddLog(logMsg);
                }
                else
                {
                    // An empty main result is logged but not treated as an error, so rc.Code stays
                    // at ReturnCode's initial value.
                    string logMsg = string.Format("违约金减免流程TaskID={0} 主服务器表[{1}]无数据", taskID, tableName);
                    AddLog(logMsg);
                }
            }
            catch (Exception exp)
            {
                // trans stays null when the failure happens before BeginTransaction, for example
                // while reading the main rows. A failing rollback is ignored so that the original
                // error is the one reported and logged.
                if (null != trans)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }
                rc.Code = -100;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                string logMsg = string.Format("违约金减免流程TaskID={0} 异常[{1}]", taskID, rc.Summary);
                AddLog(logMsg);
            }
            finally
            {
                // The connection is closed and disposed only when it is open; one that never
                // opened is left as it is.
                if (cnSub != null && cnSub.State == ConnectionState.Open)
                {
                    cnSub.Close();
                    cnSub.Dispose();
                }
            }
            return rc;
        }

        /// <summary>
        /// 检查数据是否同步到分区
        /// </summary>
        /// <param name="mainConn"></param>
        /// <param name="subConn"></param>
        private BelleRia.Base.ReturnCode CheckDataToSubServer(string mainConn, string subConn)
        {
            // Decides whether the partition copy of this task matches the main server. When it
            // does not, it deletes the partition rows of both tables and copies them again. It
            // returns Code 100 on both the match and the resync paths, and -100 with a log entry
            // on an exception.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            SqlConnection cnSub = new SqlConnection(subConn);
            try
            {

                #region  检查表Wygl_BPM_ShouldChargeDelayDiscount
                // The same query text runs on both servers; only the connection passed to
                // GetDataFromMain differs.
                string mainSql = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID;
                string subSql = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID;
                DataTable mainBaseDt = GetDataFromMain(mainSql, mainConn);
                DataTable subBaseDt = GetDataFromMain(subSql, subConn);

                // Totals start as empty strings, so a header row missing on one side compares as
                // empty against the other side's values and forces a resync.
                string mainBeforeAmount = string.Empty;
                string mainModifyAmount = string.Empty;
                string mainAfterAmount = string.Empty;
                if (mainBaseDt != null && mainBaseDt.Rows.Count > 0)
                {
                    mainBeforeAmount = BelleRia.Base.PublicFuction.CNullToStr(mainBaseDt.Rows[0]["TotalBeforeAmount"]);
                    mainModifyAmount = BelleRia.Base.PublicFuction.CNullToStr(mainBaseDt.Rows[0]["TotalModifyAmount"]);
                    mainAfterAmount = BelleRia.Base.PublicFuction.CNullToStr(mainBaseDt.Rows[0]["TotalAfterAmount"]);

                }

                string subBeforeAmount = string.Empty;
                string subModifyAmount = string.Empty;
                string subAfterAmount = string.Empty;
                if (subBaseDt != null && subBaseDt.Rows.Count > 0)
                {
                    subBeforeAmount = BelleRia.Base.PublicFuction.CNullToStr(subBaseDt.Rows[0]["TotalBeforeAmount"]);
                    subModifyAmount = BelleRia.Base.PublicFuction.CNullToStr(subBaseDt.Rows[0]["TotalModifyAmount"]);
                    subAfterAmount = BelleRia.Base.PublicFuction.CNullToStr(subBaseDt.Rows[0]["TotalAfterAmount"]);

                }

                // Values are compared as strings from CNullToStr. Main totals 100/20/80 against
                // partition 100/0/100 differ in the modified amount and take the resync branch;
                // equal totals move on to the DefGuid check. When neither server has a header row,
                // all six strings are empty and count as equal.
                if (mainBeforeAmount.Equals(subBeforeAmount) && mainModifyAmount.Equals(subModifyAmount) && mainAfterAmount.Equals(subAfterAmount))
                {

                    // Only the newest detail row by ID is compared, through its DefGuid; older
                    // detail rows are not examined.
                    mainSql = "SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID = " + taskID + " order by ID desc ";
                    subSql = "SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID = " + taskID + " order by ID desc ";
                    DataTable mainInfoDt = GetDataFromMain(mainSql, mainConn);
                    DataTable subInfoDt = GetDataFromMain(subSql, subConn);

                    string mainDefGuid = string.Empty;
                    string subDefGuid = string.Empty;
                    // An empty result leaves the DefGuid empty, so two empty detail sets count as
                    // matching and return 100 without changes.
                    if (mainInfoDt.Rows.Count > 0)
                    {
                        mainDefGuid = BelleRia.Base.PublicFuction.CNullToStr(mainInfoDt.Rows[0]["DefGuid"]);
                    }
                    if (subInfoDt.Rows.Count > 0)
                    {
                        subDefGuid = BelleRia.Base.PublicFuction.CNullToStr(subInfoDt.Rows[0]["DefGuid"]);
                    }
                    if (mainDefGuid != subDefGuid)
                    {
                        // Both DELETE statements go to the partition as one batch before the copy,
                        // so the fresh rows do not sit beside the stale ones for this task.
                        string deleteDataSql = " DELETE FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID=" + taskID;
                        deleteDataSql += " DELETE FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID=" + taskID;
                        DataSource.Execute(cnSub, deleteDataSql, null);
                        string logmainConn = string.Format("违约金减免流程TaskID={0} 开始同步主服务器数据", taskID);
                        string logsubConn = string.Format("违约金减免流程TaskID={0} 分区数据不一致，重新同步", taskID);
                        AddLog(logmainConn);
                        AddLog(logsubConn);
                        // The header table is copied before the detail table. Their ReturnCodes
                        // are not read, so Code 100 below is returned whatever the copies
                        // reported.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConn, subConn);
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConn, subConn);
                        rc.Code = 100;
                        return rc;
                    }
                    else
                    {
                        // Totals and latest DefGuid match, so nothing on the partition is touched.
                        rc.Code = 100;
                        return rc;
                    }

                }
                else
                {
                    // Totals differ, so the same delete-and-copy sequence runs as in the DefGuid
                    // mismatch branch.
                    string deleteDataSql = " DELETE FROM Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID=" + taskID;
                    deleteDataSql += " DELETE FROM Wygl_BPM_ShouldChargeDelayDiscountInfo WHERE TaskID=" + taskID;
                    DataSource.Execute(cnSub, deleteDataSql, null);
                    string logmainConn = string.Format("违约金减免流程TaskID={0} 开始同步主服务器数据", taskID);
                    string logsubConn = string.Format("违约金减免流程TaskID={0} 分区数据不一致，重新同步", taskID);
                    AddLog(logmainConn);
                    AddLog(logsubConn);
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConn, subConn);
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConn, subConn);
                    rc.Code = 100;
                    return rc;
                }
            }
            #endregion
            catch (Exception exp)
            {
                // Exceptions from the reads or the delete end here. The log entry uses
                // base.TaskID, whereas the queries above use the taskID field.
                rc.Code = -100;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                string logMsg = string.Format("违约金减免流程TaskID={0} 异常[{1}]", base.TaskID, rc.Summary);
                AddLog(logMsg);
            }
            return rc;
        }

        #region 获取分区数据库链接
        /// <summary>
        /// 获取分区数据库链接
        /// </summary>
        /// <param name="mainConnString"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        private SqlConnection GetBllServer(string mainConnString, out string connString)
        {
            // Resolves the partition connection for this task from the main server. It finds the
            // task's DBID on the header row, then reads the System_ParamValue row with that
            // ParamValueID and the fixed ParamTypeID.
            SqlConnection cnBll = null;
            // connString is set before the try, so the out parameter is empty whenever no row is
            // found or the query throws; cnBll stays null in those cases.
            connString = string.Empty;
            //从主服务器获取分区数据库链接
            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID + @"
                            )";
            DataTable dtConnStr = new DataTable();
            try
            {
                SqlConnection cn = new SqlConnection(mainConnString);
                DataSource.Query(cn, sql, null, dtConnStr);
                if (dtConnStr != null && dtConnStr.Rows.Count > 0)
                {
                    // The decrypted ParamValue goes both to the caller through connString and into
                    // a new SqlConnection, which is not opened here.
                    connString = PublicFuction.Decrypt(PublicFuction.CNullToStr(dtConnStr.Rows[0]["ParamValue"]));
                    cnBll = new SqlConnection(connString);
                }
            }
            catch (Exception exp)
            {
                // Failures are logged with the message and stack trace and are not rethrown, so
                // callers receive a null connection instead of an exception.
                string logMsg = string.Format("违约金减免流程TaskID={0}" + exp.Message + " " + exp.StackTrace, taskID);
                AddLog(logMsg);
            }
            return cnBll;
        }
        #endregion

        /// <summary>
        ///  流程处理过程中需要运行的客户自定义业务逻辑
        /// </summary>
        /// <returns></returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, System.Xml.XmlDocument doc, string isSaved)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码
            string logMsg = string.Format("违约金减免流程TaskID={0} DoCustomBusiness开始 StepID={1} IsFinished={2}", TaskID, StepID, IsFinished);
            // The start entry records StepID and IsFinished, which select the branches below.
            AddLog(logMsg);
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                string updateSql = string.Empty;
                SqlConnection cnGy = null;

                BelleRia.Base.DBAccessPageUrl dbAccessPageUrl = new BelleRia.Base.DBAccessPageUrl();
                DBAccess dbAccess = dbAccessPageUrl.GetDBAccess();

                ParameterList prms = new ParameterList();
                // @TaskID comes from the taskID field, not the TaskID argument; the argument
                // appears only in the log messages.
                prms.addParameter("@TaskID", SqlDbType.VarChar, 50, taskID);
                prms.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                prms.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                prms.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_CustomBusiness";

                string connString = string.Empty;
                // With a StepID and no page DBAccess, UsingDBAccess "1" makes GetDBAccess build
                // one from the main server. GetDBAccess returns an object even when no row
                // matches, so the partition branch below is then taken.
                if (StepID != "" && dbAccess == null)
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                    {
                        dbAccess = this.GetDBAccess(dbAccessPageUrl.GetMainServer());
                    }
                }

                // The partition path needs both a DBAccess and UsingDBAccess "1". A page DBAccess
                // with the setting off goes to the else branch and runs only on the default
                // database.
                if (dbAccess != null && ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                {
                    string mainConn = dbAccessPageUrl.GetMainServer();
                    // An empty StepID with a taskID other than -1 uses the page's DBAccess
                    // connection directly. The DBID that GetBllServer relies on is written to the
                    // header row only further down in this branch; every other case resolves the
                    // partition through GetBllServer.
                    if (StepID == "" && taskID != -1)
                    {
                        connString = BelleRia.Base.PublicFuction.Decrypt(dbAccess.ConnStr);
                        cnGy = new SqlConnection(connString);
                    }
                    else
                    {
                        cnGy = GetBllServer(mainConn, out connString);
                    }

                    if (StepID == "" && taskID != -1)
                    {
                        // @DBID is added only with an empty StepID, so the procedure receives the
                        // partition number only on that call.
                        prms.addParameter("@DBID", SqlDbType.Int, 0, dbAccess.DBAccessID);
                        string logmainConn = string.Format("违约金减免流程TaskID={0} 开始同步主服务器数据", taskID);
                        string logsubConn = string.Format("违约金减免流程TaskID={0} 分区编号={1}", taskID, dbAccess.DBAccessID);
                        AddLog(logmainConn);
                        AddLog(logsubConn);
                        //添加分区数据
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscount", mainConn, connString);
                        // Header and then detail rows are copied to the partition before the
                        // header update below. The partition copy therefore carries the header as
                        // it stood before IsSubmitCheck and DBID were set.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDelayDiscountInfo", mainConn, connString);

                        // This update runs on the default database only. It sets IsSubmitCheck to
                        // 1 and stores the partition's DBAccessID, which GetBllServer and
                        // GetDBAccess read on later steps.
                        updateSql = " UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1,DBID = "
                                        + dbAccess.DBAccessID + " WHERE TaskID = " + taskID;
                        string logUpdateStr = string.Format("更新分区编号sql={0} TaskID={1}", updateSql, taskID);
                        AddLog(logUpdateStr);
                        DataSource.Execute(updateSql, null);

                    }

                    // For a step that does not finish the process, the partition is checked and
                    // resynced first, then IsSubmitCheck is set to 1 on the default database.
                    // CheckDataToSubServer's result is not inspected.
                    if (StepID != "" && IsFinished == "0")
                    {
                        CheckDataToSubServer(mainConn, connString);
                        updateSql = " UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + taskID;
                        //执行更新
                        DataSource.Execute(updateSql, null);
                    }

                    // When the process finishes, IsSubmitCheck becomes 2 on the default database
                    // and on the partition whose connString was resolved above. IsFinished values
                    // other than "0" and "1" skip both updates.
                    if (StepID != "" && IsFinished == "1")
                    {
                        string logProcess = string.Format("违约金减免流程TaskID={0} 流程结束", taskID);
                        AddLog(logProcess);
                        // A new connection built from connString is used for the partition update,
                        // not cnGy.
                        SqlConnection cnBll = new SqlConnection(connString);
                        updateSql = "UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + taskID;
                        //执行更新
                        DataSource.Execute(updateSql, null);
                        DataSource.Execute(cnBll, updateSql, null);
                    }

                    // The procedure runs only on cnGy in this path, with 1800 passed as the extra
                    // argument to RunProc.
                    rc = DataSource.RunProc(cnGy, procName, prms, dt, 1800);
                }
                else
                {
                    string logmainConn = string.Format("违约金减免流程TaskID={0} dbAccess=null", taskID);
                    AddLog(logmainConn);

                    // Without a partition, the procedure runs once through the default DataSource.
                    rc = DataSource.RunProc(procName, prms, dt);
                }

                // Same "code|summary" parsing as the other handlers; rows returned from cnGy or
                // the default database are read alike.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are logged with the TaskID argument and reported as summary text, not
                // thrown.
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                logMsg = string.Format("违约金减免流程TaskID={0} DoCustomBusiness异常[{1}]", TaskID, rc.Summary);
                AddLog(logMsg);
            }
            #endregion

            return rc.Code == 100 ? string.Empty : rc.Summary;
        }

        /// <summary>
        /// 各步骤“批量同意”运行的逻辑 (此方法控制流程是否可以批量同意，只能在此文件写代码控制，不能在配置文件控制
        /// </summary>
        /// <param name="isBatchApproved"></param>
        /// <param name="Method"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            // With a null doc, the step whose name matches the one below is refused by throwing
            // NSBPMException. Every other step, and any call with a non-null doc, returns true.
            if (doc == null)
            {
                if (this.StepName == "主责部门备案归档")
                {
                    throw new NSBPMException("违约金减免流程-主责部门备案归档步骤不能使用批量同意功能！");
                }
            }
            return true;
        }

        /// <summary>
        /// 各步骤“批量同意”运行的逻辑 (此方法在框架中没有控制，所以不方便抛出异常，在函数DoCustomBusiness处理流程结束事件)
        /// </summary>
        /// <param name="isTaskFinish"></param>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {

            DataTable dt = new DataTable();
            // Marks IsSubmitCheck and runs its procedure on the page's partition connection when
            // there is one, without the copy or consistency check that DoCustomBusiness performs.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                string updateSql = string.Empty;
                SqlConnection cnGy = null;

                BelleRia.Base.DBAccessPageUrl dbAccessPageUrl = new BelleRia.Base.DBAccessPageUrl();
                DBAccess dbAccess = dbAccessPageUrl.GetDBAccess();

                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                prms.addParameter("@StepID", SqlDbType.Int, 0, stepid);
                // @IsFinished is sent as a Bit taken from isTaskFinish.
                prms.addParameter("@IsFinished", SqlDbType.Bit, 0, isTaskFinish);
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_StepBtachApproved";

                // Only the page's DBAccess decides the path here; the UsingDBAccess setting is not
                // read.
                if (dbAccess != null)
                {
                    cnGy = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(dbAccess.ConnStr));
                    // stepid 0 skips both updates. Otherwise IsSubmitCheck is 1 while the task is
                    // open and 2 when it finishes, written to the default database only.
                    if (stepid != 0 && !isTaskFinish)
                    {
                        updateSql = "UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + this.TaskID;
                        DataSource.Execute(updateSql, null);
                    }

                    if (stepid != 0 && isTaskFinish)
                    {
                        updateSql = "UPDATE Wygl_BPM_ShouldChargeDelayDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + this.TaskID;
                        DataSource.Execute(updateSql, null);
                    }

                    // The procedure runs only on the partition connection in this path, not on the
                    // default database.
                    rc = DataSource.RunProc(cnGy, procName, prms, dt);
                }
                else
                {
                    rc = DataSource.RunProc(procName, prms, dt);
                }


                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
        }


        /// <summary>
        /// 删除前触发的事件
        /// </summary>
        /// <param name="fromBPM">触发此事件是否从bpm触发</param>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM)
        {

            // Vetoes deletion by throwing NSBPMException with the procedure's summary unless the
            // procedure reports Code 100. It runs only on the default database.
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeDelete";


                rc = DataSource.RunProc(procName, prms, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }
            // Any failure, including the -999 from the catch, becomes an exception, because this
            // hook's bool result cannot carry the message.
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }



        /// <summary>
        /// 退回重填前触发的事件
        /// </summary>
        /// <param name="fromBPM">触发此事件是否从bpm触发</param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {

            // Same veto pattern as BeforeDelete, using the BeforeRestart procedure on the default
            // database.
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeRestart";


                rc = DataSource.RunProc(procName, prms, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }


        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="fromBPM">是否由BPM直接删除，否则为在购物车删除或其它地方删除</param>
        /// <returns>空盘则删除失败</returns>
        public override string TaskDelete(bool fromBPM)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码

            DataTable dt = new DataTable();
            // Follows Reject's connection choice. With a page DBAccess or UsingDBAccess "1", the
            // delete procedure runs on the default database and then on the partition found by
            // GetBllServer, and rc keeps the partition's result.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, (HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1"));
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_Delete";


                BelleRia.Base.DBAccessPageUrl dbAccessPageUrl = new BelleRia.Base.DBAccessPageUrl();
                DBAccess dbAccess = dbAccessPageUrl.GetDBAccess();
                SqlConnection cn = null;
                if (dbAccess != null)
                {
                    string connString = string.Empty;
                    var mainConn = dbAccessPageUrl.GetMainServer();
                    cn = GetBllServer(mainConn, out connString);
                    rc = DataSource.RunProc(procName, prms, dt);
                    rc = DataSource.RunProc(cn, procName, prms, dt);
                    string logMsg = string.Format("违约金减免流程TaskID={0} 流程删除状态同步", this.TaskID);
                    AddLog(logMsg);
                }
                else
                {
                    // A missing setting or any value other than "1" deletes only on the default
                    // database.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null
                        || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        rc = DataSource.RunProc(procName, prms, dt);
                    }
                    else
                    {
                        string connString = string.Empty;
                        var mainConn = dbAccessPageUrl.GetMainServer();
                        cn = GetBllServer(mainConn, out connString);
                        rc = DataSource.RunProc(procName, prms, dt);
                        rc = DataSource.RunProc(cn, procName, prms, dt);
                        string logMsg = string.Format("违约金减免流程(主服务器流程删除)TaskID={0} 流程删除状态同步", this.TaskID);
                        AddLog(logMsg);
                    }
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
            #endregion
        }
        /// <summary>
        /// 调度
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns>空盘则调度成功;若是调度错误提示则显示在HTTP上面;请注明该任务的号 和 步骤</returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码

            DataTable dt = new DataTable();
            // Runs the jump procedure on the default database only, passing the first source step
            // and the target step name.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // Only fromStepIds[0] is sent; an empty array throws IndexOutOfRangeException,
                // which the catch reports as -999.
                prms.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                prms.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                // The user here is SystemUsers.UserID, not the session value used by most other
                // handlers.
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_Jump";

                rc = DataSource.RunProc(procName, prms, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
            #endregion
        }



        /// <summary>
        /// 调度前触发的事件
        /// </summary>
        /// <param name="fromBPM">触发此事件是否从bpm触发</param>
        /// <param name="fromStepIds">调度发起步骤编号列表</param>
        /// <param name="toStepName">被调度的步骤名称</param>
        /// <returns></returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {

            // Veto hook for a jump: Code 100 allows it, and anything else throws NSBPMException
            // with the summary.
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // As in Jump, only the first source step is sent, and an empty array ends in the
                // -999 exception path.
                prms.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                prms.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                prms.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_BeforeJump";


                rc = DataSource.RunProc(procName, prms, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }
            if (rc.Code == 100)
                return true;
            else
                throw new NSBPMException(rc.Summary.ToString());
        }



        /// <summary>
        /// 取回前触发的事件
        /// </summary>
        /// <param name="fromStepID">取回发起步骤编号</param>
        /// <param name="toStepIDs">可被取回处理的步骤编号列表</param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            // Every take-back is refused by throwing; the message directs users to the jump
            // function instead.
            throw new NSBPMException("该流程不能取回，请使用调度功能！");
        }
        /// <summary>
        /// 终止前触发的事件
        /// </summary>
        /// <param name="fromBPM">是否可以终止</param>
        /// <returns></returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            // Every abort is refused by throwing; the message points to deletion instead.
            throw new NSBPMException("该流程不能撤销，要作废流程请使用删除功能！");
        }
        /// <summary>
        /// 取回
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns>空盘则取回成功</returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // 可根据实际业务需求编写代码并返回NULL或是提示的SUMMARY文字
            #region 现有业务流程代码

            DataTable dt = new DataTable();
            // Runs the take-back procedure on the default database with the first entry of
            // toStepIDs; no UserID parameter is sent here.
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            try
            {
                ParameterList prms = new ParameterList();
                prms.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // An empty toStepIDs throws IndexOutOfRangeException, which the catch reports as
                // -999.
                prms.addParameter("@StepID", SqlDbType.Int, 0, toStepIDs[0]);
                string procName = "Wygl_ShouldChargeDelayDiscount_BPM_RecedeBack";

                rc = DataSource.RunProc(procName, prms, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string retMsg = dt.Rows[0][0].ToString();
                    if (retMsg.IndexOf("|") > 0)
                    {
                        rc.Code = BelleRia.Base.PublicFuction.CNullToInt(retMsg.Split('|')[0]);
                        rc.Summary = retMsg.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
            }

            if (rc.Code == 100)
                return "";
            else
                return rc.Summary;
            #endregion
        }

        /// <summary>
        /// 获取数据库连接信息
        /// </summary>
        /// <param name="mainConnString"></param>
        /// <returns></returns>
        public DBAccess GetDBAccess(string mainConnString)
        {
            // Performs the same lookup as GetBllServer: the System_ParamValue row with the fixed
            // ParamTypeID whose ParamValueID is the DBID on this task's header row.
            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscount WHERE TaskID = " + taskID + @"
                            )";
            DataTable gyDt = new DataTable();

            // A DBAccess is returned even when no row matches, with its fields left at their
            // defaults, so callers get an object rather than null unless the query throws.
            DBAccess db = new DBAccess();
            SqlConnection cnGy = new SqlConnection(mainConnString);
            DataSource.Query(cnGy, sql, null, gyDt);
            if (gyDt.Rows.Count > 0)
            {
                // ParamValueID is parsed with long.Parse, so a non-numeric value throws. ConnStr
                // keeps the stored text without Decrypt, and DoCustomBusiness does not read
                // ConnStr from an object built here.
                db.DBAccessID = long.Parse(gyDt.Rows[0]["ParamValueID"].ToString());
                db.DBAccessName = gyDt.Rows[0]["ParamValueName"].ToString();
                db.ConnStr = gyDt.Rows[0]["ParamValue"].ToString();
            }
            return db;
        }
    }
}
