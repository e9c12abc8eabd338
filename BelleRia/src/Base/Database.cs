/*
 * Runs SQL text and stored procedures against SQL Server through one SqlConnection held per
 * instance, and reports the outcome as a ReturnCode. Each public call opens the connection with
 * open(), which takes the string from ConnStr, DBAccessPageUrl or SysConfig and retries through
 * MaxPoolSizeConnStr on failure. The call then builds a command or adapter with CreateCommand or
 * CreateDataAdapter, which attach the ParameterList parameters, conditions and order-bys, and runs
 * it. A finally block closes the connection and writes a timing log, with the password masked by
 * HidePassword. Text queries return 100 on success, a failed open returns -101 and a SqlException
 * returns -110, while stored procedures return their own return value. Overloads that take a
 * SqlConnection copy only its connection string into the shared con field before delegating.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
namespace BelleRia.Base
{
    /// <summary>
    ///  类名：Database.cs
    ///  功能：数据库操作类
    /// </summary>
    public class Database : IDisposable
    {
        #region 变量
        /// <summary>
        /// Backing value for ConnStr. When it is set, open() uses it instead of resolving a
        /// connection string, and MaxPoolSizeConnStr overwrites it with a pooled version.
        /// </summary>
        private string dp;
        /// <summary>
        /// The one connection every call on this instance uses. Null means the next open() builds a
        /// new one; the conn overloads replace it, and open() sets it back to null when opening
        /// fails for good.
        /// </summary>
        private SqlConnection con = null;
        /// <summary>
        /// Instance logger that receives the debug line, the exception entries and the per-call
        /// timing entry.
        /// </summary>
        Log.ILogger dbLog = new Log.DBLogger();//数据库日志
        private static Log.ServiceLogger logsr = new Log.ServiceLogger();
        /// <summary>
        /// Counts the delayed retries made by MaxPoolSizeConnStr within one failing open(); open()
        /// sets it back to 0 in its finally block.
        /// </summary>
        int OpenCount = 0;
        /// <summary>
        /// 连接超时
        /// </summary>
        readonly static int ConnectionTimeOut = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["ConnectionTimeOut"]);
		#endregion
		#region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Database()
        {
        }
        /// <summary>
        /// action_file里使用
        /// </summary>
        /// <param name="conn"></param>
        public Database(SqlConnection conn)
        {
            // Only the connection string is copied into a new SqlConnection, so the caller's
            // connection object and its open state are not shared. A null conn leaves con null,
            // and the first call resolves a string through open().
            if (conn != null)
                this.con = new SqlConnection(conn.ConnectionString);
        }
        /// <summary>
        /// 当werb应用程序池数据连接池耗尽会报Max Pool Size异常，对数据进行刷新20150408
        /// </summary>
        /// <param name="cnnStr"></param>
        /// <returns></returns>
        private bool MaxPoolSizeConnStr(string cnnStr)
        {
            // With no string to work from there is nothing to retry, and false makes open() log
            // the failure and set con to null.
            if (string.IsNullOrEmpty(cnnStr))
                return false;
            //除此之外主程序动态链接元素据程序自动会补Max Pool Size值为100
            //此处用Web方法创建的线程异常加载，用略过异常打开3次连接方式
            else if (cnnStr.ToLower().IndexOf("max pool size") < 0)
            {
                // Example: "Data Source=s;Initial Catalog=d" becomes "Pooling=true;Min Pool
                // Size=20;Max Pool Size=500;Data Source=s;Initial Catalog=d". The check
                // lower-cases the string first, so "Max Pool Size" is found in any casing.
                ConnStr = "Pooling=true;Min Pool Size=20;Max Pool Size=500;" + cnnStr;
                open();
                return true;
            }
            else if (OpenCount < 3)
            {
                // Trace when the string already names a pool size: the first failure raises the
                // count to 1, and each further failure re-enters here through open's catch and
                // raises it to 2 and then 3. At 3 the method returns false, so there are at most
                // three extra attempts, each one second apart.
                OpenCount++;
                System.Threading.Thread.Sleep(1000);
                open();
                return true;
            }
            // False tells open() that no retry was made, so it logs the error, reports -101 and
            // sets con to null.
            return false;
        }
        public string ConnStr
        {
            get { return dp; }
            set { dp = value; }
        }

		#endregion

		#region 数据库操作
        /// <summary>
        /// 打开数据库
        /// </summary>
        private void open()
        {
            // conStr is filled only when con is null. When con already exists, for example after a
            // conn overload or a previous failed attempt, it stays empty, and a failure then goes
            // straight to logging because MaxPoolSizeConnStr returns false on an empty string.
            string conStr = string.Empty;
            try
            {
                if (con == null)
                {
                    if (string.IsNullOrEmpty(ConnStr))
                    {
                        // Resolution order: ConnStr first, then the page-based string from
                        // DBAccessPageUrl, and finally SysConfig.ConnectionString. The last step
                        // also logs an exception so that the fallback can be seen.
                        conStr = DBAccessPageUrl.GetConnectionString();
                        if (string.IsNullOrEmpty(conStr))
                        {
                            conStr = SysConfig.ConnectionString;
                            dbLog.LogException("连接字符串为空", new Exception("获取DBAccessPageUrl.GetConnectionString()异常！"));
                        }
                    }
                    else { conStr = ConnStr; }
                    con = new SqlConnection(conStr);
                }
                // Only a Closed connection is opened. An already open connection is left as it is.
                if (con != null && con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
            }
            catch (Exception ex)
            {
                //修改执行超时重新open一次数据库20150403
                if (!MaxPoolSizeConnStr(conStr))
                {
                    // Both connection strings pass through HidePassword before they are written,
                    // so the log never holds a plain password.
                    dbLog.LogException(string.Format("打开数据库连接异常！con:{0},cnnStr:{1}", con != null ? HidePassword(con.ConnectionString) : "null", HidePassword(conStr)), ex);
                    ReturnCode rc = new ReturnCode();
                    rc.Code = -101;
                    // The -101 message is shown only during a web request. Outside one, the caller
                    // learns of the failure only from con being null.
                    if (HttpContext.Current != null)
                    {
                        PublicFuction.PopMsg(rc);
                    }
                    // con is set to null so callers can detect the failure; RunProc and ExecuteDataset
                    // check for this and return code -101, except RunProc with a DataTable.
                    con = null;
                }
            }
            finally
            {
                // Runs at every level of the nested retries, so the next call to open() starts
                // again with a full set of retries.
                OpenCount = 0;
            }
        }
        /// <summary>
        /// 关闭数据库
        /// </summary>
        private void close()
        {
            try
            {
                // Requires con to be non-null; every caller checks that first. Only a SqlException
                // is caught, and it is shown as code -102 with its message.
                con.Close();
            }
            catch (SqlException ex)
            {
                PublicFuction.PopMsg(new ReturnCode() { Code = -102, Summary = ex.Message });
            }
        }
        #endregion
		#region IDispose 成员
        /// <summary>
        /// 释放数据库对象
        /// </summary>
        public void Dispose()
        {
            // Leaves the instance usable, because con is null afterwards and the next call builds
            // a fresh connection through open().
            if (con != null)
            {
                con.Dispose();
                con = null;
            }
        }
		#endregion
		#region CRUD操作实现方案
        /// <summary>
        /// 执行Sql语句
        /// </summary>
        /// <param name="commandText">Commandtext</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="ds">返回数据集</param>
        /// <returns>执行结果标志</returns>
        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            DateTime ExceBegin = DateTime.Now;//开始时间
            DateTime ExceEnd = ExceBegin;//结束时间
            // Log text is the command followed by its parameters, for example "select ...
            // @id='5'". The same text is used for the debug, exception and timing entries.
            string startLog = commandText + GetParamValues(sqlParameters);
            string conStr = string.Empty; //连接数据库参数
            try
            {
                // The connection is opened on each call, because the finally block below closes it
                // every time.
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                // Start time is taken again after open(), so the logged duration covers only the
                // query. On failure ExceEnd keeps the time taken at entry.
                ExceBegin = DateTime.Now;
                using (SqlDataAdapter adapter = CreateDataAdapter(commandText, CommandType.Text, sqlParameters))
                {
                    // conStr is captured only for the timing log; a failed open has already
                    // returned code -101 above.
                    conStr = con.ConnectionString;
                    adapter.Fill(ds);
                    // Detaches the caller's SqlParameter objects from this command. A SqlParameter
                    // can belong to only one collection, so reusing the same ParameterList in
                    // another call would otherwise throw ArgumentException.
                    adapter.SelectCommand.Parameters.Clear();
                }
                ExceEnd = DateTime.Now;
                rc.Code = 100;
                dbLog.LogDebugTime(startLog);
            }
            catch (SqlException ex)
            {
                // Rows read before the error are cleared, so the caller gets an empty set with
                // code -110. Exceptions other than SqlException are not caught here; they
                // propagate after the finally block has run.
                ds.Clear();
                rc.Code = -110;
                rc.Summary = ex.Message;
                dbLog.LogException(startLog, ex);
            }
            finally
            {
                // The finally block also runs after the early -101 return. In that case the timing
                // entry is written with an empty connection string.
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
                dbLog.LogSQLTime(startLog, HidePassword(conStr), ExceBegin, ExceEnd, ds);//执行超时日志记录
            }
            return rc;
        }
        /// <summary>
        /// 执行Sql语句，返回指定名称结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="dt">返回DataTable</param>
        /// <returns>执行结果标志</returns>
        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            DateTime ExceBegin = DateTime.Now;//开始时间
            DateTime ExceEnd = ExceBegin;//结束时间
            string startLog = commandText + GetParamValues(sqlParameters);
            string conStr = string.Empty;
            try
            {
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                ExceBegin = DateTime.Now;
                using (SqlDataAdapter adapter = CreateDataAdapter(commandText, CommandType.Text, sqlParameters))
                {
                    // A null con would be logged as "空"; a failed open has already returned
                    // code -101 above.
                    conStr = con != null ? con.ConnectionString : "空";
                    adapter.Fill(dt);
                    adapter.SelectCommand.Parameters.Clear();
                }
                ExceEnd = DateTime.Now;
                rc.Code = 100;
                dbLog.LogDebugTime(startLog);
            }
            catch (SqlException ex)
            {
                // As in the DataSet overload, partial rows are cleared and only a SqlException
                // becomes code -110.
                dt.Clear();
                rc.Code = -110;
                rc.Summary = ex.Message;
                dbLog.LogException(startLog, ex);
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
                dbLog.LogSQLTime(startLog, HidePassword(conStr), ExceBegin, ExceEnd, dt);//执行超时日志记录
            }
            return rc;
        }
        /// <summary>
        /// 执行Sql语句，返回指定名称结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="conn">数据库连接</param>
        /// <param name="dt">返回DataTable</param>
        /// <returns>执行结果标志</returns>
        public ReturnCode ExecuteDataset(SqlConnection conn, string commandText, ParameterList sqlParameters, DataTable dt)
        {
            try
            {
                // Replaces con with a new connection built from conn's string; a null conn keeps
                // the current con. The SqlConnection constructor throws when the string is
                // malformed, and the catch below turns that into code -110.
                if (conn != null)
                    this.con = new SqlConnection(conn.ConnectionString);
            }
            catch (Exception ex)
            {
                // conn is non-null here, because the constructor call is the only statement that
                // can throw.
                dbLog.LogException(HidePassword(conn.ConnectionString), ex);
                return new ReturnCode() { Code = -110, Summary = ex.Message };
            }
            return ExecuteDataset(commandText, sqlParameters, dt);
        }
        /// <summary>
        /// 执行Sql语句，返回指定名称结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="conn">数据库连接</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>执行结果标志</returns>
        public ReturnCode ExecuteDataset(SqlConnection conn, string commandText, ParameterList sqlParameters, DataSet ds)
        {
            try
            {
                // Same string copy and -110 handling as the DataTable overload above.
                if (conn != null)
                    this.con = new SqlConnection(conn.ConnectionString);
            }
            catch (Exception ex)
            {
                dbLog.LogException(HidePassword(conn.ConnectionString), ex);
                return new ReturnCode() { Code = -110, Summary = ex.Message };
            }
            return ExecuteDataset(commandText, sqlParameters, ds);
        }
        /// <summary>
        /// 执行Sql语句，返回指定名称结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>执行结果标志</returns>
        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, string sTableName, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            // The named table is added to ds even when the query fails, so the caller always finds
            // it, possibly empty. If ds already holds a table with that name, Tables.Add throws.
            DataTable dt = new DataTable(sTableName);
            rc = ExecuteDataset(commandText, sqlParameters, dt);
            ds.Tables.Add(dt);
            return rc;
        }
        /// <summary>
        /// 执行Sql语句，返回指定名称结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>执行结果标志</returns>
        internal ReturnCode ExecuteDataset(SqlConnection conn, string commandText, ParameterList sqlParameters, string sTableName, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable(sTableName);
            // Unlike the public conn overloads, a malformed connection string is not caught here,
            // so the exception reaches the caller.
            if (conn != null)
                this.con = new SqlConnection(conn.ConnectionString);
            rc = ExecuteDataset(commandText, sqlParameters, dt);
            ds.Tables.Add(dt);
            return rc;
        }


        /// <summary>
        /// 执行Sql语句返回结果集
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="tableName">结果集名中</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>返回代码</returns>
        public ReturnCode Query(string commandText, ParameterList sqlParameters, string tableName, DataSet ds)
        {
            // Same as the named-table ExecuteDataset; the results arrive as table tableName in ds.
            return ExecuteDataset(commandText, sqlParameters, tableName, ds);
        }
        /// <summary>
        /// 执行Sql语句
        /// </summary>
        /// <param name="commandText">sql语句</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <returns>返回代码</returns>
        public ReturnCode Execute(string commandText, ParameterList sqlParameters)
        {
            // The DataSet is thrown away afterwards, so only the code tells the caller how the
            // statement went.
            DataSet ds = new DataSet();
            return ExecuteDataset(commandText, sqlParameters, SystemConst.ExecuteTableName, ds);
        }
        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(string procName, ParameterList sqlParameters)
        {
            ReturnCode rc = new ReturnCode();
            DateTime ExceBegin = DateTime.Now;//开始时间
            DateTime ExceEnd = ExceBegin;//结束时间
            string startLog = procName + GetParamValues(sqlParameters);
            string conStr = string.Empty;
            try
            {
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                ExceBegin = DateTime.Now;
                conStr = con.ConnectionString;
                // Unlike the adapter path, the parameter list goes straight into CreateCommand,
                // which skips null entries and turns null InputOutput values into DBNull. The
                // timeout is the 21600-second default, because this path never applies the
                // ConnectionTimeOut setting.
                SqlCommand sqlcmd = CreateCommand(procName, CommandType.StoredProcedure, sqlParameters, null);
                sqlcmd.ExecuteNonQuery();
                ExceEnd = DateTime.Now;
                // For a stored procedure, the code is the procedure's own return value, read from
                // the ReturnValue parameter that CreateCommand appends.
                rc.Code = (int)sqlcmd.Parameters["ReturnValue"].Value;
                // Frees the caller's parameters so the list can be passed to another command.
                sqlcmd.Parameters.Clear();
                dbLog.LogDebugTime(startLog);
            }
            catch (SqlException ex)
            {
                dbLog.LogException(startLog, ex);
                rc.Code = -110;
                rc.Summary = ex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
                dbLog.LogSQLTime(startLog, HidePassword(conStr), ExceBegin, ExceEnd, new DataTable());
            }
            return rc;
        }
        /// <summary>
        /// 执行存储过程并返回DataTable数据
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ProcedureName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="SqlDT">返回DataTable</param>
        /// <param name="cmdTimeout">命令执行时间，0：使用默认 20150402</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, int cmdTimeout)
        {
            // Copies only the connection string, then runs with the given timeout.
            if (conn != null)
                this.con = new SqlConnection(conn.ConnectionString);
            return RunProc(ProcedureName, sqlParameters, SqlDT, cmdTimeout);
        }
        /// <summary>
        /// 执行存储过程并返回DataTable数据
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="ProcedureName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="SqlDT">返回DataTable</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            if (conn != null)
                this.con = new SqlConnection(conn.ConnectionString);
            // A timeout of 0 selects the default timeout path in the four-argument RunProc.
            return RunProc(ProcedureName, sqlParameters, SqlDT, 0);
        }
        /// <summary>
        /// 执行存储过程并返回DataSet数据
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataSet ds)
        {
            if (conn != null)
                this.con = new SqlConnection(conn.ConnectionString);
            return RunProc(ProcedureName, sqlParameters, ds);
        }

        /// <summary>
        /// 执行存储过程并返回DataTable数据
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="SqlDT">返回DataTable</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            // A timeout of 0 selects CreateDataAdapter without a timeout argument, so the
            // ConnectionTimeOut setting can apply.
            return RunProc(ProcedureName, sqlParameters, SqlDT, 0);
        }
        /// <summary>
        /// 执行存储过程并返回DataTable数据
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="SqlDT">返回DataTable</param>
        /// <param name="cmdTimeout">命令执行时间</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, int cmdTimeout)
        {
            ReturnCode rc = new ReturnCode();
            DateTime ExceBegin = DateTime.Now;//开始时间
            DateTime ExceEnd = ExceBegin;//结束时间
            string startLog = ProcedureName + GetParamValues(sqlParameters);
            string conStr = string.Empty;
            // Records whether ReturnValue held a value after Fill. It is read only in the general
            // catch, to choose the failure message.
            bool tag = false;
            try
            {
                // This overload does not check con after open(). If the open fails, the exception
                // raised when con.ConnectionString is read is handled by the general catch below
                // and reported as -110.
                if (con == null || con.State == ConnectionState.Closed) open();
                SqlDataAdapter adapter = null;
                ExceBegin = DateTime.Now;
                conStr = con.ConnectionString;
                // With UsingReadDB = 1 and no DBAccess component in use, the query goes to a read
                // database chosen for the current page URL. That is done after open(), so the
                // connection just opened is closed and replaced by a new, unopened one.
                if (PublicFuction.CNullToInt(ConfigurationManager.AppSettings["UsingReadDB"]) == 1)
                {
                    if (!DBAccessPageUrl.IsUsingDBAccess)//没有使用DBAccess数据库读写访问组件
                    {
                        // Outside a web request the page URL is an empty string, which is still
                        // passed to the cache lookup.
                        string pageUrl = HttpContext.Current == null ? "" : HttpContext.Current.Request.RawUrl;
                        conStr = DBAccessPageUrl.GetConnectionStringByCache(pageUrl, 1);//取得生命周期内一致读数据库
                        if (con != null && con.State == ConnectionState.Open)
                        {
                            close();
                        }
                        con = new SqlConnection(conStr);
                    }
                }
                // Timeout trace: with cmdTimeout 0 the command starts at 21600 seconds and is
                // changed to the ConnectionTimeOut setting only if that is above 10, for example
                // 30. With cmdTimeout 120 the command uses 120, whatever the setting.
                if (cmdTimeout == 0)
                {
                    adapter = CreateDataAdapter(ProcedureName, CommandType.StoredProcedure, sqlParameters);
                }
                else
                {
                    adapter = CreateDataAdapter(ProcedureName, CommandType.StoredProcedure, sqlParameters, cmdTimeout);
                }
                adapter.Fill(SqlDT);
                ExceEnd = DateTime.Now;
                // Checked before the cast below. If the procedure returned no value, tag stays
                // false and the cast throws.
                if (adapter.SelectCommand.Parameters["ReturnValue"].Value == null)
                {
                    tag = false;
                }
                else
                {
                    tag = true;
                }
                // If Value is null, the cast throws NullReferenceException. That lands in the
                // general catch with tag false, which produces the "no ReturnValue" message.
                rc.Code = (int)adapter.SelectCommand.Parameters["ReturnValue"].Value;
                adapter.SelectCommand.Parameters.Clear();
                dbLog.LogDebugTime(startLog);
            }
            catch (SqlException ex)
            {
                dbLog.LogException("RunProc异常：" + startLog, ex);
                try
                {
                    // Clear is wrapped in its own try, so a failure while clearing is logged
                    // without hiding the original error code.
                    if (SqlDT != null)
                        SqlDT.Clear();
                }
                catch (Exception ex1)
                {
                    dbLog.LogException("DataTable.Clear()异常" + startLog, ex1);
                }
                rc.Code = -110;
                rc.Summary = ex.Message;
            }
            catch (Exception ex)//捕捉来自CreateDataAdapter返回的异常信息
            {
                dbLog.LogException("RunProc异常：" + startLog, ex);
                try
                {
                    if (SqlDT != null)
                        SqlDT.Clear();
                }
                catch (Exception ex1)
                {
                    dbLog.LogException("DataTable.Clear()异常" + startLog, ex1);
                }
                // Without a return value, the message names the procedure; otherwise the message
                // of the exception is passed on.
                if (!tag)
                {
                    rc.Code = -110;
                    rc.Summary = "存储过程" + ProcedureName + "执行失败，并且没返回ReturnValue,请检查";
                }
                else
                {
                    rc.Code = -110;
                    rc.Summary = ex.Message;
                }
            }
            finally
            {
                // Closes whichever connection is current, including the read-database connection
                // created above.
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
                // conStr may be the read-database string here, so the log shows the database
                // actually queried.
                dbLog.LogSQLTime(startLog, HidePassword(conStr), ExceBegin, ExceEnd, SqlDT);
            }
            return rc;
        }
        /// <summary>
        /// 执行存储过程并返回DataSet数据
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="sqlParameters">参数列表</param>
        /// <param name="ds">返回DataSet</param>
        /// <returns>返回代码</returns>
        public ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            DateTime ExceBegin = DateTime.Now;//开始时间
            DateTime ExceEnd = ExceBegin;//结束时间
            string startLog = ProcedureName + GetParamValues(sqlParameters);
            string conStr = string.Empty;
            try
            {
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                ExceBegin = DateTime.Now;
                using (SqlDataAdapter adapter = CreateDataAdapter(ProcedureName, CommandType.StoredProcedure, sqlParameters))
                {
                    conStr = con.ConnectionString;
                    adapter.Fill(ds);
                    // Read inside the using block, before the adapter and its command are
                    // disposed.
                    rc.Code = (int)adapter.SelectCommand.Parameters["ReturnValue"].Value;
                    adapter.SelectCommand.Parameters.Clear();
                }
                ExceEnd = DateTime.Now;
                dbLog.LogDebugTime(startLog);
            }
            catch (SqlException ex)
            {
                dbLog.LogException(startLog, ex);
                try
                {
                    // Clears the DataSet under its own try, as in the DataTable overload. Other
                    // exception types are not caught by this overload.
                    if (ds != null)
                        ds.Clear();
                }
                catch (Exception ex1)
                {
                    dbLog.LogException("DataSet.Clear()异常，" + startLog, ex1);
                }
                rc.Code = -110;
                rc.Summary = ex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
                dbLog.LogSQLTime(startLog, HidePassword(conStr), ExceBegin, ExceEnd, ds);
            }
            return rc;
        }
		#endregion
		#region 支持函数
        /// <summary>
        /// 创建执行命令
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        private SqlCommand CreateCommand(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction)
        {
            return CreateCommand(commandText, commandType, sqlParameters, transaction, 0);
        }
        /// <summary>
        /// 创建执行命令20150402
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="transaction"></param>
        /// <param name="cmdTimeout"></param>
        /// <returns></returns>
        private SqlCommand CreateCommand(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction, int cmdTimeout)
        {
            // The command is bound to whatever con holds at this moment, so open() or a conn
            // overload has to run first.
            SqlCommand sqlCommand = new SqlCommand(commandText, con);
            sqlCommand.CommandType = commandType;
            if (cmdTimeout == 0)
            {
                // A timeout of 0 means the 21600-second default, which is six hours. Any other
                // value is used as given.
                sqlCommand.CommandTimeout = 21600;
            }
            else
            {
                sqlCommand.CommandTimeout = cmdTimeout;
            }
            if (transaction != null)
            {
                sqlCommand.Transaction = transaction;
            }
            if (sqlParameters != null && sqlParameters.ParametersCount > 0)
            {
                if (sqlParameters != null)
                {
                    int j = 0;
                    while (j < sqlParameters.ParametersCount)
                    {
                        SqlParameter param = sqlParameters.getParameter(j);
                        // Null entries in the list are skipped rather than added.
                        if (param == null)
                        {
                            j++;
                            continue;
                        }
                        // A null Value would leave the parameter unset; DBNull.Value sends it as
                        // SQL NULL.
                        if (param.Direction == ParameterDirection.InputOutput && param.Value == null)
                        {
                            param.Value = DBNull.Value;
                        }
                        sqlCommand.Parameters.Add(param);
                        j++;
                    }
                    // Conditions are appended before order-bys, so the command text ends as base
                    // text, then conditions, then ordering.
                    if (sqlParameters.ConditionsCount > 0)
                    {
                        sqlCommand.CommandText = sqlCommand.CommandText + sqlParameters.ConditionText;
                    }
                    if (sqlParameters.OrderBysCount > 0)
                    {
                        sqlCommand.CommandText = sqlCommand.CommandText + sqlParameters.OrderBysText;
                    }
                }
            }
            if (sqlCommand.CommandType.Equals(CommandType.StoredProcedure))
            {
                // Every stored-procedure command gets a ReturnValue parameter here; the RunProc
                // overloads read their return code from it.
                sqlCommand.Parameters.Add(new SqlParameter("ReturnValue", SqlDbType.Int, 4, ParameterDirection.ReturnValue, false, 0, 0, string.Empty, DataRowVersion.Default, null));
            }
            return sqlCommand;
        }
        /// <summary>
        /// 创建执行命令20150402
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="cmdTimeout"></param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters, int cmdTimeout)
        {
            // The explicit timeout reaches CreateCommand directly, and the ConnectionTimeOut
            // override is not applied on this path.
            return CreateDataAdapter(commandText, commandType, sqlParameters, null, cmdTimeout);
        }
        /// <summary>
        /// 创建执行命令20150402
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="transaction"></param>
        /// <param name="cmdTimeout"></param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction, int cmdTimeout)
        {
            // The list is passed as null here so that CreateDataAdapter(SqlCommand, ...) below
            // attaches the parameters, conditions and order-bys once.
            SqlCommand sqlCommand = CreateCommand(commandText, commandType, null, transaction, cmdTimeout);
            return CreateDataAdapter(sqlCommand, sqlParameters);
        }
        /// <summary>
        /// 创建执行命令
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters)
        {
            return CreateDataAdapter(commandText, commandType, sqlParameters, null);
        }
        /// <summary>
        /// 创建执行命令
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction)
        {
            SqlCommand sqlCommand = CreateCommand(commandText, commandType, null, transaction);
            // Example: with the setting at 30, the 21600-second default becomes 30 seconds. A
            // value of 10 or less leaves the default in place.
            if (Database.ConnectionTimeOut > 10)
                sqlCommand.CommandTimeout = ConnectionTimeOut;
            return CreateDataAdapter(sqlCommand, sqlParameters);
        }
        /// <summary>
        /// 创建DataAdapter
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(SqlCommand sqlCommand, ParameterList sqlParameters)
        {
            SqlDataAdapter adapter = new SqlDataAdapter(sqlCommand);
            if (sqlParameters != null)
            {
                for (int i = 0; i < sqlParameters.ParametersCount; i++)
                {
                    // Parameters are added as they are. Unlike CreateCommand, null entries are not
                    // skipped and null InputOutput values are not converted.
                    adapter.SelectCommand.Parameters.Add(sqlParameters.getParameter(i));
                }
                // Added for any command type whenever a list is given, including SQL text. For
                // stored procedures CreateCommand has already added one with the same name.
                adapter.SelectCommand.Parameters.Add(new SqlParameter("ReturnValue", SqlDbType.Int, 4, ParameterDirection.ReturnValue, false, 0, 0, string.Empty, DataRowVersion.Default, null));
                if (sqlParameters.ConditionsCount > 0)
                {
                    adapter.SelectCommand.CommandText += sqlParameters.ConditionText;
                }
                if (sqlParameters.OrderBysCount > 0)
                {
                    adapter.SelectCommand.CommandText += sqlParameters.OrderBysText;
                }
            }
            return adapter;
        }

        /// <summary>
        /// 传入SqlParameters，得到相对应值的组合,值为空时也要传入，用于日志记录使用
        /// </summary>
        /// <param name="sqlParameters"></param>
        /// <returns></returns>
        private string GetParamValues(ParameterList sqlParameters)
        {
            // Example: parameters @id=5 and @name=abc give "  @id='5',@name='abc'". The leading
            // two spaces separate the list from the command text in startLog.
            StringBuilder paramValues = new StringBuilder();
            paramValues.Append("  ");
            try
            {
                for (int i = 0; i < sqlParameters.ParametersCount; i++)
                {
                    if (i > 0)
                    {
                        paramValues.Append(",");
                    }
                    paramValues.Append(sqlParameters.getParameter(i).ParameterName + "='" + sqlParameters.getParameter(i).Value + "'");
                }
            }
            catch { }
            // Exceptions are swallowed, so a null list yields just the two spaces, and a failure
            // partway returns the part built so far.
            return paramValues.ToString();
        }

        /// <summary>
        /// 隐藏连接字符串中的密码，用于日志记录
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        private static string HidePassword(string connStr)
        {
            // Null and empty strings are returned unchanged.
            if (string.IsNullOrEmpty(connStr))
                return connStr;
            try
            {
                // The returned text is the builder's form of the string, so its keys can be
                // spelled differently from the input. Example: "Data Source=s;User
                // ID=u;Password=p" comes back with the password shown as "******".
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connStr);
                if (!string.IsNullOrEmpty(builder.Password))
                    builder.Password = "******";
                return builder.ConnectionString;
            }
            catch
            {
                // A string the builder cannot parse is logged as empty rather than risk writing
                // its password.
                return string.Empty;
            }
        }
        #endregion
    }
}
