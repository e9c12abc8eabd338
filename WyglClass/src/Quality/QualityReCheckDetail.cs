/*
 * Stores and reads Quality_QualityReCheckDetail rows. Insert and Update build SQL text from a
 * Hashtable the same way as the re-check header class. Update also appends caller-supplied SQL
 * after its where clause, so both run in one batch. Get reads one row by ID. The private paging
 * and count methods pass their arguments to stored procedures and read the result sets returned.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;

namespace WyglClass.Quality
{
    /// <summary>
    /// 巡检反馈详细
    /// </summary>
    public class QualityReCheckDetail
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht">添加结果的Hashtable，Hashtable的健将插入QualityReCheckDetail表中相应的字段。</param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Column names and values are collected in one pass so their order matches.
            // Empty-string values become Null, and a null value throws on ToString.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            System.Text.StringBuilder sql = new StringBuilder();
            StringBuilder insertKeySql = new StringBuilder();
            StringBuilder insertValueSql = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Spaces are removed from the column name and any ']' is doubled before bracket
                // quoting.
                insertKeySql.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {

                    insertValueSql.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    insertValueSql.Append("Null,");
                }
            }
            if (insertKeySql.Length > 0)
            {
                sql.AppendLine("Insert into Quality_QualityReCheckDetail ");
                sql.AppendLine("(");
                // Cuts the trailing comma from each list; with an empty Hashtable no statement is
                // built and an empty string is sent.
                sql.AppendLine(insertKeySql.ToString().Substring(0, insertKeySql.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(insertValueSql.ToString().Substring(0, insertValueSql.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql.ToString(), null, dt);

            // The row count is checked as well, so a successful call that returns no identity row
            // gives id 0 instead of throwing.
            if (returnCode.Code > 0 && dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returnCode;
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">修改的Hashtable</param>
        /// <param name="id">修改的ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id, string appendSql)
        {
            System.Text.StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sql.AppendLine("Update Quality_QualityReCheckDetail Set");
            // i marks the first assignment so that only later ones get a leading comma.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i++;
                }
                sql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Whitespace-only values become Null; others have single quotes doubled.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string where = string.Empty;
            // The Update header is always present, so the ID filter is always added.
            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);
            }
            // appendSql is added raw after the where clause and runs in the same Execute batch;
            // null adds only a line break.
            sql.AppendLine(appendSql);
            ReturnCode returnCode = DataSource.Execute(sql.ToString());
            return returnCode;
        }

        /// <summary>
        /// 根据ID 返回QualityReCheckDetail的某条记录。
        /// </summary>
        /// <param name="id">记录的id</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {

            System.Text.StringBuilder sql = new StringBuilder();

            // Returns an empty table when no row has this ID.
            sql.AppendLine("select a.* from Quality_QualityReCheckDetail a ");
            sql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 根据条件返回结果
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage is sent as @PageIndex, and the paging arithmetic is left to the
            // procedure; condition and orderby are cut to their declared sizes of 1000 and 250.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Quality_QualityReCheckDetail_GetByQuery", parms, ds);
            // The procedure must return the page as the first result set and a one-row total as
            // the second.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件返回结果
        /// </summary>    
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            // Runs the same procedure and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }


        /// <summary>
        /// 查询返回行数
        /// </summary>
        /// <param name="condition">条件SQL语句</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Quality_QualityReCheckDetail_GetByQueryCount", parms, ds);
            // Reads the count from the first cell of the first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }

}
