/*
 * Runs the workflow callbacks of the receivable-adjustment process (应收款调整流程) for a BPM engine.
 * Most overrides pass the task and user to a stored procedure named after the callback, read the
 * first result cell as "code|message", and return empty text or true on code 100; otherwise they
 * return the message or throw NSBPMException. When the current user is bound to a secondary
 * database (a non-null DBAccess), some callbacks also run their procedure there. DoCustomBusiness
 * copies the task's header and detail rows from the main server to that secondary server,
 * re-checks and re-copies them on later steps, and marks IsSubmitCheck with 1 or 2. The private
 * helpers build a new SqlConnection from a connection string on each call and write progress
 * through AddLog.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace PrideNex.Process
{
    /// <summary>
    /// 功能：应收款调整
    /// </summary>
    public class ShouldChargeModify : CustomBPMHandler
    {
        /// <summary>
        /// All three constructors set processName to the same fixed process name; this one only
        /// sets it on top of the base default construction.
        /// </summary>
        public ShouldChargeModify()
        {
            this.processName = "应收款调整流程";

        }
        /// <summary>
        /// Passes the task id to the base class, then fixes processName the same way as the other
        /// constructors.
        /// </summary>
        public ShouldChargeModify(int taskid)
            : base(taskid)
        {
            this.processName = "应收款调整流程";
        }
        /// <summary>
        /// The processName argument only reaches the base constructor, because the line below
        /// overwrites the field with the fixed name. The value seen afterwards is the same whatever
        /// the caller passed.
        /// </summary>
        public ShouldChargeModify(int taskid, string processName)
            : base(taskid, processName)
        {

            this.processName = "应收款调整流程";
        }

        /// <summary>
        /// 拒绝-数据库中的相关记录的状态不会删除，只会将状态由“执行中”改为“被拒绝”。
        /// 如果用户想再次修改相同的记录，需要重新新建以上信息记录。
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string Reject(bool fromBPM)
        {
            // Runs Wygl_ShouldChargeModify_BPM_Reject. On a secondary-bound user it runs on the
            // default connection and then on the secondary one. Returns "" only when the final
            // code is 100; otherwise it returns the summary text.
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();
            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // Uses the session's UserID, or the literal "1" when the session holds none. The
                // same rule is repeated in most callbacks below.
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_Reject";

               
                    //同步到二级服务器上，同时写操作日志
                    DBAccessPageUrl dbaccessPageUrl = new DBAccessPageUrl();   //查询该用户对某个应用是否有访问权限（指定的数据库ID）
                    // A non-null DBAccess means the current user is tied to a secondary database,
                    // so the reject must be applied on both servers.
                    DBAccess dbAccess = dbaccessPageUrl.GetDBAccess();
                    SqlConnection subConn = null;
                    if (dbAccess != null)
                    {
                        subConn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                        // The default connection runs first and the secondary one second, so rt
                        // keeps only the second call's ReturnCode. Both calls are given the same
                        // dt.
                        rt = DataSource.RunProc(proc, parameters, dt);
                        rt = DataSource.RunProc(subConn, proc, parameters, dt);

                        string mystr =
                                    string.Format("应收款调整流程TaskID={0} 流程拒绝状态同步", this.TaskID);
                        AddLog(mystr);
                    }
                    else
                    {
                        rt = DataSource.RunProc(proc, parameters, dt);
                    }
                    // The procedure reports through its first cell as "code|message". For example,
                    // "100|OK" sets Code 100 and Summary "OK". A value with no pipe, or one
                    // starting with a pipe, leaves rt as RunProc returned it. Split()[1] keeps
                    // only the text up to a second pipe, so "-1|a|b" yields Summary "a".
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string n = dt.Rows[0][0].ToString();

                        if (n.IndexOf("|") > 0)
                        {
                            rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                            rt.Summary = n.Split('|')[1];
                        }
                    }
               
              
            }
            catch (Exception ex)
            {
                // Any exception, including a non-numeric TaskID in Convert.ToInt32, becomes code
                // -999 with the message passed through GetReplacedMessage.
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            // Only 100 counts as success; every other code, including -999, hands the summary back
            // to the caller.
            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }
        }

        /// <summary>
        /// 流程退回重填
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override string RecedeRestart(bool fromBPM)
        {
            // Same pattern as Reject, using Wygl_ShouldChargeModify_BPM_RecedeRestart. With a
            // DBAccess it runs on both servers and logs the sync; otherwise it runs on the default
            // connection only.
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();
            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));   //获取当前操作的用户ID

                string proc = "Wygl_ShouldChargeModify_BPM_RecedeRestart";



                //同步到二级服务器上，同时写操作日志
                DBAccessPageUrl dbaccessPageUrl = new DBAccessPageUrl();   //查询该用户对某个应用是否有访问权限（指定的数据库ID）
                DBAccess dbAccess = dbaccessPageUrl.GetDBAccess();
                SqlConnection subConn = null;
                if (dbAccess != null)
                {
                    subConn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    // Main first, secondary second. The second result overwrites rt, so a failure
                    // on the first call is reported only through the result row in dt.
                    rt = DataSource.RunProc(proc, parameters, dt);
                    rt = DataSource.RunProc(subConn, proc, parameters, dt);

                    string mystr =
                                string.Format("应收款调整流程TaskID={0} 流程退回重填状态同步", this.TaskID);
                    AddLog(mystr);
                }
                else
                {
                    rt = DataSource.RunProc(proc, parameters, dt);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }

        }

        /// <summary>
        /// Despite its name, this runs the given SQL against whatever connection string it
        /// receives. CheckDataToSubServer also uses it to read from the secondary server.
        /// </summary>
        private DataTable GetDataFromMain(string sql, string mainConn)
        {
            DataTable TableTemp = new DataTable();
            SqlConnection MainConnection = new SqlConnection(mainConn);
            DataSource.Query(MainConnection, sql, null, TableTemp);

            return TableTemp;
        }

        /// <summary>
        /// Builds a name-to-name map of the table's columns from syscolumns, resolving the table
        /// with object_id. The map serves as bulk-copy column mappings.
        /// </summary>
        private System.Collections.Hashtable GetColumnName(string connStr, string tableName)
        {
            // Returns null when the lookup throws. AddDataToSubServer then adds no explicit
            // mappings, so the copy falls back to column order.
            try
            {
                System.Collections.Hashtable rtn = new System.Collections.Hashtable();

                DataTable dt = new DataTable();
                SqlConnection subConn = new SqlConnection(connStr);
                string sql = "select name from syscolumns where id=object_id(@TableName)";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TableName", SqlDbType.NVarChar, 256, tableName);
                DataSource.Query(subConn, sql, parameters, dt);

                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string v = dt.Rows[i]["name"].ToString();
                        // A column named ID, in any letter case, is left out of the map. When
                        // mappings are used, the destination fills its own ID instead of receiving
                        // the main server's value.
                        if (!v.ToUpper().Equals("ID"))
                        {
                            rtn.Add(v, v);
                        }
                    }
                }

                return rtn;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes one row to System_OperationLog through the default DataSource connection. The row
        /// carries the current SystemUsers.UserID, the server time, an empty IP and TypeID 0.
        /// Summary is a VarChar limited to 500.
        /// </summary>
        private void AddLog(string msg)
        {
            string addCmd = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList para = new ParameterList();
            para.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            para.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            DataSource.Execute(addCmd, para);
        }

        /// <summary>
        /// Reduces a connection string to its Data Source part, so log lines name the server but
        /// not the rest of the string. For example, "Data Source=srv1;User ID=u;Password=p" yields
        /// "srv1". A null input parses as an empty string. Text that SqlConnectionStringBuilder
        /// rejects yields an empty string.
        /// </summary>
        private static string HideConnSecret(string connStr)
        {
            try
            {
                return new SqlConnectionStringBuilder(connStr ?? string.Empty).DataSource;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies all rows of tableName for this task from the main server into the same-named
        /// table on the secondary server. The copy is one bulk insert inside a transaction. Returns
        /// code 100 when rows were copied and -100 with the cleaned message on error. When the main
        /// server has no rows, nothing is written, only a log line, and Code keeps ReturnCode's
        /// default. The callers in this class ignore the returned value.
        /// </summary>
        private ReturnCode AddDataToSubServer(string tableName, string mainConn, string subConn)
        {
            ReturnCode rtn = new ReturnCode();

            SqlConnection connection = new SqlConnection(subConn);
            SqlTransaction transaction = null;

            try
            {
                // taskID is the inherited field, not a parameter, so this always copies the task
                // this handler was built for.
                string sql = "SELECT * FROM " + tableName + " WHERE TaskID = " + taskID;
                DataTable table = GetDataFromMain(sql, mainConn);

                if (table != null && table.Rows.Count > 0)
                {
                    System.Collections.Hashtable colList = GetColumnName(subConn, tableName);

                    // A freshly created SqlConnection is closed, so it is opened here;
                    // BeginTransaction needs an open connection.
                    if (connection.State == ConnectionState.Closed)
                    {
                        connection.Open();
                    }
                    // Commit runs only after WriteToServer returns. If the copy throws, leaving
                    // the using block disposes the uncommitted transaction, which rolls it back.
                    // The catch below then tries Rollback again and swallows any error from that
                    // second attempt, so the original error is what gets reported.
                    using (transaction = connection.BeginTransaction())
                    {
                        // KeepIdentity writes source identity values into identity columns that
                        // are mapped. With the ID column left out of the mappings, only an
                        // unmapped fallback copy (colList null) would carry ID across.
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.KeepIdentity
                            , transaction))
                        {
                            if (colList != null)
                            {
                                foreach (string k in colList.Keys)
                                {
                                    bulkCopy.ColumnMappings.Add(k, colList[k].ToString());//列的映射
                                }
                            }

                            // Rows are sent in batches of 3000, and the copy may run up to 6000
                            // seconds before timing out.
                            bulkCopy.BatchSize = 3000;
                            bulkCopy.BulkCopyTimeout = 6000;
                            bulkCopy.DestinationTableName = tableName;
                            bulkCopy.WriteToServer(table);
                        }

                        transaction.Commit();
                    }

                    rtn.Code = 100;

                    string msg = string.Format("应收款调整流程TaskID={0} 主服务器表{1}同步完成", taskID, tableName);
                    AddLog(msg);
                }
                else
                {
                    string msg = string.Format("应收款调整流程TaskID={0} 主服务器表[{1}]无数据", taskID, tableName);
                    AddLog(msg);
                }
            }
            catch (Exception err)
            {
                if (null != transaction)
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }

                rtn.Code = -100;

                rtn.Summary = (new PublicFrame()).GetReplacedMessage(err.Message);

                string msg = string.Format("应收款调整流程TaskID={0} 异常[{1}]", taskID, rtn.Summary);
                AddLog(msg);
            }
            finally
            {
                // The connection is closed and disposed only if it reached the Open state. A
                // connection that failed to open is left to garbage collection.
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

            return rtn;
        }

        /// <summary>
        /// Decides whether the secondary server's copy of the task still matches the main one. It
        /// compares only the header's three amount totals, as text. If they match, it returns 100
        /// and does nothing. If they differ, it deletes the task's header and detail rows on the
        /// secondary server, logs both server names, and re-copies both tables from main. It
        /// returns 100 after a re-copy whatever AddDataToSubServer reported, and -100 only if this
        /// method itself throws.
        /// </summary>
        private ReturnCode CheckDataToSubServer(string mainConn, string subConn)
        {
            ReturnCode rtn = new ReturnCode();

            SqlConnection subConnection = new SqlConnection(subConn);

            try
            {
                //检查二级服务器是否已经同步
                string sql = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = " + taskID;
                string sql_sub = "SELECT TotalBeforeAmount,TotalModifyAmount,TotalAfterAmount FROM Wygl_BPM_ShouldChargeModify WHERE TaskID = " + taskID;

                // The second call reads the secondary server, because GetDataFromMain runs against
                // any connection string it is given.
                DataTable tableTemp = GetDataFromMain(sql, mainConn);
                DataTable tableTemp_sub = GetDataFromMain(sql_sub, subConn);

                string main1 = string.Empty;
                string main2 = string.Empty;
                string main3 = string.Empty;

                // A missing row leaves the three values as empty strings. A task absent on both
                // servers therefore compares equal and is treated as already in sync.
                if (tableTemp != null && tableTemp.Rows.Count > 0)
                {
                    main1 = PublicFuction.CNullToStr(tableTemp.Rows[0]["TotalBeforeAmount"]);
                    main2 = PublicFuction.CNullToStr(tableTemp.Rows[0]["TotalModifyAmount"]);
                    main3 = PublicFuction.CNullToStr(tableTemp.Rows[0]["TotalAfterAmount"]);
                }

                string sub1 = string.Empty;
                string sub2 = string.Empty;
                string sub3 = string.Empty;

                if (tableTemp_sub != null && tableTemp_sub.Rows.Count > 0)
                {
                    sub1 = PublicFuction.CNullToStr(tableTemp_sub.Rows[0]["TotalBeforeAmount"]);
                    sub2 = PublicFuction.CNullToStr(tableTemp_sub.Rows[0]["TotalModifyAmount"]);
                    sub3 = PublicFuction.CNullToStr(tableTemp_sub.Rows[0]["TotalAfterAmount"]);
                }

                //比对二级服务器是否已经同步
                if (main1.Equals(sub1) == true && main2.Equals(sub2) == true && main3.Equals(sub3) == true)
                {
                    rtn.Code = 100;
                }
                else
                {
                    // Both DELETEs go to the secondary server in one batch. The leading space
                    // keeps the joined text valid ("…TaskID=5 DELETE FROM…"). Deleting first
                    // matters because the bulk copy only inserts; without it the re-copy would add
                    // a second set of rows.
                    string delSQL_sub = " DELETE FROM Wygl_BPM_ShouldChargeModify WHERE TaskID=" + taskID;
                    delSQL_sub = delSQL_sub + " DELETE FROM Wygl_BPM_ShouldChargeModifyInfo WHERE TaskID=" + taskID;
                    DataSource.Execute(subConnection, delSQL_sub, null);

                    string msg = string.Format("应收款调整流程TaskID={0} mainConn={1}", taskID, HideConnSecret(mainConn));
                    string msg2 = string.Format("应收款调整流程TaskID={0} SubConn={1}", taskID, HideConnSecret(subConn));
                    AddLog(msg);
                    AddLog(msg2);

                    // Header then detail are copied as two separate transactions, so a failure in
                    // the second leaves the header copied without its detail rows.
                    AddDataToSubServer("Wygl_BPM_ShouldChargeModify", mainConn, subConn);
                    AddDataToSubServer("Wygl_BPM_ShouldChargeModifyInfo", mainConn, subConn);

                    rtn.Code = 100;
                }
            }
            catch (Exception err)
            {
                rtn.Code = -100;
                rtn.Summary = (new PublicFrame()).GetReplacedMessage(err.Message);

                string msg = string.Format("应收款调整流程TaskID={0} 异常[{1}]", taskID, rtn.Summary);
                AddLog(msg);
            }

            return rtn;
        }

        /// <summary>
        /// Finds the secondary server recorded for this task. It reads the DBID stored on the
        /// task's Wygl_BPM_ShouldChargeModify row on the main server, matches it to a
        /// System_ParamValue row under the given ParamTypeID, and decrypts that row's ParamValue.
        /// connString is set to empty first, so on no match or on error the caller gets an empty
        /// string and a null connection. Errors are logged with their stack trace.
        /// </summary>
        private SqlConnection GetBllServer(string mainConnString, out string connString)
        {
            SqlConnection rtn = null;
            connString = string.Empty;

            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeModify WHERE TaskID = " + taskID + @"
                            )";

            DataTable config = new DataTable();

            try
            {
                SqlConnection conn = new SqlConnection(mainConnString);
                DataSource.Query(conn, sql, null, config);

                if (config != null && config.Rows.Count > 0)
                {
                    connString = PublicFuction.Decrypt(PublicFuction.CNullToStr(config.Rows[0]["ParamValue"]));
                    rtn = new SqlConnection(connString);
                }
            }
            catch (Exception err)
            {
                string msg = string.Format("应收款调整流程TaskID={0}" + err.Message + " " + err.StackTrace, taskID);
                AddLog(msg);
            }

            return rtn;
        }

        //加载自定义审批环节所需的数据，如果有不需要加载的数据，doc为null,否则传一个xmldocument对象过来。       
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            string mystr =
                    string.Format("应收数调整流程TaskID={0} DoCustomBusiness开始 StepID={1} IsFinished={2}",
                        TaskID, StepID, IsFinished);
            AddLog(mystr);

            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                string sql = string.Empty;
                SqlConnection subConnection = null;

                DBAccessPageUrl dbaccessPageUrl = new DBAccessPageUrl();   //查询该用户对某个应用是否有访问权限（指定的数据库ID）
                DBAccess dbAccess = dbaccessPageUrl.GetDBAccess();

                ParameterList parameters = new ParameterList();
                // @TaskID comes from the inherited taskID field; the TaskID string argument is
                // used only in the log messages. All four identifying parameters are sent as
                // VarChar(50).
                parameters.addParameter("@TaskID", SqlDbType.VarChar, 50, taskID);
                parameters.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                parameters.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                parameters.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_CustomBusiness";

                string subConn = string.Empty;

                //当前方法在流程启动时不会执行（TaskID=-1）
                //流程创建时（StepID == "" && TaskID != -1）不在同一服务器上，数据需要传送到对应的二级服务器上
                //流程创建后，需要检查同步状态（StepID != ""）

                if (StepID != "" && dbAccess == null)   //如果步骤ID不为空且当前服务器为主服务器
                {
                    if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
                    {
                        dbAccess = GetDBAccess(dbaccessPageUrl.GetMainServer());
                    }
                }

                // At creation the secondary connection comes from the current user's DBAccess. On
                // later steps it comes from GetBllServer, which uses the DBID stored on the task,
                // so the same server is used even when a different user acts.
                if (dbAccess != null)
                {
                    string mainConn = dbaccessPageUrl.GetMainServer();  //主服务器连接字符串

                    //同步数据并检查数据状态
                    if (StepID == "" && taskID != -1)
                    {
                        subConn = PublicFuction.Decrypt(dbAccess.ConnStr);
                        subConnection = new SqlConnection(subConn);
                    }
                    else
                    {
                        subConnection = GetBllServer(mainConn, out subConn);
                    }

                    // The copy happens before the UPDATE below. The secondary rows therefore carry
                    // the main row's earlier IsSubmitCheck and DBID values, while main gets
                    // IsSubmitCheck 1 and the DBID that GetBllServer later reads.
                    if (StepID == "" && taskID != -1)
                    {
                        //数据同步
                        parameters.addParameter("@DBID", SqlDbType.Int, 0, dbAccess.DBAccessID);

                        string msg = string.Format("应收款调整流程TaskID={0} mainConn={1}", taskID, HideConnSecret(mainConn));
                        string msg2 = string.Format("应收款调整流程TaskID={0} SubConn={1}", taskID, HideConnSecret(subConn));
                        AddLog(msg);
                        AddLog(msg2);

                        AddDataToSubServer("Wygl_BPM_ShouldChargeModify", mainConn, subConn);
                        AddDataToSubServer("Wygl_BPM_ShouldChargeModifyInfo", mainConn, subConn);

                        sql = "UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1,DBID = " + dbAccess.DBAccessID + " WHERE TaskID = " + taskID;
                        string msg3 = string.Format("更新分区编号sql={0} TaskID={1}", sql, taskID);
                        AddLog(msg3);
                        DataSource.Execute(sql, null);
                    }

                    // An unfinished later step re-syncs the secondary copy if its totals differ,
                    // then marks IsSubmitCheck 1 on the default connection only.
                    if (StepID != "" && IsFinished == "0")
                    {
                        CheckDataToSubServer(mainConn, subConn);

                        sql = "UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                    }

                    // The finishing step writes IsSubmitCheck 2 on both the default connection and
                    // the secondary server, so both copies show the task as finished.
                    if (StepID != "" && IsFinished == "1")
                    {
                        string msg = string.Format("应收款调整流程TaskID={0} 流程结束", taskID);
                        AddLog(msg);

                        SqlConnection connSub = new SqlConnection(subConn);

                        sql = "UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 2 WHERE TaskID = " + taskID;
                        DataSource.Execute(sql, null);
                        DataSource.Execute(connSub, sql, null);
                    }

                    //根据连接的服务器执行对应的SQL语句
                    rt = DataSource.RunProc(subConnection, proc, parameters, dt, 1800);
                }
                else
                {
                    string msg = string.Format("应收款调整流程TaskID={0} dbAccess=null", taskID);
                    AddLog(msg);

                    rt = DataSource.RunProc(proc, parameters, dt);
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);

                // The exception is logged with the TaskID argument and the cleaned message, and
                // the caller receives that message because the code is -999.
                string msg = string.Format("应收数减免申请TaskID={0} DoCustomBusiness异常[{1}]", TaskID, rt.Summary);
                AddLog(msg);
            }

            return rt.Code == 100 ? string.Empty : rt.Summary;
        }

        //流程进入审批环节前执行的操作。
        public override bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            if (doc == null)
            {
                if (base.StepName == "主责部门备案归档")
                {
                    throw new NSBPMException("应收款调整流程-主责部门备案归档步骤不能使用批量同意功能！");
                }
            }

            return true;
        }

        /// <summary>
        /// 批量办理，当步骤id等于0时，只更新业务对象的状态将其设置为完成。在这里需要调用这个BPM业务处理接口，不然业务状态被更新了，但是对应的序号数据没更新
        /// 会导致系统视图中显示数据不正常。
        /// </summary>
        /// <param name="isTaskFinish"></param>
        /// <param name="stepid"></param>
        /// <returns></returns>
        public override string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                string sql = string.Empty;
                SqlConnection subConnection = null;

                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(base.TaskID));
                parameters.addParameter("@StepID", SqlDbType.Int, 0, stepid);
                // IsFinished is passed as a Bit here, whereas DoCustomBusiness passes its flags as
                // text.
                parameters.addParameter("@IsFinished", SqlDbType.Bit, 0, isTaskFinish);
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));        //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_StepBtachApproved";

                DBAccessPageUrl dbaccessPageUrl = new DBAccessPageUrl();   //查询该用户对某个应用是否有访问权限（指定的数据库ID）
                DBAccess dbAccess = dbaccessPageUrl.GetDBAccess();

                if (dbAccess != null)
                {
                    subConnection = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    //进入审批环节
                    if (stepid != 0 && isTaskFinish == false)
                    {
                        sql = "UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 1 WHERE TaskID = " + base.TaskID;
                        DataSource.Execute(sql, null);
                    }

                    //流程结束
                    if (stepid != 0 && isTaskFinish == true)
                    {
                        sql = "UPDATE Wygl_BPM_ShouldChargeModify SET IsSubmitCheck = 2 WHERE TaskID = " + base.TaskID;
                        DataSource.Execute(sql, null);
                    }

                    //根据连接的服务器执行对应的SQL语句
                    rt = DataSource.RunProc(subConnection, proc, parameters, dt);
                }
                else
                {
                    rt = DataSource.RunProc(proc, parameters, dt);
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }

            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }
        }

        /// <summary>
        /// 流程删除之前执行逻辑
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_BeforeDelete";

               

                rt = DataSource.RunProc(proc, parameters, dt);


                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rt.Summary.ToString());
            }

        }

        /// <summary>
        /// 流程退回重填之前执行的操作。
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeRecedeRestart(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_BeforeRestart";

                rt = DataSource.RunProc(proc, parameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rt.Summary.ToString());
            }
        }

        /// <summary>
        /// Deletes the task through Wygl_ShouldChargeModify_BPM_Delete. With a DBAccess it runs on
        /// the default connection and then on the secondary one, and rt reflects the second.
        /// Exceptions are logged with their stack trace before the message is returned.
        /// </summary>
        public override string TaskDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, (System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "1"));  //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_Delete";

                DBAccessPageUrl dbaccessPageUrl = new DBAccessPageUrl();   //查询该用户对某个应用是否有访问权限（指定的数据库ID）
                DBAccess dbAccess = dbaccessPageUrl.GetDBAccess();

                if (dbAccess != null)
                {
                    //删除主服务器和二级服务器上的数据
                    SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(dbAccess.ConnStr));

                    // The secondary delete runs even if the first call reported an error, since
                    // neither result is checked between the two calls.
                    rt = DataSource.RunProc(proc, parameters, dt);
                    rt = DataSource.RunProc(subConn, proc, parameters, dt);
                }
                else
                {
                    rt = DataSource.RunProc(proc, parameters, dt);
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);

                string mystr =
                                string.Format("应收款调整流程TaskID={0} 流程删除异常：{1}", base.TaskID, ex.Message + "|" + ex.StackTrace);
                AddLog(mystr);
            }
            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }
        }

        /// <summary>
        ///  流程跳转
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns></returns>
        public override string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                // Only the first source step is sent. An empty fromStepIds array throws
                // IndexOutOfRangeException, which the catch turns into code -999.
                parameters.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                parameters.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);


                // Unlike the session-based callbacks, Jump and BeforeJump take the user from
                // SystemUsers.UserID.
                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_Jump";

                rt = DataSource.RunProc(proc, parameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }
        }

        /// <summary>
        /// Jump方法执行之前的执行的方法
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepIds"></param>
        /// <param name="toStepName"></param>
        /// <returns></returns>
        public override bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@StepID", SqlDbType.Int, 0, fromStepIds[0]);
                parameters.addParameter("@ToStepName", SqlDbType.NVarChar, 200, toStepName);

                parameters.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);   //获取当前操作的用户ID
                string proc = "Wygl_ShouldChargeModify_BPM_BeforeJump";

                rt = DataSource.RunProc(proc, parameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rt.Summary.ToString());
            }
        }

        /// <summary>
        /// 暂时不会调用
        /// </summary>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            throw new NSBPMException("该流程不能取回，请使用调度功能！");
        }

        /// <summary>
        /// 暂时不会调用
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <returns></returns>
        public override bool BeforeAbort(bool fromBPM)
        {
            throw new NSBPMException("该流程不能撤销，要作废流程请使用删除功能！");

        }

        /// <summary>
        /// 用于支持流程退回，如果业务对象有特殊状态路径的限制如：模板管理状态从审批到一级审批（直接跳过二级审批）
        /// </summary>
        /// <param name="fromBPM"></param>
        /// <param name="fromStepID"></param>
        /// <param name="toStepIDs"></param>
        /// <returns></returns>
        public override string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            DataTable dt = new DataTable();
            ReturnCode rt = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(this.TaskID));
                parameters.addParameter("@StepID", SqlDbType.Int, 0, toStepIDs[0]);
                string proc = "Wygl_ShouldChargeModify_BPM_RecedeBack";

                rt = DataSource.RunProc(proc, parameters, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string n = dt.Rows[0][0].ToString();

                    if (n.IndexOf("|") > 0)
                    {
                        rt.Code = PublicFuction.CNullToInt(n.Split('|')[0]);
                        rt.Summary = n.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rt.Code = -999;
                rt.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
            }
            if (rt.Code == 100)//成功
            {
                return "";
            }
            else
            {
                return rt.Summary;
            }
        }

        /// <summary>
        /// Builds a DBAccess from the System_ParamValue row matching the DBID stored for this task
        /// in Wygl_BPM_ShouldChargeDiscount. It always returns an object; with no matching row all
        /// fields stay at their defaults. long.Parse throws if ParamValueID is not numeric, and
        /// nothing here catches it. ConnStr is kept as read; elsewhere this class passes
        /// DBAccess.ConnStr through PublicFuction.Decrypt before connecting.
        /// </summary>
        public DBAccess GetDBAccess(string mainConnString)
        {
            string sql = @"select * from System_ParamValue where ParamTypeID = 90100585 and ParamValueID = (
	                            SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount WHERE TaskID = " + taskID + @"
                            )";

            DataTable dataTable = new DataTable();
            DBAccess dbAccess = new DBAccess();

            SqlConnection conn = new SqlConnection(mainConnString);

            DataSource.Query(conn, sql, null, dataTable);

            if (dataTable.Rows.Count > 0)
            {
                dbAccess.DBAccessID = long.Parse(dataTable.Rows[0]["ParamValueID"].ToString());
                dbAccess.DBAccessName = dataTable.Rows[0]["ParamValueName"].ToString();
                dbAccess.ConnStr = dataTable.Rows[0]["ParamValue"].ToString();
            }

            return dbAccess;
        }
    }
}
