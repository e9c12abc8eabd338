/*
 * Stores and queries check standards in Quality_QualityCheckStandard. The SQL is built as text
 * from hashtables, id lists and condition and order fragments supplied by the caller. Insert and
 * Update turn each hashtable entry into a bracketed column and a quoted value, writing empty
 * values as NULL. Delete refuses when quality records, plan details, schedules or annual schedules
 * refer to the standards. Otherwise it removes frequency, point, user, problem and item rows and
 * then the standards, all in one batch. The query methods page with ROW_NUMBER over an order the
 * caller picks. Item listing and copying go through stored procedures.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
namespace WyglClass.Quality
{
    public class QualityCheckStandard
    {
        /// <summary>
        /// 插入方法
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Each key and its value come from the same enumerator step, so the column list and
            // the value list stay aligned whatever order the Hashtable yields.
            IDictionaryEnumerator em = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbSql2 = new StringBuilder();
            StringBuilder sbSqlValue = new StringBuilder();
            while (em.MoveNext())
            {
                // Key "Name" becomes "[Name],". Spaces are stripped and "]" is doubled, so the key
                // cannot close the bracket early.
                sbSql2.Append("[" + PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes NULL here. Update trims first, so a value
                // of spaces is stored by Insert but written as NULL by Update.
                if (!em.Value.ToString().Equals(""))
                {
                    sbSqlValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                }
                else
                {
                    sbSqlValue.Append("Null,");
                }
            }
            if (sbSql2.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityCheckStandard ");
                sbSql.AppendLine("(");
                // Substring removes the trailing comma left by the loop. The values list is
                // trimmed the same way below.
                sbSql.AppendLine(sbSql2.ToString().Substring(0, sbSql2.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbSqlValue.ToString().Substring(0, sbSqlValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // Run in the same batch, so SCOPE_IDENTITY returns the ID of the row just
                // inserted.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null,dt);
            // id is 0 when the query returns no row, for example when the hashtable was empty and
            // no SQL text was built.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改方法
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder Builder = new StringBuilder();
            IDictionaryEnumerator em = ht.GetEnumerator();
            Builder.AppendLine("Update Quality_QualityCheckStandard Set");
            int I = 1;
            while (em.MoveNext())
            {
                if (I > 1)
                {
                    Builder.Append(",");
                }
                else
                {
                    I++;
                }
                Builder.Append("[" + em.Key.ToString().Replace("]", "]]") + "]=");
                if (!em.Value.ToString().Trim().Equals(""))
                {
                    // The untrimmed value is written, with single quotes doubled.
                    Builder.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    Builder.Append("Null");
                }
            }
            if (Builder.Length > 0)
            {
                // The "Update ... Set" header makes Builder non-empty, so the ID filter is always
                // appended.
                Builder.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(Builder.ToString(), null);
            return rc;
        }


        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // ids is reduced to numeric values first, so every IN list below holds only digits and
            // commas.
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            DataSource.Query(@" select count(*) from Quality_QualityRecord a with(nolock) where a.QualityCheckStandardID IN(" + ids + ")",null, dt);
            // Each check reads the single count cell as text, and any count other than "0" returns
            // code -99 without deleting anything.
            if (dt.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的检查记录信息！";
                return rc;
            }

            DataTable dt2 = new DataTable();
            // Plan details are linked through the standard's items, not to the standard directly.
            DataSource.Query(@" select count(1) from Quality_QualityPlanDetail a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")",null, dt2);
            if (dt2.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的检查记录信息！";
                return rc;
            }

            DataTable dt3 = new DataTable();
            DataSource.Query(@" select count(*) from Quality_QualitySchdule  a with(nolock) where a.StandardID IN(" + ids + ")",null, dt3);
            if (dt3.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的品质检查计划信息！";
                return rc;
            }


            DataTable dt4 = new DataTable();
            DataSource.Query(@" select count(*) from Quality_QualityRecordSchedule a with(nolock) where a.StandardID IN(" + ids + ")", null, dt4);
            if (dt4.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该记录已经存在关联的年度核查计划信息！";
                return rc;
            }

            DataTable dt5 = new DataTable();
            // Frequency rows are optional. When none exist, no delete statement is added for them.
            DataSource.Query(@" select count(1) from Quality_QualityFrequency a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")", null, dt5);
            string delFrequency = "";
            if (dt5.Rows[0][0].ToString() != "0")
            {
                delFrequency = @"delete Quality_QualityFrequency from Quality_QualityFrequency a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ");";
            }

            DataTable dt6 = new DataTable();
            DataSource.Query("select count(1) from Quality_QualityPointItem a with(nolock) left join Quality_QualityCheckStandardItem b with(nolock) on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")", null, dt6);
            string delPoint = "";
            if (dt6.Rows[0][0].ToString() != "0")
            {
                // A setting value of "1" removes only the point items. Any other value also
                // deletes every point that no remaining point item refers to.
                var sqlParamValue = new SystemParamValue().getParamValue("30551210", "1");
                if (sqlParamValue == "1")
                {
                    delPoint = @"delete Quality_QualityPointItem from Quality_QualityPointItem a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ")";
                }
                else
                {
                    delPoint = @"delete Quality_QualityPointItem from Quality_QualityPointItem a left join Quality_QualityCheckStandardItem b on b.ID=a.ItemID where b.QualityCheckStandardID IN(" + ids + ");delete Quality_QualityPoint where ID not in (select PointID from Quality_QualityPointItem)";
                }
            }

            // One batch deletes dependants before their parents: frequencies and point items,
            // standard users, problem items, then the items, then the standards.
            rc = DataSource.Execute(@delFrequency + delPoint + @" delete Quality_QualityStandardUser where StandardID in (" + ids + ");delete from Quality_QualityProblemItem where ItemID  in (select ID from	Quality_QualityCheckStandardItem  A WHERE A.QualityCheckStandardID IN ("+ids+"));Delete from Quality_QualityCheckStandardItem where QualityCheckStandardID IN(" + ids + ")  ;Delete from Quality_QualityCheckStandard where id in(" + ids + ")",null);
            return rc;
        }

        /// <summary>
        /// Splits on commas, trims whitespace and single quotes, and keeps only parts that parse as
        /// long. For example "'12', 7,x" becomes "12,7". Null or empty input is returned unchanged.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids)) return ids;
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (list.Length > 0) list.Append(",");
                    list.Append(value);
                }
            }
            return list.ToString();
        }

        /// <summary>
        /// Repeats the quality-record check with a wording about check categories, then delegates
        /// to the string overload, which runs the full set of checks again.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            DataSource.Query(@" select count(*) from Quality_QualityRecord a with(nolock) where a.QualityCheckStandardID IN(" + id + ")", null, dt);
            if (dt.Rows[0][0].ToString() != "0")
            {
                rc.Code = -99;
                rc.Summary = "该检查分类已经存在检查记录，不能删除！";
                return rc;
            }
            rc = Delete(id.ToString());
            return rc;
        }

        /// <summary>
        /// 分页查询方法
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount, string userID)
        {
            // The ORDER BY text is inserted as given. The default refers to alias A, the standard
            // table.
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sqlComm = new StringBuilder();
            sqlComm.AppendLine("CREATE TABLE #templateTable(");
            sqlComm.AppendLine(" ID	BIGINT,");
            sqlComm.AppendLine(" ParentID BIGINT");
            sqlComm.AppendLine(" )");
            sqlComm.AppendLine(";WITH cte AS");
            sqlComm.AppendLine(" (");
            // The recursive CTE starts from the houses bound to the user's operator code and
            // climbs ParentID links to every ancestor. These rows fill the temp table that limits
            // which precincts the user can see.
            sqlComm.AppendLine(" SELECT ID,ParentID,ResKind FROM dbo.CRM_HouseInfo  with (nolock) WHERE ID IN(");
            sqlComm.AppendLine(" select HouseID from CRM_OperatorHouse  with (nolock) where OperatorCode = '" + (userID ?? "").Replace("'", "''") + "'");
            sqlComm.AppendLine(" )");
            sqlComm.AppendLine(" UNION ALL");
            sqlComm.AppendLine(" SELECT b.ID,b.ParentID,b.ResKind FROM dbo.CRM_HouseInfo b  with (nolock) ");
            sqlComm.AppendLine(" INNER JOIN cte c ON b.ID = c.ParentID");
            sqlComm.AppendLine(" )");
            sqlComm.AppendLine(" INSERT INTO #templateTable");
            sqlComm.AppendLine(" select * from (");
            // Adds a single 0/0 row whenever CRM_HouseInfo has any rows, so standards with
            // PrecinctID 0 also pass the inner join.
            sqlComm.AppendLine(" select distinct 0 as ID,0 as ParentID from dbo.CRM_HouseInfo");
            sqlComm.AppendLine(" UNION ALL");
            sqlComm.AppendLine(" select ID,ParentID from cte)t");

            sqlComm.AppendLine(" select * from ");
            sqlComm.AppendLine("(");
            sqlComm.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sqlComm.AppendLine("         a.*,b.ClassName QualityClassName,c.UserName CreateUserName,h.HouseName");
            sqlComm.AppendLine("     from Quality_QualityCheckStandard a with(nolock)");
            sqlComm.AppendLine("         left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            sqlComm.AppendLine("         left join System_Users c with(nolock) on c.UserID=a.CreateUserID ");
            sqlComm.AppendLine("         left join Crm_HouseInfo h with(nolock) on h.ID=a.PrecinctID ");
            sqlComm.AppendLine(" inner join #templateTable on #templateTable.ID=a.PrecinctID ");
            sqlComm.AppendLine("     where 1=1 " + condition);
            sqlComm.AppendLine(") mail");
            // currentPage counts from 0. With pageSize 20 and currentPage 2 this selects rows 41
            // through 60.
            sqlComm.AppendLine(" where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sqlComm.AppendLine("");

            // The count uses the same filter but does not join Crm_HouseInfo. A condition may use
            // aliases a, b and c, but not h.
            sqlComm.AppendLine("select COUNT(*) from Quality_QualityCheckStandard a with(nolock)");
            sqlComm.AppendLine("         left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            sqlComm.AppendLine("         left join System_Users c with(nolock) on c.UserID=a.CreateUserID ");
            sqlComm.AppendLine(" inner join #templateTable on #templateTable.ID=a.PrecinctID ");
            sqlComm.AppendLine(" where 1=1 " + condition);
            // The temp table is dropped at the end of the same batch, after both queries have used
            // it.
            sqlComm.AppendLine(" DROP TABLE #templateTable");

            DataSet ds = new DataSet();
            DataSource.Query(sqlComm.ToString(), ds);
            totalCount = 0;
            // Table 0 is the page and table 1 is the count. totalCount stays 0 when no count row
            // comes back.
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0) totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Has no precinct filter and no count. Pair it with GetByQueryCount and the same
        /// condition, which may only use aliases a and b.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sqlComm = new StringBuilder();
            sqlComm.AppendLine("select * from ");
            sqlComm.AppendLine("(");
            sqlComm.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sqlComm.AppendLine("         a.*,b.ClassName QualityClassName");
            sqlComm.AppendLine("     from Quality_QualityCheckStandard a with(nolock)");
            sqlComm.AppendLine("         left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            sqlComm.AppendLine("     where 1=1 " + condition);
            sqlComm.AppendLine(") mail");
            sqlComm.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sqlComm.AppendLine("");

            DataSet ds = new DataSet();
            DataSource.Query(sqlComm.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Uses the same joins and filter as the overload above, so the total matches its pages.
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sqlComm = new StringBuilder();
            sqlComm.AppendLine("select COUNT(*) from Quality_QualityCheckStandard a with(nolock)");
            sqlComm.AppendLine("         left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID ");
            sqlComm.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sqlComm.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 查询方法
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // The self-join on StandardMasterID supplies the master standard's name. An unknown id
            // returns an empty table.
            DataSource.Query("select a.*,b.ClassName as QualityClassName,a1.Name MasterName,h.HouseName from Quality_QualityCheckStandard a with(nolock)   left join Quality_QualityCheckStandard a1 with(nolock) on a.StandardMasterID=a1.ID  left join Crm_HouseInfo h with(nolock) on h.ID=a.PrecinctID  left join Quality_QualityClass b with(nolock) on a.QualityClassID=b.ID where a.Id=" + id,null, dt);
            return dt;
        }

        /// <summary>
        /// The table has no alias here, so the condition must use bare column names. The result is
        /// 0 when no row comes back.
        /// </summary>
        public int GetSameSum(string condition)
        {
            int total = 0;
            string strSQL = @"select count(1) from Quality_QualityCheckStandard with(nolock) where 1=1 " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(strSQL,null, dt);
            if (dt != null && dt.Rows.Count > 0)
                total = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return total;
        }


        /// <summary>
        /// 查询检查项目
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby,

            out int totalCount)
        {

            // The page index, size, condition and ordering are passed to the procedure as
            // parameters, with the condition limited to 1000 characters and the ordering to 250.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", System.Data.SqlDbType.BigInt, 8, currentPage);
            pl.addParameter("@PageSize", System.Data.SqlDbType.BigInt, 8, pageSize);
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandardItem_GetByQuery", pl, ds);
            totalCount = 0;
            // As in GetByQuery, the procedure's second result set holds the total count.
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0) totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public  ReturnCode Copy(long id)
        {
            // Passes the source standard and the current user's ID. The copying itself happens in
            // the stored procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@FromStandardID", System.Data.SqlDbType.BigInt, 8, id);
            pl.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Quality_QualityCheckStandard_Copy", pl);
            return rc;
        }
    }
}
