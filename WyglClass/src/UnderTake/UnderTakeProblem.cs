/*
 * Reads and writes rows of the UnderTake_Problem table and runs reporting stored procedures
 * through DataSource. The entity-based insert and update bind typed parameters, while the
 * Hashtable overloads write each key as a column name and each value as a literal in the SQL text.
 * Reads go through Get or the paging procedure, and ConvertEntity maps every returned DataRow to
 * an UnderTakeProblemEntity. Batch deletes first pass the comma-separated id string through
 * ToIdList, which keeps only the pieces that parse as long. Report methods pass their filter
 * strings to named procedures and hand back the filled DataTable or DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Holds no state: each call builds its own parameter list and SQL text, so one instance can
    /// serve any number of calls.
    /// </summary>
    public class UnderTakeProblem
    {
        #region 问题
        #region 增加
        /// <summary>
        /// 增加问题
        /// </summary>
        public ReturnCode Insert(UnderTakeProblemEntity underTakeProblem, out long id)
        {
            // ID is not bound because the insert leaves it to the table and reads it back below.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProblemName", SqlDbType.NVarChar, 500, underTakeProblem.ProblemName);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeProblem.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeProblem.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeProblem.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeProblem.UpdateDate);

            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendLine("Insert into UnderTake_Problem(ProblemName,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sbSql.AppendLine("     values(@ProblemName,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY in the same batch returns the identity created by this insert, so the
            // query yields one row whose only column is the new ID.
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), pl, dt);
            // id is an out parameter and must be set on every path, and 0 marks that no identity
            // row came back.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion

        #region 编辑
        /// <summary>
        /// 编辑问题
        /// </summary>
        public ReturnCode Update(UnderTakeProblemEntity underTakeProblem)
        {
            // Every column is bound, including the creation fields, so the entity must carry the
            // original CreateUserID and CreateDate or the stored values are overwritten.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, underTakeProblem.ID);
            pl.addParameter("@ProblemName", SqlDbType.NVarChar, 500, underTakeProblem.ProblemName);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeProblem.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeProblem.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeProblem.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeProblem.UpdateDate);
           
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendLine("Update UnderTake_Problem set ProblemName=@ProblemName,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            // Only the row whose ID matches the entity's ID changes, and an ID with no row changes
            // nothing.
            sbSql.AppendLine("where ID=@ID");

            // Execute is used instead of Query because no result set is read back.
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), pl);
            return rc;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除问题（批量）
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // ToIdList drops every piece that is not a whole number, so the input "3, '7',x"
            // becomes "3,7" and the statement ends with in(3,7).
            ReturnCode rct = new ReturnCode();

            rct = DataSource.Execute("Delete from UnderTake_Problem where id in(" + ToIdList(ids) + ")", null);

            return rct;
        }

        /// <summary>
        /// 删除问题
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rct = new ReturnCode();
            // Routes the single id through the string overload, so 42 becomes "42" and the same
            // in-list delete runs.
            rct = Delete(id.ToString());

            return rct;
        }
        #endregion

        #region 其他方法

        public UnderTakeProblemEntity GetEntity(long id)
        {
            // The caller must pass an existing id, because Rows[0] is read without checking the
            // row count.
            DataTable dt = Get(id);
            
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// totalCount is the full number of matches reported by the procedure, not the size of the
        /// returned page.
        /// </summary>
        public List<UnderTakeProblemEntity> GetListByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<UnderTakeProblemEntity> list = new List<UnderTakeProblemEntity>();
            UnderTakeProblemEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        #endregion

        #region 增加一个集合
        /// <summary>
        /// 增加
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Keys and values are appended in the same pass of one enumerator, so the nth column
            // lines up with the nth value whatever order the Hashtable yields.
            ReturnCode rct = new ReturnCode();

            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbSqlKey = new StringBuilder();
            StringBuilder sbSqlValue = new StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // After CStrToSqlStr, spaces are removed from the key and every ] is doubled
                // before the name is wrapped in brackets.
                sbSqlKey.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // An empty string value is written as SQL Null instead of an empty literal, and
                // each entry gets a trailing comma that is cut off below.
                if (!myEnumerator.Value.ToString().Equals(""))
                    sbSqlValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                else
                    sbSqlValue.Append("Null,");
            }
            // Substring(0, Length - 1) removes the last comma from each list, and the length check
            // keeps it from running on an empty list.
            if (sbSqlKey.Length > 0)
            {
                sbSql.AppendLine("Insert into UnderTake_Problem ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbSqlKey.ToString().Substring(0, sbSqlKey.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbSqlValue.ToString().Substring(0, sbSqlValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // Returns the key of the row just inserted, read below as the only cell of the
                // first row.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();

            rct = DataSource.Query(sbSql.ToString(), null,dt);
            // An empty hashtable or a failed insert returns no row, so id is 0 and the caller
            // has to check the ReturnCode.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;

            return rct;
        }
        #endregion

        #region 编辑一个集合
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update UnderTake_Problem Set");
            // i only tells the first pair from later ones: it becomes 2 after the first pair, and
            // a comma goes before each later pair, giving Set[A]='x',[B]=Null.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                    sbSql.Append(",");
                else
                    i++;
                sbSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike the insert, a value of only whitespace is also written as Null, and
                // single quotes are doubled here instead of calling CStrToSqlStr, so O'Neil is
                // written as 'O''Neil'.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                    sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'","''") + "'");
                else
                    sbSql.Append("Null");
            }

            // sbSql is never empty at this point because it starts with the Update line, so the
            // where clause that limits the change to this id is always added.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rct = DataSource.Execute(sbSql.ToString(), null);

            return rct;
        }
        #endregion

        #region 报表打印
        /// <summary>
        /// 保存单项问题
        /// </summary>
        public ReturnCode SaveItemProblem(string saveStr, long ItemID)
        {
            // The whole save string goes in one NVarChar parameter with size -1, and the procedure
            // handles it. ErrMsg is added third, which is why getParameter(2) reads it below.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            pl.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);

            ReturnCode rc = DataSource.RunProc("UnderTake_ProblemItem_SaveBatch", pl);

            // Codes at or below -9010 are treated as errors reported by the procedure. The summary
            // is replaced with the value of the ErrMsg parameter at index 2.
            if (rc.Code <= -9010)
                rc.Summary = pl.getParameter(2).Value.ToString();
            return rc;
        }
        /// <summary>
        /// 删除单项问题
        /// </summary>
        public ReturnCode DeleteItemProblem(string Ids)
        {
            // Deletes from the item table, not from UnderTake_Problem, with ids reduced by
            // ToIdList as in Delete.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("delete from UnderTake_ProblemItem ");
            sbSql.AppendLine("where Id in( " + ToIdList(Ids) + " )");

            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// UnderTakeProblemDetailCountPrint
        /// </summary>
        /// <param name="houseID"></param>
        public DataTable UnderTakeProblemDetailCountPrint(string houseID, string ScheduleID, string StartDate, string EndDate, string CheckUserID, string ReviewUserID, string VerifyUserID, string PositionID, string CheckClassID)
        {
            // Dates and id lists are all passed as strings, and their format is left to the
            // procedure. Only the filled table reaches the caller, and the ReturnCode stays local.
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
            pl.addParameter("@ScheduleID", SqlDbType.VarChar, 2000, ScheduleID);
            pl.addParameter("@StartDate", SqlDbType.VarChar, 50, StartDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
            pl.addParameter("@CheckUserID", SqlDbType.VarChar, 2000, CheckUserID);
            pl.addParameter("@ReviewUserID", SqlDbType.VarChar, 2000, ReviewUserID);
            pl.addParameter("@VerifyUserID", SqlDbType.VarChar, 2000, VerifyUserID);
            pl.addParameter("@PositionID", SqlDbType.VarChar, 2000, PositionID);
            pl.addParameter("@CheckClassID", SqlDbType.VarChar, 2000, CheckClassID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeProblemDetailCountPrint", pl, dt);
            return dt;
        }

         /// <summary>
       /// 台账
       /// </summary>
       public DataTable GetDeskCountByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
       {
           // Uses the same paging parameters as GetByQuery plus the static SystemUsers.UserID, so
           // the rows returned depend on the current user.
           ParameterList pl = new ParameterList();
           pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
           pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
           pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
                     
           pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
           pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

           DataSet ds = new DataSet();
           ReturnCode rc = DataSource.RunProc("UnderTake_ProblemDeskCount", pl,ds);
           // Table 1, row 0, column 0 holds the total match count across all pages, and table 0
           // holds the rows of the requested page.
           totalCount=PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
           return ds.Tables[0];
       }
        /// <summary>
       /// UnderTakeRemainProblemCountPrint
       /// </summary>
       /// <param name="houseID"></param>
       public DataTable UnderTakeRemainProblemCountPrint(string houseID, string StartDate, string EndDate, string CheckUserID, string CheckClassID)
       {
           // Takes a smaller filter set than the detail count report: no schedule, reviewer,
           // verifier or position.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@StartDate", SqlDbType.VarChar, 50, StartDate);
           pl.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
           pl.addParameter("@CheckUserID", SqlDbType.VarChar, 2000, CheckUserID);
           pl.addParameter("@CheckClassID", SqlDbType.VarChar, 2000, CheckClassID);
           DataTable dt = new DataTable();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeRemainProblemCountPrint", pl, dt);
           return dt;
       }
        /// <summary>
       /// UnderTakeProblemDetailReportPrint
       /// </summary>
       /// <param name="houseID"></param>
       public DataSet UnderTakeProblemDetailReportPrint(string houseID, string StartDate, string EndDate, string PositionID, string CheckClassID)
       {
           // Returns the whole DataSet, so every result table the procedure fills is kept for the
           // report.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@StartDate", SqlDbType.VarChar, 50, StartDate);
           pl.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
           pl.addParameter("@PositionID", SqlDbType.VarChar, 2000, PositionID);
           pl.addParameter("@CheckClassID", SqlDbType.VarChar, 2000, CheckClassID);
           DataSet ds = new DataSet();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeProblemDetailReportPrint", pl, ds);
           return ds;
       }
        /// <summary>
       /// UnderTakeProgressReportPrint
       /// </summary>
       public DataSet UnderTakeProgressReportPrint( string StartDate, string EndDate)
       {
           // Only a date range filters this report.
           ParameterList pl = new ParameterList();
           pl.addParameter("@StartDate", SqlDbType.VarChar, 50, StartDate);
           pl.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
           DataSet ds = new DataSet();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeProgressReportPrint", pl, ds);
           return ds;
       }
        /// <summary>
       /// 图表统计报表
       /// </summary>
       /// <param name="houseID"></param>
       public DataSet UnderTakeProblemDetailEchartReport(string houseID, string StartDate, string EndDate, string PositionID, string CheckClassID)
       {
           // Takes the same five filters as UnderTakeProblemDetailReportPrint but runs its own
           // procedure and returns all of its result tables.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@StartDate", SqlDbType.VarChar, 50, StartDate);
           pl.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate);
           pl.addParameter("@PositionID", SqlDbType.VarChar, 2000, PositionID);
           pl.addParameter("@CheckClassID", SqlDbType.VarChar, 2000, CheckClassID);
           DataSet ds = new DataSet();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeProblemDetailEchartReport", pl, ds);
           return ds;
       }

       public DataTable UnderTakeAreaCountPrint(string houseID,string DepartmentID,string ScheduleID)
       {
           // Filters by house, department and schedule, each passed as a VarChar(2000) string, and
           // returns the single table the procedure fills.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@DepartmentID", SqlDbType.VarChar, 2000, DepartmentID);
           pl.addParameter("@ScheduleID", SqlDbType.VarChar, 2000, ScheduleID);
           DataTable dt = new DataTable();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeAreaCountPrint", pl, dt);
           return dt;
       }

       public DataTable UnderTakeFaultCountPrint(string houseID, string DepartmentID, string ScheduleID)
       {
           // Takes the same three filters as UnderTakeAreaCountPrint but runs the fault count
           // procedure.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@DepartmentID", SqlDbType.VarChar, 2000, DepartmentID);
           pl.addParameter("@ScheduleID", SqlDbType.VarChar, 2000, ScheduleID);
           DataTable dt = new DataTable();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeFaultCountPrint", pl, dt);
           return dt;
       }

       public DataTable UnderTakeFaultTypeCountPrint(string houseID, string DepartmentID)
       {
           // Unlike the two methods above, this one takes no schedule filter.
           ParameterList pl = new ParameterList();
           pl.addParameter("@HouseID", SqlDbType.VarChar, 2000, houseID);
           pl.addParameter("@DepartmentID", SqlDbType.VarChar, 2000, DepartmentID);
           DataTable dt = new DataTable();
           ReturnCode rc = DataSource.RunProc("Wygl_UnderTake_UnderTakeFaultTypeCountPrint", pl, dt);
           return dt;
       }
        #endregion

        #endregion

        #region 辅助方法
        /// <summary>
        /// 根据id查询问题信息
        /// </summary>
        /// <param name="id"></param>
        private DataTable Get(long id)
        {
            // id is a long, so only a number is written into the where clause.
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();

            // System_Users is joined twice, once for each user column. The left joins keep the
            // problem row when a user is missing and leave that name null, and WITH(NOLOCK) reads
            // without taking shared locks.
            sbSql.AppendLine("select a.*,a2.UserName as CreateUserName,a4.UserName as UpdateUserName from UnderTake_Problem a WITH(NOLOCK) ");
            sbSql.AppendLine("          left join System_Users a2 WITH(NOLOCK) on a.CreateUserID=a2.UserID ");
            sbSql.AppendLine("          left join System_Users a4 WITH(NOLOCK) on a.UpdateUserID=a4.UserID ");

            sbSql.AppendLine("where a.Id=" + id);

            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 将DataRow转换成实体对象
        /// </summary>
        /// <param name="dr"></param>
        private UnderTakeProblemEntity ConvertEntity(DataRow dr)
        {
            // Empty cells (DBNull gives "" from ToString) leave the entity's defaults, 0 for ids
            // and DateTime.MinValue for dates, while name columns become "". The row must contain
            // the CreateUserName and UpdateUserName columns, as Get's joins supply.
            UnderTakeProblemEntity entity = new UnderTakeProblemEntity();
            if (dr["ID"].ToString() != "")
            {
                entity.ID=long.Parse( dr["ID"].ToString());
            }
            entity.ProblemName = dr["ProblemName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID=long.Parse( dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                // The date goes through ToString and back through DateTime.Parse, both under the
                // current culture.
                entity.CreateDate = DateTime.Parse( dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID=long.Parse( dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse( dr["UpdateDate"].ToString());
            }
            return entity;
        }

        private DataTable GetByQuery(int pageSize,int currentPage,string condition,string orderby,out int totalCount)
        {
            ParameterList pl = new ParameterList();
            // currentPage and pageSize are passed unchanged, so the procedure decides which rows
            // form the page.
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The procedure must return two tables: the page rows first, then a one-cell table
            // holding the total count.
            ReturnCode rc = DataSource.RunProc("UnderTake_Problem_GetByQuery", pl,ds);
            totalCount=PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that only need the page.
            int totalCount = 0;
            return GetByQuery(pageSize,currentPage,condition,orderby,out totalCount);
        }

        /// <summary>
        /// 将逗号分隔的id串整理为纯数字列表
        /// </summary>
        /// <param name="ids"></param>
        private string ToIdList(string ids)
        {
            // Returns "" for null input. Each comma piece is trimmed of spaces and then of single
            // quotes, and only pieces that parse as long are written, joined by commas.
            StringBuilder sb = new StringBuilder();
            if (ids == null)
                return "";
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (sb.Length > 0)
                        sb.Append(",");
                    sb.Append(value);
                }
            }
            return sb.ToString();
        }
        #endregion

    }
}
