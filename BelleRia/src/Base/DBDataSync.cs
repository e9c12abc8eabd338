/***数据同步父类***/
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using BelleRia;
using BelleRia.Ado;

namespace BelleRia.Base
{
    /// <summary>
    /// Moves data between the main database (SysConfig.ConnectionString) and the branch databases
    /// returned by DBAccessPageUrl.GetDBAccessAll. Pushes go from main to branch: the selected
    /// tables are bulk-copied into "&lt;table&gt;_Temp" tables on the branch, then a branch-side
    /// stored procedure merges them. Pulls go from branch to main, one precinct at a time: rows are
    /// copied into "&lt;table&gt;_Temp_&lt;dbID&gt;" on the main database and merged by main-side
    /// procedures. Runs are kept apart by a DataSyncState flag in each database's System_Configs,
    /// set to 'Running' and reset to 'Stoped'. What a ReturnCode's Code means depends on the method
    /// that returns it.
    /// </summary>
    public class DBDataSync
    {
        /// <summary>
        /// Suffix for per-table sync timestamps in system_settings; getLastSyncDate and
        /// setLastSyncDate build the same name inline, e.g. "System_Roles_LastSyncTime".
        /// </summary>
        private const string syncSettingNameStr = "_LastSyncTime";

        /// <summary>
        /// When 1, precinct-scoped loads in InsertDataToTemp write to "&lt;table&gt;_MigrateTemp"
        /// instead of "&lt;table&gt;_Temp_&lt;dbID&gt;".
        /// </summary>
        protected int DBDataMigrate = 0; 

        /// <summary>
        /// Leaves DBDataMigrate at 0, so precinct-scoped loads write to the per-branch
        /// "&lt;table&gt;_Temp_&lt;dbID&gt;" tables that DropTempTable also targets.
        /// </summary>
        public DBDataSync()
        {

        }

        /// <summary>
        /// Any call to this overload turns on migrate mode; the argument's value is not read.
        /// </summary>
        public DBDataSync(int IsDBDataMigrate)
        {
            DBDataMigrate = 1;
        }

        /// <summary>
        /// 更新所有分数据库的权限数据
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DataSyncAllServer(long userID, string tableIDs = "0", int SyncType = 0)
        {
            // Pushes the tables chosen by tableIDs from the main database to each other registered
            // database in turn. A failed branch does not stop the loop. DataSyncOneServer returns
            // Code 1 for a failure and 0 for success or a skip, so the result counts failed
            // branches. Example: with five branches of which two fail, the method returns 2.
            DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();
            string connTo = String.Empty;

            int hasError = 0;
            
            // Comma-separated user IDs to notify. Empty entries from a string like "1,,2" are
            // skipped below.
            string[] strUserIDs = new SystemParamValue().getParamValue("10000001", "2").Split(',');

            foreach (DBAccess db in dbs)
            {
                // Connection strings are stored encrypted. The decrypted form is used both for the
                // main-database comparison and for every connection opened for this branch.
                connTo = PublicFuction.Decrypt(db.ConnStr);
                // The main database is recognised only by an exact match of the decrypted
                // connection string. DataSyncOneServer also compares server and database names to
                // catch other spellings.
                if (connTo != SysConfig.ConnectionString)//不是主服务器
                {
                    // tableIDs is a comma-separated list of table codes, or "0" for every code, as
                    // mapped in GetTableListByTableIDs. SyncType is passed through unchanged and
                    // selects the per-table date filters and the merge procedure.
                    ReturnCode result = DataSyncOneServer(connTo, tableIDs, userID, SyncType);
                    if (result.Code > 0)
                    {
                        hasError += result.Code;
                    }
                    else
                    {
                        // Department rights are rebuilt only after a successful push, because they
                        // are derived from the freshly copied System_Users_Temp rows.
                        DistributeUserDepartmentRight(connTo);

                        // The user list is read once before the loop, so every successful branch
                        // notifies the same users. A branch that fails or is skipped sends no
                        // message.
                        foreach (string strUserID in strUserIDs)
                        {
                            if (!string.IsNullOrEmpty(strUserID))
                            {
                                // One message object is created per user per successful branch.
                                // The summary text names the branch by its DBAccessName.
                                SystemTimeMessage sm = new SystemTimeMessage();
                                string summary = "数据同步：同步成功server=" + db.DBAccessName + ";";

                                sm.add(strUserID, "1", summary, "javascript:void(0);", null, null, DateTime.Now.ToString(), DateTime.Now.ToString(), null);
                            }
                        }
                    }
                }
            }

            // 0 means each branch either succeeded or was recognised as the main database.
            return hasError;
        }

        /// <summary>
        /// 分数据库同步支付配置至主数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DateSyncFromAllSubServerByDBID(long userID)
        {
            string connMain = string.Empty;
            int hasError = 0;

            // This method runs on a branch and pushes that branch's payment configuration to the
            // main database.
            SystemConfigs sc = new SystemConfigs();
            SystemConfigsEntity scEntity = sc.GetSystemConfigsByDB();
            // It does nothing on the main database or when System_Configs has no row. In both
            // cases it returns 0.
            if (null == scEntity || scEntity.IsMainDB == 1)
            {
                return hasError;
            }
            try
            {
                // Errors are collected here and written to DataSyncOK.txt as one entry after the
                // call.
                StringBuilder sbError = new StringBuilder();

                //添加支付配置
                ReturnCode result1 = PrecinctDataSyncFromSubServerByDBID(scEntity.DBPartitionID, userID);
                // PrecinctDataSyncFromSubServerByDBID returns 1 on success and 0 on failure. So a
                // positive code is added to the count, and a zero code is what gets logged as an
                // error.
                if (result1.Code > 0)
                {
                    hasError += result1.Code;
                }
                else
                {
                    sbError.Append(DateTime.Now.ToLongTimeString() + ":同步分数据库的支付配置信息时发生错误,数据库编号:" + scEntity.DBPartitionID);
                    sbError.AppendLine(",错误信息:" + result1.Summary);
                }

                if (sbError.Length > 0)
                {
                    // The collected text is wrapped in an Exception only so WriteLog records it as
                    // an error entry.
                    DBAccessPageUrl.WriteLog("DataSyncOK.txt", string.Empty, string.Empty, new Exception(sbError.ToString()));
                }

                DBAccessPageUrl.WriteLog(string.Empty, string.Empty, "同步数据库完成", null);
            }
            catch (Exception exception)
            {
                // An exception thrown during the push is logged with its message and stack trace
                // and then swallowed. The caller sees only the returned number.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", string.Empty, string.Empty, new Exception("从分数据库[" + scEntity.DBPartitionID + "]同步分数据库的支付配置信息时发生错误,异常信息:" + exception.Message + exception.StackTrace));

            }
            // Returns 1 when the single push succeeded, and 0 when it failed, threw, or this is
            // the main database. This is the opposite sense of DataSyncAllServer's failure count.
            return hasError;
        }


        /// <summary>
        /// 从所有分数据库同步项目及客户数据至主数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DateSyncFromAllSubServer(long userID)
        {
            string connMain = string.Empty;
            int hasError = 0;

            // This method runs only on the main database and pulls precinct and customer data from
            // every branch into it.
            SystemConfigs sc = new SystemConfigs();
            SystemConfigsEntity scEntity = sc.GetSystemConfigsByDB();
            // A branch, or a database without a System_Configs row, returns 0 at once, before the
            // run lock is touched.
            if (null == scEntity || scEntity.IsMainDB != 1)
            {
                return hasError;
            }

            // If the lock is not taken, return at once. The finally block that clears the flag
            // must not run for a lock this call does not own.
            if (!StartPrecinctDataSyncFromAllSub())
            {
                return hasError;
            }

            try
            {
                // Starting value only. Every call below replaces result before it is read.
                ReturnCode result = new ReturnCode();
                result.Code = 100;

                // Minimum number of days since a branch's last pull before it is pulled again.
                // IsAllowSyncFromSub raises values below 1 to 1.
                int diffPrecinctDay = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(90100585005, 1));

                // Every registered database is visited, including the main one. The per-entry
                // System_Configs check below filters the main one out.
                DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();

                DBAccessPageUrl.WriteLog(string.Empty, string.Empty, "开始同步数据库,分区共" + dbs.Length + "个", null);

                string connSub = string.Empty;
                StringBuilder sbError = new StringBuilder();
                foreach (DBAccess db in dbs)
                {
                    // connSub is the decrypted string used for all connections. The next line
                    // keeps the still-encrypted form.
                    connSub = PublicFuction.Decrypt(db.ConnStr);
                    // Only this encrypted form goes into the log messages and error texts of this
                    // loop, including the final catch.
                    connMain = db.ConnStr;
                    DBAccessPageUrl.WriteLog(string.Empty, string.Empty, "开始同步分数据库:" + connMain, null);

                    // Each entry is re-read from its own System_Configs. This skips the main
                    // database even when its stored connection string differs from
                    // SysConfig.ConnectionString.
                    scEntity = sc.GetSystemConfigsByDB(connSub);

                    if (null != scEntity && scEntity.IsMainDB != 1)
                    {
                        #region 同步分数据库

                        // The partition number from the branch's own System_Configs names the
                        // "<table>_Temp_<dbID>" staging tables on the main database and is passed
                        // to every merge procedure as @DBID.
                        int dbID = scEntity.DBPartitionID;
                        // The interval is checked against the branch's own timestamps, so each
                        // branch is throttled on its own schedule.
                        bool isAllowSync = IsAllowSyncFromSub(connSub, diffPrecinctDay);

                        // Both checks must pass. A dbID of 0 or less cannot name the per-branch
                        // temp tables "<table>_Temp_<dbID>" and is only logged.
                        if (dbID > 0 && isAllowSync)
                        {
                            // Returns the branch's active precinct IDs. Each ID drives one
                            // property pull and then one customer pull into the main database.
                            DataTable dt = GetPrecinctID(connSub);

                            if (null != dt)
                            {
                                // One precinct at a time, so each temp-table load and
                                // stored-procedure run covers one precinct's tree.
                                for (int i = 0; i < dt.Rows.Count;i++ )
                                {
                                    // The ID is read by column name, so GetPrecinctID must keep
                                    // selecting a column called ID.
                                    long precinctID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                                    //房产同步
                                    result = PrecinctDataSyncFromSubServer(connSub, dbID, userID, precinctID);
                                    // The pull methods return Code 1 on success and 0 on failure,
                                    // so this sum counts successful calls, and failures go only
                                    // into sbError. Example: a branch with two precincts that all
                                    // succeed, plus a successful call-center step, adds 2 + 2 + 1
                                    // = 5.
                                    if (result.Code > 0)
                                    {
                                        hasError += result.Code;
                                    }
                                    else
                                    {
                                        sbError.Append(DateTime.Now.ToLongTimeString() + ":同步分数据库的房产信息时发生错误,数据库编号:" + dbID);
                                        sbError.AppendLine(",错误信息:" + result.Summary);
                                    }

                                    //客户同步
                                    result = CustomerDataSyncFromSubServer(connSub, dbID, userID, precinctID);
                                    if (result.Code > 0)
                                    {
                                        hasError += result.Code;
                                    }
                                    else
                                    {
                                        sbError.Append(DateTime.Now.ToLongTimeString() + ":同步分数据库的客户信息时发生错误,数据库编号:" + dbID);
                                        sbError.AppendLine(",错误信息:" + result.Summary);
                                    }

                                    //系统睡一秒
                                    System.Threading.Thread.Sleep(1000);
                                }

                                // The branch's own sync timestamps are stamped once its precinct
                                // loop ends, even if some precincts failed. That resets the day
                                // count checked by IsAllowSyncFromSub.
                                UpdatePrecinctAndCustomerSyncDateTimeBySub(connSub);              
                            }

                            //添加房产权限
                            result = CallCenterDataSyncFromSubServer(connSub, dbID, userID);
                            // The call-center step runs once per branch, after all precincts, even
                            // when GetPrecinctID returned null. Its branch-side procedure call is
                            // outside that method's try. An exception there reaches the outer
                            // catch below and ends the whole run.
                            if (result.Code > 0)
                            {
                                hasError += result.Code;
                            }
                            else
                            {
                                sbError.Append(DateTime.Now.ToLongTimeString() + ":给呼叫中心的人添加分数据库的房产权限时发生错误,数据库编号:" + dbID);
                                sbError.AppendLine(",错误信息:" + result.Summary);
                            }
                        }
                        else
                        {
                            // A branch whose partition number is 0 or less, or that is not yet
                            // due, is only logged. It gets no pull and no call-center step.
                            DBAccessPageUrl.WriteLog(string.Empty, string.Empty, string.Empty, new Exception("分数据库[" + connMain + "]的数据库编号有误,编号=" + dbID));
                        }

                        #endregion
                    }
                    else
                    {
                        DBAccessPageUrl.WriteLog("DataSyncOK.txt", string.Empty, "被同步的服务器为主服务器或获取分数据库配置信息失败,跳过." + connMain, null);
                    }
                    DBAccessPageUrl.WriteLog(string.Empty, string.Empty, "同步分数据库完成:" + connMain, null);
                }
                // The main database's timestamps move forward only when no error was collected
                // across all branches.
                if (sbError.Length > 0)
                {
                    // Errors from all branches are written as one DataSyncOK.txt entry.
                    DBAccessPageUrl.WriteLog("DataSyncOK.txt", string.Empty, string.Empty, new Exception(sbError.ToString()));
                }
                else
                {
                    // Stamps the main database's own PrecinctLastSyncDateTime and
                    // CustomerLastSyncDateTime. StartPrecinctDataSyncFromAllSub reads these to
                    // decide whether to clear a leftover 'Running' flag.
                    UpdatePrecinctAndCustomerSyncDateTime();
                }

                DBAccessPageUrl.WriteLog(string.Empty, string.Empty, "同步数据库完成", null);
            }
            catch (Exception exception)
            {
                // An exception from any branch stops the loop for all remaining branches. The
                // message names the branch being processed at that moment in its encrypted form.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", string.Empty, string.Empty, new Exception("从分数据库[" + connMain + "]同步项目客户信息时发生未知错误,异常信息:" + exception.Message + exception.StackTrace));

            }
            finally
            {
                // Always release the run flag, even after an exception, so the next scheduled run
                // can start.
                StopPrecinctDataSyncFromAllSub();
            }
            // The sum counts successful steps. 0 means nothing succeeded, or the run never started
            // because this is not the main database or the lock was held.
            return hasError;
        }

        

        /// <summary>
        /// 获取分数据库所对应的数据库编号
        /// </summary>
        /// <param name="constr"></param>
        /// <returns></returns>
        public int GetSubServerID(string constr)
        {
            // Reads the partition number of the database at constr from the first System_Configs
            // row.
            SqlConnection OpenConn = new SqlConnection(constr);
            string sql = "select * from System_Configs";
            DataTable dtDbNo = new DataTable();
            DataSource.Query(OpenConn,sql,null,dtDbNo);
            // An empty System_Configs gives 0, the same value the pull loop treats as an invalid
            // partition number.
            if (dtDbNo.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dtDbNo.Rows[0]["DBPartitionID"]);
            }

            return 0;
        }

        /// <summary>
        /// 更新项目及客户信息同步时间
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdatePrecinctAndCustomerSyncDateTime()
        {
            // Updates every row of System_Configs through DataSource's overload without a
            // connection. The BySub variant takes a branch connection string instead.
            ReturnCode result = new ReturnCode();

            // Both columns get the database server's getdate(), not the web server's clock.
            string updateSql = "Update System_Configs set PrecinctLastSyncDateTime = getdate(),CustomerLastSyncDateTime = getdate()";

            result = DataSource.Execute(updateSql,null);

            return result;
        }

        /// <summary>
        /// 分库项目信息增量分发数据
        /// </summary>
        /// <param name="connectStr"></param>
        /// <param name="dbID"></param>
        /// <param name="userID"></param> 
        /// <returns></returns>
        public ReturnCode PrecinctDataSyncFromSubServer(string connectStr, int dbID,long userID,long precinctID)
        {
            // Pulls one precinct's property data from the branch at connectStr into the main
            // database. PrecinctDataSync stages the rows into temp tables on the main database,
            // then System_PrecinctDataSyncFromSubServerByWeb merges them. Returns Code 1 on
            // success and 0 on any failure, with the message in Summary.
            ReturnCode returnCode = new ReturnCode();
            SqlConnection connTo = null;
            try
            {
                // The target is the main database; connectStr is the branch that supplies the
                // data.
                connTo = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception ex)
            {
                // Creating a SqlConnection does not contact the server, so this catch only handles
                // a connection string that cannot be parsed.
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
            try
            {

                // Start, End and Finally entries bracket each precinct in the operation log, keyed
                // by dbID. setOperateLog ignores the connection argument, so logging does not need
                // connTo to be open.
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "Start exec System_PrecinctDataSyncFromSubServerByWeb");
               
                //返回命令
                returnCode = PrecinctDataSync(connectStr, SysConfig.ConnectionString, 0, precinctID, dbID);

                // If any temp table failed to load, the merge procedure is not run, so it never
                // reads a partly filled set.
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
                          
                SqlCommand cmd = new SqlCommand("System_PrecinctDataSyncFromSubServerByWeb", connTo);
                cmd.CommandType = CommandType.StoredProcedure;
                // dbID is an int but is declared NVarChar(max), so ADO.NET sends its text form,
                // for example "3".
                cmd.Parameters.Add("@DBID", SqlDbType.NVarChar, -1).Value = dbID;
                cmd.Parameters.Add("@PrecinctID", SqlDbType.BigInt, 0).Value = precinctID;
                cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
                // 1800 seconds lets one precinct's merge run for up to thirty minutes.
                cmd.CommandTimeout = 1800;
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();
                int ReturnValue = cmd.ExecuteNonQuery();
                // Success is judged only by the procedure not throwing. The affected-row count is
                // not checked.
                returnCode.Code = 1;

                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "End exec System_PrecinctDataSyncFromSubServerByWeb");
 
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "PrecinctID:" + precinctID + "->" + "exec System_PrecinctDataSyncFromSubServerByWeb", null);
                return returnCode;
            }
            catch (Exception exception)
            {
                // The failure goes both to the operation log and to DataSyncError.txt.
                // setOperateLog swallows its own errors, so the catch always reaches its return.
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "exec System_PrecinctDataSyncFromSubServerByWeb:" + new PublicFrame().GetReplacedMessage( exception.Message));

                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "PrecinctID:" + precinctID + "->" + "exec System_PrecinctDataSyncFromSubServerByWeb", exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                // Runs on every exit path, including the early return above, so each attempt
                // leaves a "Finally" entry.
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "Finally exec System_PrecinctDataSyncFromSubServerByWeb");

                // The Finally entry is written to DataSyncError.txt on success too, so that file
                // holds one Finally line for every attempt.
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "PrecinctID:" + precinctID + "->" + "Finally exec System_PrecinctDataSyncFromSubServerByWeb", null);
               
                // Only a connection that was opened needs closing. The staging-failure return
                // leaves before Open is called.
                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 分库项目信息增量分发数据
        /// </summary>
        /// <param name="dbID"></param>
        /// <param name="userID"></param> 
        /// <returns></returns>
        public ReturnCode PrecinctDataSyncFromSubServerByDBID(int dbID, long userID)
        {
            // Runs on a branch and pushes its payment configuration to the main database. With
            // IsWappay 1, PrecinctDataSync drops the four per-branch temp tables but stages only
            // Wygl_System_SubPrecinctConfig. Because precinctID is 0, that load uses the shared
            // "<table>_Temp" name and GetSyncSql's "where PrecinctID=0" query.
            ReturnCode returnCode = new ReturnCode();

            SqlConnection connTo = null;
            // The destination connection string comes from system parameter 90100585/1 and is
            // stored encrypted.
            string connectStr = new SystemParamValue().getParamValue("90100585", "1");

            //解密
            connectStr = PublicFuction.Decrypt(connectStr);

            try
            {
                connTo = new SqlConnection(connectStr);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接主数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
            
            // The staging source is this branch (SysConfig) and the destination is the main
            // database.
            returnCode = PrecinctDataSync(SysConfig.ConnectionString, connectStr, 1, 0, dbID);

            // A staging failure returns before the merge procedure is built, so the procedure
            // never sees a partly filled temp table.
            if (returnCode.Code != 1)
            {
                return returnCode;
            }    
            
            
            // This is the same merge procedure as the main-side pull, run on the main database. It
            // is called without @PrecinctID and with @IsWappay = 1.
            SqlCommand cmd = new SqlCommand("System_PrecinctDataSyncFromSubServerByWeb", connTo);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@DBID", SqlDbType.NVarChar, -1).Value = dbID;
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
            cmd.Parameters.Add("@IsWappay", SqlDbType.BigInt, 8).Value = 1;

            cmd.CommandTimeout = 1800;
            // The command is built outside the try. Only opening the connection and running the
            // procedure are guarded.
            try
            {
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                returnCode.Code = 1;

                return returnCode;
            }
            catch (Exception exception)
            {
                // The full parameter list is logged through GetParametersExecStr. None of these
                // parameters is a password.
                DBAccessPageUrl.WriteLog("DataSyncError.txt", "DBID:" + dbID, "exec System_PrecinctDataSyncFromSubServerByWeb" + GetParametersExecStr(cmd.Parameters), exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {

                DBAccessPageUrl.WriteLog("DataSyncError.txt", "DBID:" + dbID, "Finally exec System_PrecinctDataSyncFromSubServerByWeb", null);


                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 分库客户信息增量分发数据
        /// </summary>
        /// <param name="connectStr"></param>
        /// <param name="dbID"></param>
        /// <param name="userID"></param> 
        /// <returns></returns>
        public ReturnCode CustomerDataSyncFromSubServer(string connectStr, int dbID, long userID,long precinctID)
        {
            // Pulls one precinct's customer data from the branch at connectStr into the main
            // database. CustomerDataSync stages seven customer tables, then
            // System_CustomerDataSyncFromSubServerByWeb merges them for this precinct. Returns
            // Code 1 on success and 0 on failure.
            ReturnCode returnCode = new ReturnCode();
            SqlConnection connTo = null;
            try
            {
                connTo = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
            
            try
            {
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "Start exec System_CustomerDataSyncFromSubServerByWeb cmd.ExecuteNonQuery()");


                // Staging stops at the first failing table. Temp tables already filled stay in
                // place, and the merge below is skipped.
                returnCode = CustomerDataSync(connectStr, SysConfig.ConnectionString, dbID,precinctID);

                if (returnCode.Code != 1)
                {
                    return returnCode;
                }

                // The merge runs on the main database, where the "<table>_Temp_<dbID>" tables were
                // just filled.
                SqlCommand cmd = new SqlCommand("System_CustomerDataSyncFromSubServerByWeb", connTo);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@DBID", SqlDbType.NVarChar, -1).Value = dbID;
                cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
                cmd.Parameters.Add("@PrecinctID", SqlDbType.BigInt, 8).Value = precinctID; 
                // Same thirty-minute limit as the property merge.
                cmd.CommandTimeout = 1800;

                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "End exec System_CustomerDataSyncFromSubServerByWeb");
  
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "PrecinctID:" + precinctID + "->" + "exec System_CustomerDataSyncFromSubServerByWeb", null);

                returnCode.Code = 1;

                return returnCode;
            }
            catch (Exception exception)
            {
                // The failure goes to both the operation log and DataSyncError.txt, as in
                // PrecinctDataSyncFromSubServer.
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "exec System_CustomerDataSyncFromSubServerByWeb:" + new PublicFrame().GetReplacedMessage(exception.Message));


                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "PrecinctID:" + precinctID + "->" + "exec System_CustomerDataSyncFromSubServerByWeb", exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                setOperateLog(connTo, userID, dbID, "PrecinctID:" + precinctID + "->" + "Finally exec System_CustomerDataSyncFromSubServerByWeb");

                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "PrecinctID:" + precinctID + "->" + "Finally exec System_CustomerDataSyncFromSubServerByWeb", null);
                
                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 给每个呼叫中心同步所有的查询权限，即插入System_UserDepartment表数据
        /// </summary>
        /// <param name="connectStr"></param>
        /// <param name="dbID"></param>
        /// <param name="userID"></param> 
        /// <returns></returns>
        public ReturnCode CallCenterDataSyncFromSubServer(string connectStr, int dbID, long userID)
        {
            // Runs System_CallCenterDataSyncFromSubServerByWeb twice, first on the branch through
            // DataSource.RunProc and then on the main database. Only the main-side run decides the
            // returned Code, 1 on success and 0 on failure.
            ReturnCode returnCode = new ReturnCode();
            SqlConnection connTo = null;
            SqlConnection conStr = null;
            try
            {
                connTo = new SqlConnection(SysConfig.ConnectionString);
                conStr = new SqlConnection(connectStr);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }

            // This command targets the main database and carries the branch's real dbID.
            SqlCommand cmd = new SqlCommand("System_CallCenterDataSyncFromSubServerByWeb", connTo);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@DBID", SqlDbType.NVarChar, -1).Value = dbID;
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;

            // 6000 s, because this procedure inserts rights for every call-center user.
            cmd.CommandTimeout = 6000;

            //呼叫中心同步
            ParameterList param = new ParameterList();
            // The branch-side call passes @DBID as 0, while the main-side command above passes
            // dbID.
            param.addParameter("@DBID", SqlDbType.NVarChar, 0, 0);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            DataTable dataTbl = new DataTable();
            // This branch-side call sits outside the try below. An exception from it goes to the
            // caller instead of becoming Code 0.
            DataSource.RunProc(conStr, "System_CallCenterDataSyncFromSubServerByWeb", param, dataTbl);
                        
            try
            {
                // The main connection opens here, after the branch-side procedure has finished.
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "exec System_CallCenterDataSyncFromSubServerByWeb " + GetParametersExecStr(cmd.Parameters), null);

                returnCode.Code = 1;

                return returnCode;
            }
            catch (Exception exception)
            {
                // Failures are written to the operation log and to DataSyncError.txt, with the
                // parameters formatted by GetParametersExecStr.
                setOperateLog(connTo, userID, dbID, "exec System_CallCenterDataSyncFromSubServerByWeb " + new PublicFrame().GetReplacedMessage(exception.Message));
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "exec System_CallCenterDataSyncFromSubServerByWeb " + GetParametersExecStr(cmd.Parameters), exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "Finally exec System_CallCenterDataSyncFromSubServerByWeb", null);

                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        #region 从分数据库取数据控制

        /// <summary>
        /// 开始数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private bool StartDataSyncFromAllSub()
        {
            // Tries to take the run flag on the current database. The batch sets DataSyncState to
            // 'Running' and returns 1 only when a row is already 'Stoped'. A NULL state does not
            // match here, unlike the other start methods.
            bool bll = false;

            string sql = "if exists (select 1 from  System_Configs where DataSyncState='Stoped') \r\n" +
                         "            begin \r\n" +
                         "                update System_Configs set DataSyncState='Running'\r\n" +
                         "                select 1\r\n" +
                         "            end\r\n" +
                         "            else \r\n" +
                         "            begin \r\n" +
                         "                select 0\r\n" +
                         "            end ";

            DataTable dt = new DataTable();

            // Only the first cell of dt decides the result. The ReturnCode from Query is not
            // inspected.
            ReturnCode result = DataSource.Query(sql, null, dt);

            if (null != dt && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                {
                    bll = true;
                    DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);
                }
            }

            return bll;
        }

        /// <summary>
        /// 停止数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private bool StopDataSyncFromAllSub()
        {
            // Resets DataSyncState on every System_Configs row. Returns true when
            // DataSource.Execute reports a positive Code.
            string sql = "update System_Configs set DataSyncState='Stoped'";

            ReturnCode result = DataSource.Execute(sql, null);

            return result.Code > 0;
        }

        /// <summary>
        /// 开始数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private bool StartPrecinctDataSyncFromAllSub()
        {
            // Main-database lock for DateSyncFromAllSubServer that can clear a leftover flag. If
            // either main-side pull timestamp is more than one calendar day old, the flag is first
            // forced back to 'Stoped'. The usual check-and-set then runs.
            bool bll = false;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("DECLARE @PrecinctLastSyncDateTime DATETIME,@CustomerLastSyncDateTime DATETIME,@DiffPrecinctDay INT,@DiffCustomerDay INT ");
            sbSql.AppendLine("SELECT @PrecinctLastSyncDateTime=PrecinctLastSyncDateTime,@CustomerLastSyncDateTime=CustomerLastSyncDateTime FROM dbo.System_Configs");
            // A NULL timestamp counts as now, so a database that was never stamped never triggers
            // the reset.
            sbSql.AppendLine("SELECT @PrecinctLastSyncDateTime=ISNULL(@PrecinctLastSyncDateTime,GETDATE()),@CustomerLastSyncDateTime=ISNULL(@CustomerLastSyncDateTime,GETDATE())");
            sbSql.AppendLine("SELECT @DiffPrecinctDay=DATEDIFF(DAY,@PrecinctLastSyncDateTime,GETDATE()),@DiffCustomerDay=DATEDIFF(DAY,@CustomerLastSyncDateTime,GETDATE())");
            // DATEDIFF(DAY) counts midnights crossed. A flag left 'Running' after a pull stamped
            // two days ago gives 2 > 1 and is cleared. A pull stamped yesterday gives 1 and leaves
            // the flag as it is.
            sbSql.AppendLine("IF(@DiffPrecinctDay > 1 OR @DiffCustomerDay > 1)");
            sbSql.AppendLine("BEGIN");
            sbSql.AppendLine("     UPDATE System_Configs set DataSyncState='Stoped'");
            sbSql.AppendLine("END");
            // A NULL DataSyncState counts as stopped. The check and the update run in one batch,
            // but without locking hints.
            sbSql.AppendLine("if exists (select 1 from System_Configs where isnull(DataSyncState,'Stoped')='Stoped') ");
            sbSql.AppendLine("BEGIN");
            sbSql.AppendLine("     update System_Configs set DataSyncState='Running' ");
            sbSql.AppendLine("     select 1");
            sbSql.AppendLine("END");
            sbSql.AppendLine("else");
            sbSql.AppendLine("BEGIN");
            sbSql.AppendLine("     select 0");
            sbSql.AppendLine("END");
            DataTable dt = new DataTable();

            // Only the selected 1 or 0 from the batch decides the result.
            ReturnCode result = DataSource.Query(sbSql.ToString(), null, dt);

            if (null != dt && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                {
                    bll = true;
                    DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);
                }
            }

            return bll;
        }

        /// <summary>
        /// 停止数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private bool StopPrecinctDataSyncFromAllSub()
        {
            // Called from DateSyncFromAllSubServer's finally block. It clears the flag on every
            // System_Configs row of the current database.
            string sql = "update System_Configs set DataSyncState='Stoped'";

            ReturnCode result = DataSource.Execute(sql, null);

            return result.Code > 0;
        }

        /// <summary>
        /// 判断是否允许从分服务器同步数据到总平台
        /// </summary>
        /// <param name="strSubConn">分数据库连接</param>
        /// <param name="diffDay">相隔天数</param>
        /// <returns></returns>
        private bool IsAllowSyncFromSub(string strSubConn,int diffDay)
        {
            // Asks the branch whether it is due. The result is true when either of its
            // PrecinctLastSyncDateTime or CustomerLastSyncDateTime is at least diffDay calendar
            // days old. Example: diffDay 0 becomes 1; a branch pulled yesterday gives DATEDIFF 1
            // >= 1 and is pulled, and one pulled earlier today gives 0 and is skipped.
            bool bll = false;

            // A NULL branch timestamp is treated as now, giving a difference of 0. Since diffDay
            // is at least 1, such a branch is reported as not due.
            if (diffDay < 1)
            {
                diffDay = 1;
            }

            string sql = "DECLARE @PrecinctLastSyncDateTime DATETIME,@CustomerLastSyncDateTime DATETIME,@DiffPrecinctDay INT,@DiffCustomerDay INT\r\n" +
                         "                            SELECT @PrecinctLastSyncDateTime=PrecinctLastSyncDateTime,@CustomerLastSyncDateTime=CustomerLastSyncDateTime FROM dbo.System_Configs WITH(NOLOCK)\r\n" +
                         "                            SELECT @PrecinctLastSyncDateTime=ISNULL(@PrecinctLastSyncDateTime,GETDATE()),@CustomerLastSyncDateTime=ISNULL(@CustomerLastSyncDateTime,GETDATE())\r\n" +
                         "                            SELECT @DiffPrecinctDay=DATEDIFF(DAY,@PrecinctLastSyncDateTime,GETDATE()),@DiffCustomerDay=DATEDIFF(DAY,@CustomerLastSyncDateTime,GETDATE())\r\n" +
                         "                            SELECT @DiffDay=ISNULL(@DiffDay,1)\r\n" +
                         "                            IF(@DiffPrecinctDay >= @DiffDay OR @DiffCustomerDay >= @DiffDay)\r\n" +
                         "                            BEGIN\r\n" +
                         "\t                            SELECT 1\r\n" +
                         "                            END\r\n" +
                         "                            ELSE\r\n" +
                         "                            BEGIN\r\n" +
                         "\t                            SELECT 0\r\n" +
                         "                            END\r\n" +
                         "                            ";

            ParameterList parList = new ParameterList();
            // The minimum interval is passed as a parameter, while the timestamps are read inside
            // the same batch on the branch.
            parList.addParameter("@DiffDay", SqlDbType.Int, 0, diffDay);

            // The query runs against the branch, so the comparison uses the branch server's clock.
            SqlConnection conn = new SqlConnection(strSubConn);
            DataTable dt = new DataTable();

            ReturnCode result = DataSource.Query(conn, sql, parList, dt);

            if (null != dt && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                {
                    bll = true;
                }
            }

            return bll;
        }

        /// <summary>
        /// 更新项目及客户信息同步时间
        /// </summary>
        /// <param name="strSubConn">分数据库连接</param>
        /// <returns></returns>
        public ReturnCode UpdatePrecinctAndCustomerSyncDateTimeBySub(string strSubConn)
        {
            // Same update as UpdatePrecinctAndCustomerSyncDateTime, but on the branch and with the
            // branch server's getdate(). These are the values IsAllowSyncFromSub compares on the
            // next run.
            SqlConnection conn = new SqlConnection(strSubConn);
            string sql = "Update System_Configs set PrecinctLastSyncDateTime = getdate(),CustomerLastSyncDateTime = getdate()";

            return DataSource.Execute(conn, sql, null);
        }

        /// <summary>
        /// 开始数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private ReturnCode StartDataSyncFromSub(string strSubConn)
        {
            // Branch lock that reports through a ReturnCode. Code -1 means the flag is already
            // 'Running', -100 means the batch threw, and any other value is whatever
            // DataSource.Query returned. A NULL state counts as stopped. There is no next-day
            // takeover as in StartDataSyncWithJudge, so a flag left 'Running' blocks until
            // StopDataSyncFromSub runs.
            SqlConnection conn = new SqlConnection(strSubConn);

            ReturnCode result = new ReturnCode();
            string sql = "if exists (select 1 from System_Configs where isnull(DataSyncState,'Stoped')='Stoped')\r\n" +
                         "            begin \r\n" +
                         "                update System_Configs set DataSyncState='Running' \r\n" +
                         "                select 1\r\n" +
                         "            end\r\n" +
                         "            else \r\n" +
                         "            begin \r\n" +
                         "                select 0\r\n" +
                         "            end ";

            try
            {
                DataTable dt = new DataTable();

                result = DataSource.Query(conn, sql, null, dt);

                // An empty result leaves the Query result unchanged, so it is not treated as
                // refusal.
                if (null != dt && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                    {
                        DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);
                    }
                    else
                    {
                        DBAccessPageUrl.WriteLog("DataSyncOK.txt", strSubConn, "分区数据库服务器正在同步中，不能重复执行！", null);
                        result.Code = -1;
                        result.Summary = "分区数据库服务器正在同步中，不能重复执行";
                    }
                }
            }
            catch (Exception exception)
            {
                // Callers treat any negative Code as "do not continue".
                result.Code = -100;
                result.Summary = "数据库脚本运行失败,原因请查看具体日志";

                DBAccessPageUrl.WriteLog("", "", "修改同步状态失败:" + exception.Message, null);
            }

            return result;            
        }

        /// <summary>
        /// 停止数据同步(简单控制，只准一个同步任务进行)
        /// </summary>
        /// <returns></returns>
        private bool StopDataSyncFromSub(string strSubConn)
        {
            // Resets the branch's DataSyncState to 'Stoped' whatever its current value.
            SqlConnection conn = new SqlConnection(strSubConn);

            string sql = "update System_Configs set DataSyncState='Stoped' ";

            ReturnCode result = DataSource.Execute(conn,sql, null);

            return result.Code > 0;
        }

        #endregion

        /// <summary>
        /// 数据更新完成后，重新计算部门权限，同时分配部门查看权限
        /// </summary>
        /// <param name="ConnTo"></param>
        /// <returns></returns>
        public void DistributeUserDepartmentRight(string ConnTo)
        {
            // Rebuilds System_UserDepartmentRight on a branch for the users in its
            // System_Users_Temp table, which holds the last user batch staged there by a push.
            // Nothing happens on the main database or when the branch has no System_Configs row.
            SystemConfigs sc = new SystemConfigs();
            SystemConfigsEntity scEntity = sc.GetSystemConfigsByDB(ConnTo);
            if (null == scEntity || scEntity.IsMainDB == 1)
            {
                return;
            }

            // Both statements use this one connection object, disposed at the end of the method.
            SqlConnection connStr = new SqlConnection(ConnTo);
            //把部门查看还是按原来的来，跟着数据走的，所以需要插入权限
            string sql = @"delete a from System_UserDepartmentRight a inner join System_Users_Temp B on A.UserID=B.UserID";
            ParameterList parList = new ParameterList();
            // Every existing right of these users is deleted first, so the insert recreates their
            // full set. The delete and the insert run as separate calls with no shared
            // transaction.
            DataSource.Execute(connStr, sql, parList);

            // First part: one row per department ID in ManageDepartmentsID for active users.
            // Second part: a user with an empty list gets every active department.
            sql = @"insert into System_UserDepartmentRight (UserID,DepartmentID,CreateUserID,CreateTime)
		select A.userID,C.F1,0,GETDATE()
		FROM System_Users_temp A with(nolock) 
		left join system_userpermission B with(nolock) on A.userID=B.userID
		cross apply dbo.f_splitstr(B.manageDepartmentsID,',')  as C
		left join System_UserDepartmentRight D with(nolock) on A.UserID=D.UserID and C.F1=D.DepartmentID 
		where D.DepartmentID is null and B.ManageDepartmentsID <> '' and C.F1 <> '' and A.UserStatus=1
        union
        select A.userID,C.DepartmentID,0,GETDATE()
  from System_Users_temp A with(nolock)
  left join system_userpermission B with(nolock) on A.userID=B.userID
  left join System_Department C with(nolock) on C.Status=1
  left join System_UserDepartmentRight D with(nolock) on A.UserID=D.UserID and C.DepartmentID=D.DepartmentID 
  where B.ManageDepartmentsID = '' and D.DepartmentID is null and A.UserStatus=1
";
            ParameterList parList2 = new ParameterList();
            // Empty pieces from f_splitstr are dropped by C.F1 <> ''. A user without a
            // system_userpermission row matches neither part, because a NULL ManageDepartmentsID
            // fails both the <> '' and the = '' tests. Users whose UserStatus is not 1 get no
            // rights.
            DataSource.Execute(connStr, sql, parList2);

            // Disposes the connection object that both Execute calls shared.
            connStr.Dispose();
        }        

        /// <summary>
        /// 主数据库增量分发数据至分数据库的单共数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode DataSyncOneServer(string connectStr, string tableIDs,long userID, int SyncType = 0)
        {
            // Pushes the selected tables from the main database into one branch. The steps are:
            // skip the main database, probe the branch, wait at least five minutes since the last
            // push, take the branch lock, stage each table into "<table>_Temp", run the branch
            // merge procedure, then stamp each table's sync time. Code 0 means success or skipped
            // as main; Code 1 means any failure, with Summary set.
            ReturnCode returnCode = new ReturnCode();
            //被更新的分数据库
            SqlConnection connTo = null;
            //主数据库
            SqlConnection connFrom = null;

            //是否主服务器，主服务器不需要同步
            SystemConfigs sc = new SystemConfigs();
            // This reads the branch's own System_Configs. A branch without a row is treated like
            // the main database and returns Code 0, which DataSyncAllServer counts as success.
            SystemConfigsEntity scEntity = sc.GetSystemConfigsByDB(connectStr);
            if (null == scEntity || scEntity.IsMainDB == 1)
            {
                returnCode.Code = 0;
                returnCode.Summary = "被同步数据库为主服务器，不需要同步";
                return returnCode;
            }

            try
            {
                connTo = new SqlConnection(connectStr);
                connFrom = new SqlConnection(SysConfig.ConnectionString);

                //判断主服务器与被同步的服务器为同一台服务器，直接返回成功。（原因：有可能调试过程中出现把分服务器指向主服务器）
                //同一数据库就不需要同步
                if (connTo.DataSource == connFrom.DataSource && connTo.Database == connFrom.Database)
                {
                    // Comparing the parsed server and database names catches a branch entry that
                    // points at the main database under a different spelling.
                    returnCode.Code = 0;
                    returnCode.Summary = "被同步数据库为主服务器，不需要同步";
                    return returnCode;
                }

                // Opened only to prove the branch is reachable; a failure returns Code 1 before
                // the lock is taken.
                connTo.Open(); //判断数据库是否连通
                connTo.Close();
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                ErrorLog(userID, "数据同步：连接分区数据库服务器失败" + GetDbName(connectStr));
                returnCode.Code = 1;
                returnCode.Summary = ex.Message;
                return returnCode;
            }

            // The branch-wide SystemDataLastSyncDateTime, read as "yyyy-mm-dd hh:mi:ss", is used
            // here for throttling.
            string LastSyncDate = getLastSyncDate(connectStr);//查询出来的最新日期
            // Example: a last sync at 10:00 and a run at 10:03 give 3 minutes, which is under 5
            // and is refused with Code 1.
            TimeSpan ts = DateTime.Now - PublicFuction.CNullToDate(LastSyncDate);
            //距上次同步不足5分钟则不执行
            if (ts.TotalMinutes < 5)
            {
                // The refusal is written to DataSyncOK.txt and to the operation log. It is counted
                // as a failure by DataSyncAllServer.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "据上次同步时间间隔不足5分钟", null);
                ErrorLog(userID, "数据同步：同步失败，同步成功间隔时间过短" + GetDbName(connectStr));
                returnCode.Code = 1;
                returnCode.Summary = "据上次同步时间间隔不足5分钟，情稍后执行！";
                return returnCode;
            }


            // The lock is taken only after the throttle check, so the early returns above need no
            // StopDataSyncFromSub.
            if (!StartDataSyncWithJudge(connectStr))
            {
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "分区数据库服务器正在同步中，不能重复执行！", null);
                ErrorLog(userID, "数据同步：同步失败，分区数据库服务器正在同步中" + GetDbName(connectStr));
                returnCode.Code = 1;
                returnCode.Summary = "分区数据库服务器正在同步中，不能重复执行！";
                return returnCode;
            }

            // The list order fixes the staging order. A code that matches nothing, such as "7",
            // gives an empty list, and then only the merge procedure runs.
            List<string> lstTable = GetTableListByTableIDs(tableIDs, connectStr);

            foreach (string tableName in lstTable)
            {
                // Staging uses IDENTITY_INSERT unless one of the three tables below turns it off.
                bool identity = true;
                LastSyncDate = string.Empty;
                int DataType = 0;//数据引用类型，0：*.LastUpdateDateTime，1：*.CreateTime OR *.UpdateTime，2：*.CreateDate OR *.ModifiedDate，3.*.UpdatePowerTime
                // These three tables are staged without IDENTITY_INSERT, matching
                // InsertDataToTempNoIdentity in MainDataBak.
                if (tableName == "System_UserPermission" || tableName == "System_RoleUser" || tableName == "System_RoleRight")
                    identity = false;
                
                // Only SyncType 0 is incremental per table. With SyncType 1 the date stays empty,
                // except for System_Users, so GetSyncSql copies whole tables.
                if (SyncType == 0)
                {
                    // Tables not named in this chain keep an empty date and are copied in full,
                    // even in incremental mode.
                    if (tableName == "System_Department" || tableName == "System_UserDepartment")
                    {
                        // DataType selects the timestamp columns that GetDataFromSourceDB filters
                        // on. Each date is read from the branch's system_settings under
                        // "<table>_LastSyncTime".
                        DataType = 1;
                        LastSyncDate = getLastSyncDate(connectStr, tableName);
                    }
                    else if (tableName == "System_Roles")
                    {
                        DataType = 2;
                        LastSyncDate = getLastSyncDate(connectStr, tableName);
                    }
                    else if (tableName == "System_UserPermission")
                    {
                        DataType = 3;
                        LastSyncDate = getLastSyncDate(connectStr, tableName);
                    }else if (tableName == "CRM_OperatorHouse")
                    {
                        // DataType 4 filters on CreateTime only, so rows that changed without a
                        // new CreateTime are not picked up.
                        DataType = 4;
                        LastSyncDate = getLastSyncDate(connectStr, tableName);
                    }
                } 
                // System_Users always uses the branch-wide SystemDataLastSyncDateTime rather than
                // a per-table setting.
                if (tableName == "System_Users")
                {
                    // This runs for both SyncTypes, so System_Users is loaded incrementally even
                    // in a full push. With DataType 0 it filters on LastUpdateDateTime.
                    LastSyncDate = getLastSyncDate(connectStr);
                }

                //从主数据库同步数据到临时表
                returnCode = InsertDataToTemp(SysConfig.ConnectionString, connectStr, tableName, identity, LastSyncDate,0,0,DataType);

                if (returnCode.Code != 1)
                {
                    // The lock is released here because the return skips the try/finally further
                    // down.
                    StopDataSyncFromSub(connectStr);
                    // Code is forced to 1 so DataSyncAllServer counts this branch as failed,
                    // whatever InsertDataToTemp returned.
                    returnCode.Code = 1;
                    DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, returnCode.Summary, new Exception("从源数据库获取数据并备份到目标数据库的临时表出错"));
                    ErrorLog(userID, "数据同步：从源数据库获取数据并备份到目标数据库的临时表出错，" + returnCode.Summary + GetDbName(connectStr));
                    return returnCode;
                }
                // Reset after each table, so a loop that finishes leaves Code 0 for the merge
                // step.
                returnCode.Code = 0;
                returnCode.Summary = "";
            }

            //返回命令
            string strMainServerName = "MainServer_" + connFrom.Database;

            // SyncType 0 uses the NoDelete procedure. SyncType 1 uses the procedure without that
            // suffix, paired with the full-table copies above.
            string procName = "System_DataSyncFromMainServerByWebNoDelete";
            // Only SyncType 1 switches to the procedure without the NoDelete suffix. Any other
            // value keeps NoDelete.
            if (SyncType == 1)
                procName = "System_DataSyncFromMainServerByWeb";

            // The merge runs on the branch connection. @TableIDs passes the same raw list that
            // produced lstTable.
            SqlCommand cmd = new SqlCommand(procName, connTo);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@TableIDs", SqlDbType.NVarChar, -1).Value = tableIDs;
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
            // 12000 seconds, over three hours, for the branch merge.
            cmd.CommandTimeout = 12000;
            try
            {
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                //memo:返回值
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "exec " + procName + " " + GetParametersExecStr(cmd.Parameters), null);

                // ErrorLog writes any message to the main System_OperationLog, so the success note
                // is recorded there too.
                ErrorLog(userID, "数据同步：同步成功" + GetDbName(connectStr));
                returnCode.Code = 0;
                returnCode.Summary = "";

                // Per-table timestamps move forward only after the merge procedure succeeds, so a
                // failed run retries from the old time.
                foreach (string tableName in lstTable)
                {
                    setLastSyncDate(connectStr, tableName);
                }
                return returnCode;
            }
            catch (Exception exception)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "exec " + procName + " " + GetParametersExecStr(cmd.Parameters), exception);
                ErrorLog(userID, "数据同步：执行存储过程失败，" + exception.Message + GetDbName(connectStr));
                returnCode.Code = 1;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                // The branch lock is released on both outcomes. The early returns before
                // StartDataSyncWithJudge never reach this block.
                StopDataSyncFromSub(connectStr);
                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 通用增量数据同步方法
        /// </summary>
        /// <param name="connectStr">分数据库连接字符串</param>
        /// <param name="procName">存储过程名</param>
        /// <param name="lstParam">附加参数</param> 
        /// <param name="userID"></param> 
        /// <returns></returns>
        public ReturnCode DataSyncServer(string connectStr, string procName, List<SqlParameter> lstParam, long userID)
        {
            // Runs a named procedure on a branch and passes it the main database's server,
            // database, user name and password, so the procedure can read from the main database
            // itself. Returns Code 1 on success or when the branch is the main database, and 0 on
            // failure.
            ReturnCode returnCode = new ReturnCode();
            SqlConnection conSub = null;
            SqlConnection conMain = null;
            try
            {
                conSub = new SqlConnection(connectStr);
                conMain = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }

            // Parsed DataSource and Database are compared rather than raw strings, so differences
            // in option order or spacing still match.
            if (conSub.DataSource == conMain.DataSource && conSub.Database == conMain.Database)
            {
                returnCode.Code = 1;
                return returnCode;
            }

            // Extracted from the main connection string by regular expression. The result is
            // [user, password], with an empty string for any key that is not found.
            string[] strTmpArray = GetUIDPWD(conMain.ConnectionString);

            //END取社区服务器数据

            string strMainServerName = "MainServer_" + conMain.Database;

            SqlCommand cmd = new SqlCommand(procName, conSub);
            cmd.CommandType = CommandType.StoredProcedure;
            // The server name is "MainServer_" plus the main database name, for example
            // "MainServer_Prop" for a database named Prop.
            cmd.Parameters.Add("@ServerName", SqlDbType.VarChar, 2000).Value = strMainServerName;
            cmd.Parameters.Add("@DataSource", SqlDbType.NVarChar, 4000).Value = conMain.DataSource;
            cmd.Parameters.Add("@DataBase", SqlDbType.NVarChar, 200).Value = conMain.Database;
            cmd.Parameters.Add("@UserName", SqlDbType.VarChar, 200).Value = strTmpArray[0];
            // The password travels as a parameter value. GetParametersExecStr masks it as '***' in
            // the log lines below.
            cmd.Parameters.Add("@Password", SqlDbType.VarChar, 200).Value = strTmpArray[1];
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;

            if (null != lstParam)
            {
                foreach (SqlParameter param in lstParam)
                {
                    // Extra parameters are appended after the fixed six; a SqlParameter already
                    // owned by another collection throws here.
                    cmd.Parameters.Add(param);
                }
            }
            // 6000 seconds for any procedure run through this method.
            cmd.CommandTimeout = 6000;
            try
            {
                if (conSub.State == ConnectionState.Closed)
                    conSub.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "exec " + procName + GetParametersExecStr(cmd.Parameters), null);

                returnCode.Code = 1;
                return returnCode;
            }
            catch (Exception exception)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "exec " + procName + GetParametersExecStr(cmd.Parameters), exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                if (conSub != null && conSub.State == ConnectionState.Open)
                {
                    conSub.Close();
                    conSub.Dispose();
                }
            }
        }


        /// <summary>
        /// 巡检预警主数据库增量分发数据至分数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DataSync_InspectDoWarn(long userID)
        {
            //被更新的分数据库
            DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();
            // Runs System_DataSync_InspectDoWarn on every registered database other than the main
            // one. DataSyncServer returns 1 on success, so the returned sum counts successful
            // branches.
            string connTo = string.Empty;

            int hasError = 0;
            foreach (DBAccess db in dbs)
            {
                connTo = PublicFuction.Decrypt(db.ConnStr);
                // Only an exact match of the decrypted string is skipped here. DataSyncServer also
                // returns 1 without running the procedure when the parsed names match.
                if (connTo != SysConfig.ConnectionString)//不是主服务器
                {
                    ReturnCode result = DataSyncServer(connTo, "System_DataSync_InspectDoWarn", null, userID);
                    if (result.Code > 0)
                    {
                        hasError += result.Code;
                    }
                }
            }

            return hasError;
        }
    


        /// <summary>
        /// 取社区服务器数据
        /// </summary>
        /// <returns></returns>
        private string[] GetUIDPWD(string ConnectionString)
        {
            //取社区服务器数据
            //获取用户名 密码

            string uID = System.Text.RegularExpressions.Regex.Match(ConnectionString, "(?<=;\\s*(UId|User Id)\\s*\\=\\s*'?)[^'\\s].+?(?='?\\s*;\\s*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
            // Both patterns need a ';' before the key and a ';' after the value, and the value
            // must be at least two characters. A key at the very start, a value at the end without
            // a trailing ';', or a one-character value gives "". Example: "Server=s;User
            // Id=sa;Password=p1;" gives "sa" and "p1".
            string uPwd = System.Text.RegularExpressions.Regex.Match(ConnectionString, "(?<=;\\s*(Pwd|Password)\\s*\\=\\s*'?)[^'\\s].+?(?='?\\s*;\\s*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;

            // Order matters: DataSyncServer reads index 0 as the user name and index 1 as the
            // password.
            string[] arrayParam = { uID, uPwd };
            return arrayParam;
        }

        /// <summary>
        /// 获取存储过程的参数列表
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        private string GetParametersExecStr(SqlParameterCollection ps)
        {
            string execStr = "";
            // Each parameter becomes name='value'. The name test is case-insensitive, so
            // "@PASSWORD" is masked too.
            for (int i = 0; i < ps.Count; i++)
            {
                // The password value is masked so these strings can go into the log files. For
                // example, the output is "@UserName='u1',@Password='***'".
                if (ps[i].ParameterName.ToLower() == "@password")
                {
                    execStr += ps[i].ParameterName + "='***',";
                }
                else
                {
                    execStr += ps[i].ParameterName + "='" + ps[i].Value + "',";
                }
            }

            // Entries are joined by commas with no spaces. An empty collection gives "", and a
            // null Value prints as ''.
            return execStr.TrimEnd(',');
        }



        /// <summary>
        /// 分库数据同步
        /// </summary>
        /// <param name="connFrom">主数据库</param>
        /// <param name="connTo">分数据库</param>
        /// <param name="IsWappay">是否同步支付配置,0：否；1：是</param>
        /// <returns></returns>
        public ReturnCode PrecinctDataSync(string connFrom, string connTo, int IsWappay,long precinctID,int dbID)
        {
            // Stages one precinct's property tables from connFrom into temp tables on connTo. All
            // four temp tables are dropped first. With IsWappay 0 the room, house and
            // precinct-type tables are then loaded, and in both modes
            // Wygl_System_SubPrecinctConfig is loaded last. The first failing load's ReturnCode is
            // returned; Code 1 means every load succeeded.
            ReturnCode returnCode = new ReturnCode();
            //清除临时表数据
            DropTempTable(connTo, "CRM_RoomInfo",dbID);
            // Drops always use "<table>_Temp_<dbID>", whatever the migrate mode or precinctID.
            DropTempTable(connTo, "CRM_HouseInfo",dbID);
            DropTempTable(connTo, "Wygl_Res_Precinct",dbID);
            DropTempTable(connTo, "Wygl_System_SubPrecinctConfig",dbID);

            // Any IsWappay other than 0 skips the three property tables.
            if (IsWappay == 0)
            {
                //房间信息
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "CRM_RoomInfo", precinctID,dbID);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }

                //房间信息
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "CRM_HouseInfo", precinctID, dbID);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }

                //房产类型表
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Res_Precinct", precinctID, dbID);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
 
            }

            //分子服务器项目图片
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_System_SubPrecinctConfig", precinctID, dbID);
            // The config table is loaded in both modes, so a payment push still stages it.
            if (returnCode.Code != 1)
            {
                return returnCode;
            }


            return returnCode;
        }

        /// <summary>
        /// 分库数据同步
        /// </summary>
        /// <param name="connFrom">主数据库</param>
        /// <param name="connTo">分数据库</param>
        /// <returns></returns>
        public ReturnCode CustomerDataSync(string connFrom, string connTo, int dbID, long precinctID)
        {
            // Stages one precinct's customer tables from connFrom into connTo in a fixed order,
            // returning at the first failure. Each load calls GetSyncSql separately, so the
            // precinct's house tree and customer set are recomputed on the source for every table.
            ReturnCode returnCode = new ReturnCode();
            //清除临时表数据
            DropTempTable(connTo, "Wygl_Tenement_IndividualInfo", dbID);
            // All seven temp tables are dropped before any load, so a failure midway leaves only
            // the tables loaded so far.
            DropTempTable(connTo, "Wygl_Tenement_GroupInfo", dbID);
            DropTempTable(connTo, "Wygl_Tenement_CustomerInfo", dbID);
            DropTempTable(connTo, "Wygl_Tenement_CustomerFamily", dbID);
            DropTempTable(connTo, "CRM_CustomerRelation", dbID);
            DropTempTable(connTo, "Wygl_Tenement_Sales", dbID);
            DropTempTable(connTo, "Wygl_Tenement_RentMaster", dbID);

            //客户个人表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_IndividualInfo", precinctID, dbID);
            // Each load's ReturnCode replaces the last one. Code 1 after the final table means all
            // seven were staged.
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //客户单位表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_GroupInfo", precinctID, dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //业主家庭成员表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_CustomerFamily", precinctID, dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //客户关系
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "CRM_CustomerRelation", precinctID, dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //客户信息表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_CustomerInfo", precinctID,dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //购房信息表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_Sales", precinctID, dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            //客户表
            returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Tenement_RentMaster", precinctID, dbID);
            if (returnCode.Code != 1)
            {
                return returnCode;
            }

            return returnCode;
        }

        /// <summary>
        /// 清除临时表
        /// </summary>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        public void DropTempTable(string connTo ,string tableName,int dbID)
        {
            // Must match the name InsertDataToTemp uses when precinctID > 0 and migrate mode is
            // off, e.g. "CRM_RoomInfo_Temp_3".
            string tableTempName = tableName + "_Temp"+"_"+dbID;
            // Any failure, including an unparsable connection string, is swallowed. A missing
            // table is not an error because of the existence check.
            try
            {
                //清除临时表数据
                SqlConnection connectionTo = new SqlConnection(connTo);
                // The sysobjects lookup with IsUserTable limits the drop to a user table under dbo
                // with this exact name.
                string tempTableSql = "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[" + tableTempName + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)\r\n                                begin\r\n                                    drop table [dbo].[" + tableTempName + "]\r\n                                end\r\n                            ";
                DataSource.Execute(connectionTo, tempTableSql, null);
            }
            catch(Exception)
            {

            }
        }


        /// <summary>
        /// 主数据库增量分发数据至分数据库
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        private ReturnCode MainDataBak(string connFrom, string connTo, string tableIDs)
        {
            // Stages the main-database tables selected by tableIDs into "<table>_Temp" tables on
            // connTo, in a fixed order, stopping at the first failure. In this class only
            // DataSyncOneServerTax and DataSyncOneServerNationalCity call it, each with a single
            // negative code. Code 1 means every selected load succeeded, or that nothing matched.
            ReturnCode returnCode = new ReturnCode();

            //旧值替换 [lastSyncDate]
            string lastSyncDate = getLastSyncDate(connTo);

            #region 备份到目标库临时表

            // Wrapping in commas makes each ID match only whole entries: ",1010," is not found in
            // ",11010,". "0" selects every table except -9999 and -10000, which must be listed
            // explicitly.
            tableIDs = ","+tableIDs+",";

            //System_Department --基础数据-部门信息 ->1010 
            if (tableIDs == ",0,"||tableIDs.IndexOf(",1010,", 0) >= 0)
            {
                // lastSyncDate is the branch-wide timestamp from connTo. With the default DateType
                // 0, GetDataFromSourceDB keeps rows whose LastUpdateDateTime is later than two
                // hours before it.
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_Department", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1020,") >= 0)
            {
                //System_Users --员工信息管理-员工信息表->1020
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_Users", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1030,") >= 0)
            {
                //System_UserDepartment --基础数据-用户部门表->1030
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_UserDepartment", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1040,") >= 0)
            {
                //System_UserPermission --基础数据-用户权限表->1040
                returnCode = InsertDataToTempNoIdentity(connFrom, connTo, "System_UserPermission", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            // Tables loaded through the overload without a date always get an empty lastSyncDate
            // and are copied whole.
            if (tableIDs == ",0," || tableIDs.IndexOf(",1050,") >= 0)
            {
                //System_Menu --基础数据-菜单表->1050
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_Menu");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2010,") >= 0)
            {
                //System_Roles --基础数据-角色类型表->2010
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_Roles", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2020,") >= 0)
            {
                //System_RoleUser --基础数据-角色类型员工对应表T->2020
                returnCode = InsertDataToTempNoIdentity(connFrom, connTo, "System_RoleUser", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2030,") >= 0)
            {
                //System_RoleRight --基础数据-角色类型页面权限表配置表->2030
                returnCode = InsertDataToTempNoIdentity(connFrom, connTo, "System_RoleRight", lastSyncDate);
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2040,") >= 0)
            {
                //System_RoleDesk --基础数据-桌面类型对应的页面配置表 -> 2040
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_RoleDesk");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2050,") >= 0)
            {
                //System_RoleSpecialTypeName --基础数据-角色类型特殊权限名称表->2050
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_RoleSpecialTypeName");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2060,") >= 0)
            {
                //System_RoleSpecialValue --基础数据-角色类型特殊权限配置表->2060
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_RoleSpecialValue");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2070,") >= 0)
            {
                //System_RoleChargeItem --基础数据-角色类型收费项目特殊权限配置表-> 2070
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_RoleChargeItem");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2080,") >= 0)
            {
                //System_UserRoleRight --基础数据-用户桌面和页面权限配置表->2080
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_UserRoleRight");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3010,") >= 0)
            {
                //UI_Page -> 3010
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "UI_Page");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3020,") >= 0)
            {
                //UI_Controls  -> 3020
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "UI_Controls");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3030,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "UI_ControlProperty");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3040,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "UI_ControlRoleRights");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }
            

            if (tableIDs == ",0," || tableIDs.IndexOf(",9010,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_Charge_ChargeItem");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",9030,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "SR_ServiceType");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",9040,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "SH_MaterialClass");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            // With no date, GetSyncSql's System_ParamValue case copies only the parameter types
            // listed in parameter 90100586/99, not the whole table.
            if (tableIDs == ",0," || tableIDs.IndexOf(",4010,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_ParamValue");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            if (tableIDs.IndexOf(",-9999,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "Wygl_System_TaxSetting");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            if (tableIDs.IndexOf(",-10000,") >= 0)
            {
                returnCode = InsertDataToTempIdentity(connFrom, connTo, "System_Area");
                if (returnCode.Code != 1)
                {
                    return returnCode;
                }
            }

            #endregion

            // Also 1 when no code matched. For example, "5" stages nothing.
            returnCode.Code = 1;
            return returnCode;
        }


        /// <summary>
        /// 获取同步表清单
        /// </summary>
        /// <param name="tableIDs"></param>
        /// <returns></returns>
        private List<string> GetTableListByTableIDs(string tableIDs, string connTo)
        {
            // Maps table codes to table names in the same order and with the same matching rules
            // as MainDataBak. Example: "1020,2010" gives [System_Users, System_Roles]. "0" gives
            // all twenty-one tables from codes 1010 to 4010, but not -9999 or -10000.
            List<string> lstTable = new List<string>();
            tableIDs = "," + tableIDs + ",";
            // "0" means every table only when it is the whole string, so "0,2010" gives just
            // System_Roles. Codes must not contain spaces, because ", 2010," does not contain
            // ",2010,".
            if (tableIDs == ",0," || tableIDs.IndexOf(",1010,", 0) >= 0)
            {
                lstTable.Add("System_Department");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1020,") >= 0)
            {
                lstTable.Add("System_Users");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1030,") >= 0)
            {
                lstTable.Add("System_UserDepartment");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1040,") >= 0)
            {
                lstTable.Add("System_UserPermission");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",1050,") >= 0)
            {
                lstTable.Add("System_Menu");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2010,") >= 0)
            {
                lstTable.Add("System_Roles");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2020,") >= 0)
            {
                lstTable.Add("System_RoleUser");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2030,") >= 0)
            {
                lstTable.Add("System_RoleRight");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2040,") >= 0)
            {
                lstTable.Add("System_RoleDesk");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2050,") >= 0)
            {
                lstTable.Add("System_RoleSpecialTypeName");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2060,") >= 0)
            {
                lstTable.Add("System_RoleSpecialValue");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2070,") >= 0)
            {
                lstTable.Add("System_RoleChargeItem");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",2080,") >= 0)
            {
                lstTable.Add("System_UserRoleRight");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3010,") >= 0)
            {
                lstTable.Add("UI_Page");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3020,") >= 0)
            {
                lstTable.Add("UI_Controls");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3030,") >= 0)
            {
                lstTable.Add("UI_ControlProperty");
            }


            if (tableIDs == ",0," || tableIDs.IndexOf(",3040,") >= 0)
            {
                lstTable.Add("UI_ControlRoleRights");
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",9010,") >= 0)
            {
                lstTable.Add("Wygl_Charge_ChargeItem");
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",9030,") >= 0)
            {
                lstTable.Add("SR_ServiceType");
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",9040,") >= 0)
            {
                lstTable.Add("SH_MaterialClass");
            }

            if (tableIDs == ",0," || tableIDs.IndexOf(",4010,") >= 0)
            {
                lstTable.Add("System_ParamValue");
            }

            if (tableIDs.IndexOf(",-9999,") >= 0)
            {
                lstTable.Add("Wygl_System_TaxSetting");
            }

            if (tableIDs.IndexOf(",-10000,") >= 0)
            {
                lstTable.Add("System_Area");
            }
            return lstTable;
        }


        /// <summary>
        /// 从源数据库中获取数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="tableName"></param>
        /// <param name="lastSyncDate"></param>
        /// <returns></returns>
        private DataTable GetDataFromSourceDB(string connFrom, string tableName, string lastSyncDate,long precinctID,int DateType=0)
        {
            // Builds the SELECT for one table. With no date, GetSyncSql decides between a
            // precinct-scoped and a whole-table query. With a date, DateType picks the timestamp
            // columns, each compared with lastSyncDate minus two hours. A DateType above 5 leaves
            // sql empty.
            DataTable objDt = new DataTable();
            SqlConnection conFrom = new SqlConnection(connFrom);
            string sql = "";
            // lastSyncDate must not be null, because Equals is called on it. "" selects the full
            // or precinct-scoped load.
            if (lastSyncDate.Equals(""))
            {
                sql = GetSyncSql(tableName, precinctID);
            }
            else
            {
                if (DateType == 0)
                {
                    // Example: a table last synced at 10:00 gets every row changed after 08:00.
                    // Rows changed in that two-hour overlap are copied again, so the merge
                    // procedures receive some repeats.
                    sql = " select * from " + tableName + " WITH(NOLOCK) where LastUpdateDateTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "')) ";
                }
                else if (DateType == 1)
                {
                    sql = " select * from " + tableName + " WITH(NOLOCK) where CreateTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "')) or UpdateTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "')) ";
                }
                else if (DateType == 2)
                {
                    sql = " select * from " + tableName + " WITH(NOLOCK) where CreateDate > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "')) or ModifiedDate > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "')) ";
                }
                else if (DateType == 3)
                {
                    if (tableName == "System_UserPermission")
                    {
                        // Permissions have no timestamp of their own, so they follow their user's
                        // LastUpdateDateTime. The left join plus the WHERE drops permissions with
                        // no user row.
                        sql = @"select up.* from System_UserPermission up WITH(NOLOCK)
left join system_users u WITH(NOLOCK) on up.userID = u.userID where u.LastUpdateDateTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "'))";
                    }
                    else
                    {
                        sql = " select * from " + tableName + " WITH(NOLOCK) where UpdatePowerTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "'))";
                    }
                }
                else if (DateType == 4)
                {
                    // Both DateType 4 and DateType 5 use a single creation column, so updated rows
                    // whose creation time is old are not included.
                    sql = " select * from " + tableName + " WITH(NOLOCK) where CreateTime > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "'))";
                }
                else if (DateType == 5)
                {
                    sql = " select * from " + tableName + " WITH(NOLOCK) where CreateDate > DATEADD(HOUR,-2,convert(datetime,'" + lastSyncDate + "'))";
                }
            }

            // The date is spliced into the SQL as text inside convert(datetime, ...), so it must
            // be in a form SQL Server parses, such as style 120 output.
            DataSource.Query(conFrom, sql, null, objDt);
            return objDt;
        }

        /// <summary>
        /// 从源（主服务器）数据库中获取数据，主要针对员工表
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="lastSyncDate"></param>
        /// <returns></returns>
        private DataTable GetDataFromSourceFilterDB(string connFrom, string connTo, string tableName, string lastSyncDate)
        {
            // Reads tableName from connFrom, limited to the users listed as OperatorCode in
            // connTo's crm_operatorhouse rows for active precincts (ResKind 1, not deleted, not
            // stopped). The codes are joined into one comma-separated list and split again by
            // f_splitstr on the source.
            DataTable objDt = new DataTable();
            string operatorCode = "";
            string sql = "";
            try
            {
                SqlConnection conTo = new SqlConnection(connTo);
                // DISTINCT keeps each operator code once in the list.
                sql = "select distinct OperatorCode from crm_operatorhouse a with(nolock) inner join CRM_HouseInfo b with(nolock) on a.HouseID=b.ID where ResKind=1 AND ISNULL(IsDelete,0) = 0 AND ISNULL(IsStop,0)=0";
                DataSource.Query(conTo, sql, null, objDt);
                foreach (DataRow row in objDt.Rows)
                {
                    operatorCode += PublicFuction.CNullToStr(row[0]) + ",";
                }
                // Example: codes 5 and 7 become "5,7".
                operatorCode = operatorCode.TrimEnd(',');

                SqlConnection conFrom = new SqlConnection(connFrom);

                string where = "";
                if (lastSyncDate.Equals(""))
                {
                    where += " and  a.LastUpdateDateTime > DATEADD(day,-7,convert(datetime,'" + lastSyncDate + "')) ";
                }
                // With no operator codes, no user filter is added and every row of the table is
                // read.
                if (!string.IsNullOrEmpty(operatorCode))
                {
                    where = where + " and  a.UserID in(select * from f_splitstr('" + operatorCode + "',',')) ";
                }

                objDt = new DataTable();
                // The a alias lets the date and user filters refer to a.LastUpdateDateTime and
                // a.UserID.
                sql = "select a.* from " + tableName + " a with(nolock) where 1=1 " + where;
                
                DataSource.Query(conFrom, sql, null, objDt);
            }
            catch (Exception e)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connTo, "连接分区数据库服务器失败！", e);
                return objDt;
            }
            

            
            return objDt;
        }

        /// <summary>
        /// The CTE collects the precinct and all its descendants in CRM_HouseInfo. SQL Server's
        /// default recursion limit of 100 levels applies. Customers come from active sales
        /// (TenementStatus = 1) and from rent records, with ID 0 excluded.
        /// </summary>
        private string GetSyncSql(string tableName, long precinctID)
        {
            string sql = "";

            StringBuilder sbSql = new StringBuilder();
            // The table variables live only for the one batch, so every query that uses them must
            // be appended to this same StringBuilder.
            sbSql.AppendLine("DECLARE @TempHouseID TABLE(HouseID BIGINT)");
            sbSql.AppendLine(";WITH cte AS (");
            // precinctID is concatenated as a number, so only a long value can reach the SQL text.
            sbSql.AppendLine("     SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + precinctID);
            sbSql.AppendLine("     UNION ALL");
            sbSql.AppendLine("     SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
            sbSql.AppendLine("     INNER JOIN cte b ON a.ParentID=b.ID");
            sbSql.AppendLine(")");
            sbSql.AppendLine("INSERT INTO @TempHouseID(HouseID)");
            sbSql.AppendLine("SELECT ID FROM cte");
            sbSql.AppendLine("DECLARE @tempCustomerID TABLE(CustomerID BIGINT)");
            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            // UNION removes duplicates, so a customer who both bought and rents in the tree
            // appears once. Customer ID 0 is left out on both sides.
            sbSql.AppendLine("SELECT CustomerID FROM Wygl_Tenement_Sales WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND CustomerID <> 0 AND TenementStatus=1");
            sbSql.AppendLine("UNION");
            sbSql.AppendLine("SELECT RentCustomerID FROM Wygl_Tenement_RentMaster WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND RentCustomerID <> 0");

            // The table-variable preamble is used only by the customer tables. The room, house,
            // precinct and config cases are single queries that ignore sbSql.
            if (tableName == "CRM_RoomInfo")
            {
                //房间信息
                sql = " select * from CRM_RoomInfo WITH(NOLOCK) WHERE PrecinctID= " + precinctID;
            }
            else if (tableName == "CRM_HouseInfo")
            {
                //房间信息
                sql = " select * from CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|0|" + precinctID + "|%' OR ID= " + precinctID;
            }
            else if (tableName == "Wygl_Res_Precinct")
            {
                //房产类型表
                sql = " select * from Wygl_Res_Precinct WITH(NOLOCK) WHERE HouseID= " + precinctID;
            }

            else if (tableName == "Wygl_Tenement_CustomerInfo")
            {
                // Customers are matched on the customer table's ID, while the individual, group
                // and family tables below are matched on their CustomerID column.
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_CustomerInfo WITH(NOLOCK) WHERE ID IN(SELECT CustomerID FROM @tempCustomerID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_IndividualInfo")
            {
                //客户个人表
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_IndividualInfo WITH(NOLOCK) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_GroupInfo")
            {
                //客户单位表
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_GroupInfo WITH(NOLOCK) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_Sales")
            {
                //购房信息表
                sbSql.AppendLine("SELECT * FROM Wygl_Tenement_Sales WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_RentMaster")
            {
                //客户表、租赁信息表
                sbSql.AppendLine("SELECT * FROM Wygl_Tenement_RentMaster WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_CustomerFamily")
            {
                //业主家庭成员表
                sbSql.AppendLine("SELECT * FROM Wygl_Tenement_CustomerFamily WITH(NOLOCK) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                sql = sbSql.ToString();
            }
            else if (tableName == "CRM_CustomerRelation")
            {
                //客户关系
                sbSql.AppendLine("SELECT * FROM CRM_CustomerRelation WITH(NOLOCK) WHERE CustomerFamilyID in(SELECT ID FROM Wygl_Tenement_CustomerFamily WITH(NOLOCK) WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID))");
                // Relations are reached through family members, so they follow the same customer
                // set as Wygl_Tenement_CustomerFamily.
                sql = sbSql.ToString();
            }
            else if (tableName == "Wygl_System_SubPrecinctConfig")
            {
                // The config table is filtered directly by PrecinctID with no tree walk. With
                // precinctID 0 it matches only rows whose PrecinctID is 0.
                sql = " select * from Wygl_System_SubPrecinctConfig WITH(NOLOCK) where PrecinctID=" + precinctID;
            }
            else if (tableName == "System_ParamValue")
            {
                // Copies only the parameter types listed in parameter 90100586/99, a
                // comma-separated list.
                sql = @" declare @ParamValue varchar(max) 
select @ParamValue = ParamValue from system_paramvalue with(nolock) where ParamTypeID = '90100586' and ParamValueID = 99 
select * from system_paramvalue with(nolock)  where ParamTypeID  in (select F1 from f_splitstr(@ParamValue,',') ) 
";
            }
            else
            {
                // Any other table name is copied whole, with no filter.
                sql = " select * from " + tableName + " WITH(NOLOCK)";
            }

            // An unmatched precinct-scoped name never reaches this point empty, because the final
            // else always sets sql.
            return sql;
        }

        /// <summary>
        /// 带自增长的方式插入数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="lastSyncDate"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, string lastSyncDate)
        {
            // Date-filtered load into the shared "<table>_Temp" with IDENTITY_INSERT on.
            return InsertDataToTemp(connFrom, connTo, tableName, true, lastSyncDate);
        }

        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName)
        {
            // Full load into "<table>_Temp" with no date filter.
            return InsertDataToTemp(connFrom, connTo, tableName, true, "");
        }

        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName,long precinctID,int dbID)
        {
            // Precinct-scoped load. A positive precinctID selects the per-branch or migrate temp
            // name inside InsertDataToTemp.
            return InsertDataToTemp(connFrom, connTo, tableName, true,"", precinctID, dbID);
        }

        /// <summary>
        /// 无自增长的方式插入数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempNoIdentity(string connFrom, string connTo, string tableName, string lastSyncDate="")
        {
            // Same as the identity loaders, but the temp table is filled without turning
            // IDENTITY_INSERT on.
            return InsertDataToTemp(connFrom, connTo, tableName, false, lastSyncDate);
        }

        /// <summary>
        /// 备份大部分数据表至服务器上
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate)
        {
            // precinctID 0 keeps the shared "<table>_Temp" name, and dateType falls back to 0
            // (LastUpdateDateTime).
            return InsertDataToTemp(connFrom, connTo, tableName, identity, lastSyncDate, 0, 0);
        }

        /// <summary>
        /// 备份大部分数据表至服务器上
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate, long precinctID,int dbID,int dateType=0)
        {
            // Copies rows into a newly created temp table on connTo. It first reads the source
            // rows and both column lists. Then, in one transaction, it drops the temp table,
            // recreates it from the live table's structure, bulk-copies the rows and commits.
            // Returns Code 1 on success, or 0 with a Summary naming the table.
            ReturnCode returnCode = new ReturnCode();
            SqlConnection conTo = new SqlConnection(connTo);
            SqlTransaction transaction = null;

            // Example: "CRM_RoomInfo" gives "CRM_RoomInfo_Temp", "CRM_RoomInfo_Temp_3" for a
            // precinct load from branch 3, or "CRM_RoomInfo_MigrateTemp" in migrate mode.
            string tableTempName = tableName + "_Temp";

            // Only precinct-scoped loads get a per-branch name. Table-list pushes share
            // "<table>_Temp" on each branch.
            if (precinctID > 0)
            {
                if (DBDataMigrate == 1)
                {
                    tableTempName = tableName + "_MigrateTemp";
                }
                else
                {
                    tableTempName = tableName + "_Temp" + "_" + dbID;
                }
            }
            

            try
            {
                // All source rows are held in one in-memory DataTable before the target connection
                // opens.
                DBAccessPageUrl.WriteLog("", "", "开始创建临时表:" + tableName, null);
                //数据来源
                DataTable dt = GetDataFromSourceDB(connFrom, tableName, lastSyncDate, precinctID, dateType);

                //数据来源表的字段,考虑到表结构变而记录的字段
                Hashtable htColumnNameFrom = getColumnName(connFrom, tableName);  
                //数据目标表的字段,考虑到表结构变而记录的字段
                Hashtable htColumnNameTo = getColumnName(connTo, tableName);

                // The connection opens here because BeginTransaction needs an open connection.
                if (conTo.State == ConnectionState.Closed)
                    conTo.Open();

                // The drop, the SELECT INTO, the bulk copy and both IDENTITY_INSERT switches share
                // this transaction. A rollback therefore also undoes the drop and leaves the
                // previous temp table in place.
                using (transaction = conTo.BeginTransaction())
                {
                    //清除临时表数据
                    string tempTableSql = "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[" + tableTempName + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)drop table [dbo].[" + tableTempName + "] \n";

                    //从实际的表中复制一张表结构(这种方式可以实时读取表最新表结构)
                    tempTableSql += "select * into " + tableTempName + " from " + tableName + " WITH(NOLOCK) where 1=0 \n";
                    // SELECT INTO copies the identity property of the live table, so the temp
                    // table needs IDENTITY_INSERT on to accept the source IDs.
                    if (identity)
                    {
                        tempTableSql += " set IDENTITY_INSERT " + tableTempName + " on \n";
                    }

                    SqlCommand cmd = new SqlCommand(tempTableSql, conTo, transaction);

                    // The drop and create must finish before SqlBulkCopy looks up the destination
                    // table.
                    cmd.ExecuteNonQuery();

                    // KeepIdentity keeps source IDs so the merge procedures can match rows by key.
                    using (SqlBulkCopy s = new SqlBulkCopy(conTo, SqlBulkCopyOptions.KeepIdentity, transaction))
                    {
                        // Only columns present on both sides are mapped, so a column added on one
                        // server alone is skipped. If either lookup failed (null), no mappings are
                        // added and SqlBulkCopy maps by position.
                        if (htColumnNameFrom != null && htColumnNameTo != null)
                        {
                            //从源表，循环读取字段按顺序插入当前临时表
                            foreach (string nameFrom in htColumnNameFrom.Keys)
                            {
                                foreach (string nameTo in htColumnNameTo.Keys)
                                {
                                    // Names are compared case-sensitively, so "UserID" on one side
                                    // and "userid" on the other would not be mapped.
                                    if (nameFrom == nameTo)//字段一致添加映射
                                    {
                                        s.ColumnMappings.Add(nameFrom, nameTo);
                                        break;
                                    }
                                }
                            }
                        }

                        // 3000 rows per batch and a 6000 s timeout, all inside the one
                        // transaction.
                        s.BatchSize = 3000;
                        s.BulkCopyTimeout = 6000;
                        s.DestinationTableName = tableTempName;
                        // Every row of dt is sent. An empty dt still leaves an empty temp table
                        // behind.
                        s.WriteToServer(dt);
                    }

                    if (identity)
                    {
                        // IDENTITY_INSERT is switched off before the commit, because SQL Server
                        // allows it on for only one table per session.
                        cmd.CommandText = " set IDENTITY_INSERT " + tableTempName + " off ";
                        cmd.ExecuteNonQuery();
                    }

                    // Commit happens inside the using block. Leaving the block without a commit
                    // rolls the transaction back.
                    transaction.Commit();
                }
                // Code 1 is set only after the commit, so callers never see success for
                // uncommitted rows.
                returnCode.Code = 1;
                DBAccessPageUrl.WriteLog("", "", "完成创建临时表:" + tableName, null);
                return returnCode;

            }
            catch (Exception ex)
            {
                // Connection is null once the transaction has committed or rolled back, so this
                // avoids a second rollback.
                if (null != transaction && null != transaction.Connection)
                {
                    transaction.Rollback();
                }

                returnCode.Code = 0;
                returnCode.Summary = "数据表[" + tableName + "]:" + ex.Message;
                DBAccessPageUrl.WriteLog("", "", "创建临时表失败:" + returnCode.Summary, null);
                return returnCode;
            }
            finally
            {
                // Closes the connection on both success and failure. The transaction has already
                // been disposed by its using block.
                if (conTo != null && conTo.State == ConnectionState.Open)
                {
                    conTo.Close();
                    conTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取数据表的字段集
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private Hashtable getColumnName(string connFrom, string tableName)
        {
            try
            {
                // Returns the column names of tableName on the given database as a Hashtable keyed
                // by name. An empty result makes InsertDataToTemp add no mappings, and SqlBulkCopy
                // then matches columns by position.
                Hashtable ht = new Hashtable();
                DataTable dt = new DataTable();
                SqlConnection conFrom = new SqlConnection(connFrom);
                // object_id resolves the name in the connection's database, and syscolumns lists
                // each column of that object once.
                string sql = "select name from syscolumns where id=object_id(N'" + tableName + "')";

                DataSource.Query(conFrom, sql, null, dt);
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string tmpName = dt.Rows[i]["name"].ToString();
                        // Hashtable.Add would throw on a repeated name, which moves control to the
                        // catch and returns null.
                        ht.Add(tmpName, tmpName);
                    }
                }
                return ht;
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("", "", "创建临时表[" + tableName + "]失败:" + ex.Message, null);
                // null tells InsertDataToTemp to skip explicit column mappings.
                return null;
            }
        }

        /// <summary>
        /// The conn and userID arguments are not used. Logging errors are swallowed so they cannot
        /// abort a sync.
        /// </summary>
        private void setOperateLog(SqlConnection conn, long userID, int dbID, string message)
        {
            try
            {
                SystemOperationLog systemOperationLog = new SystemOperationLog();
                // Example: dbID 3 with message "Start..." is stored as "数据库编号3:Start...".
                systemOperationLog.add(string.Format("数据库编号{0}:{1}", dbID, message));
            }
            catch (Exception)
            {
               
            }
        }
        #region 取得最后一次同步时间

        /// <summary>
        /// 取得同步时间
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        private string getLastSyncDate(string connStr)
        {
            // Reads the branch-wide SystemDataLastSyncDateTime from the first System_Configs row.
            // The result is an empty string when the table has no rows.
            SqlConnection conn = new SqlConnection(connStr);
            string strDate = string.Empty;

            // Style 120 gives "yyyy-mm-dd hh:mi:ss", which GetDataFromSourceDB feeds back into
            // convert(datetime).
            string sql = " select convert(varchar(20),SystemDataLastSyncDateTime,120) from dbo.System_Configs ";
            DataTable dt = new DataTable();
            // If the query returns no table, strDate stays empty, which callers treat as "no
            // previous sync".
            DataSource.Query(conn, sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    strDate = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            return strDate;
        }

        /// <summary>
        /// 取得同步时间
        /// </summary>
        /// <param name="connStr"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string getLastSyncDate(string connStr, string tableName)
        {
            // Reads one table's sync time from system_settings on the given database.
            SqlConnection conn = new SqlConnection(connStr);
            string strDate = string.Empty;

            // Empty string when the setting is missing, which makes the next load a full copy.
            string sql = " select convert(varchar(20),SettingValue,120) from system_settings where SettingName='" + tableName + "_LastSyncTime'";
            DataTable dt = new DataTable();
            // If several settings share the name, the first row returned is used.
            DataSource.Query(conn, sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    strDate = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }

            return strDate;
        }

        /// <summary>
        /// 更新同步时间（为当前时间）
        /// </summary>
        /// <param name="connStr"></param>
        private ReturnCode setLastSyncDate(string connStr, string tableName)
        {
            // Writes the branch's own getdate() as the table's sync time. getLastSyncDate later
            // reads it back with style 120.
            SqlConnection conn = new SqlConnection(connStr);
            // Upsert on the branch; the time used is the branch's own getdate().
            string sql = @"if exists (select 1 from system_settings where SettingName='" + tableName + @"_LastSyncTime')

update system_settings set SettingValue=getdate() where SettingName='" + tableName + @"_LastSyncTime'
else 
insert into system_settings(SettingName,SettingValue)
values ('" + tableName + @"_LastSyncTime',getdate())";
            DataTable dt = new DataTable();

            // Runs through Query although the batch returns no rows, and returns the ReturnCode
            // that Query reports.
            return DataSource.Query(conn, sql, null, dt);
        }
        #endregion

        /// <summary>
        /// Pushes Wygl_System_TaxSetting to every registered database other than the main one.
        /// DataSyncOneServerTax returns Code 1 on success, so the sum counts successful branches.
        /// </summary>
        public int DataSyncTaxSetting(long userID)
        {
            DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();

            string connTo = String.Empty;

            int hasError = 0;
            foreach (DBAccess db in dbs)
            {
                connTo = PublicFuction.Decrypt(db.ConnStr);
                if (connTo != SysConfig.ConnectionString)//不是主服务器
                {
                    // The DBAccess record ID, not the partition number, is passed on as the merge
                    // procedure's @DBID.
                    ReturnCode result = DataSyncOneServerTax(connTo, userID,db.DBAccessID);
                    if (result.Code > 0)
                    {
                        hasError += result.Code;
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Pushes Wygl_System_TaxSetting (ID -9999) to one branch: Code 1 on success or when the
        /// branch is the main database, 0 on failure.
        /// </summary>
        public ReturnCode DataSyncOneServerTax(string connectStr, long userID, long dbID)
        {
            // Unlike DataSyncOneServer, this method takes no lock and has no five-minute check.
            // The failure path and the finally block still reset the branch's DataSyncState to
            // 'Stoped'.
            ReturnCode returnCode = new ReturnCode();
            //被更新的分数据库
            SqlConnection connTo = null;
            //主数据库
            SqlConnection connFrom = null;

            try
            {
                connTo = new SqlConnection(connectStr);
                connFrom = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }

            //判断主服务器与被同步的服务器为同一台服务器，直接返回成功。（原因：有可能调试过程中出现把分服务器指向主服务器）
            if (connTo.DataSource == connFrom.DataSource && connTo.Database == connFrom.Database)
            {
                // A branch that resolves to the main database counts as success, so
                // DataSyncTaxSetting includes it in its sum.
                returnCode.Code = 1;
                return returnCode;
            }
            
            // Code "-9999" selects only Wygl_System_TaxSetting. MainDataBak loads it into
            // "Wygl_System_TaxSetting_Temp" on the branch using the branch-wide date.
            returnCode = MainDataBak(SysConfig.ConnectionString, connectStr, "-9999");
            if (returnCode.Code != 1)
            {
                // Returns MainDataBak's Code 0 and Summary unchanged.
                StopDataSyncFromSub(connectStr);
                return returnCode;
            }

            
            SqlCommand cmd = new SqlCommand("System_TaxSetting_DataSyncFromMainServerByWeb", connTo);
            cmd.CommandType = CommandType.StoredProcedure;
            // @DBID is BigInt here. The size argument has no effect on a fixed-length type.
            cmd.Parameters.Add("@DBID", SqlDbType.BigInt, -1).Value = dbID;
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
            cmd.CommandTimeout = 12000;
            try
            {
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                //memo:返回值
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "exec System_TaxSetting_DataSyncFromMainServerByWeb" + GetParametersExecStr(cmd.Parameters), null);
                returnCode.Code = 1;
                return returnCode;
            }
            catch (Exception exception)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "exec System_TaxSetting_DataSyncFromMainServerByWeb" + GetParametersExecStr(cmd.Parameters), exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                StopDataSyncFromSub(connectStr);
                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// Pushes System_Area to every registered database other than the main one. Each branch
        /// call returns Code 1 on success, so the sum counts successes. Refusals return negative
        /// codes, and the &gt; 0 test leaves them out.
        /// </summary>
        public int DataSyncNationalCity(long userID)
        {
            DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();

            string connTo = String.Empty;

            int hasError = 0;
            foreach (DBAccess db in dbs)
            {
                connTo = PublicFuction.Decrypt(db.ConnStr);
                if (connTo != SysConfig.ConnectionString)//不是主服务器
                {
                    // The DBAccess record ID is passed through as the procedure's @DBID.
                    ReturnCode result = DataSyncOneServerNationalCity(connTo, userID, db.DBAccessID);
                    if (result.Code > 0)
                    {
                        hasError += result.Code;
                    }
                }
            }

            return hasError;
        }

        /// <summary>
        /// Pushes System_Area (ID -10000). The branch run flag is taken first, and Code &lt; 0
        /// means busy or a script failure.
        /// </summary>
        public ReturnCode DataSyncOneServerNationalCity(string connectStr, long userID, long dbID)
        {
            ReturnCode returnCode = new ReturnCode();
            // The flag is set before the same-database check, so the early return below leaves it
            // 'Running'.
            returnCode = StartDataSyncFromSub(connectStr);
            // Code -1 means another run holds the branch flag, and -100 means the lock script
            // threw. Any other code continues.
            if (returnCode.Code < 0)
            {
                return returnCode;
            }

            //被更新的分数据库
            SqlConnection connTo = null;
            //主数据库
            SqlConnection connFrom = null;

            try
            {
                connTo = new SqlConnection(connectStr);
                connFrom = new SqlConnection(SysConfig.ConnectionString);
               
                //判断主服务器与被同步的服务器为同一台服务器，直接返回成功。（原因：有可能调试过程中出现把分服务器指向主服务器）
                if (connTo.DataSource == connFrom.DataSource && connTo.Database == connFrom.Database)
                {
                    // Returns with Code 1 without calling StopDataSyncFromSub.
                    returnCode.Code = 1;
                    return returnCode;
                }
                
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                returnCode.Code = 0;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
            
            // Code "-10000" selects only System_Area, staged into "System_Area_Temp" on the
            // branch.
            returnCode = MainDataBak(SysConfig.ConnectionString, connectStr, "-10000");
            if (returnCode.Code != 1)
            {
                StopDataSyncFromSub(connectStr);
                return returnCode;
            }


            SqlCommand cmd = new SqlCommand("System_NationalCity_DataSyncFromMainServerByWeb", connTo);
            cmd.CommandType = CommandType.StoredProcedure;
            // @DBID is BigInt here, while the pull procedures above receive it as NVarChar.
            cmd.Parameters.Add("@DBID", SqlDbType.BigInt, -1).Value = dbID;
            cmd.Parameters.Add("@UserID", SqlDbType.BigInt, 8).Value = userID;
            cmd.CommandTimeout = 12000;
            try
            {
                if (connTo.State == ConnectionState.Closed)
                    connTo.Open();

                int ReturnValue = cmd.ExecuteNonQuery();

                //memo:返回值
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, "exec System_NationalCity_DataSyncFromMainServerByWeb" + GetParametersExecStr(cmd.Parameters), null);
                returnCode.Code = 1;
                return returnCode;
            }
            catch (Exception exception)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "exec System_NationalCity_DataSyncFromMainServerByWeb" + GetParametersExecStr(cmd.Parameters), exception);
                returnCode.Code = 0;
                returnCode.Summary = exception.Message;
                return returnCode;
            }
            finally
            {
                StopDataSyncFromSub(connectStr);
                if (connTo != null && connTo.State == ConnectionState.Open)
                {
                    connTo.Close();
                    connTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取当前数据库所有项目信息
        /// </summary>
        /// <param name="connStr"></param>
        /// <returns></returns>
        private DataTable GetPrecinctID(string connStr)
        {
            // Reads the branch's active precincts: top-level rows with ResKind 1 that are neither
            // deleted nor stopped, with NULL flags counted as 0.
            SqlConnection conn = new SqlConnection(connStr);
            List<long> lstPrecinctID = new List<long>();

            // Active precincts are top-level property rows (ResKind = 1) that are neither deleted
            // nor stopped.
            string sql = "SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ResKind=1 AND ISNULL(IsDelete,0) = 0 AND ISNULL(IsStop,0)=0";
            DataTable dt = new DataTable();
            // Only the ID column is selected, and the pull loop reads it by that name.
            DataSource.Query(conn, sql, null, dt);

            return dt;
        }


        /// <summary>
        /// Runs System_HouseUpdateAreaID on every registered database whose decrypted connection
        /// string differs from the main one or whose DBAccessID is above 1. Procedure results are
        /// read into a table that is then discarded.
        /// </summary>
        public void DataSyncUpdateAreaID()
        {
            //被更新的分数据库
            DBAccess[] dbs = new DBAccessPageUrl().GetDBAccessAll();
            string connTo = string.Empty;
            foreach (DBAccess db in dbs)
            {
                connTo = PublicFuction.Decrypt(db.ConnStr);
                // Both conditions are tested on each entry, so a database with the main connection
                // string but a DBAccessID of 2 or more still runs the procedure.
                if (connTo != SysConfig.ConnectionString || db.DBAccessID > 1)//不是主服务器
                {
                    DataTable dt = new DataTable();
                    SqlConnection openConn = new SqlConnection(connTo);
                    // No parameters are passed, and the result rows are not read.
                    DataSource.RunProc(openConn, "System_HouseUpdateAreaID", null, dt);
                }
            }

        }

        /// <summary>
        /// 存储华夏分公司报表任务
        /// </summary>
        /// <returns></returns>
        public void SysPropertyBaseForHX()
        {
            // Runs the monthly report procedure at most once per calendar day. System parameter
            // 303545120/3 holds the date of the last run as "yyyy-MM-dd".
            new SystemOperationLog().add("存储华夏分公司报表任务-进入SysPropertyBaseForHX方法，时间："+ System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            SystemParamValue spv = new SystemParamValue(); 
            string strDate = "";
            // The stored value is compared as text with today's date in the same format.
            strDate = spv.getParamValue("303545120", "3").ToString();          

            string dat = System.DateTime.Now.ToString("yyyy-MM-dd");

            // Example: if the parameter already holds today's date, the method returns without
            // logging a run.
            if (strDate == dat)
            {
                return;
            }
            else
            {
                // The date is saved before the procedure runs, so a procedure that fails is not
                // tried again on the same day.
                spv.SetParamValue(303545120, 3, dat);
        
                DataTable dt = new DataTable();
                string proce = "WYGL_House_NS_DBDataSysForHX";
                ParameterList pram = new ParameterList();
                // @DateMonth is the current month as "yyyy-MM".
                pram.addParameter("@DateMonth", SqlDbType.VarChar, 10, System.DateTime.Now.ToString("yyyy-MM"));

                DataSource.RunProc(proce, pram, dt);

                new SystemOperationLog().add("存储华夏分报表任务-WYGL_House_NS_DBDataSysForHX，时间：" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }

        /// <summary>
        /// Branch lock that also takes over a 'Running' flag set on an earlier calendar day.
        /// DataSyncBeginTime is stamped when the lock is taken. Any exception returns false, which
        /// callers read as "busy".
        /// </summary>
        private bool StartDataSyncWithJudge(string conStr)
        {
            bool bll = false;
            try
            {
                SqlConnection conn = new SqlConnection(conStr);
                // Example of a takeover: a flag set 'Running' yesterday at 23:50 gives
                // DATEDIFF(DAY) 1 > 0 and is reclaimed at 00:05 today, while one set earlier today
                // blocks. A NULL DataSyncBeginTime makes DATEDIFF NULL, so a 'Running' flag
                // without a begin time is never taken over.
                string sql = @"IF EXISTS (SELECT 1 FROM System_Configs 
					                    WHERE ISNULL(DataSyncState,'Stoped')='Stoped' 
					                    OR (ISNULL(DataSyncState,'Stoped')='Running' AND DATEDIFF(DAY,DataSyncBeginTime,GETDATE())>0)
                            )
                            BEGIN 
                                UPDATE System_Configs SET DataSyncState='Running',DataSyncBeginTime=GETDATE()
                                SELECT 1
                            END
                            ELSE 
                            BEGIN 
                                SELECT 0
                            END";

                DataTable dt = new DataTable();

                // Only the first cell decides. The ReturnCode from Query is not checked.
                ReturnCode result = DataSource.Query(conn, sql, null, dt);

                if (null != dt && dt.Rows.Count > 0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 1)
                    {
                        bll = true;
                        DBAccessPageUrl.WriteLog("", "", "修改同步状态", null);
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged, and bll stays false, so DataSyncOneServer reports the
                // branch as busy.
                DBAccessPageUrl.WriteLog("DataSyncError.txt", conStr, "修改同步状态失败！", exception);
            }
            return bll;
        }

        /// <summary>
        /// Writes to the main database's operation log. Every failure is swallowed, so logging
        /// never changes a sync result.
        /// </summary>
        private void ErrorLog(long UserID, string ErrMsg)
        {
            // Inserts one row into the main database's System_OperationLog with an empty IP.
            try
            {
                string sqltext = "INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP) " +
                    "VALUES (@SyncUserID,@SyncErrMsg,GETDATE(),'')";

                // Opens a separate connection to the main database for each message, apart from
                // any connection the sync holds. The using block disposes it even when the insert
                // throws.
                using (SqlConnection coonn = new SqlConnection(SysConfig.ConnectionString))
                {
                    coonn.Open();
                    using (SqlCommand objCmd = coonn.CreateCommand())
                    {
                        objCmd.CommandText = sqltext;
                        objCmd.CommandType = CommandType.Text;

                        objCmd.Parameters.Add(new SqlParameter()
                        {
                            ParameterName = "@SyncUserID",
                            SqlDbType = SqlDbType.BigInt,
                            Size = 0,
                            Value = UserID.ToString()
                        });
                        objCmd.Parameters.Add(new SqlParameter()
                        {
                            ParameterName = "@SyncErrMsg",
                            SqlDbType = SqlDbType.NVarChar,
                            Size = 4000,
                            Value = ErrMsg
                        });

                        objCmd.ExecuteNonQuery();
                    }
                    coonn.Close();
                }
            }
            catch { }

        }

        /// <summary>
        /// 获取当前同步服务器数据库名
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private string GetDbName(string connectionString)
        {
            // Keeps only the server= and database= pieces, lower-cased, for log text. The user and
            // password pieces are left out. Example: "Server=S1;Database=Db;User Id=u;Password=p"
            // gives "server=s1;database=db;".
            string[] arr = connectionString.ToLower().Split(';');
            string strErr = string.Empty;
            foreach (string item in arr)
            {
                // A string that uses "Data Source" or "Initial Catalog" contains neither key, so
                // it gives "".
                if (item.IndexOf("server=") >= 0)
                {
                    strErr = strErr + item + ";";
                }
                if (item.IndexOf("database=") >= 0)
                {
                    strErr = strErr + item + ";";
                }
            }
            return strErr;
        }       
    }
}
