/*
 * Static data-access layer that runs SQL text and stored procedures and hands back a ReturnCode,
 * where a Code below zero means failure, along with the caller's DataTable or DataSet filled with
 * results. Each call is wrapped between CurrentLimitRule.Begin and End and runs through a Database
 * object. Any exception is logged through the shared DBLogger and then rethrown. Single-database
 * methods use a new Database or a caller-supplied SqlConnection. Partitioned methods resolve each
 * database id to a connection string through DBAccessPageUrl and start one Task per database
 * running QueryWork, RunProcWork or RunProcWorkDs; after waiting for all of them, they tag every
 * row with an ObteLix_DbId column and combine the results. Paging methods send the statement,
 * split by SqlTextPart where needed, to server-side paging procedures and read the total count and
 * page rows from fixed result-set positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using BelleRia.Base;
using BelleRia.Log;

namespace BelleRia
{
    public partial class DataSource
    {
        /// <summary>
        /// Shared by every static method below: each catch block writes the exception here before
        /// rethrowing, and DoAsyncMain logs its start, end and failure messages through it.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// Static, so every DataSource construction overwrites the one value seen by all instances
        /// and static methods alike.
        /// </summary>
        private static DateTime lastLoadTime;

        private static DataTable dtDbSegment;

        static Hashtable tables = new Hashtable();

        /// <summary>
        /// The only state this constructor touches is the shared static timestamp; none of the
        /// static query methods need an instance.
        /// </summary>
        public DataSource()
        {
            lastLoadTime = System.DateTime.Now;
        }

        /// <summary>
        /// 获取所有表结构
        /// </summary>
        /// <returns></returns>
        public static Hashtable getStructures()
        {
            // Delegates entirely to the runtime buffer; no database call and no limit rule are
            // involved.
            return BelleRia.Business.Runtime.Buffer.getStructures();
        }

        /// <summary>
        /// 数据绑定专用
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Bind(string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();
            // Begin is called before the try block, so when it refuses (Code below zero) its
            // ReturnCode is returned as is and End is never called; once Begin succeeds, the
            // finally block runs End even if the query throws. Every limited method below follows
            // this same pairing.
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    // Results land in a table named SystemConst.DefaultTableName inside the
                    // caller's DataSet; the using block disposes the Database before finally
                    // releases the limit rule.
                    result = content.ExecuteDataset(commandText, sqlParameters, SystemConst.DefaultTableName, ds);/*数据库执行*/
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under a fixed message and rethrown, so the caller still
                // sees the failure, and finally still closes the limit rule.
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（无参数）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(string commandText, DataSet ds)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    // The null is cast to ParameterList to select the ExecuteDataset overload that
                    // takes no table name, leaving the naming of the filled table to that
                    // overload.
                    result = content.ExecuteDataset(commandText, (ParameterList)null, ds);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（无参数），结果放入 DataTable
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="dt">DataTable</param>
        public static ReturnCode Query(string commandText, DataTable dt)
        {
            // Casting null to ParameterList makes this a three-argument call, which C# binds to
            // the single-database Query(string, ParameterList, DataTable) rather than the overload
            // with the optional isSegmentSearch flag.
            return Query(commandText, (ParameterList)null, dt);
        }

        /// <summary>
        /// 查询方法（带参数）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    // Identical in effect to Bind: the filled table is named
                    // SystemConst.DefaultTableName.
                    result = content.ExecuteDataset(commandText, sqlParameters, SystemConst.DefaultTableName, ds);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（带参数）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, string tableName, DataSet ds)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    // The caller picks the table name, so several calls can fill distinct tables
                    // of one DataSet.
                    result = content.ExecuteDataset(commandText, sqlParameters, tableName, ds);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（分区查询专用，与其他所有数据库做union）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, DataTable dt, bool isSegmentSearch = false)
        {
            // A three-argument call binds to the overload without the optional flag, so this one
            // is reached only when a fourth argument is written out. With the flag set, the ids
            // come from the segment list; otherwise the list holds only database id 1, which still
            // goes through the partition lookup and throws if no partition has DBAccessID 1.
            List<long> dbIdList = new List<long>();
            if (isSegmentSearch)
                dbIdList = DBAccessPageUrl.GetSegmentDbAccess().Select(t => t.DBAccessID).ToList();
            else
                dbIdList.Add(1);

            // Both branches end in the List<long> overload, so even the non-segment case runs on a
            // worker task against a resolved connection string instead of the default Database.
            return Query(commandText, sqlParameters, dt, dbIdList);

        }

        /// <summary>
        /// 查询方法（单数据库查询专用）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, DataTable dt)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    // Fills the caller's DataTable directly on the default connection of a new
                    // Database.
                    result = content.ExecuteDataset(commandText, sqlParameters, dt);/*数据库执行*/
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（分区查询List专用,目前有用于名片夹）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        /// <param name="dbIds">指定数据库Ids,如果为空，则默认全部</param>
        public static ReturnCode Query(IList<SegmentCommand> segmentCommandList, DataTable SqlDT)
        {
            ReturnCode result = new ReturnCode();
            // An empty list returns with only Message set: nothing runs and the limit rule is
            // never started.
            if (segmentCommandList.Count == 0)
            {
                result.Message = "执行失败，原因:segmentCommandList参数为空";
                return result;
            }

            // The whole batch is throttled as one call, keyed on the first command's text only.
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(segmentCommandList[0].CommandText); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();
                List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                // Every item's DbId must match a DBAccessID in this list. An unknown id throws
                // before WaitAll; tasks already started for earlier items are not cancelled, and
                // the exception is logged and rethrown.
                var newdbIdList = DBAccessPageUrl.GetNewDBAccessAll();
                var tasks = new List<Task>();
                foreach (var item in segmentCommandList)
                {
                    var dbAccess = newdbIdList.Where(t => t.DBAccessID == item.DbId).FirstOrDefault();
                    if(dbAccess == null)
                    {
                        throw new Exception("执行失败，原因：没有" + item.DbId + "这个分区");
                    }                    

                    var dbConnStr = String.Empty;
                    // The connection string is fetched by id here and only decrypted later inside
                    // QueryWork, on the worker thread.
                    dbConnStr = DBAccessPageUrl.GetServerConnString("" + dbAccess.DBAccessID, "");

                   

                    // Each task is passed the list returned by Copy() rather than
                    // item.ParameterList itself. Because pl and dbConnStr are declared inside the
                    // loop, each lambda captures its own pair.
                    var pl = item.ParameterList.Copy();
                    // The lambda captures the per-iteration foreach variable, so each task carries
                    // its own CommandText and DbId.
                    Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => QueryWork(item.CommandText, pl, dbConnStr, item.DbId));
                    tasks.Add(t);
                    
                }


                // WaitAll blocks until every task finishes. If any QueryWork threw, WaitAll throws
                // an AggregateException, which the catch below logs and rethrows before any row is
                // copied.
                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                // The combined result starts as success with Code 100 and is replaced by any task
                // ReturnCode whose Code is below zero. Tasks are walked in list order, so the last
                // failing database in that order decides the code, while rows from every database,
                // failed ones included, are still copied.
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Dt = item.Result.Dt;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    // Adding a column with a DefaultValue to a table that already holds rows fills
                    // that value into every existing row, which tags each row with its source
                    // database; for example, two rows from DbId 5 both read ObteLix_DbId = 5.
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(long));
                    dCol.DefaultValue = TQR.DbId;
                    TQR.Dt.Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }
                // SqlDT's schema is built from the first result alone, tag column included, so
                // SqlDT must not already contain columns with these names, or Columns.Add throws.
                foreach (DataColumn item in listTaskQueryResult[0].Dt.Columns)
                {
                    DataColumn newCol = new DataColumn(item.ColumnName, item.DataType);
                    SqlDT.Columns.Add(newCol);
                }

                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    foreach (DataRow dr in item.Dt.Rows)
                    {
                        // Rows are copied by position through ItemArray, so every database must
                        // return its columns in the same order as the first; a result with more
                        // values than SqlDT has columns makes Rows.Add throw.
                        SqlDT.Rows.Add(dr.ItemArray);
                    }
                }
                result = newresult;
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（分区查询专用，与其他指定数据库做union）
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters"></param>
        /// <param name="dt">DataTable</param>
        /// <param name="strDbIds">指定数据库Ids,如果为空，则默认全部，多个DBId用逗号分隔，如:(6000000000000001,6000000000000002,6000000000000003)</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, DataTable dt, string strDbIds)
        {
            // GetDBIDList splits on commas; an empty string yields one empty entry, which
            // Convert.ToInt64 rejects with a FormatException, and a null string throws on Split.
            List<long> dbIdList = GetDBIDList(strDbIds);
            return Query(commandText, sqlParameters, dt, dbIdList);
        }

        /// <summary>
        /// 查询方法（分区查询专用，与其他指定数据库做union）
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters"></param>
        /// <param name="dt">DataTable</param>
        /// <param name="dbIdList">指定数据库Ids List<long>,如果为空则执行所有数据库</param>
        public static ReturnCode Query(string commandText, ParameterList sqlParameters, DataTable dt, List<long> dbIdList)
        {
            ReturnCode result = new ReturnCode();
            // Begin runs before the empty-list check, so when the list is empty the early return
            // inside try still passes through finally and End is called.
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }

            try
            {
                // An empty id list returns with only Message set; no database is queried.
                if (dbIdList.Count == 0)
                {
                    result.Message = "执行失败，原因:数据库分区Id数组为空";
                    return result;
                }

                result = new ReturnCode();
                // A null parameter list is replaced with an empty one so that Copy() below always
                // has an object to work on.
                if (sqlParameters == null)
                {
                    sqlParameters = new ParameterList();
                }
                List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                var newdbIdList = DBAccessPageUrl.GetNewDBAccessAll();
                var tasks = new List<Task>();
                foreach (var item in dbIdList)
                {
                    // Each id must exist in GetNewDBAccessAll; an unknown id throws, and tasks
                    // already started for earlier ids keep running.
                    var dbAccess = newdbIdList.Where(t => t.DBAccessID == item).FirstOrDefault();
                    if(dbAccess == null)
                    {
                        throw new Exception("执行失败，原因：没有" + item + "这个分区");
                    }

                    var dbConnStr = String.Empty;
                    dbConnStr = DBAccessPageUrl.GetServerConnString("" + dbAccess.DBAccessID, "");

                    // commandText is shared by all tasks; only the connection string, the
                    // parameter copy and the id differ from one task to the next.
                    var pl = sqlParameters.Copy();
                    Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => QueryWork(commandText, pl, dbConnStr, item));
                    tasks.Add(t);
                }

                // Any task failure surfaces here as an AggregateException, handled by the catch
                // below.
                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                // Starts as Code 100 and takes the ReturnCode of any database whose Code is below
                // zero; the last such database in list order wins.
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Dt = item.Result.Dt;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    // Tags every row with its source id in a long column; rows already present
                    // take the DefaultValue when the column is added.
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(long));
                    dCol.DefaultValue = TQR.DbId;
                    TQR.Dt.Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }

                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    // Merge appends each result into dt and, by default, adds columns dt lacks,
                    // such as ObteLix_DbId; dt may already hold a schema and rows, and rows are
                    // matched instead of appended only if the tables define a primary key.
                    dt.Merge(item.Dt);
                }
                result = newresult;
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（全部数据库查询专用）
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="sqlParameters"></param>
        /// <param name="dt">DataTable</param>
        public static ReturnCode QueryAllDB(string commandText, ParameterList sqlParameters, DataTable dt)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();
                if (sqlParameters == null)
                {
                    sqlParameters = new ParameterList();
                }
                List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                // Targets come from GetAllDBAccessIDByDBType instead of a caller's list; each
                // entry's DBID, DBType and isRead together select the connection string.
                var dpus = DBAccessPageUrl.GetAllDBAccessIDByDBType();
                var tasks = new List<Task>();
                var ausedConnStrs=new List<String>();
                foreach (var item in dpus)
                {
                    var dbConnStr = String.Empty;
                    dbConnStr = DBAccessPageUrl.GetServerConnString("" + item.DBID, item.DBType.ToString(), item.isRead);
                    // Entries that resolve to a connection string already used are skipped, so a
                    // database reachable through several entries is queried once and its rows
                    // carry the first entry's DBID. For example, entries A and B that yield the
                    // same string give a single task, tagged with A's DBID.
                    if(!ausedConnStrs.Contains(dbConnStr))
                    {
                        var pl = sqlParameters.Copy();
                        Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => QueryWork(commandText, pl, dbConnStr, item.DBID));
                        tasks.Add(t);
                        ausedConnStrs.Add(dbConnStr);
                    }
                }

                // With no entries, no task starts, WaitAll returns at once and the method reports
                // Code 100 with dt unchanged.
                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Dt = item.Result.Dt;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    // Here the tag column is typed int, not long as in the partition overloads,
                    // while DefaultValue is given the long DbId.
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(int));
                    dCol.DefaultValue = TQR.DbId;
                    TQR.Dt.Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }

                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    // Results are merged without a column-count check, unlike RunProcAllDB; Merge
                    // adds any columns that differ between databases.
                    dt.Merge(item.Dt);
                }
                result = newresult;
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// Runs on a caller-supplied SqlConnection instead of the connection a new Database uses by
        /// default.
        /// </summary>
        public static ReturnCode Query(SqlConnection conn, string commandText, ParameterList sqlParameters, DataTable dt)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();

                using (Database content = new Database())
                {
                    result = content.ExecuteDataset(conn, commandText, sqlParameters, dt);
                }


            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 查询方法（带参数大数据查询,其他数据库共用）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds">DataSet</param>
        public static ReturnCode Query(SqlConnection conn, string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();

                using (Database content = new Database())
                {
                    result = content.ExecuteDataset(conn, commandText, sqlParameters, ds);
                }


            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 分页方法（带参数）
        /// </summary>
        /// <param name="commandText">语句</param>
        /// <param name="CurrentPage">当页页码</param>
        /// <param name="SqlDT">语句</param>
        /// <returns></returns>
        public static ReturnCode Query(string commandText, int CurrentPage, int PageSize, out DataTable dt, out int TotalCount)
        {
            ReturnCode returnCode = new ReturnCode();
            // Both out parameters are assigned before Begin because C# requires them on every
            // return path, including the early return when the limit rule refuses; in that case
            // callers receive an empty table and a count of 0.
            TotalCount = 0;
            dt = new DataTable();
            CurrentLimitRule clr = new CurrentLimitRule(); returnCode = clr.Begin(commandText); if (returnCode.Code < 0) { return returnCode; }

            try
            {
                returnCode = new ReturnCode();
                // 调用存储过程
                string procName = "QueryByPage";

                ParameterList parameters = new ParameterList();
                // The raw statement goes to the QueryByPage procedure as @sql, so paging happens
                // on the server.
                parameters.addParameter("@currentpage", System.Data.SqlDbType.Int, 0, CurrentPage);
                parameters.addParameter("@pagesize", System.Data.SqlDbType.Int, 0, PageSize);
                parameters.addParameter("@sql", System.Data.SqlDbType.VarChar, 0, commandText);

                System.Data.DataSet result = new System.Data.DataSet();

                Database content = new Database();
                // RunProc fills the DataSet with every result set the procedure returns; the
                // Database here is not wrapped in a using block.
                returnCode = content.RunProc(procName, parameters, result);

                if (returnCode.Code >= 0 && result != null)
                {
                    // Result sets are read by position: the first cell of table 1 holds the total
                    // row count, parsed from its string form, and table 2 holds the page rows,
                    // while table 0 is not read. A procedure that returns fewer tables makes these
                    // lookups throw, which the catch logs and rethrows.
                    TotalCount = int.Parse(result.Tables[1].Rows[0][0].ToString());// 返回表格处的记录总数
                    dt = result.Tables[2];
                }
                else
                {
                    // On a negative Code the caller receives dt as null, not as an empty table,
                    // and a count of 0.
                    TotalCount = 0;
                    dt = null;
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return returnCode;
        }

        public static ReturnCode Query(string commandText, string primaryKey, int CurrentPage, int PageSize, out DataTable dt, out int TotalCount)
        {
            dt = new DataTable();
            TotalCount = 0;

            ReturnCode returnCode = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); returnCode = clr.Begin(commandText); if (returnCode.Code < 0) { return returnCode; }

            try
            {
                returnCode = new ReturnCode();

                // SqlTextPart breaks the statement into the SelecColumn, MainTableJoin,
                // WhereCondition and OrderBy parts passed below, so commandText must be in a form
                // SqlTextPart can split.
                SqlTextPart sqlTextPart = new SqlTextPart(commandText);

                string procName = "System_QueryByPage_SelectTopNotIn";

                ParameterList parameters = new ParameterList();
                parameters.addParameter("@SelecColumn", System.Data.SqlDbType.VarChar, 0, sqlTextPart.SelecColumn);
                parameters.addParameter("@MainTableJoin", System.Data.SqlDbType.VarChar, 0, sqlTextPart.MainTableJoin);
                parameters.addParameter("@WhereCondition", System.Data.SqlDbType.VarChar, 0, sqlTextPart.WhereCondition);
                parameters.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 0, sqlTextPart.OrderBy);
                // The primary key column name goes to the procedure as a VarChar of size 100, and
                // page number and page size as ints of size 4.
                parameters.addParameter("@PrimaryKey", System.Data.SqlDbType.VarChar, 100, primaryKey);
                parameters.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, CurrentPage);
                parameters.addParameter("@Pagesize", System.Data.SqlDbType.Int, 4, PageSize);

                System.Data.DataSet ds = new System.Data.DataSet();

                Database content = new Database();
                returnCode = content.RunProc(procName, parameters, ds);

                if (returnCode.Code >= 0 && ds != null)
                {
                    // This procedure's layout differs from QueryByPage: the first cell of table 0
                    // holds the total count and table 1 holds the page rows.
                    TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());// 返回表格处的记录总数
                    dt = ds.Tables[1];
                }
                else
                {
                    TotalCount = 0;
                    dt = null;
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return returnCode;
        }

        /// <summary>
        /// 分页方法SqlServer2005使用RN排序
        /// </summary>
        /// <param name="commandText">语句</param>
        /// <param name="CurrentPage">当页页码</param>
        /// <param name="SqlDT">语句</param>
        /// <returns></returns>
        public static ReturnCode Query(string commandText, int IsUnique, string primaryKey, int CurrentPage, int PageSize, out DataTable dt, out int TotalCount)
        {
            dt = new DataTable();
            TotalCount = 0;

            ReturnCode returnCode = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); returnCode = clr.Begin(commandText); if (returnCode.Code < 0) { return returnCode; }

            try
            {
                returnCode = new ReturnCode();

                SqlTextPart sqlTextPart = new SqlTextPart(commandText);

                string procName = "System_QueryByPage_SelectTopNotIn";

                ParameterList parameters = new ParameterList();
                parameters.addParameter("@SelecColumn", System.Data.SqlDbType.VarChar, 0, sqlTextPart.SelecColumn);
                parameters.addParameter("@MainTableJoin", System.Data.SqlDbType.VarChar, 0, sqlTextPart.MainTableJoin);
                parameters.addParameter("@WhereCondition", System.Data.SqlDbType.VarChar, 0, sqlTextPart.WhereCondition);
                parameters.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 0, sqlTextPart.OrderBy);
                parameters.addParameter("@PrimaryKey", System.Data.SqlDbType.VarChar, 100, primaryKey);
                parameters.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, CurrentPage);
                parameters.addParameter("@Pagesize", System.Data.SqlDbType.Int, 4, PageSize);
                // The only difference from the previous overload is @IsUnique, passed through as
                // an int to the same procedure.
                parameters.addParameter("@IsUnique", System.Data.SqlDbType.Int, 4, IsUnique);

                System.Data.DataSet ds = new System.Data.DataSet();

                Database content = new Database();
                returnCode = content.RunProc(procName, parameters, ds);

                if (returnCode.Code >= 0 && ds != null)
                {
                    // Same layout as the previous overload: the count is in table 0 and the rows
                    // are in table 1.
                    TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());// 返回表格处的记录总数
                    dt = ds.Tables[1];
                }
                else
                {
                    TotalCount = 0;
                    dt = null;
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return returnCode;
        }

        /// <summary>
        /// 分页方法SqlServer2005使用RN排序
        /// </summary>
        /// <param name="commandText">语句</param>
        /// <param name="CurrentPage">当页页码</param>
        /// <param name="SqlDT">语句</param>
        /// <returns></returns>
        public static ReturnCode Query(string commandText, string primaryKey, string orderbyPrimaryKey, int CurrentPage, int PageSize, out DataTable dt, out int TotalCount)
        {
            dt = new DataTable();
            TotalCount = 0;
            ReturnCode returnCode = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); returnCode = clr.Begin(commandText); if (returnCode.Code < 0) { return returnCode; }
            try
            {
                returnCode = new ReturnCode();

                SqlTextPart sqlTextPart = new SqlTextPart(commandText);

                // This overload calls a different procedure and sends no OrderBy part;
                // orderbyPrimaryKey is passed instead.
                string procName = "System_QueryByPage_SetRowcount";

                ParameterList parameters = new ParameterList();
                // @SelecColumn is declared with size 500 here, while the other paging overloads
                // pass 0.
                parameters.addParameter("@SelecColumn", System.Data.SqlDbType.VarChar, 500, sqlTextPart.SelecColumn);
                parameters.addParameter("@MainTableJoin", System.Data.SqlDbType.VarChar, 0, sqlTextPart.MainTableJoin);
                parameters.addParameter("@WhereCondition", System.Data.SqlDbType.VarChar, 0, sqlTextPart.WhereCondition);
                parameters.addParameter("@PrimaryKey", System.Data.SqlDbType.VarChar, 100, primaryKey);
                parameters.addParameter("@OrderbyPrimaryKey", System.Data.SqlDbType.VarChar, 4, orderbyPrimaryKey);
                parameters.addParameter("@CurrentPage", System.Data.SqlDbType.Int, 4, CurrentPage);
                parameters.addParameter("@Pagesize", System.Data.SqlDbType.Int, 4, PageSize);

                System.Data.DataSet ds = new System.Data.DataSet();

                Database content = new Database();
                returnCode = content.RunProc(procName, parameters, ds);

                if (returnCode.Code >= 0 && ds != null)
                {
                    TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());// 返回表格处的记录总数
                    // Count in table 0 and page rows in table 1, as in the other SqlTextPart-based
                    // overloads.
                    dt = ds.Tables[1];
                }
                else
                {
                    TotalCount = 0;
                    dt = null;
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return returnCode;
        }

        /// <summary>
        /// PageDataTable 分页
        /// </summary>
        /// <param name="commandText">语句</param>
        /// <param name="CurrentPage">当页页码</param>
        /// <param name="SqlDT">语句</param>
        /// <returns></returns>
        public static ReturnCode Query_Page(string tbName, string tbFields, string tbOrder, string Condition, int PageSize, int PageIndex, int OrderType, out DataTable dt)
        {
            dt = new DataTable();
            ReturnCode returnCode = new ReturnCode();
            // The limit rule is keyed on the table name because this method receives no SQL text.
            CurrentLimitRule clr = new CurrentLimitRule(); returnCode = clr.Begin(tbName); if (returnCode.Code < 0) { return returnCode; }

            try
            {
                // 调用存储过程
                string procName = "System_Common_Page";

                ParameterList parameters = new ParameterList();
                // The table name, field list, order field and WHERE text are sent as separate
                // strings for System_Common_Page to combine on the server; PageSize, PageIndex and
                // OrderType go through as plain ints.
                parameters.addParameter("@tbName", System.Data.SqlDbType.VarChar, 0, tbName);
                parameters.addParameter("@tbGetFields", System.Data.SqlDbType.VarChar, 0, tbFields);
                parameters.addParameter("@OrderfldName", System.Data.SqlDbType.VarChar, 0, tbOrder);
                parameters.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, PageSize);
                parameters.addParameter("@PageIndex", System.Data.SqlDbType.Int, 0, PageIndex);
                parameters.addParameter("@OrderType", System.Data.SqlDbType.Int, 0, OrderType);
                parameters.addParameter("@strWhere", System.Data.SqlDbType.VarChar, 0, Condition);

                System.Data.DataTable result = new System.Data.DataTable();

                Database content = new Database();
                // The procedure output fills the DataTable directly; this method returns no total
                // count.
                returnCode = content.RunProc(procName, parameters, result);

                if (result != null && returnCode.Code >= 0)
                {
                    dt = result;
                }
                else
                {
                    // On a negative Code the caller receives dt as null.
                    dt = null;
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return returnCode;
        }

        #region 不需要分区
        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds"></param>
        public static ReturnCode QueryDataSet(string commandText, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();

                using (Database content = new Database())
                {
                    // Same flow as Bind, but through the ExecuteDataset overload that takes no
                    // table name.
                    result = content.ExecuteDataset(commandText, sqlParameters, ds);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        /// <summary>
        /// 数据处理方法（无参数）
        /// </summary>
        public static ReturnCode Execute(string commandText)
        {
            // The null second argument binds to Execute(string, ParameterList).
            return Execute(commandText, null);
        }

        /// <summary>
        /// 数据处理方法（带参数）
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        public static ReturnCode Execute(string commandText, ParameterList sqlParameters)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();

                // The statement runs through ExecuteDataset into a throwaway DataSet under
                // SystemConst.ExecuteTableName; any rows it returns are discarded and only the
                // ReturnCode reaches the caller.
                DataSet tempDS = new DataSet();

                using (Database content = new Database())
                {
                    result = content.ExecuteDataset(commandText, sqlParameters, SystemConst.ExecuteTableName, tempDS);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }


        public static ReturnCode Execute(SqlConnection conn, string commandText, ParameterList sqlParameters)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(commandText); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();

                DataSet tempDS = new DataSet();

                using (Database content = new Database())
                {
                    // Same as Execute(string, ParameterList), but on the caller's connection.
                    result = content.ExecuteDataset(conn, commandText, sqlParameters, SystemConst.ExecuteTableName, tempDS);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }
            return result;
        }

        public static ReturnCode ExecuteAsync(SqlConnection conn, string commandText, ParameterList sqlParameters)
        {
            // The task is started and never awaited, so this method gets no limit rule, no logging
            // and no result from the statement.
            Task t3 = Task.Factory.StartNew(() =>
            {
                DataSet tempDS = new DataSet();
                Database content = new Database();
                content.ExecuteDataset(conn, commandText, sqlParameters, SystemConst.ExecuteTableName, tempDS);
            });

            ReturnCode result = new ReturnCode();
            // Code 100 is returned as soon as the task is queued, whether the statement later
            // succeeds or throws.
            result.Code = 100;
            return result;
        }

        /// <summary>
        /// 执行存储过程（无参数）
        /// </summary>
        public static ReturnCode RunProc(string procName)
        {
            // The null second argument binds to RunProc(string, ParameterList).
            return RunProc(procName, null);
        }

        /// <summary>
        /// 执行存储过程（带参数）
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="sqlParameters"></param>
        public static ReturnCode RunProc(string procName, ParameterList sqlParameters)
        {
            ReturnCode result = new ReturnCode();


            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(procName); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();
                using (Database content = new Database())
                {
                    // This overload returns no rows; only the ReturnCode from Database.RunProc is
                    // passed on.
                    result = content.RunProc(procName, sqlParameters);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }

        public static ReturnCode RunProcAsync(string ProcedureName, ParameterList sqlParameters)
        {
            // Same fire-and-forget shape as ExecuteAsync: the ReturnCode produced inside the task
            // does not reach the caller, who always gets Code 100.
            Task<ReturnCode> t3 = Task.Factory.StartNew(new Func<ReturnCode>(delegate
            {
                Database content = new Database();
                return content.RunProc(ProcedureName, sqlParameters);
            }));

            ReturnCode result = new ReturnCode();
            result.Code = 100;
            return result;
        }

        public static ReturnCode RunProcAsync(SqlConnection conn, string ProcedureName, ParameterList sqlParameters)
        {
            // Runs the procedure on the caller's connection on a pool thread, filling a DataSet
            // that no one reads afterwards.
            Task t3 = Task.Factory.StartNew(() =>
            {
                Database content = new Database();
                DataSet SqlDS = new DataSet();

                content.RunProc(conn, ProcedureName, sqlParameters, SqlDS);
            });

            ReturnCode result = new ReturnCode();
            result.Code = 100;
            return result;
        }

        /// <summary>
        /// 执行存储过程（带参数）
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="SqlDT"></param>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            ReturnCode result = new ReturnCode();


            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }
            try
            {
                using (Database content = new Database())
                {
                    result = content.RunProc(ProcedureName, sqlParameters, SqlDT);
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }

        /// <summary>
        /// Three-argument calls bind to the overload above, so this one is chosen only when
        /// isSegmentSearch is written out. With false it repeats that overload's single-database
        /// path; with true it fans out to every segment database through the List&lt;long&gt;
        /// overload.
        /// </summary>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, bool isSegmentSearch = false)
        {
            if (isSegmentSearch)
            {
                List<long> dbIdList = new List<long>();
                // An empty segment list makes the List<long> overload return with only Message
                // set.
                dbIdList = DBAccessPageUrl.GetSegmentDbAccess().Select(t => t.DBAccessID).ToList();
                return RunProc(ProcedureName, sqlParameters, SqlDT, dbIdList);
            }
            else
            {
                ReturnCode result = new ReturnCode();
                CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }

                try
                {
                    using (Database content = new Database())
                    {
                        result = content.RunProc(ProcedureName, sqlParameters, SqlDT);
                    }
                }
                catch (Exception ex)
                {
                    dbLog.LogException("DataSource异常！", ex); throw ex;
                }
                finally { clr.End(); }

                return result;
            }
        }


        /// <summary>
        /// Each SegmentCommand carries its own procedure name, parameter list and DbId, so
        /// different databases can run different procedures in one batch.
        /// </summary>
        public static ReturnCode RunProc(IList<SegmentCommand> segmentCommandList, DataTable SqlDT)
        {
            ReturnCode result = new ReturnCode();
            if (segmentCommandList.Count == 0)
            {
                result.Message = "执行失败，原因:segmentCommandList参数为空";
                return result;
            }
            var segmentCmd = segmentCommandList[0];
            // The batch is throttled once, under the first command's text.
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(segmentCmd.CommandText); if (result.Code < 0) { return result; }
            try
            {
                // When DBAccess routing is off, only the first command runs, on the default
                // database through RunProc(string, ParameterList, DataTable); the remaining
                // commands do not run.
                if(!DBAccessPageUrl.IsUsingDBAccess)
                {
                    result = RunProc(segmentCmd.CommandText, segmentCmd.ParameterList, SqlDT);
                }
                else
                {
                    result = new ReturnCode();
                    List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                    var newdbIdList = DBAccessPageUrl.GetNewDBAccessAll();
                    var tasks = new List<Task>();
                    foreach (var item in segmentCommandList)
                    {
                        var dbAccess = newdbIdList.Where(t => t.DBAccessID == item.DbId).FirstOrDefault();
                        // Unlike the Query batch overload, an unknown DbId is skipped without an
                        // exception.
                        if (dbAccess != null)
                        {
                            var dbConnStr = DBAccessPageUrl.GetServerConnString("" + dbAccess.DBAccessID,"");
                            var pl = item.ParameterList.Copy();
                            Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => RunProcWork(item.CommandText, pl, dbConnStr, item.DbId));
                            tasks.Add(t);
                        }
                    }


                    Task.WaitAll(tasks.ToArray());
                    var newresult = new ReturnCode();
                    newresult.Code = 100;
                    newresult.Message = "处理成功!";
                    foreach (Task<TaskQueryResult> item in tasks)
                    {
                        TaskQueryResult TQR = new TaskQueryResult();
                        TQR.DbId = item.Result.DbId;
                        TQR.Dt = item.Result.Dt;
                        // Same aggregation as the Query overloads: Code 100 unless some database
                        // returned a negative Code, in which case the last one in list order wins.
                        if (item.Result.ReturnCode.Code < 0)
                        {
                            newresult = item.Result.ReturnCode;
                        }
                        System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(long));
                        dCol.DefaultValue = TQR.DbId;
                        TQR.Dt.Columns.Add(dCol);
                        listTaskQueryResult.Add(TQR);
                    }


                    // If no DbId matched, no task ran and listTaskQueryResult[0] throws an
                    // ArgumentOutOfRangeException, which the catch logs and rethrows. Otherwise
                    // SqlDT's columns come from the first result and must not already exist in
                    // SqlDT.
                    foreach (DataColumn item in listTaskQueryResult[0].Dt.Columns)
                    {
                        DataColumn newCol = new DataColumn(item.ColumnName, item.DataType);
                        SqlDT.Columns.Add(newCol);
                    }
                    foreach (TaskQueryResult item in listTaskQueryResult)
                    {
                        foreach (DataRow dr in item.Dt.Rows)
                        {
                            // Rows are appended by position, as in the Query batch overload.
                            SqlDT.Rows.Add(dr.ItemArray);
                        }
                    }
                    result = newresult;
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }

        /// <summary>
        /// This DataSet variant has no CurrentLimitRule and no catch of its own, so exceptions,
        /// including AggregateException from WaitAll, reach the caller without logging; only the
        /// non-DBAccess path goes through the limited RunProc(string, ParameterList, DataSet).
        /// </summary>
        public static ReturnCode RunProc(IList<SegmentCommand> segmentCommandList, DataSet SqlDS)
        {
            ReturnCode result = new ReturnCode();
            if (segmentCommandList.Count == 0)
            {
                result.Message = "执行失败，原因:segmentCommandList参数为空";
                return result;
            }

            var segmentCmd = segmentCommandList[0];
            List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
            if(!DBAccessPageUrl.IsUsingDBAccess)
            {
                // Only the first command runs when DBAccess routing is off.
                result = RunProc(segmentCmd.CommandText, segmentCmd.ParameterList, SqlDS);
            }
            else
            {
                var newdbIdList = DBAccessPageUrl.GetNewDBAccessAll();
                var tasks = new List<Task>();
                foreach (var item in segmentCommandList)
                {
                    var dbAccess = newdbIdList.Where(t => t.DBAccessID == item.DbId).FirstOrDefault();
                    // Unknown DbIds are skipped rather than rejected.
                    if (dbAccess != null)
                    {
                        var dbConnStr = String.Empty;
                        dbConnStr = DBAccessPageUrl.GetServerConnString("" + dbAccess.DBAccessID, "");
                        var pl = item.ParameterList.Copy();
                        // RunProcWorkDs fills a whole DataSet per database, keeping every result
                        // set the procedure returns.
                        Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => RunProcWorkDs(item.CommandText, pl, dbConnStr, item.DbId));
                        tasks.Add(t);
                    }

                }

                // A faulted task makes WaitAll throw straight to the caller, since this method has
                // no catch.
                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Ds = item.Result.Ds;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(long));
                    dCol.DefaultValue = TQR.DbId;
                    // Only the first result set of each database gets the ObteLix_DbId column;
                    // later tables carry no source id.
                    TQR.Ds.Tables[0].Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }

                // The first database's tables are copied into SqlDS to fix its schema, and table j
                // of every later database is imported row by row into SqlDS.Tables[j]. For
                // example, databases A and B each returning two tables give SqlDS two tables:
                // table 0 with A's rows then B's, and likewise table 1. With no matched tasks the
                // loop is skipped and Code 100 is returned with SqlDS untouched.
                for (int i = 0; i < listTaskQueryResult.Count; i++)
                {
                    if (i == 0)
                    {
                        foreach (DataTable dt in listTaskQueryResult[i].Ds.Tables)
                        {
                            // Copy is needed because a DataTable that already belongs to one
                            // DataSet cannot be added to another.
                            SqlDS.Tables.Add(dt.Copy());
                        }
                    }
                    else
                    {

                        for (int j = 0; j < listTaskQueryResult[i].Ds.Tables.Count; j++)
                        {
                            DataTable dt = listTaskQueryResult[i].Ds.Tables[j];
                            foreach (DataRow dr in dt.Rows)
                            {
                                // ImportRow matches columns by name, so values in columns that
                                // SqlDS.Tables[j] lacks are dropped; a later database returning
                                // more tables than the first makes Tables[j] throw.
                                SqlDS.Tables[j].ImportRow(dr);
                            }
                        }
                    }
                }
                result = newresult;
            }
            return result;
        }


        /// <summary>
        /// 执行存储过程（带参数，按指定数据库返回值union，未指定时只执行默认数据库）
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="SqlDT"></param>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, string strDbIds, int cmdTimeout = 0)
        {
            // A null, empty or whitespace-only id string falls back to the single default
            // database; any other string is parsed and fanned out.
            if (string.IsNullOrEmpty(strDbIds) || string.IsNullOrWhiteSpace(strDbIds))
            {
                return RunProc(ProcedureName, sqlParameters, SqlDT);
            }

            List<long> dbIdList = GetDBIDList(strDbIds);
            // cmdTimeout is forwarded only on this path; the fallback above does not pass it on.
            return RunProc(ProcedureName, sqlParameters, SqlDT, dbIdList, cmdTimeout);
        }

        /// <summary>
        /// 执行存储过程（带参数，按所有数据库返回值union）
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="SqlDT"></param>
        public static ReturnCode RunProcAllDB(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, int cmdTimeout = 0)
        {
            ReturnCode result = new ReturnCode();
            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();
                // Targets and deduplication by connection string work as in QueryAllDB, so a
                // database reachable through several entries runs the procedure once.
                var dpus = DBAccessPageUrl.GetAllDBAccessIDByDBType();
                List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                var tasks = new List<Task>();
                var ausedConnStrs = new List<String>();
                foreach (var item in dpus)
                {
                    var dbConnStr = String.Empty;
                    dbConnStr = DBAccessPageUrl.GetServerConnString("" + item.DBID, item.DBType.ToString(), item.isRead);
                    if (!ausedConnStrs.Contains(dbConnStr))
                    {
                        // sqlParameters must be non-null: unlike QueryAllDB, it is not replaced by
                        // an empty list before Copy() is called on it.
                        var pl = sqlParameters.Copy();
                        // Each RunProcWork gets the same cmdTimeout, which is 0 when the caller
                        // gives none.
                        Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => RunProcWork(ProcedureName, pl, dbConnStr, item.DBID, cmdTimeout));
                        tasks.Add(t);
                        ausedConnStrs.Add(dbConnStr);
                    }
                }

                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Dt = item.Result.Dt;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    // The tag column is int here, as in QueryAllDB.
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(int));
                    dCol.DefaultValue = TQR.DbId;
                    TQR.Dt.Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }

                // Before merging, every result must have the same column count as the first,
                // counted after the tag column was added; only the count is compared, not names or
                // types. With no targets at all, the index 0 lookup throws.
                int colcount = 0;
                colcount = listTaskQueryResult[0].Dt.Columns.Count;
                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    if (colcount != item.Dt.Columns.Count)
                    {
                        throw new Exception("执行失败，原因:分区" + item.DbId + "的返回数据列不统一");
                    }
                }
                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    // Merge appends rows and adds any column SqlDT lacks.
                    SqlDT.Merge(item.Dt);
                }
                result = newresult;
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }


        /// <summary>
        /// 执行存储过程（带参数，按指定数据库返回值union）
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="SqlDT"></param>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, List<long> dbIdList, int cmdTimeout = 0)
        {
            ReturnCode result = new ReturnCode();
            // The empty check comes before Begin, so an empty list returns without touching the
            // limit rule.
            if (dbIdList.Count == 0)
            {
                result.Message = "执行失败，原因:数据库分区Id数组为空";
                return result;
            }

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();
                List<TaskQueryResult> listTaskQueryResult = new List<TaskQueryResult>();
                var newdbIdList = DBAccessPageUrl.GetNewDBAccessAll();
                var tasks = new List<Task>();
                foreach (var item in dbIdList)
                {
                    var dbAccess = newdbIdList.Where(t => t.DBAccessID == item).FirstOrDefault();
                    if(dbAccess == null)
                    {
                        // An id missing from GetNewDBAccessAll stops the whole call; tasks already
                        // started for earlier ids are not cancelled.
                        throw new Exception("执行失败，原因：没有" + item + "这个分区");
                    }
                    var dbConnStr = DBAccessPageUrl.GetServerConnString("" + dbAccess.DBAccessID,"");
                    // sqlParameters must be non-null, since Copy() is called on it directly.
                    var pl = sqlParameters.Copy();
                    Task<TaskQueryResult> t = Task<TaskQueryResult>.Factory.StartNew(() => RunProcWork(ProcedureName, pl, dbConnStr, item, cmdTimeout));
                    tasks.Add(t);
                }


                Task.WaitAll(tasks.ToArray());
                var newresult = new ReturnCode();
                newresult.Code = 100;
                newresult.Message = "处理成功!";
                foreach (Task<TaskQueryResult> item in tasks)
                {
                    TaskQueryResult TQR = new TaskQueryResult();
                    TQR.DbId = item.Result.DbId;
                    TQR.Dt = item.Result.Dt;
                    if (item.Result.ReturnCode.Code < 0)
                    {
                        newresult = item.Result.ReturnCode;
                    }
                    System.Data.DataColumn dCol = new System.Data.DataColumn("ObteLix_DbId", typeof(long));
                    dCol.DefaultValue = TQR.DbId;
                    TQR.Dt.Columns.Add(dCol);
                    listTaskQueryResult.Add(TQR);
                }
                // Same column-count check as RunProcAllDB, done before any row reaches SqlDT, so a
                // mismatch leaves SqlDT untouched.
                int colcount = 0;
                colcount = listTaskQueryResult[0].Dt.Columns.Count;
                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    if (colcount != item.Dt.Columns.Count)
                    {
                        throw new Exception("执行失败，原因:分区" + item.DbId + "的返回数据列不统一");
                    }
                }
                foreach (TaskQueryResult item in listTaskQueryResult)
                {
                    // Rows from all databases are merged in list order.
                    SqlDT.Merge(item.Dt);
                }
                result = newresult;
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }


        /// <summary>
        /// 执行存储过程（带参数大数据返回DataSet）
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="ds"></param>
        public static ReturnCode RunProc(string ProcedureName, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();


            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();
                using (Database content = new Database())
                {
                    // Keeps every result set of the procedure in the caller's DataSet.
                    result = content.RunProc(ProcedureName, sqlParameters, ds);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }


        public static ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataTable SqlDT)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();
                using (Database content = new Database())
                {
                    // Runs on the caller's connection with whatever command timeout
                    // Database.RunProc uses by default.
                    result = content.RunProc(conn, ProcedureName, sqlParameters, SqlDT);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }


            return result;
        }

        public static ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataSet ds)
        {
            ReturnCode result = new ReturnCode();

            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }
            try
            {
                result = new ReturnCode();
                using (Database content = new Database())
                {
                    result = content.RunProc(conn, ProcedureName, sqlParameters, ds);
                }

            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }

        /// <summary>
        /// 执行存储过程（不需要分区的数据库连接）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="SqlDT"></param>
        /// <returns></returns>
        public static ReturnCode RunProc(SqlConnection conn, string ProcedureName, ParameterList sqlParameters, DataTable SqlDT, int cmdTimeout)
        {
            ReturnCode result = new ReturnCode();


            CurrentLimitRule clr = new CurrentLimitRule(); result = clr.Begin(ProcedureName); if (result.Code < 0) { return result; }

            try
            {
                result = new ReturnCode();
                using (Database content = new Database())
                {
                    // Same as the overload above, except that cmdTimeout is passed through to
                    // Database.RunProc.
                    result = content.RunProc(conn, ProcedureName, sqlParameters, SqlDT, cmdTimeout);
                }
              
            }
            catch (Exception ex)
            {
                dbLog.LogException("DataSource异常！", ex); throw ex;
            }
            finally { clr.End(); }

            return result;
        }

        #endregion
        /// <summary>
        /// 查询任务
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="pConStr"></param>
        /// <param name="pDbId"></param>
        /// <returns></returns>
        static TaskQueryResult QueryWork(string commandText, ParameterList sqlParameters, string pConStr, long pDbId)
        {
            TaskQueryResult result = new TaskQueryResult();
            Database wordDB = new Database();
            // The connection string arrives encrypted from DBAccessPageUrl and is decrypted here,
            // on the worker thread. A new Database per call keeps concurrent tasks from sharing
            // one.
            wordDB.ConnStr = PublicFuction.Decrypt(pConStr);
            DataTable dt = new DataTable();
            // Exceptions are not caught here: they fault the task and surface from Task.WaitAll in
            // the caller. A failing ReturnCode is returned together with whatever dt holds.
            ReturnCode returnCode = wordDB.ExecuteDataset(commandText, sqlParameters, dt);
            result.DbId = pDbId;
            result.Dt = dt;
            result.ReturnCode = returnCode;
            return result;
        }

        /// <summary>
        /// 执行存储过程（带参数）
        /// </summary>
        /// <param name="procedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="pConStr"></param>
        /// <param name="pDbId"></param>
        /// <returns></returns>

        static TaskQueryResult RunProcWork(string procedureName, ParameterList sqlParameters, string pConStr, long pDbId, int cmdTimeout = 0)
        {
            TaskQueryResult result = new TaskQueryResult();
            Database wordDB = new Database();
            wordDB.ConnStr = PublicFuction.Decrypt(pConStr);
            DataTable dt = new DataTable();
            // cmdTimeout is forwarded to Database.RunProc, with 0 when the caller gives none.
            ReturnCode returnCode = wordDB.RunProc(procedureName, sqlParameters, dt, cmdTimeout);
            result.DbId = pDbId;
            result.Dt = dt;
            result.ReturnCode = returnCode;
            return result;
        }

        /// <summary>
        /// 执行存储过程（带参数）
        /// </summary>
        /// <param name="procedureName"></param>
        /// <param name="sqlParameters"></param>
        /// <param name="pConStr"></param>
        /// <param name="pDbId"></param>
        /// <returns></returns>
        static TaskQueryResult RunProcWorkDs(string procedureName, ParameterList sqlParameters, string pConStr, long pDbId)
        {
            TaskQueryResult result = new TaskQueryResult();
            Database wordDB = new Database();
            wordDB.ConnStr = PublicFuction.Decrypt(pConStr);
            // A DataSet is filled so that every result set survives;
            // RunProc(IList<SegmentCommand>, DataSet) relies on Ds.Tables[0] existing when it adds
            // the tag column.
            DataSet dt = new DataSet();
            ReturnCode returnCode = wordDB.RunProc(procedureName, sqlParameters, dt);
            result.DbId = pDbId;
            result.Ds = dt;
            result.ReturnCode = returnCode;
            return result;
        }

        /// <summary>
        /// Instance helpers, unlike the rest of the class: they build a SqlParameter directly
        /// instead of going through ParameterList.
        /// </summary>
        public SqlParameter MakeInParam(string ParamName, SqlDbType DbType, int Size, object Value)
        {
            return MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }

        public SqlParameter MakeOutParam(string ParamName, SqlDbType DbType, int Size)
        {
            // Output parameters are created without a Value, leaving it to be filled by the
            // server.
            return MakeParam(ParamName, DbType, Size, ParameterDirection.Output, null);
        }

        public SqlParameter MakeParam(string ParamName, SqlDbType DbType, Int32 Size, ParameterDirection Direction, object Value)
        {
            SqlParameter param;
            // A Size of 0 or less uses the constructor without a size argument.
            if (Size > 0)
                param = new SqlParameter(ParamName, DbType, Size);
            else
                param = new SqlParameter(ParamName, DbType);
            param.Direction = Direction;
            // Value is assigned except for an output parameter with a null value; an input
            // parameter with a null value still gets Value set to null.
            if (!(Direction == ParameterDirection.Output && Value == null))
                param.Value = Value;

            return param;
        }

        #region 多线程处理

        /// <summary>
        /// Failures are logged by message only and not rethrown, so on error the caller receives
        /// whatever result holds at that point, starting as an empty DataTable.
        /// </summary>
        public static DataTable DoAsyncMain(string procName, string dbIDs, ParameterList pl)
        {
            dbLog.LogMessage("多线程并发处理开始");
            object objLock = new object();
            DataTable result = new DataTable();
            try
            {
                List<long> dbIDList = GetDBIDList(dbIDs);

                List<Task> tasks = new List<Task>();
                long dbID = 0;
                for (int i = 0; i < dbIDList.Count; i++)
                {
                    lock (objLock)
                    {
                        dbID = dbIDList[i];
                    }
                }

                Task.WaitAll(tasks.ToArray());

                // Results are combined in task order: the first table is copied and each later one
                // is appended through UniteDataTable, which appends only when the column counts
                // match.
                for (int i = 0; i < tasks.Count; i++)
                {
                    var task = (Task<DataTable>)tasks[i];
                    var dt = task.Result;
                    if (i == 0)
                    {
                        result = dt.Copy();
                    }
                    else
                    {
                        UniteDataTable(dt, result);
                    }
                }

                dbLog.LogMessage("多线程并发处理结束");
            }
            catch (System.Exception ex)
            {
                dbLog.LogMessage("多线程并发处理发生异常：" + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 将数据库分区ID字符串转为List<long>
        /// </summary>
        /// <param name="dbIDs"></param>
        /// <returns></returns>
        private static List<long> GetDBIDList(string dbIDs)
        {
            // Parses a comma-separated id string, keeping first-seen order and dropping
            // duplicates, so "6,7,6" gives [6, 7]. Convert.ToInt64 accepts surrounding spaces, so
            // "6, 7" also works, but an empty entry as in "6,,7" throws a FormatException.
            List<long> dbIDList = new List<long>();
            string[] arr = dbIDs.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                long dbId = Convert.ToInt64(arr[i]);
                if (!dbIDList.Contains(dbId))
                {
                    dbIDList.Add(dbId);
                }
            }
            return dbIDList;
        }

        /// <summary>
        /// 填充(合并)两个数据表
        /// </summary>
        /// <param name="dtFrom"></param>
        /// <param name="dtTo"></param>
        /// <returns></returns>
        private static DataTable UniteDataTable(DataTable dtFrom, DataTable dtTo)
        {
            var beforeAdd = dtTo.Rows.Count;
            var afterAdd = dtFrom.Rows.Count;

            // Rows are appended only when dtTo already has columns and exactly as many as dtFrom;
            // otherwise dtTo comes back unchanged, with no error. Example: dtTo with 3 columns and
            // 2 rows plus dtFrom with 3 columns and 4 rows leaves dtTo with 6 rows.
            if (dtTo.Columns.Count > 0 && dtTo.Columns.Count == dtFrom.Columns.Count)
            {
                var rowCount = afterAdd;
                // One buffer is reused for every row: Rows.Add copies the values into the new row,
                // so overwriting the buffer on the next pass leaves earlier rows intact. Values
                // are matched by position, not by column name.
                var objs = new object[dtTo.Columns.Count];
                for (int i = 0; i < rowCount; i++)
                {
                    dtFrom.Rows[i].ItemArray.CopyTo(objs, 0);
                    dtTo.Rows.Add(objs);
                }
            }

            // Returns the same dtTo instance that was modified in place.
            return dtTo;
        }


        /// <summary>
        /// Despite the Task return type, the work runs synchronously on the calling thread and the
        /// returned task is already complete. The TaskCompletionSource constructor argument becomes
        /// its AsyncState; the task's result is set by SetResult after RunProc fills the table.
        /// </summary>
        private static Task<DataTable> ExecTaskAsync(string procName, int dbID, ParameterList pl)
        {
            var result = new DataTable();
            var promise = new TaskCompletionSource<DataTable>(result);
            // Looks the connection string up by an int database id through a new DBAccessPageUrl
            // instance, decrypts it and wraps it in a SqlConnection for the limited
            // RunProc(SqlConnection, ...) overload.
            var strConn = new DBAccessPageUrl().GetServerConnStringByDBID(dbID);

            var conn = new SqlConnection(PublicFuction.Decrypt(strConn));
            // The ReturnCode from RunProc is not kept: a negative Code still completes the task
            // with the table as filled, while an exception leaves this method before any task is
            // returned.
            DataSource.RunProc(conn, procName, pl, result);
            promise.SetResult(result);
            return promise.Task;

        }
        #endregion


    }
}
