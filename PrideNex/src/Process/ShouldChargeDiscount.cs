/*
 * Workflow handler for the receivable-reduction request, built on CustomBPMHandler. Most hooks run
 * a stored procedure named Wygl_ShouldChargeDiscount_BPM_* and read its first result cell as
 * "code|message". Code 100 then gives an empty string or true; any other code gives the message,
 * or an NSBPMException in the Before hooks. When a partition database applies, it is found from
 * the page's DBAccess or from the DBID stored on the request row (parameter type 90100585).
 * DoCustomBusiness then copies the request tables to that partition on first submit, re-checks
 * them during approval, and moves IsSubmitCheck from 1 to 2. Reject, RecedeRestart and TaskDelete
 * run their procedure on both databases in that case, while Jump, RecedeBack and the Before hooks
 * that call a procedure use only the default database.
 */
using System;
using System.Collections;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using BelleRia.BPMWorkFlow;
using System.Xml;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;


namespace PrideNex.Process
{
    /// <summary>
    /// Methods share no fields of their own; each hook builds a fresh ParameterList and DataTable
    /// and reads the task id through TaskID or taskID, so hooks depend on each other only through
    /// the rows they change, such as DBID and IsSubmitCheck on Wygl_BPM_ShouldChargeDiscount.
    /// </summary>
    public class ShouldChargeDiscount : CustomBPMHandler
    {
        public ShouldChargeDiscount()
            : base()
        {       
            // The parameterless and the taskid constructors both set processName to this fixed
            // title after the base constructor has run.
            processName = "应收数减免申请";
        }
        public ShouldChargeDiscount(int taskid)
            : base(taskid)
        {
            processName = "应收数减免申请";
        }
        public ShouldChargeDiscount(int taskid, string processName)
            : base(taskid, processName)
        {
            processName = "应收数减免申请";
        }

        /// <summary>
        /// 拒绝
        /// </summary>
        /// <param name="fromBPM">False-表示在业务模块调用此流程，True-表示在流程模块调用此流程</param>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // fromBPM is not read; the path taken depends only on the page's DBAccess and the
            // UsingDBAccess setting.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                // TaskID must convert to an int; a non-numeric value throws here and ends as code
                // -999 through the catch below, before any procedure runs.
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // The procedure gets the session's UserID, or "1" when the session holds none,
                // passed as a string for the BigInt parameter.
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");

                String procName = "Wygl_ShouldChargeDiscount_BPM_Reject";
                DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                // A non-null DBAccess for the page selects the two-database path below; null falls
                // back to the UsingDBAccess setting.
                DBAccess dbAccess = pageUrl.GetDBAccess();
                SqlConnection bllServerConn = null;
                if (dbAccess != null)
                {
                    string connString = string.Empty;
                    string mainConnString = pageUrl.GetMainServer();
                    // GetBllServer finds the partition by the DBID saved on the request row, not
                    // by the page's DBAccess; connString is filled but not read again here. If no
                    // row matches, bllServerConn stays null and is still passed to the second
                    // RunProc.
                    bllServerConn =  this.GetBllServer(mainConnString, out connString);
                    // With a partition in play the procedure runs twice, first on the default
                    // database and then on the partition found by GetBllServer, so both copies get
                    // the reject state. Only the second call's ReturnCode is kept, and dt collects
                    // rows from both runs, so row 0 comes from the default database.
                    rc = DataSource.RunProc(procName, ps, dt);
                    // If this partition call throws, the default-database run above has already
                    // taken effect; the catch then reports code -999 and no log line is written.
                    rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                    string msg = string.Format("应收款减免流程TaskID={0} 流程拒绝状态同步", TaskID);
                    // The log line records only that the sync ran; it does not include the
                    // returned code.
                    this.AddLog(msg);
                }
                else
                {
                   // Only the literal setting "1" turns on the partition path here; a missing key
                   // or any other value runs the procedure once on the default database.
                   if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        // Runs once on the default database, and this path writes no log line.
                        rc = DataSource.RunProc(procName, ps, dt);
                    }
                   else
                   {
                       string connString = string.Empty;
                       string mainConnString = pageUrl.GetMainServer();
                       // Same DBID lookup and double run as the DBAccess branch; only the log text
                       // differs, marking that the page had no DBAccess.
                       bllServerConn = this.GetBllServer(mainConnString, out connString);
                       rc = DataSource.RunProc(procName, ps, dt);
                       rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                       string msg = string.Format("应收款减免流程(主服务器拒绝)TaskID={0} 流程拒绝状态同步", TaskID);
                       this.AddLog(msg);
                   }
                }
                // The procedures report their result as the first cell of the first row, shaped
                // "code|message"; this overrides the ReturnCode from RunProc. A value with no "|"
                // or with "|" at position 0 leaves rc as RunProc returned it.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        // Example: a first cell "100|ok" sets Code from CNullToInt("100") and
                        // Summary "ok"; for "-1|bad|x" only the segment between the first and
                        // second "|" is kept, so Summary is "bad".
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // Every failure is folded into code -999 so the caller gets a message instead of
                // an exception.
                rc.Code = -999;
                // The exception message passes through PublicFrame.GetReplacedMessage before it
                // becomes Summary; Reject writes no log line for the failure.
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
            }
            // Code 100 means success and maps to an empty string; any other code returns the
            // summary as the error text shown to the caller.
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// 拒绝退回重填
        /// </summary>
        /// <param name="fromBPM">False-表示在业务模块调用此流程，True-表示在流程模块调用此流程</param>
        /// <returns></returns>
        public override string RecedeRestart(bool fromBPM)
        {
            // Uses the same parameters, double run and "code|message" handling as Reject; it
            // differs in the procedure and in how the partition connection is found when the page
            // has a DBAccess.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");

                String procName = "Wygl_ShouldChargeDiscount_BPM_RecedeRestart";
                DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = pageUrl.GetDBAccess();
                SqlConnection bllServerConn = null;
                if (dbAccess != null)
                {
                    // Unlike Reject and TaskDelete, this branch builds the partition connection
                    // from the page's own DBAccess string, not from the DBID stored on the
                    // request.
                    bllServerConn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));
                    rc = DataSource.RunProc(procName, ps, dt);
                    rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                    string msg = string.Format("应收款减免流程TaskID={0} 流程退回重填状态同步", TaskID);
                    // Logged only after both runs return; an exception in either skips this line,
                    // and the catch reports code -999 with no log.
                    this.AddLog(msg);
                }
                else
                {
                    // Without a page DBAccess the same UsingDBAccess rule as Reject applies: only
                    // "1" looks the partition up from the request's DBID.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        rc = DataSource.RunProc(procName, ps, dt);
                    }
                    else
                    {
                        string connString = string.Empty;
                        string mainConnString = pageUrl.GetMainServer();
                        bllServerConn = this.GetBllServer(mainConnString, out connString);
                        rc = DataSource.RunProc(procName, ps, dt);
                        rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                        string msg = string.Format("应收款减免流程(主服务器退回重填)TaskID={0} 流程退回重填状态同步", TaskID);
                        this.AddLog(msg);
                    }
                }
                // As in Reject, a "code|message" first cell replaces the code and summary that
                // RunProc returned.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // The failure is reported as code -999 with the adjusted message, and no log line
                // is written.
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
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
        /// <summary>
        /// 从主服务器上查询数据
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        private DataTable GetDataFromMain(string sql, string mainConn)
        {
            // Runs the SQL as given, with no parameters, on whatever connection string it
            // receives; CheckDataToSubServer also passes the partition string here. The table is
            // never null, so callers may read Rows directly, and it is empty when nothing matches.
            DataTable dt = new DataTable();
            SqlConnection connectConn = new SqlConnection(mainConn);
            DataSource.Query(connectConn, sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取表的字段
        /// </summary>
        /// <param name="connStr"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private Hashtable GetColumnName(string connStr,string tableName)
        {
            try
            {
                // Each column name maps to itself, so AddDataToSubServer can use the key as source
                // column and the value as destination column of a mapping.
                Hashtable ht = new Hashtable();
                DataTable dt = new DataTable();
                SqlConnection conn = new SqlConnection(connStr);
                // object_id resolves the name in the database of connStr, so the columns come from
                // the partition table, not the main one.
                string sql = "select name from syscolumns where id=object_id(N'" + tableName + "')";
                DataSource.Query(conn, sql, null, dt);
                // Example: columns ID, TaskID and Amount yield entries TaskID and Amount; a name
                // that object_id cannot resolve gives NULL, matches no rows and yields an empty
                // table.
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string fieldName = dt.Rows[i]["name"].ToString();
                        //主键字段需要排除掉
                        if (!fieldName.ToUpper().Equals("ID"))
                        {
                            // Hashtable.Add throws on a duplicate key, but column names within one
                            // table are distinct, so each name is added once.
                            ht.Add(fieldName, fieldName);
                        }
                    }
                }
                return ht;
            }
            catch (System.Exception)
            {
                // Any error yields null rather than an empty table; AddDataToSubServer then adds
                // no mappings, and SqlBulkCopy falls back to matching columns by position.
                return null;
            }

        }

        /// <summary>
        /// Writes to the operation log on the default database with TypeID 0 and an empty IP;
        /// Summary is capped at 500 characters by the parameter size.
        /// </summary>
        private void AddLog(string msg)
        {
            // The insert always runs on the default database, whichever database the caller was
            // working on.
            string sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList ps = new ParameterList();
            // The logged user is SystemUsers.UserID, not the session UserID that the stored
            // procedures receive.
            ps.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ps.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            // The insert does not use the partition transaction, so lines written around a failed
            // bulk copy are not rolled back with it.
            DataSource.Execute(sql, ps);
        }

        /// <summary>
        /// 获取连接串中的服务器和数据库名称(不含账号密码)，用于日志
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        private static string GetServerInfo(string connStr)
        {
            try
            {
                // Only Data Source and Initial Catalog are read, so credentials in the string
                // never reach the log. Example: "Data Source=srv;Initial Catalog=db;User
                // ID=u;Password=p" gives "srv/db", and null becomes an empty builder that gives
                // "/".
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connStr ?? string.Empty);
                return builder.DataSource + "/" + builder.InitialCatalog;
            }
            catch (System.Exception)
            {
                // A string the builder cannot parse gives an empty result, so the caller's logging
                // goes on.
                return string.Empty;
            }
        }
        /// <summary>
        /// 将数据库的数据更新到分区上去
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="mainConn"></param>
        /// <param name="subConn"></param>
        private ReturnCode AddDataToSubServer(string tableName, string mainConn, string subConn)
        {
            // rc.Code becomes 100 only after a commit; when the main table has no rows for the
            // task, rc is returned as constructed and only a log line records it.
            ReturnCode rc = new ReturnCode();
            //如果有错误，则进行回滚操作
            //初始化事务对象
            SqlTransaction subTrans = null;
            //打开连接修改分区服务器数据库对象
            SqlConnection subConnect = new SqlConnection(subConn);
            try
            {
                
                //查询取得主服务器数据
                string sql = "SELECT * FROM " + tableName + " WHERE TaskID = " + taskID;
                // tableName and taskID are joined into the SQL text; the callers in this file pass
                // only the two request table names. Every column of every row for the task is read
                // from the main connection.
                DataTable dt = GetDataFromMain(sql, mainConn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    //从数据库中动态得到字段
                    Hashtable ht = GetColumnName(subConn, tableName);

                    //将数据拷贝到分区上去
                    if (subConnect.State == ConnectionState.Closed)
                    {
                        // The connection is opened only when rows exist, so on the empty path the
                        // finally block finds it closed.
                        subConnect.Open();
                    }
                    // The using block disposes the transaction after Commit; if WriteToServer
                    // throws, Commit is never reached and the catch tries Rollback.
                    using (subTrans = subConnect.BeginTransaction())
                    {
                        // KeepIdentity writes the source identity values as they are, so rows keep
                        // the same identity values in both databases.
                        using (SqlBulkCopy bulkcopy = new SqlBulkCopy(subConnect, SqlBulkCopyOptions.KeepIdentity, subTrans))
                        {
                            if (ht != null)
                            {
                                // Mappings are by name and come from the destination table, so
                                // every destination column except ID must also exist in the source
                                // table or WriteToServer fails.
                                foreach (String one in ht.Keys)
                                {
                                    bulkcopy.ColumnMappings.Add(one, ht[one].ToString());
                                }
                            }
                            // Rows are sent in batches of 3000, but all batches share subTrans, so
                            // a failure in any batch undoes the whole copy.
                            bulkcopy.BatchSize = 3000;
                            // BulkCopyTimeout is in seconds, so 6000 allows 100 minutes.
                            bulkcopy.BulkCopyTimeout = 6000;
                            // The destination table has the same name as the source table, so the
                            // partition must already contain it.
                            bulkcopy.DestinationTableName = tableName;//设置目标表名
                            // Rows are appended; this method deletes nothing first, and in this
                            // file only CheckDataToSubServer clears the partition's rows before
                            // calling it.
                            bulkcopy.WriteToServer(dt);
                        }
                        //提交事务
                        subTrans.Commit();
                    }
                    rc.Code = 100;
                    string msg = string.Format("应收数减免申请TaskID={0} 主服务器表{1}同步完成", taskID, tableName);
                    this.AddLog(msg);
                }
                else
                {
                    string msg = string.Format("应收数减免申请TaskID={0} 主服务器表[{1}]无数据", taskID, tableName);
                    this.AddLog(msg);
                }
            }
            catch (System.Exception e)
            {
                // subTrans is non-null only once BeginTransaction has run, so failures in the main
                // query or the column lookup skip the rollback.
                if (null != subTrans)
                {
                    try
                    {
                        // A rollback error is swallowed, so the original exception's message is
                        // the one reported and logged.
                        subTrans.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }
                // Failures here use -100, not the -999 of the public hooks; none of the callers in
                // this file read the returned code.
                rc.Code = -100;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);                   
                string msg = string.Format("应收数减免申请TaskID={0} 异常[{1}]", taskID, rc.Summary);
                this.AddLog(msg);
            }
            finally
            {
                // Close and Dispose run only when the connection is open, which on the
                // empty-result path it never is.
                if (subConnect != null && subConnect.State == ConnectionState.Open)
                {
                    subConnect.Close();
                    subConnect.Dispose();
                }
            }
            return rc;
        }
        /// <summary>
        /// BBS和分区数据同步
        /// </summary>
        /// <param name="mainConn">BBS数据连接</param>
        /// <param name="subConn">分区数据连接</param>
        /// <returns></returns>
        private ReturnCode CheckDataToSubServer(string mainConn, string subConn)
        {
            // Returns 100 whenever no exception occurs, whether the partition was already in step
            // or was rebuilt; -100 reports a failure in the queries or the delete.
            ReturnCode rc = new ReturnCode();
            // This connection serves only the delete; the comparison queries build their own
            // connections through GetDataFromMain.
            SqlConnection connect = new SqlConnection(subConn);
            try
            {
                //主表查询SSQL
                string mainSql = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = " + taskID;
                //分区表查询SSQL
                string subSql = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID = " + taskID;
                // Both reads go through GetDataFromMain, the second with the partition string, so
                // the same header query runs on each side.
                DataTable dt = GetDataFromMain(mainSql, mainConn);
                DataTable dt2 = GetDataFromMain(subSql, subConn);
                string appBeforeAmount = string.Empty;
                string appModifyAmount = string.Empty;
                string appAfterAmount = string.Empty;
                // A missing row leaves its three values empty, so a request absent from both sides
                // counts as having equal totals.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Totals are compared as the text CNullToStr produces, so equality depends on
                    // both sides giving the same text for a value.
                    appBeforeAmount = PublicFuction.CNullToStr(dt.Rows[0]["TotalBeforeAmount"]);
                    appModifyAmount = PublicFuction.CNullToStr(dt.Rows[0]["TotalModifyAmount"]);
                    appAfterAmount = PublicFuction.CNullToStr(dt.Rows[0]["TotalAfterAmount"]);
                }
                string subBeforeAmount = string.Empty;
                string subModifyAmount = string.Empty;
                string subAfterAmount = string.Empty;
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    subBeforeAmount = PublicFuction.CNullToStr(dt2.Rows[0]["TotalBeforeAmount"]);
                    subModifyAmount = PublicFuction.CNullToStr(dt2.Rows[0]["TotalModifyAmount"]);
                    subAfterAmount = PublicFuction.CNullToStr(dt2.Rows[0]["TotalAfterAmount"]);
                }

                // Equal totals are not enough: a request can be resubmitted with the same amounts,
                // so the newest detail row's DefGuid is also compared.
                if (appBeforeAmount.Equals(subBeforeAmount) && appModifyAmount.Equals(subModifyAmount) && appAfterAmount.Equals(subAfterAmount))
                {
                    //比较应收金额是否相等
                    //相等再比较是否是同一条申请记录
                    mainSql = "SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDiscountInfo WHERE TaskID = " + taskID+" order by ID desc ";
                    subSql = "SELECT top 1 DefGuid FROM Wygl_BPM_ShouldChargeDiscountInfo WHERE TaskID = " + taskID + " order by ID desc ";
                    // Only the detail row with the highest ID on each side is compared, by
                    // DefGuid; the other detail rows take no part in the decision.
                    DataTable dt3 = GetDataFromMain(mainSql, mainConn);
                    DataTable dt4 = GetDataFromMain(subSql, subConn);
                    string appGuid = string.Empty;
                    string subGuid = string.Empty;
                    // Example: equal totals and no detail rows on either side give two empty
                    // guids, which match, so nothing is copied and the result is 100.
                    if (dt3.Rows.Count > 0)
                    {
                        appGuid = PublicFuction.CNullToStr(dt3.Rows[0]["DefGuid"]);
                    }
                    if (dt4.Rows.Count > 0)
                    {
                        subGuid = PublicFuction.CNullToStr(dt4.Rows[0]["DefGuid"]);
                    }
                    //内容更新
                    if (appGuid != subGuid)
                    {
                        // Header and detail rows for the task are removed from the partition so
                        // that the copies below do not sit beside old rows.
                        string deleteSql = " DELETE FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID=" + taskID;
                        deleteSql += " DELETE FROM Wygl_BPM_ShouldChargeDiscountInfo WHERE TaskID=" + taskID;
                        // Both statements run in one batch without a transaction. If the copy
                        // after it fails, the partition is left without rows for this task, and
                        // AddDataToSubServer's result is not checked here.
                        DataSource.Execute(connect, deleteSql, null);

                        // Both connection targets are logged only as server/database through
                        // GetServerInfo.
                        string msg = string.Format("应收数减免申请TaskID={0} mainConn={1}", taskID, GetServerInfo(mainConn));
                        string msg1 = string.Format("应收数减免申请TaskID={0} SubConn={1}", taskID, GetServerInfo(subConn));
                        this.AddLog(msg);
                        this.AddLog(msg1);
                        //数据更新到分区
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDiscount", mainConn, subConn);
                        // The header table is copied before the detail table, and each copy
                        // commits on its own, so a failure in the second leaves the first in
                        // place.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDiscountInfo", mainConn, subConn);
                        rc.Code = 100;
                    }
                    else
                    {
                        //一致，则不用操作
                        rc.Code = 100;
                    }
                }
                else
                {
                    // Differing totals, including a row present on only one side, lead to the same
                    // delete and recopy as a changed DefGuid.
                    string deleteSql = " DELETE FROM Wygl_BPM_ShouldChargeDiscount WHERE TaskID=" + taskID;
                    deleteSql += " DELETE FROM Wygl_BPM_ShouldChargeDiscountInfo WHERE TaskID=" + taskID;
                    // If the main database has no row, the delete still runs and
                    // AddDataToSubServer only logs that the main table is empty, which leaves the
                    // partition without the request.
                    DataSource.Execute(connect, deleteSql, null);

                    string msg = string.Format("应收数减免申请TaskID={0} mainConn={1}", taskID, GetServerInfo(mainConn));
                    string msg1 = string.Format("应收数减免申请TaskID={0} SubConn={1}", taskID, GetServerInfo(subConn));
                    this.AddLog(msg);
                    this.AddLog(msg1);
                    //数据更新到分区
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDiscount", mainConn, subConn);
                    AddDataToSubServer("Wygl_BPM_ShouldChargeDiscountInfo", mainConn, subConn);
                    rc.Code = 100;
              
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -100;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                string msg = string.Format("应收数减免申请TaskID={0} 异常[{1}]", TaskID, rc.Summary);
                this.AddLog(msg);
            }
            return rc;
        }
        /// <summary>
        /// 获取主服务器上的AppServer连接
        /// </summary>
        /// <param name="mainConnString">主服务器连接</param>
        /// <param name="connString">分区连接串</param>
        /// <returns></returns>
        private SqlConnection GetBllServer(string mainConnString, out string connString)
        {
            // Returns null when no System_ParamValue row matches the request's DBID or when the
            // lookup fails; callers then pass that null on to RunProc or use the empty connString.
            SqlConnection connect = null;
            connString = string.Empty;
            // The subquery reads the request's DBID on the main connection, and the outer query
            // picks the parameter row of type 90100585 with that ID, whose ParamValue holds the
            // encrypted partition string. Example: a request stored with DBID 3 selects the row
            // with ParamValueID 3.
            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount WHERE TaskID = " + taskID + @"
                            )";
            DataTable dt = new DataTable();
            try
            {
                SqlConnection conn = new SqlConnection(mainConnString);
                DataSource.Query(conn, sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // connString is set only from a found row, so it stays empty whenever connect
                    // is null.
                    connString = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    // The connection is returned unopened.
                    connect = new SqlConnection(connString);
                }
            }
            catch (System.Exception e)
            {
                // The message and stack trace are logged and the error is otherwise swallowed, so
                // callers see only a null connection.
                string msg = string.Format("应收款减免流程TaskID={0}" + e.Message + " " + e.StackTrace, taskID);
                this.AddLog(msg);
            }
            return connect;
        }
        /// <summary>
        /// 流程自定义操作
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="StepID"></param>
        /// <param name="Method"></param>
        /// <param name="IsFinished"></param>
        /// <param name="isSaved"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            // TaskID in this log is the method's string argument, while the procedure parameters
            // and SQL below use taskID.
            string msg1 = string.Format("应收数减免申请TaskID={0} DoCustomBusiness开始 StepID={1} IsFinished={2}", TaskID, StepID, IsFinished);
            this.AddLog(msg1);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                string sql = string.Empty;
                SqlConnection connect = null;
                //根据提交人获取分区ID存储过程开始
                DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = pageUrl.GetDBAccess();
                ParameterList ps = new ParameterList();
                // All four workflow values are sent as VarChar(50) strings, unlike the Int
                // parameters of the other hooks.
                ps.addParameter("@TaskID", SqlDbType.VarChar, 50, taskID);
                ps.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                ps.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                ps.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Wygl_ShouldChargeDiscount_BPM_CustomBusiness";
                // connString ends up as the partition string used by the sync and the finish
                // update; it stays empty if no partition is found.
                string connString = string.Empty;//该参数为空
                // During approval the page may have no DBAccess, so when the setting is "1" it is
                // rebuilt from the DBID stored on the request.
                if (StepID != "" && dbAccess == null)
                {
                    // Only an exact "1" is tested here; a missing setting compares false and
                    // leaves dbAccess null.
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                    {
                        //新增根据提交人
                        dbAccess = GetDBAccess(pageUrl.GetMainServer());
                    }
                }
                // GetDBAccess always returns an object, with DBAccessID 0 when no parameter row
                // matches, so once it has been called this branch is taken.
                if (dbAccess != null)
                {
                    // mainConnString is read once and serves the first-submit copy, the DBID
                    // lookup and the consistency check.
                    string mainConnString = pageUrl.GetMainServer();

                    // On first submit the request has no DBID yet, so the partition comes from the
                    // page's DBAccess; later steps read it back from the stored DBID.
                    if (StepID == "" && taskID != -1)
                    {
                        // Example: StepID "" with taskID 25 takes the page's partition. StepID ""
                        // with taskID -1 falls to GetBllServer, then skips every sync block below
                        // and only runs the procedure.
                        connString = PublicFuction.Decrypt(dbAccess.ConnStr);
                        connect = new SqlConnection(connString);
                    }
                    else
                    {
                        //主服务器上调用存储过程进行数据提交
                        connect = GetBllServer(mainConnString, out connString);
                    }
                    if (StepID == "" && taskID != -1)
                    {
                        // @DBID is added only on first submit, so the procedure receives it only
                        // then.
                        ps.addParameter("@DBID", SqlDbType.Int, 0, dbAccess.DBAccessID);
                        string msg = string.Format("应收数减免申请TaskID={0} mainConn={1}", taskID, GetServerInfo(mainConnString));
                        string msg2 = string.Format("应收数减免申请TaskID={0} SubConn={1}", taskID, GetServerInfo(connString));
                        this.AddLog(msg);
                        this.AddLog(msg2);
                        //将数据更新到分区中
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDiscount", mainConnString, connString);
                        // First submit copies without deleting, so the partition is expected to
                        // hold no rows for this task yet; the copy results are not checked.
                        AddDataToSubServer("Wygl_BPM_ShouldChargeDiscountInfo", mainConnString, connString);

                        // DBID and IsSubmitCheck 1 are written on the default database after the
                        // copy, so the partition copy keeps the values the row had before this
                        // update.
                        sql = "UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1,DBID = "+dbAccess.DBAccessID + " WHERE TaskID = "+taskID;
                        string log = string.Format("更新分区编号sql={0} TaskID={1}",sql,taskID);
                        this.AddLog(log);
                        DataSource.Execute(sql, null);
                    }
                    //审批过程中，将主服务器上有差异的数据同步到分区上
                    if (StepID != "" && IsFinished == "0")
                    {
                        //判断主服务器上的数据和分区上的数据是否一致，如果一致则不操作，如果不一致将主服务器数据重新同步到分区上
                        
                        CheckDataToSubServer(mainConnString, connString);
                        // The check result is ignored; IsSubmitCheck 1 is written on the default
                        // database either way.
                        sql = "UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                    }
                    if (StepID != "" && IsFinished == "1")
                    {
                        // IsFinished "1" marks the last approval; values other than "0" and "1"
                        // skip both sync blocks.
                        string msg = string.Format("应收数减免申请TaskID={0} 流程结束", taskID);
                        this.AddLog(msg);
                        //修改分区数据为流程结束
                        SqlConnection subConn = new SqlConnection(connString);
                        // State 2 marks the finished workflow; it is written to both the default
                        // database and the partition.
                        sql = "UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                        // The partition update uses connString; if no partition was found that
                        // string is empty and the call throws, ending as code -999 after the
                        // default database was already set to 2.
                        DataSource.Execute(subConn, sql, null);
                    }
                    // The procedure runs only on the partition connection, with a 1800 second
                    // timeout. If GetBllServer found nothing, connect is null.
                    rc = DataSource.RunProc(connect, procName, ps, dt, 1800);
                }
                else
                {
                    // Without any DBAccess the procedure runs once on the default database, and no
                    // sync or IsSubmitCheck update happens.
                    string msg = string.Format("应收数减免申请TaskID={0} dbAccess=null", taskID);
                    this.AddLog(msg);
                    rc = DataSource.RunProc(procName, ps, dt);
                }
                // The procedure's "code|message" first cell overrides the RunProc result, as in
                // the other hooks.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                string msg = string.Format("应收数减免申请TaskID={0} DoCustomBusiness异常[{1}]", TaskID, rc.Summary);
                this.AddLog(msg);
            }
            // Code 100 gives an empty string and any other code gives the summary, the same rule
            // as the other string hooks.
            return rc.Code == 100 ? string.Empty : rc.Summary;
        }

        /// <summary>
        /// 批准前
        /// </summary>
        /// <param name="isBatchApproved"></param>
        /// <param name="Method"></param>
        /// <param name="doc"></param>
        /// <returns>True-表示批准成功，False-表示批准失败</returns>
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            // Batch approval passes no doc, so a null doc is taken to mean a batch.
            if (doc == null)  //批量批准情况下，doc为null
            {
                // This step may only be approved one task at a time; a batch approval here is
                // refused by the exception.
                if (StepName == "主责部门备案归档")
                {
                    // The step name is compared as exact text, and the exception stops the
                    // approval.
                    throw new NSBPMException("应收数减免申请-主责部门备案归档步骤不能使用批量同意功能！");
                }
            }
            // isBatchApproved and Method are not read; every case that is not refused above
            // approves.
            return true;
        }

        /// <summary>
        /// 批量批准
        /// </summary>
        /// <param name="isTaskFinish"></param>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            // Batch approval copies no data and runs no consistency check; it only moves
            // IsSubmitCheck and runs the batch procedure.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                string sql = string.Empty;
                SqlConnection bllServerConn = null;
                //根据提交人获取分区ID存储过程开始
                DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = pageUrl.GetDBAccess();
                ParameterList ps = new ParameterList();
                // Parameters are typed Int and Bit here, and isTaskFinish goes to @IsFinished as a
                // bool.
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ps.addParameter("@StepID", SqlDbType.Int, 0, stepid);
                ps.addParameter("@IsFinished", SqlDbType.Bit, 0, isTaskFinish);
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");
                string procName = "Wygl_ShouldChargeDiscount_BPM_StepBtachApproved";
                if (dbAccess != null)
                {
                    // Batch approval runs the procedure only on the page's DBAccess connection,
                    // not on the default database as well.
                    bllServerConn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));
                    // A zero stepid skips both status updates; otherwise IsSubmitCheck becomes 1
                    // while running and 2 once the task finishes, on the default database only.
                    if (stepid != 0 && !isTaskFinish)
                    {
                        sql = "UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 1 WHERE TaskID = " + (TaskID);
                        DataSource.Execute(sql, null);
                    }
                    if (stepid != 0 && isTaskFinish)
                    {
                        sql = "UPDATE Wygl_BPM_ShouldChargeDiscount SET IsSubmitCheck = 2 WHERE TaskID = " + (TaskID);
                        DataSource.Execute(sql, null);
                    }
                    // Example: stepid 12 with isTaskFinish false sets IsSubmitCheck 1, then runs
                    // the procedure on the partition; stepid 0 only runs the procedure.
                    rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                }
                else
                {
                    // Without a page DBAccess the default database runs the procedure, and no
                    // IsSubmitCheck update is made.
                    rc = DataSource.RunProc(procName, ps, dt);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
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

        /// <summary>
        /// 在删除单据前调用
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");

                String procName = "Wygl_ShouldChargeDiscount_BPM_BeforeDelete";
                // Runs only on the default database. Any code other than 100 is thrown as an
                // exception to stop the delete.
                rc = DataSource.RunProc(procName, ps, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                // A failure while calling the procedure also reaches the exception below, carrying
                // the adjusted message.
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
            }
            if (rc.Code == 100)
            {
                // True is returned only for code 100; this method has no false path.
                return true;
            }
            else
            {
                // Thrown instead of returned so the workflow engine cancels the operation.
                throw new NSBPMException(rc.Summary.ToString());
            }
        }

        /// <summary>
        /// 在恢复之前
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            // Follows BeforeDelete with Wygl_ShouldChargeDiscount_BPM_BeforeRestart on the default
            // database only; a code other than 100 becomes an NSBPMException that stops the
            // restart.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");

                String procName = "Wygl_ShouldChargeDiscount_BPM_BeforeRestart";
                rc = DataSource.RunProc(procName, ps, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
            }
            if (rc.Code == 100)
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rc.Summary.ToString());
            }
        }
        /// <summary>
        /// 删除流程.
        /// 1. 将任务节点的状态为"工作中"排队的更改为"已挂起"; 
        /// 2. 将任务的状态置为“已删除”;
        /// 3. 记录操作日志; 
        /// 4. 删除处于“就绪或工作中”的任务节点记录.
        /// </summary>
        /// <param name="fromBPM">False-表示在业务模块调用此流程，True-表示在流程模块调用此流程</param>
        /// <returns></returns>
        public override string TaskDelete(bool fromBPM)
        {
            // Uses the same two-database pattern as Reject, so the delete procedure also runs on
            // the partition; fromBPM is not read.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1");

                String procName = "Wygl_ShouldChargeDiscount_BPM_Delete";
                DBAccessPageUrl pageUrl = new DBAccessPageUrl();
                DBAccess dbAccess = pageUrl.GetDBAccess();
                SqlConnection bllServerConn = null;
                if (dbAccess != null)
                {
                    string connString = string.Empty;
                    string mainConnString = pageUrl.GetMainServer();
                    // The partition comes from the request's DBID, as in Reject, not from the
                    // page's DBAccess.
                    bllServerConn = this.GetBllServer(mainConnString, out connString);
                    rc = DataSource.RunProc(procName, ps, dt);
                    rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                    string msg = string.Format("应收款减免流程TaskID={0} 流程删除状态同步", TaskID);
                    this.AddLog(msg);
                }
                else
                {
                    if (ConfigurationSettings.AppSettings["UsingDBAccess"] == null || ConfigurationSettings.AppSettings["UsingDBAccess"] != "1")
                    {
                        rc = DataSource.RunProc(procName, ps, dt);
                    }
                    else
                    {
                        string connString = string.Empty;
                        string mainConnString = pageUrl.GetMainServer();
                        bllServerConn = this.GetBllServer(mainConnString, out connString);
                        rc = DataSource.RunProc(procName, ps, dt);
                        rc = DataSource.RunProc(bllServerConn, procName, ps, dt);
                        string msg = string.Format("应收款减免流程(主服务器流程删除)TaskID={0} 流程删除状态同步", TaskID);
                        this.AddLog(msg);
                    }
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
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
        /// <summary>
        /// 跳转
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns></returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // Runs only on the default database; nothing is sent to a partition.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // Only the first source step is passed; an empty array throws and becomes code
                // -999.
                ps.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                ps.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                // Uses SystemUsers.UserID, not the session value with a fallback of "1" used
                // elsewhere.
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                String procName = "Wygl_ShouldChargeDiscount_BPM_Jump";
                rc = DataSource.RunProc(procName, ps, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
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
        /// <summary>
        /// 在跳转前触发
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns></returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            // Sends the same parameters as Jump to the BeforeJump procedure, and any code other
            // than 100 is thrown to stop the jump.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // As in Jump, only the first source step is checked. Example: an empty array
                // throws here, is caught as code -999, and then comes back out as an
                // NSBPMException with that message.
                ps.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                ps.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);
                ps.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                String procName = "Wygl_ShouldChargeDiscount_BPM_BeforeJump";
                rc = DataSource.RunProc(procName, ps, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
            }
            if (rc.Code == 100)
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rc.Summary.ToString());
            }
        }
        /// <summary>
        /// 在取回前触发
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            // Retrieve is always refused for this workflow; users are sent to the dispatch
            // function.
            throw new NSBPMException("该流程不能取回，请使用调度功能！");
        }
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="fromBPM">False-表示在业务模块调用此流程，True-表示在流程模块调用此流程</param>
        /// <returns></returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            // Abort is always refused; voiding must go through delete.
            throw new NSBPMException("该流程不能撤销，要作废流程请使用删除功能！");
        }
        /// <summary>
        /// 取回
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            // fromStepID and fromBPM are not read, and the procedure runs on the default database
            // only.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ps = new ParameterList();
                ps.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // Only the first target step is sent, and no UserID is passed.
                ps.addParameter("@StepID", SqlDbType.Int, 0, toStepIDs[0]);

                String procName = "Wygl_ShouldChargeDiscount_BPM_RecedeBack";
                rc = DataSource.RunProc(procName, ps, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string returnValue = dt.Rows[0][0].ToString();
                    if (returnValue.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnValue.Split('|')[0]);
                        rc.Summary = returnValue.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                rc.Code = -999;
                rc.Summary = new PublicFrame().GetReplacedMessage(e.Message);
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
       /// <summary>
        /// 根据流程TaskID返回分区服务器的连接信息
        /// </summary>
        /// <param name="mainConnString"></param>
        /// <returns></returns>
        public DBAccess GetDBAccess(String mainConnString)
        {
            // Uses the same lookup as GetBllServer but returns a DBAccess; ConnStr is kept as
            // stored, the encrypted form that GetBllServer decrypts.
            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount WHERE TaskID = "+taskID+@"
                            )";
            DataTable dt = new DataTable();
            // A new object is returned even when no row matches, with DBAccessID 0 and null name
            // and ConnStr, so callers never get null.
            DBAccess dbAccess = new DBAccess();
            SqlConnection connect = new SqlConnection(mainConnString);
            // Query failures are not caught here; DoCustomBusiness, the caller in this file, turns
            // them into code -999.
            DataSource.Query(connect, sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // ParamValueID must parse as a long or this throws.
                dbAccess.DBAccessID = long.Parse(dt.Rows[0]["ParamValueID"].ToString());
                dbAccess.DBAccessName = dt.Rows[0]["ParamValueName"].ToString();
                dbAccess.ConnStr = dt.Rows[0]["ParamValue"].ToString();
            }
            return dbAccess;
        }
    }
}
