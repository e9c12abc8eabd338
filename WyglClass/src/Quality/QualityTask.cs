/*
 * Reads and writes rows of the Quality_QualityTask table and runs the quality-task report and
 * paging procedures, with every call going through the static DataSource helper. QualityTaskEntity
 * values are saved by Insert and Update using typed ParameterList parameters. The Hashtable
 * overloads of Insert and Update instead build literal SQL from key/value pairs. Delete and
 * ModifyCheckUser take comma-separated id strings that ToIdList reduces to plain numbers before
 * they are placed in an IN list. GetEntity pairs the joined query in Get with the row mapper
 * ConvertEntity, and each paged method calls a stored procedure that returns the page rows in its
 * first table and the total count in its second. The class has no fields, so calls share no state
 * and can run in any order.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;
using System.Collections.Generic;

namespace WyglClass.Quality
{
    /// <summary>
    /// 质量计划任务 数据层
    /// </summary>
    public class QualityTask
    {
        #region 插入
        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="qualityTask">对象</param>
        /// <returns></returns>
        public ReturnCode Insert(QualityTaskEntity qualityTask, out long id)
        {
            // Each entity property is bound as a typed parameter whose name matches a placeholder
            // in the SQL below, so the statement text never contains the values. Adding a column
            // therefore needs three edits: a parameter here, the column list, and the values list.
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@SchduleID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.SchduleID);
            parameters.addParameter("@ItemID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.ItemID);
            parameters.addParameter("@FrequencyID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.FrequencyID);
            parameters.addParameter("@KeyCode", System.Data.SqlDbType.NVarChar, 100, (object)qualityTask.KeyCode);
            parameters.addParameter("@CycleCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleCount);
            parameters.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleType);
            parameters.addParameter("@CycleValue", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleValue);
            parameters.addParameter("@ItemCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.ItemCount);
            parameters.addParameter("@PlanStartDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.PlanStartDate);
            parameters.addParameter("@PlanEndDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.PlanEndDate);
            parameters.addParameter("@PlanUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.PlanUserID);
            parameters.addParameter("@IsChecked", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsChecked);
            parameters.addParameter("@CheckStart", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CheckStart);
            parameters.addParameter("@CheckEnd", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CheckEnd);
            parameters.addParameter("@CheckCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.CheckCount);
            parameters.addParameter("@NoPassCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.NoPassCount);
            // The rate columns are bound as Decimal with the size the ParameterList helper is
            // given here, and the flag and status columns are bound as TinyInt, which
            // ConvertEntity reads back with Byte.Parse.
            parameters.addParameter("@PassRate", System.Data.SqlDbType.Decimal, 5, (object)qualityTask.PassRate);
            parameters.addParameter("@CoverRate", System.Data.SqlDbType.Decimal, 5, (object)qualityTask.CoverRate);
            parameters.addParameter("@IsReform", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsReform);
            parameters.addParameter("@ReformStatus", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.ReformStatus);
            parameters.addParameter("@ReformUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.ReformUserID);
            parameters.addParameter("@IsRecheck", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsRecheck);
            parameters.addParameter("@RecheckStatus", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.RecheckStatus);
            parameters.addParameter("@RecheckUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.RecheckUserID);
            parameters.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.CreateUserID);
            parameters.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CreateDate);
            parameters.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.UpdateUserID);
            parameters.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.UpdateDate);
            parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.PrecinctID);

            // The statement is sent as one batch. The trailing SELECT SCOPE_IDENTITY() returns the
            // identity created by this INSERT in the same scope as a one-row, one-column result.
            StringBuilder sql = new StringBuilder();

            sql.AppendLine(@"Insert into  Quality_QualityTask(SchduleID,ItemID,FrequencyID,KeyCode,CycleCount,CycleType,CycleValue,ItemCount,PlanStartDate,PlanEndDate,PlanUserID,IsChecked,CheckStart,CheckEnd,CheckCount,NoPassCount,PassRate,CoverRate,IsReform,ReformStatus,ReformUserID,IsRecheck,RecheckStatus,RecheckUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,PrecinctID)");
            sql.AppendLine(@"     values(@SchduleID,@ItemID,@FrequencyID,@KeyCode,@CycleCount,@CycleType,@CycleValue,@ItemCount,@PlanStartDate,@PlanEndDate,@PlanUserID,@IsChecked,@CheckStart,@CheckEnd,@CheckCount,@NoPassCount,@PassRate,@CoverRate,@IsReform,@ReformStatus,@ReformUserID,@IsRecheck,@RecheckStatus,@RecheckUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@PrecinctID)");
            sql.AppendLine(@"select SCOPE_IDENTITY()");

            // Query is used rather than Execute because the batch must return the identity row
            // into dt.
            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(sql.ToString(), parameters, dt);
            // When the batch returns no row, id is set to 0. The out parameter is assigned on both
            // paths, whatever ReturnCode says.
            if (dt.Rows.Count > 0)
            {
                // SCOPE_IDENTITY() yields a numeric value, so it is passed through CNullToInt64
                // rather than cast directly.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rs;
        }
        #endregion

        #region 修改
        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="qualityTask">对象</param> 
        /// <returns>执行结果</returns>
        public ReturnCode Update(QualityTaskEntity qualityTask)
        {
            // Every column is bound and written, including CreateUserID and CreateDate. Any
            // property left at its default overwrites the stored value, so callers normally load
            // the row with GetEntity first and change only the fields they need.
            ParameterList parameters = new ParameterList();

            // @ID is used only in the WHERE clause and selects the single row to overwrite.
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.ID);
            parameters.addParameter("@SchduleID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.SchduleID);
            parameters.addParameter("@ItemID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.ItemID);
            parameters.addParameter("@FrequencyID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.FrequencyID);
            parameters.addParameter("@KeyCode", System.Data.SqlDbType.NVarChar, 100, (object)qualityTask.KeyCode);
            parameters.addParameter("@CycleCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleCount);
            parameters.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleType);
            parameters.addParameter("@CycleValue", System.Data.SqlDbType.Int, 4, (object)qualityTask.CycleValue);
            parameters.addParameter("@ItemCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.ItemCount);
            parameters.addParameter("@PlanStartDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.PlanStartDate);
            parameters.addParameter("@PlanEndDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.PlanEndDate);
            parameters.addParameter("@PlanUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.PlanUserID);
            parameters.addParameter("@IsChecked", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsChecked);
            parameters.addParameter("@CheckStart", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CheckStart);
            parameters.addParameter("@CheckEnd", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CheckEnd);
            parameters.addParameter("@CheckCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.CheckCount);
            parameters.addParameter("@NoPassCount", System.Data.SqlDbType.Int, 4, (object)qualityTask.NoPassCount);
            parameters.addParameter("@PassRate", System.Data.SqlDbType.Decimal, 5, (object)qualityTask.PassRate);
            parameters.addParameter("@CoverRate", System.Data.SqlDbType.Decimal, 5, (object)qualityTask.CoverRate);
            parameters.addParameter("@IsReform", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsReform);
            parameters.addParameter("@ReformStatus", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.ReformStatus);
            parameters.addParameter("@ReformUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.ReformUserID);
            parameters.addParameter("@IsRecheck", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.IsRecheck);
            parameters.addParameter("@RecheckStatus", System.Data.SqlDbType.TinyInt, 1, (object)qualityTask.RecheckStatus);
            parameters.addParameter("@RecheckUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.RecheckUserID);
            parameters.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.CreateUserID);
            parameters.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.CreateDate);
            parameters.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.UpdateUserID);
            parameters.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, (object)qualityTask.UpdateDate);
            parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, (object)qualityTask.PrecinctID);

            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"Update Quality_QualityTask set SchduleID=@SchduleID,ItemID=@ItemID,FrequencyID=@FrequencyID,KeyCode=@KeyCode,CycleCount=@CycleCount,CycleType=@CycleType,CycleValue=@CycleValue,ItemCount=@ItemCount,PlanStartDate=@PlanStartDate,PlanEndDate=@PlanEndDate,PlanUserID=@PlanUserID,IsChecked=@IsChecked,CheckStart=@CheckStart,CheckEnd=@CheckEnd,CheckCount=@CheckCount,NoPassCount=@NoPassCount,PassRate=@PassRate,CoverRate=@CoverRate,IsReform=@IsReform,ReformStatus=@ReformStatus,ReformUserID=@ReformUserID,IsRecheck=@IsRecheck,RecheckStatus=@RecheckStatus,RecheckUserID=@RecheckUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,PrecinctID=@PrecinctID");
            // If no row has the given ID, the UPDATE affects nothing. The result is whatever
            // DataSource.Execute reports for that case.
            sql.AppendLine(@"where ID=@ID");
            ReturnCode rc = DataSource.Execute(sql.ToString(), parameters);
            return rc;
        }
        /// <summary>
        /// 修改计划检查人
        /// </summary>
        /// <param name="ID">检查人ID</param>
        /// <param name="TaskID">任务ID列表</param>
        /// <returns></returns>
        public ReturnCode ModifyCheckUser(string ID, string TaskID)
        {
            // The new checker ID is bound as a VarChar(10) parameter, while the task ids are
            // placed into the statement text after ToIdList has kept only their numeric parts.
            ReturnCode rs = new ReturnCode();
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@ID", System.Data.SqlDbType.VarChar, 10, (object)ID);

            // All tasks listed in TaskID get the same PlanUserID in one statement. For example,
            // TaskID "5, 7,'9'" becomes the list 5,7,9.
            rs = DataSource.Execute("update Quality_QualityTask set PlanUserID =@ID where ID IN (" + ToIdList(TaskID) + ")", parameters);
            return rs;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 根据ids删除数据
        /// </summary>
        /// <param name="ids">主键值列表如(1,2,3)</param>
        /// <returns>执行结果</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // The ids reach the SQL text only through ToIdList, so "1,2,3" deletes rows 1, 2 and 3
            // in one statement. No parameters are bound, which is why null is passed.
            rc = DataSource.Execute("Delete from Quality_QualityTask where id in(" + ToIdList(ids) + ")", null);
            return rc;
        }

        /// <summary>
        /// 根据ID删除数据
        /// </summary>
        /// <param name="id">主键值</param>
        /// <returns>执行结果</returns>
        public ReturnCode Delete(Int64 id)
        {
            // A single id is turned into a one-element list and sent through the same ToIdList
            // path as the string overload.
            return Delete(id.ToString());
        }
        #endregion

        #region 查询
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>实体对象</returns>
        public QualityTaskEntity GetEntity(Int64 id)
        {
            // Get returns the joined row, including the user-name columns that ConvertEntity reads
            // without checking.
            DataTable dt = Get(id);
            // The id must exist. Rows[0] on the empty table returned for a missing id raises an
            // IndexOutOfRangeException instead of returning null.
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据特定条件查询Entity列表
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前查询页</param>
        /// <param name="condition">条件;例：where a=@a</param>
        /// <param name="orderby">排序；例：order by a</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>返回列表</returns>
        public List<QualityTaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The stored procedure does the paging, so this method only maps the rows it returns.
            // totalCount is the count across all pages, not the size of the returned list.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<QualityTaskEntity> qualityTask = new List<QualityTaskEntity>();
            QualityTaskEntity entity;
            // Every row goes through ConvertEntity, so the procedure's result must include a
            // PlanUserName column. The four display columns at the end of ConvertEntity are
            // optional.
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                qualityTask.Add(entity);
            }
            return qualityTask;
        }
        #endregion

        #region 插入、修改
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ht">哈希表数据</param>
        /// <param name="id">返回新表的 ID</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are read in one pass over the same enumerator, so column names and
            // values stay in matching positions even though Hashtable order is not defined.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sqlHead = new StringBuilder();
            StringBuilder sqlMark = new StringBuilder();
            StringBuilder sqlVal = new StringBuilder();
            while (ide.MoveNext())
            {
                // Each key is passed through CStrToSqlStr, stripped of spaces, and has any ']'
                // doubled before it is wrapped in brackets. For example, the key "Item ID" becomes
                // [ItemID].
                sqlMark.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Value.ToString() is called on every entry, so each entry needs a non-null value.
                // Only an exact empty string is stored as NULL; a value made only of spaces is
                // quoted as it stands.
                if (!ide.Value.ToString().Equals(""))
                {
                    // Every non-empty value is written as a quoted string literal, whatever the
                    // column type. SQL Server then converts it to the column's type.
                    sqlVal.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    // An empty string becomes the SQL keyword NULL, not an empty string literal.
                    sqlVal.Append("Null,");
                }
            }
            // With an empty Hashtable, nothing is appended and the text sent to Query is empty.
            if (sqlMark.Length > 0)
            {
                sqlHead.AppendLine("Insert into Quality_QualityTask ");
                sqlHead.AppendLine("(");
                // Each column and value was appended with a trailing comma, so the last character
                // is cut off here. For example, "[A],[B]," becomes "[A],[B]".
                sqlHead.AppendLine(sqlMark.ToString().Substring(0, sqlMark.ToString().Length - 1));
                sqlHead.AppendLine(")");
                sqlHead.AppendLine("values");
                sqlHead.AppendLine("(");
                sqlHead.AppendLine(sqlVal.ToString().Substring(0, sqlVal.ToString().Length - 1));
                sqlHead.AppendLine(")");
                // As in the entity Insert, SCOPE_IDENTITY() returns the new row's identity to the
                // caller through the result table.
                sqlHead.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(sqlHead.ToString(), null, dt);
            // If the batch returns no row, id is set to 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return r;
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="ht">哈希表</param>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // This builds a literal "SET [col]='value', ..." list with no parameters, so the
            // statement is sent to Execute with null.
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            sql.AppendLine("Update Quality_QualityTask Set");
            // i only suppresses the comma before the first pair. It moves from 1 to 2 after the
            // first entry and then stays at 2.
            int i = 1;
            while (ide.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i++;
                }
                // Here only ']' is doubled in the key. Unlike Insert(Hashtable), the key does not
                // go through CStrToSqlStr and its spaces are not removed.
                sql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for this emptiness test, so "  " becomes NULL here,
                // while Insert(Hashtable) would store it. The value written below keeps its
                // original spaces.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled so that a value such as O'Neil stays inside the
                    // literal as 'O''Neil'.
                    sql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            // sql already holds the "Update ... Set" header at this point, so this test is true
            // even when the Hashtable is empty.
            if (sql.Length > 0)
            {
                // id is a long and is appended as digits, so the WHERE clause always targets
                // exactly one primary key value.
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode r = DataSource.Execute(sql.ToString(), null);
            return r;
        }
        #endregion

        #region 质检计划的自定义查询
        /// <summary>
        /// 根据特定条件查询
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前查询页</param>
        /// <param name="condition">条件;例：where a=@a</param>
        /// <param name="orderby">排序；例：order by a</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>返回列表</returns>
        public DataTable GetDetailByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // condition and orderby are passed to the procedure as NVarChar parameters of 1000 and
            // 250 characters. How they are placed into the query is decided inside
            // Quality_QualityTask_GetDetailByQuery.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The procedure is expected to return two result sets. Table 0 holds the requested
            // page and table 1 holds the total row count in its first cell.
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_GetDetailByQuery", parameters, ds);
            // Tables[1].Rows[0] is read unconditionally, so a procedure run that returns fewer
            // than two tables or an empty count table raises an exception here.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 整改信息分页显示
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QualityReviseGetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // This uses the same two-table contract as the other paged queries: page rows first,
            // then the total count.
            ReturnCode rs = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseGetByQuery", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据ID查询整改信息
        /// </summary>
        /// <param name="DetailID"></param>
        /// <returns></returns>
        public DataTable QualityReviseGetByDetailID(Int64 DetailID)
        {
            ParameterList parameters = new ParameterList();
            // Page index 0 and page size 1 are passed to the shared paging procedure so it returns
            // a single detail record.
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, 0);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, 1);
            // DetailID is a long appended as digits after " and A.id=", so the fragment relies on
            // the procedure supplying the preceding WHERE and the alias A.
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, " and A.id=" + DetailID);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, "");
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityPlanDetail_QualityReviseGetByQuery", parameters, ds);
            // Only the page table is returned. The count table that the procedure also returns is
            // not read here.
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据特定条件查询质检计划的执行情况报表
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前查询页</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>返回列表</returns>
        public DataTable QualityTaskReportGetByQuery(int pageSize, int currentPage, Int64 PrecinctID,DateTime BeginDate,DateTime EndDate,
            int QualityClass,string CheckUserID, string Position, string CycleType, string ItemName, int Mode, out int totalCount)
        {
            // Unlike the condition-string queries, the report filters are passed as separate typed
            // parameters to Quality_QualityTask_Report.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PrecinctID);
            parameters.addParameter("@BeginDate", SqlDbType.DateTime, 8, BeginDate);
            parameters.addParameter("@EndDate", SqlDbType.DateTime, 8, EndDate);
            parameters.addParameter("@QualityClass", SqlDbType.Int, 4, QualityClass);
            parameters.addParameter("@Position", SqlDbType.NVarChar, 200, Position);
            // CheckUserID, Position, ItemName and CycleType are passed as NVarChar(200) strings
            // rather than numbers, so lists or text filters can be sent as the procedure expects
            // them.
            parameters.addParameter("@CheckUserID", SqlDbType.NVarChar, 200, CheckUserID);
            parameters.addParameter("@ItemName", SqlDbType.NVarChar, 200, ItemName);
            parameters.addParameter("@CycleType", SqlDbType.NVarChar, 200, CycleType);
            // Mode is passed through unchanged. Its meaning is defined by the procedure.
            parameters.addParameter("@Mode", SqlDbType.Int, 4, Mode);
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_Report", parameters, ds);
            // The total row count comes from the first cell of the second result set, as in the
            // other paged calls.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 周报表处理
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <param name="kind"></param>
        public DataTable QualityPlanWeeklyReport(int pageSize, int currentPage, string condition, string orderby, out int totalCount,int kind)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameters.addParameter("@ReportKind", SqlDbType.Int, 4, kind);
            // The value of SystemUsers.UserID is added as @UserID on every call, so the report
            // depends on that value being set when this runs.
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_WeeklyReport", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取未合格明细
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable QualityPlanWeeklyUnPassDetailReport(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // As in the weekly report, SystemUsers.UserID is sent alongside the caller's condition
            // and sort order.
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_WeeklyUnPassDetailReport", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据ID查询整改方案
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable QualityReviseAction(Int64 ID,out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            DataSet ds = new DataSet();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);

            // A single @ID parameter is sent. The procedure returns the matching rows in table 0
            // and their count in table 1.
            ReturnCode rs = DataSource.RunProc("Quality_Quality_QualityPlanDetail_QualityReviseActionGetByQuery", parameters, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        

       #endregion

        #region 获取数据
        /// <summary>
        /// 根据主键获取数据
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>数据集合</returns>
        private DataTable Get(Int64 id)
        {
            StringBuilder sql = new StringBuilder();
            // Five separate aliases of System_Users are left-joined so that each user-id column
            // gets its own name column. A missing user leaves that name NULL instead of dropping
            // the task row.
            sql.AppendLine("select a.*,a11.UserName as PlanUserName,a21.UserName as ReformUserName,a24.UserName as RecheckUserName,a25.UserName as CreateUserName,a27.UserName as UpdateUserName from Quality_QualityTask a with(nolock) ");
            sql.AppendLine("          left join System_Users a11 with(nolock) on a.PlanUserID=a11.UserID ");
            sql.AppendLine("          left join System_Users a21 with(nolock) on a.ReformUserID=a21.UserID ");
            sql.AppendLine("          left join System_Users a24 with(nolock) on a.RecheckUserID=a24.UserID ");
            sql.AppendLine("          left join System_Users a25 with(nolock) on a.CreateUserID=a25.UserID ");
            sql.AppendLine("          left join System_Users a27 with(nolock) on a.UpdateUserID=a27.UserID ");
            // id is a long appended as digits. A missing id yields an empty table rather than an
            // error at this point.
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        #endregion

        #region 数据转换
        /// <summary>
        /// 将 DataRow 转换为 Entity
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>转换后的 Entity</returns>
        private QualityTaskEntity ConvertEntity(DataRow dr)
        {
            QualityTaskEntity qualityTask = new QualityTaskEntity();
            // DBNull.ToString() returns an empty string, so each NULL column leaves the matching
            // entity property at its default instead of being parsed.
            if (dr["ID"].ToString() != "")
            {
                qualityTask.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["SchduleID"].ToString() != "")
            {
                qualityTask.SchduleID = Int64.Parse(dr["SchduleID"].ToString());
            }
            if (dr["ItemID"].ToString() != "")
            {
                qualityTask.ItemID = Int64.Parse(dr["ItemID"].ToString());
            }
            if (dr["FrequencyID"].ToString() != "")
            {
                qualityTask.FrequencyID = Int64.Parse(dr["FrequencyID"].ToString());
            }
            // KeyCode is copied without a check, so a NULL becomes "" rather than null.
            qualityTask.KeyCode = dr["KeyCode"].ToString();
            if (dr["CycleCount"].ToString() != "")
            {
                qualityTask.CycleCount = Int32.Parse(dr["CycleCount"].ToString());
            }
            if (dr["CycleType"].ToString() != "")
            {
                qualityTask.CycleType = Int32.Parse(dr["CycleType"].ToString());
            }
            if (dr["CycleValue"].ToString() != "")
            {
                qualityTask.CycleValue = Int32.Parse(dr["CycleValue"].ToString());
            }
            if (dr["ItemCount"].ToString() != "")
            {
                qualityTask.ItemCount = Int32.Parse(dr["ItemCount"].ToString());
            }
            if (dr["PlanStartDate"].ToString() != "")
            {
                // Dates and decimals pass through ToString() and back through Parse, so both steps
                // use the current culture for the format.
                qualityTask.PlanStartDate = DateTime.Parse(dr["PlanStartDate"].ToString());
            }
            if (dr["PlanEndDate"].ToString() != "")
            {
                qualityTask.PlanEndDate = DateTime.Parse(dr["PlanEndDate"].ToString());
            }
            if (dr["PlanUserID"].ToString() != "")
            {
                qualityTask.PlanUserID = Int64.Parse(dr["PlanUserID"].ToString());
            }
            // PlanUserName is read without Columns.Contains, so every table passed here must have
            // that column. Get supplies it through its join.
            qualityTask.PlanUserName = dr["PlanUserName"].ToString();
            if (dr["IsChecked"].ToString() != "")
            {
                // The TinyInt flag and status columns are parsed as Byte, which covers their full
                // 0–255 range.
                qualityTask.IsChecked = Byte.Parse(dr["IsChecked"].ToString());
            }
            if (dr["CheckStart"].ToString() != "")
            {
                qualityTask.CheckStart = DateTime.Parse(dr["CheckStart"].ToString());
            }
            if (dr["CheckEnd"].ToString() != "")
            {
                qualityTask.CheckEnd = DateTime.Parse(dr["CheckEnd"].ToString());
            }
            if (dr["CheckCount"].ToString() != "")
            {
                qualityTask.CheckCount = Int32.Parse(dr["CheckCount"].ToString());
            }
            if (dr["NoPassCount"].ToString() != "")
            {
                qualityTask.NoPassCount = Int32.Parse(dr["NoPassCount"].ToString());
            }
            if (dr["PassRate"].ToString() != "")
            {
                qualityTask.PassRate = Decimal.Parse(dr["PassRate"].ToString());
            }
            if (dr["CoverRate"].ToString() != "")
            {
                qualityTask.CoverRate = Decimal.Parse(dr["CoverRate"].ToString());
            }
            if (dr["IsReform"].ToString() != "")
            {
                qualityTask.IsReform = Byte.Parse(dr["IsReform"].ToString());
            }
            if (dr["ReformStatus"].ToString() != "")
            {
                qualityTask.ReformStatus = Byte.Parse(dr["ReformStatus"].ToString());
            }
            if (dr["ReformUserID"].ToString() != "")
            {
                qualityTask.ReformUserID = Int64.Parse(dr["ReformUserID"].ToString());
            }
            if (dr["IsRecheck"].ToString() != "")
            {
                qualityTask.IsRecheck = Byte.Parse(dr["IsRecheck"].ToString());
            }
            if (dr["RecheckStatus"].ToString() != "")
            {
                qualityTask.RecheckStatus = Byte.Parse(dr["RecheckStatus"].ToString());
            }
            if (dr["RecheckUserID"].ToString() != "")
            {
                qualityTask.RecheckUserID = Int64.Parse(dr["RecheckUserID"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                qualityTask.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            if (dr["CreateDate"].ToString() != "")
            {
                qualityTask.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualityTask.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            if (dr["UpdateDate"].ToString() != "")
            {
                qualityTask.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                qualityTask.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
          
            //begin 自动添加需要显示的引用字段
            qualityTask.ItemName = dr.Table.Columns.Contains("ItemName") ? dr["ItemName"].ToString() : "";
            // Like ItemName above, these display fields are filled only when the source table has
            // the column. Otherwise they are set to "", so tables without them can still be
            // mapped.
            qualityTask.ItemCode = dr.Table.Columns.Contains("ItemCode") ? dr["ItemCode"].ToString() : "";
            qualityTask.PositionName = dr.Table.Columns.Contains("PositionName") ? dr["PositionName"].ToString() : "";
            qualityTask.IsCheckedName = dr.Table.Columns.Contains("IsCheckedName") ? dr["IsCheckedName"].ToString() : "";
            //end 自动添加需要显示的引用字段
            return qualityTask;
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 根据特定条件查询
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前查询页</param>
        /// <param name="condition">条件;例：where a=@a</param>
        /// <param name="orderby">排序；例：order by a</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>返回列表</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            // This is the general paging call used by GetListByQuery. It uses the same two-table
            // result contract as GetDetailByQuery.
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_GetByQuery", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// This overload discards the total count for callers that need only the page rows.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }


        /// <summary>
        /// 根据条件查询数据数量
        /// </summary>
        /// <param name="condition">条件;例：where a=@a</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Quality_QualityTask_GetByQueryCount", parameters, ds);
            // Here the count is the first cell of the first result set, since
            // Quality_QualityTask_GetByQueryCount returns no row table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 将主键值列表整理为只含数字的列表
        /// </summary>
        /// <param name="ids">主键值列表如(1,2,3)</param>
        /// <returns>整理后的列表</returns>
        private static string ToIdList(string ids)
        {
            // Each comma-separated piece that parses as a long is kept and rewritten in canonical
            // form. For example, "1, '02',x,-3" becomes "1,2,-3".
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    // Surrounding spaces are trimmed first and then single quotes, so both 5 and
                    // '5' are accepted. Pieces that are empty, non-numeric or outside the long
                    // range are dropped.
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        // value.ToString() writes only the digits and an optional sign, so only
                        // those characters reach the SQL text built by the callers.
                        list.Add(value.ToString());
                    }
                }
            }
            // A null input or one with no numeric pieces gives an empty string, which callers
            // place between the IN parentheses as it is.
            return string.Join(",", list.ToArray());
        }
        #endregion
    }
}
