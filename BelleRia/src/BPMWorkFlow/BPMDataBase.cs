/*
 * Wraps one lazily created SqlConnection that runs SQL text and stored procedures and reports each
 * outcome as a ReturnCode instead of throwing on database errors. Each public call opens the
 * connection through open when needed. It then builds a command or data adapter through the
 * CreateCommand/CreateDataAdapter chain, which copies the ParameterList parameters and appends its
 * condition and order-by text to the command text, and finally closes the connection in a finally
 * block. The codes used are -101 when no connection could be opened, -110 for a SqlException, and
 * the procedure's own return value in RunProc. ConnectToBPMDB must be set before the first call,
 * because it is read only when the connection object is created.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;

namespace BelleRia.BPMWorkFlow
{
    public class BPMDataBase : IDisposable
    {
        /// <summary>
        /// Shared by every call on this instance. It is null until open creates it, and becomes
        /// null again after Dispose or a failed open.
        /// </summary>
        private SqlConnection con = null;
        /// <summary>
        /// True selects BPMConfig.ConnectionString and false selects ConnectionStringToApp.
        /// Changing it after the connection exists has no effect until Dispose clears the
        /// connection.
        /// </summary>
        public bool ConnectToBPMDB = true;

        public BPMDataBase()
        {
        }
        /// <summary>
        /// 打开连接
        /// </summary>
        private void open()
        {
            try
            {
                // An existing but closed connection object is reused, so across queries only the
                // Open call is repeated.
                if (con == null)
                {
                    if (ConnectToBPMDB) con = new SqlConnection(BPMConfig.ConnectionString);
                    else con = new SqlConnection(BPMConfig.ConnectionStringToApp);
                }
                if (con != null && con.State == ConnectionState.Closed)
                    con.Open();
            }
            catch
            {
                // Any failure, including a bad connection string, is reported through PopMsg and
                // leaves con null; every public caller checks for null and returns -101.
                PublicFuction.PopMsg(new ReturnCode() { Code = -101 });
                con = null;
            }
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        private void close()
        {
            try
            {
                // Only SqlException is caught, so other exceptions from Close propagate out of the
                // caller's finally block.
                con.Close();
            }
            catch (SqlException SQLex)
            {
                PublicFuction.PopMsg(new ReturnCode() { Code = -102, Summary = SQLex.Message });
            }
        }

        public void Dispose()
        {
            if (con != null)
            {
                // Clearing the field lets the next query build a new connection through open,
                // which reads ConnectToBPMDB again.
                con.Dispose();
                con = null;
            }
        }

        #region 执行Sql语句查询

        /// <summary>
        /// 执行Sql语句查询
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="ds">DataSet对象</param>
        /// <returns>ReturnCode对象，Code 100，执行正确</returns>
        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                #region 执行操作
                // A missing or closed connection is opened here; one that is already open is used
                // as is.
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                SqlDataAdapter sda = CreateDataAdapter(commandText, CommandType.Text, sqlParameters);
                sda.Fill(ds);
                rc.Code = 100;
                #endregion
            }
            catch (SqlException Ex)
            {
                // On a SQL error the whole DataSet is cleared, including rows it held before the
                // call, and the error message is returned in Summary. Other exception types are
                // not caught and propagate after the finally block closes the connection.
                ds.Clear();
                rc.Code = -110;
                rc.Summary = Ex.Message;
            }
            finally
            {
                // Runs on every exit path, including the -101 return; on that path con is null, so
                // nothing is closed.
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }    /// <summary>
        /// 执行Sql语句查询
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="dt">DataTable对象</param>
        /// <returns>ReturnCode对象，Code 100，执行正确</returns>
        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                #region 执行操作
                // Same flow as the DataSet overload, but it fills a single table.
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                SqlDataAdapter sda = CreateDataAdapter(commandText, CommandType.Text, sqlParameters);
                sda.Fill(dt);
                rc.Code = 100;
                #endregion
            }
            catch (SqlException Ex)
            {
                // Clears only this table on a SQL error, with the same codes as the DataSet
                // overload.
                dt.Clear();
                rc.Code = -110;
                rc.Summary = Ex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }

        public ReturnCode ExecuteDataset(string commandText, ParameterList sqlParameters, string sTableName, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            // The table is created with the given name, filled through the DataTable overload and
            // added to ds even when the fill failed, in which case it is empty. If ds already
            // holds a table with that name, Tables.Add throws DuplicateNameException.
            DataTable dt = new DataTable(sTableName);
            rc = ExecuteDataset(commandText, sqlParameters, dt);
            ds.Tables.Add(dt);
            return rc;
        }
        #endregion

        #region Query 执行查询，并将返回结果以DataTable形式返回
        /// <summary>
        /// 执行查询，并将返回结果以DataTable形式返回
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="ds">DataSet对象</param>
        /// <returns>ReturnCode对象，Code 100，执行正确</returns>
        public ReturnCode Query(string commandText, ParameterList sqlParameters, string tableName, DataSet ds)
        {
            // Delegates to the named-table ExecuteDataset overload, so the rows land in a table
            // called tableName inside ds.
            return ExecuteDataset(commandText, sqlParameters, tableName, ds);
        }
        #endregion

        #region 执行T-SQL语句，insert，delete，update等
        /// <summary>
        /// 执行T-SQL语句
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters">参数</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode Execute(string commandText, ParameterList sqlParameters)
        {
            // dummy DataSet
            DataSet ds = new DataSet();
            // Statements that return no rows also go through SqlDataAdapter.Fill, which executes
            // the command text. Any rows returned go into an ExecuteTable table of a DataSet that
            // is then discarded, and success is reported as code 100 rather than as an
            // affected-row count.
            return ExecuteDataset(commandText, sqlParameters, SystemConst.ExecuteTableName, ds);
        }
        #endregion

        #region 宿主存储过程（TSQL）处理
        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="procName">存储过程的名称</param>
        /// <param name="sqlParameters">ParameterList对象</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode RunProc(string procName, ParameterList sqlParameters)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                #region 执行操作
                if (con == null || con.State == ConnectionState.Closed) open();
                // Returns -101 directly when the connection could not be opened.
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                // This overload uses a command rather than an adapter, so CreateCommand itself
                // attaches the list's parameters, its condition and order-by text, and the
                // ReturnValue parameter.
                SqlCommand dbCommand = CreateCommand(procName, CommandType.StoredProcedure, sqlParameters, null);
                dbCommand.ExecuteNonQuery();
                // The procedure's RETURN value becomes the result code. A procedure returning 0
                // yields Code 0, and a negative return yields a negative Code, just like the -101
                // and -110 failures.
                rc.Code = (int)dbCommand.Parameters["ReturnValue"].Value;
                #endregion

            }
            catch (SqlException SQLex)
            {
                rc.Code = -110;
                rc.Summary = SQLex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }

        /// <summary>
        /// 执行存储过程并获得结果集
        /// </summary>
        /// <param name="ProcedureName">存储过程的名称</param>
        /// <param name="sqlParameters">ParameterList对象</param>
        /// <param name="SqlDT">DataTable对象</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                #region 执行储存过程
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                // CreateDataAdapter builds the command without the list, then adds the list's
                // parameters, a ReturnValue parameter and the condition and order-by text to the
                // adapter's SelectCommand.
                SqlDataAdapter sda = CreateDataAdapter(ProcedureName, CommandType.StoredProcedure, sqlParameters);
                sda.Fill(SqlDT);
                // Read after Fill, because a stored procedure's return value is available only
                // once its results have been fully consumed, which Fill does before it returns.
                rc.Code = (int)sda.SelectCommand.Parameters["ReturnValue"].Value;
                #endregion
            }
            catch (SqlException SQLex)
            {
                SqlDT.Clear();
                rc.Code = -110;
                rc.Summary = SQLex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }

        /// <summary>
        /// 执行存储过程并获得结果集
        /// </summary>
        /// <param name="ProcedureName">存储过程的名称</param>
        /// <param name="sqlParameters">ParameterList对象</param>
        /// <param name="ds">DataSet对象</param>
        /// <returns>ReturnCode对象</returns>
        public ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                #region 执行储存过程
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                SqlDataAdapter sda = CreateDataAdapter(ProcedureName, CommandType.StoredProcedure, sqlParameters);
                sda.Fill(ds);
                // Each result set of the procedure goes into its own table of ds; as in the
                // DataTable overload, the return code is read after Fill.
                rc.Code = (int)sda.SelectCommand.Parameters["ReturnValue"].Value;
                #endregion
            }
            catch (SqlException SQLex)
            {
                ds.Clear();
                rc.Code = -110;
                rc.Summary = SQLex.Message;
            }
            finally
            {
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }
        #endregion

        #region 根据传入的条件创建相关对象
        /// <summary>
        /// 创建一个新的SqlCommand的实例
        /// </summary>
        /// <param name="commandText">存储过程名或T-SQL语句</param>
        /// <param name="commandType">命令的类型</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="transaction">事务</param>
        /// <returns></returns>
        private SqlCommand CreateCommand(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction)
        {
            // Create a command and prepare it for execution
            SqlCommand dbCommand = new SqlCommand(commandText, con);

            dbCommand.CommandType = commandType;
            // Text queries and procedures both get a timeout of 300 seconds in place of the
            // 30-second SqlCommand default.
            dbCommand.CommandTimeout = 300;

            if (transaction != null)
            {
                dbCommand.Transaction = transaction;
            }

            // Now add the parameters to the new command
            if (sqlParameters != null && sqlParameters.ParametersCount > 0)
            {
                if (sqlParameters != null)
                {
                    for (int i = 0; i < sqlParameters.ParametersCount; ++i)
                    {
                        SqlParameter SP = sqlParameters.getParameter(i);
                        // Null entries in the list are skipped.
                        if (SP == null)
                            continue;
                        // An InputOutput parameter whose Value is null gets DBNull, so it is still
                        // sent to the server.
                        if (SP.Direction == ParameterDirection.InputOutput && SP.Value == null)
                        {
                            SP.Value = DBNull.Value;
                        }
                        dbCommand.Parameters.Add(SP);
                    }
                    if (sqlParameters.ConditionsCount > 0)
                    {
                        // Conditions are appended before the order-by text, so the final text
                        // reads commandText, then ConditionText, then OrderBysText.
                        dbCommand.CommandText += sqlParameters.ConditionText;
                    }

                    if (sqlParameters.OrderBysCount > 0)
                    {
                        dbCommand.CommandText += sqlParameters.OrderBysText;
                    }
                }
            }
            // Every stored-procedure command gets the ReturnValue parameter, which RunProc later
            // reads by name.
            if (dbCommand.CommandType.Equals(CommandType.StoredProcedure))
            {
                dbCommand.Parameters.Add(new SqlParameter("ReturnValue",
                                                    SqlDbType.Int, 4, ParameterDirection.ReturnValue,
                                                    false, 0, 0, string.Empty, DataRowVersion.Default, null));
            }
            return dbCommand;
        }

        /// <summary>
        /// 返回SqlDataAdapter
        /// </summary>
        /// <param name="commandText">存储过程名或T-SQL语句</param>
        /// <param name="commandType">命令的类型</param>
        /// <param name="sqlParameters">参数</param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters)
        {
            return CreateDataAdapter(commandText, commandType, sqlParameters, null);
        }

        /// <summary>
        /// 返回SqlDataAdapter
        /// </summary>
        /// <param name="commandText">存储过程名或T-SQL语句</param>
        /// <param name="commandType">命令的类型</param>
        /// <param name="sqlParameters">参数</param>
        /// <param name="transaction">SqlTransaction</param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(string commandText, CommandType commandType, ParameterList sqlParameters, SqlTransaction transaction)
        {
            // The list is passed as null here, so CreateCommand adds none of it; the next overload
            // adds the parameters and text fragments instead. For stored procedures, CreateCommand
            // still adds its own ReturnValue parameter.
            SqlCommand dbCommand = CreateCommand(commandText, commandType, null, transaction);
            return CreateDataAdapter(dbCommand, sqlParameters);
        }

        /// <summary>
        /// 返回SqlDataAdapter
        /// </summary>
        /// <param name="sqlCommand">SqlCommand</param>
        /// <param name="sqlParameters">参数</param>
        /// <returns></returns>
        private SqlDataAdapter CreateDataAdapter(SqlCommand sqlCommand, ParameterList sqlParameters)
        {
            // The adapter's SelectCommand is the command just built, so everything added below
            // goes onto that command.
            SqlDataAdapter dbDA = new SqlDataAdapter(sqlCommand);

            // Now add the parameters to the new command
            if (sqlParameters != null)
            {
                // Now add the parameters to the new command
                for (int i = 0; i < sqlParameters.ParametersCount; ++i)
                {
                    dbDA.SelectCommand.Parameters.Add(sqlParameters.getParameter(i));
                }

                // A ReturnValue parameter is added for any non-null list, whatever the command
                // type.
                dbDA.SelectCommand.Parameters.Add(new SqlParameter("ReturnValue",
                                                        SqlDbType.Int, 4, ParameterDirection.ReturnValue,
                                                        false, 0, 0, string.Empty, DataRowVersion.Default, null));

                if (sqlParameters.ConditionsCount > 0)
                {
                    dbDA.SelectCommand.CommandText += sqlParameters.ConditionText;
                }

                if (sqlParameters.OrderBysCount > 0)
                {
                    dbDA.SelectCommand.CommandText += sqlParameters.OrderBysText;
                }
            }
            return dbDA;
        }
        #endregion

        #region 加载参数
        /// <summary>
        /// 加载参数
        /// </summary>
        /// <param name="sqlParameters">参数</param>
        /// <returns>返回参数</returns>
        private string GetParamValues(ParameterList sqlParameters)
        {
            // Builds a summary such as "  @a=1,@b=x" for parameters @a=1 and @b=x: two leading
            // spaces, entries joined by commas, and the last comma trimmed.
            string paramValues = "  ";
            try
            {
                // A null list or a failing entry ends the loop silently, and the text built so far
                // is returned.
                for (int i = 0; i < sqlParameters.ParametersCount; ++i)
                {
                    paramValues += sqlParameters.getParameter(i).ParameterName + "=" + sqlParameters.getParameter(i).Value + ",";
                }
            }
            catch (Exception) { }
            return paramValues.TrimEnd(new char[] { ',' });
        }
        #endregion
    }
}
