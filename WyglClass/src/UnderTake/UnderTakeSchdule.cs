/*
 * Reads and writes schedule rows of the UnderTake_Schdule table through the DataSource helper,
 * either by calling stored procedures with typed parameter lists or by running SQL text built in
 * code. Single-row reads go through the private Get query and then ConvertEntity, which maps a
 * DataRow to an UnderTakeSchduleEntity. Paged reads expect the procedure to return the page rows
 * in its first result table and the total count in its second. The delete methods and UpdateZT
 * first pass their comma-separated id text through SafeIdList, because that text is spliced into
 * IN lists. The Hashtable overloads of Insert and Update take their column names straight from the
 * table's keys, and a plain solution entity with backing fields and get/set properties sits
 * alongside.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using BelleRia;
using BelleRia.Base;

using BelleRia.Ado;
namespace WyglClass.UnderTake
{
    /// <summary>
    /// 实体类UnderTakeSchdule 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class UnderTakeSchdule
    {

        /// <summary>
        /// 插入一条计划记录
        /// </summary>
        /// <param name="id">如果插入成功，返回新插入的记录id</param>
        public ReturnCode Insert(UnderTakeSchduleEntity underTakeSchdule, out long id)
        {
            // id starts at 0, so callers see 0 whenever the save fails or returns no row.
            id = 0;

            // @ErrMsg is deliberately added first: the failure branch reads it back by position
            // with getParameter(0), so putting any parameter before it would make that branch read
            // the wrong value.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, underTakeSchdule.ID);
            paramList.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, underTakeSchdule.CheckStandardID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakeSchdule.PrecinctID);
            paramList.addParameter("@DepartmentID", SqlDbType.VarChar, 16, underTakeSchdule.DepartmentID);
            paramList.addParameter("@SchduleName", SqlDbType.NVarChar, 50, underTakeSchdule.SchduleName);
            paramList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, underTakeSchdule.CheckLayer);
            paramList.addParameter("@StartDate", SqlDbType.DateTime, 8, underTakeSchdule.StartDate);
            paramList.addParameter("@EndDate", SqlDbType.DateTime, 8, underTakeSchdule.EndDate);
            paramList.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, underTakeSchdule.SchduleMonth);
            paramList.addParameter("@SchduleDate", SqlDbType.DateTime, 8, underTakeSchdule.SchduleDate);
            paramList.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, underTakeSchdule.SchduleUserID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, underTakeSchdule.Remark);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeSchdule.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeSchdule.CreateDate);
            paramList.addParameter("IsCreate", SqlDbType.BigInt, 8, underTakeSchdule.IsCreate);
            paramList.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, underTakeSchdule.SchduleRule);
            paramList.addParameter("@ScheduleScale", SqlDbType.Int, 4, underTakeSchdule.ScheduleScale);

            System.Data.DataTable dt = new DataTable();

            // The procedure fills dt. A positive Code counts as success, and the new id is then
            // read from the first cell of the first row. For example, a result row [1234] gives id
            // = 1234.
            ReturnCode returnValue = DataSource.RunProc(@"UnderTake_Schdule_Save", paramList, dt);
            if (returnValue.Code > 0)
            {
                if (dt.Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
                else
                {
                    id = 0;
                }
            }
            else
            {
                // Only codes at or below -9010 replace Summary with the procedure's @ErrMsg text.
                // A code of -5 keeps whatever Summary DataSource set, while -9010 or -9500 replace
                // it.
                if (!(returnValue.Code > -9010))
                    returnValue.Summary = paramList.getParameter(0).Value.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// 更新一条计划记录
        /// </summary>
        public ReturnCode Update(UnderTakeSchduleEntity underTakeSchdule)
        {
            // Unlike Insert, this writes with a direct UPDATE statement and sends no PrecinctID,
            // CreateUserID or CreateDate, so those columns keep their stored values.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, underTakeSchdule.ID);
            paramList.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, underTakeSchdule.CheckStandardID);
            paramList.addParameter("@DepartmentID", SqlDbType.VarChar, 16, underTakeSchdule.DepartmentID);
            paramList.addParameter("@SchduleName", SqlDbType.NVarChar, 50, underTakeSchdule.SchduleName);
            paramList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, underTakeSchdule.CheckLayer);
            paramList.addParameter("@StartDate", SqlDbType.DateTime, 8, underTakeSchdule.StartDate);
            paramList.addParameter("@EndDate", SqlDbType.DateTime, 8, underTakeSchdule.EndDate);
            paramList.addParameter("@SchduleMonth", SqlDbType.DateTime, 8, underTakeSchdule.SchduleMonth);
            paramList.addParameter("@SchduleDate", SqlDbType.DateTime, 8, underTakeSchdule.SchduleDate);
            paramList.addParameter("@SchduleUserID", SqlDbType.BigInt, 8, underTakeSchdule.SchduleUserID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, underTakeSchdule.Remark);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeSchdule.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeSchdule.UpdateDate);
            paramList.addParameter("@IsCreate", SqlDbType.BigInt, 8, underTakeSchdule.IsCreate);
            paramList.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, underTakeSchdule.SchduleRule);
            paramList.addParameter("@ScheduleScale", SqlDbType.Int, 4, underTakeSchdule.ScheduleScale);

            StringBuilder sqlText = new StringBuilder();
            // Every listed column is overwritten from the entity. A caller changing one field
            // should therefore start from a fully loaded entity, for example from GetEntity, or
            // other columns are written with whatever the entity holds.
            sqlText.AppendLine("Update UnderTake_Schdule set CheckStandardID=@CheckStandardID,DepartmentID=@DepartmentID,SchduleName=@SchduleName,CheckLayer=@CheckLayer,StartDate=@StartDate,EndDate=@EndDate,SchduleMonth=@SchduleMonth,SchduleDate=@SchduleDate,SchduleUserID=@SchduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,IsCreate=@IsCreate,SchduleRule=@SchduleRule,ScheduleScale=@ScheduleScale ");
            sqlText.AppendLine("where ID=@ID");

            ReturnCode returnValue = DataSource.Execute(sqlText.ToString(), paramList);
            return returnValue;

        }
        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="ids"></param>
        public ReturnCode Delete(string ids)
        {
            // The whole batch is refused when any listed schedule still has rows in
            // UnderTake_Plan. In that case the method returns Code -1 with a message and deletes
            // nothing.
            ReturnCode returnCode = new ReturnCode();
            // Sanitizing comes first because ids is concatenated into both IN lists below. For
            // example, "12, '34',abc" becomes "12,34".
            ids = SafeIdList(ids);

            string sqlText = "select count(1) from UnderTake_Plan with(nolock) where SchduleID in (" + ids + ")";
            System.Data.DataSet ds = new DataSet();
            DataSource.Query(sqlText, ds);

            // The COUNT query yields one row with one cell, and that cell is read here.
            int count = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

            // When the count is 0, schedule-user links are deleted before the schedule rows in one
            // batch. This way no UnderTake_SchduleUser row is left pointing at a removed schedule.
            if (count > 0)
            {
                returnCode.Code = -1;
                returnCode.Message = "要删除的计划还存在查验记录";
            }
            else
                returnCode = DataSource.Execute("Delete from UnderTake_SchduleUser  where SchduleID in(" + ids + ");Delete from UnderTake_Schdule where id in(" + ids + ");", null);

            return returnCode;
        }

        public ReturnCode DeleteAll(string ids)
        {
            // Unlike Delete, this removes dependents without checking them. Plan details go first,
            // then plans, tasks, schedule-user links and finally the schedules. The details must
            // go before their plans, because the subquery finds them through
            // UnderTake_Plan.SchduleID and would match nothing once the plans were deleted.
            ReturnCode returnCode = new ReturnCode();
            ids = SafeIdList(ids);
            returnCode = DataSource.Execute("Delete from UnderTake_PlanDetail where PlanID in (select ID from UnderTake_Plan with(nolock) where SchduleID in(" + ids + "));Delete from UnderTake_Plan where SchduleID in(" + ids + ");Delete from UnderTake_Task where SchduleID in(" + ids + ");Delete from UnderTake_SchduleUser where SchduleID in(" + ids + ");Delete from UnderTake_Schdule where id in(" + ids + ");", null);

            return returnCode;
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode Delete(long id)
        {
            // Reuses the string overload, so a single id goes through the same sanitizing and
            // plan-count check. For example, 42 becomes "42".
            return Delete(id.ToString());


        }

        /// <summary>
        /// 更新状态为已拆分
        /// </summary>
        /// <param name="ids"></param>
        public ReturnCode UpdateZT(string ids)
        {
            // Sets IsCreate to 1 for every sanitized id in one statement. This is the same column
            // that Insert and Update write from the entity's IsCreate.
            ReturnCode returnCode = new ReturnCode();
            ids = SafeIdList(ids);
            string sqlText = "update UnderTake_Schdule set IsCreate=1 where ID in (" + ids + ")";
            returnCode = DataSource.Execute(sqlText, null);

            return returnCode;
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public UnderTakeSchduleEntity GetEntity(long id)
        {
            // Uses the first row of Get's result, so the id must exist. With no matching row,
            // Rows[0] throws instead of returning null.
            System.Data.DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        public List<UnderTakeSchduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Maps every row of the requested page. totalCount is the procedure's count across all
            // pages, not the length of this list.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<UnderTakeSchduleEntity> cs = new List<UnderTakeSchduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                UnderTakeSchduleEntity c = ConvertEntity(dr);
                cs.Add(c);
            }
            return cs;
        }

        /// <summary>
        /// 通过监管计划批量插入
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Each key becomes a bracketed column name and each value a quoted literal, with
            // empty-string values written as SQL Null. Columns and values come from the same
            // enumeration, so they stay aligned even though Hashtable order is unspecified. For
            // example, {SchduleName:"A", Remark:""} yields ([SchduleName],[Remark]) values
            // ('A',Null) in some order.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sqlInsertColumn = new StringBuilder();
            StringBuilder sqlInsertColumnValue = new StringBuilder();
            StringBuilder sql = new StringBuilder();
            while (ide.MoveNext())
            {
                // Spaces are stripped from each key and any "]" is doubled, so a key cannot close
                // its bracket early. CStrToSqlStr is applied to keys and values alike.
                sqlInsertColumn.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Every value must be non-null, since ToString is called on each one.
                if (!ide.Value.ToString().Equals(""))
                {
                    sqlInsertColumnValue.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    sqlInsertColumnValue.Append("Null,");
                }
            }
            // The loop leaves a trailing comma on both lists, and Substring cuts it off before
            // each list is written.
            if (sqlInsertColumn.Length > 0)
            {
                sql.AppendLine("Insert into UnderTake_Schdule ");
                sql.AppendLine("(");
                sql.AppendLine(sqlInsertColumn.ToString().Substring(0, sqlInsertColumn.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(sqlInsertColumnValue.ToString().Substring(0, sqlInsertColumnValue.ToString().Length - 1));
                sql.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity value created by this insert in the same
                // batch. That value becomes id, and id stays 0 if no row comes back.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnValue = DataSource.Query(sql.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnValue;
        }

        /// <summary>
        ///  通过监管计划批量插入更新
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            // n only records whether the first pair has been written, so a comma goes before every
            // pair after the first. For example, keys A="x" and B="" give Set [A]='x',[B]=Null.
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            sql.AppendLine("Update UnderTake_Schdule Set");
            int n = 1;
            while (ide.MoveNext())
            {
                if (n > 1)
                    sql.Append(",");
                else
                    n++;
                sql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is blank after trimming becomes Null here, whereas Insert turns
                // only an exactly empty string into Null. Single quotes inside values are doubled.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            if (sql.Length > 0)
            {
                // id is a long, so appending it yields only digits and at most a minus sign.
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnValue = DataSource.Execute(sql.ToString(), null);
            return returnValue;
        }


        public ReturnCode Copy(long id, long year)
        {
            // Passes the source schedule id, the target year and the value of SystemUsers.UserID
            // to UnderTake_Schdule_Copy. The copying itself happens in that procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@FromSchduleID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@Year", SqlDbType.BigInt, 8, year);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode returnValue = DataSource.RunProc(@"UnderTake_Schdule_Copy ", paramList);
            return returnValue;

        }


        /// <summary>
        /// 无人巡视提醒
        /// </summary>
        public DataTable GetNoneUserWarnByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Uses the same paging contract as GetByQuery, but against the warning procedure: the
            // rows are in table 0 and the total is in the first cell of table 1. The raw table is
            // returned without being mapped to entities.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode returnValue = DataSource.RunProc(@"UnderTake_Schdule_GetNoneUserWarnByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 自动生成任务
        /// </summary>
        /// <param name="SchduleIDs"></param>
        public ReturnCode GenerateTask(string SchduleIDs)
        {
            // The whole id list is passed as one VarChar text parameter of size 0. This differs
            // from the delete methods, which split and check the list in code.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@SchduleIDs", SqlDbType.VarChar, 0, SchduleIDs);
            ReturnCode returnValue = DataSource.RunProc(@"UnderTake_Task_AutoGenerate", paramList);
            return returnValue;
        }

        #region 核心管理模式 2015-7-9
        /// <summary>
        /// 获取核心管理模式
        /// </summary>
        public DataTable GetHXMode()
        {
            // Returns the matching System_ParamValue rows. An empty table means no such setting
            // row exists, so callers can test Rows.Count.
            string sql = "select * from System_ParamValue with(nolock) where ParamTypeID='30551210' and ParamValueID=1 and ParamValue='1'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }
        #endregion
        #region 私有方法
        /// <summary>
        ///  通过查询语句得到任务相关数据集
        /// </summary>
        private DataTable Get(long id)
        {
            // Left joins keep the schedule row even when its house, department, users or standard
            // are missing. The joined name columns are then DBNull, which ConvertEntity turns into
            // empty strings.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select a.*,a2.DepartmentName as DepartmentName,a9.UserName as SchduleUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,b.HouseName,c.Name StandardName from UnderTake_Schdule a with(nolock) ");
            sql.AppendLine("          left join CRM_HouseInfo b with(nolock) on A.PrecinctID=b.ID ");
            sql.AppendLine("          left join System_Department a2 with(nolock) on a.DepartmentID=a2.DepartmentID ");
            sql.AppendLine("          left join System_Users a9 with(nolock) on a.SchduleUserID=a9.UserID ");
            sql.AppendLine("          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            sql.AppendLine("          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            sql.AppendLine("          left join UnderTake_CheckStandard c with(nolock) on c.ID=A.StandardID ");
            // id is a long, so concatenating it into the WHERE clause yields only digits.
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        private UnderTakeSchduleEntity ConvertEntity(DataRow dr)
        {
            // Numeric and date columns are parsed only when their text is non-empty, so a DBNull
            // cell leaves the entity's default in place. String columns are copied directly, with
            // DBNull becoming "".
            UnderTakeSchduleEntity underTakeSchdule = new UnderTakeSchduleEntity();
            if (dr["ID"].ToString() != "")
            {
                underTakeSchdule.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckStandardID"].ToString() != "")
            {
                underTakeSchdule.CheckStandardID = long.Parse(dr["CheckStandardID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                underTakeSchdule.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            // DepartmentName, SchduleUserName, CreateUserName and UpdateUserName are read without
            // a column check. The row must therefore carry them, as Get's joins do, or the indexer
            // throws ArgumentException.
            underTakeSchdule.DepartmentID = dr["DepartmentID"].ToString();
            underTakeSchdule.DepartmentName = dr["DepartmentName"].ToString();
            underTakeSchdule.SchduleName = dr["SchduleName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                underTakeSchdule.CheckLayer = byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["StartDate"].ToString() != "")
            {
                underTakeSchdule.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                underTakeSchdule.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["SchduleMonth"].ToString() != "")
            {
                underTakeSchdule.SchduleMonth = DateTime.Parse(dr["SchduleMonth"].ToString());
            }
            if (dr["SchduleDate"].ToString() != "")
            {
                underTakeSchdule.SchduleDate = DateTime.Parse(dr["SchduleDate"].ToString());
            }
            if (dr["SchduleUserID"].ToString() != "")
            {
                underTakeSchdule.SchduleUserID = long.Parse(dr["SchduleUserID"].ToString());
            }
            underTakeSchdule.SchduleUserName = dr["SchduleUserName"].ToString();
            underTakeSchdule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                underTakeSchdule.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            underTakeSchdule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                underTakeSchdule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                underTakeSchdule.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            underTakeSchdule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                underTakeSchdule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // HouseName and StandardName are read only when the result has those columns. A
            // DataRow cell holds DBNull rather than null, so a DBNull value passes the null test
            // and is stored as "".
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"] != null)
            {
                underTakeSchdule.HouseName = dr["HouseName"].ToString();
            }
            if (dr.Table.Columns.Contains("StandardName") && dr["StandardName"] != null)
            {
                underTakeSchdule.StandardName = dr["StandardName"].ToString();
            }

            if (dr["IsCreate"].ToString() != "")
            {
                underTakeSchdule.IsCreate = Byte.Parse(dr["IsCreate"].ToString());
            }
            underTakeSchdule.SchduleRule = dr["SchduleRule"].ToString();
            // Like the other numeric columns, ScheduleScale is parsed only when its text is
            // non-empty.
            if (dr["ScheduleScale"] != null && dr["ScheduleScale"].ToString()!="")
            {
                underTakeSchdule.ScheduleScale = int.Parse(dr["ScheduleScale"].ToString());
            }
            // ScheduleScaleName is optional in the same way as HouseName, and rows without that
            // column leave it unset.
            if (dr.Table.Columns.Contains("ScheduleScaleName"))
            {
                underTakeSchdule.ScheduleScaleName = dr["ScheduleScaleName"].ToString();
            }
            
            return underTakeSchdule;
        }
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode returnValue = DataSource.RunProc(@"UnderTake_Schdule_GetByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// This overload serves callers that do not need the total, and it discards the count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 只保留数字形式的ID，用逗号连接
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Each piece is trimmed of spaces and then of single quotes, and it is kept only if it
            // parses as a long. Kept pieces are rewritten from the parsed value. For example, "
            // 007,'5', x" gives "7,5", and null or all-invalid input gives "".
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim().Trim('\''), out value))
                        list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }


        #endregion
    }

    /// <summary>
    /// 实体类UnderTakeSolution 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class UnderTakeSolutionEntity
    {
        #region Model
        /// <summary>
        /// These are backing fields for the properties below. The parameterless constructor leaves
        /// them at their defaults: 0, null, or DateTime.MinValue.
        /// </summary>
        private long _ID;
        private string _SolutionName;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        public UnderTakeSolutionEntity()
        { }
        /// <summary>
        /// Sets every backing field in one call, taking the arguments in the same order as the
        /// fields are declared.
        /// </summary>
        public UnderTakeSolutionEntity(
            long iD,
            string solutionName,
            long createUserID,
            string createUserName,
            DateTime createDate,
            long updateUserID,
            string updateUserName,
            DateTime updateDate)
        {
            _ID = iD;
            _SolutionName = solutionName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }

        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        public string SolutionName
        {
            set { _SolutionName = value; }
            get { return _SolutionName; }
        }
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        #endregion Model

    }
}
