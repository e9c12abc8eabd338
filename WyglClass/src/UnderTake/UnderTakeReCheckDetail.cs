/*
 * Builds SQL text for single rows of the UnderTake_ReCheckDetail table: Insert and Update turn a
 * Hashtable of column/value pairs into one statement, and Get reads a row by id. Insert returns
 * the new identity through its out parameter. Update runs any caller-supplied SQL in the same
 * batch after the update. The two private paged queries call the
 * UnderTake_ReCheckDetail_GetByQuery stored procedure, the shorter one forwarding to the longer
 * one and discarding the count.
 */
using System;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;
using System.Collections;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// UnderTakeReCheckDetail类，UnderTake_ReCheckDetail表数据操作类
    /// </summary>
    public class UnderTakeReCheckDetail
    {
        /// <summary>
        /// 新增数据操作
        /// </summary>
        /// <param name="ht">字供数据</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds the same bracketed column list and quoted value list as
            // UnderTakeReCheck.Insert; an exact empty string becomes Null, and the trailing commas
            // are cut off before the statement is assembled.
            IDictionaryEnumerator de = ht.GetEnumerator();
            StringBuilder insertSql = new StringBuilder();
            StringBuilder sbSqlKey = new StringBuilder();
            StringBuilder sbSqlValue = new StringBuilder();

            while (de.MoveNext())
            {
                sbSqlKey.Append("[" + PublicFuction.CStrToSqlStr(de.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!de.Value.ToString().Equals(""))
                {
                    sbSqlValue.Append("'" + PublicFuction.CStrToSqlStr(de.Value.ToString()) + "',");
                }
                else
                {
                    sbSqlValue.Append("Null,");
                }
            }
            if (sbSqlKey.Length > 0)
            {
                insertSql.AppendLine("Insert into UnderTake_ReCheckDetail ");
                insertSql.AppendLine("(");
                insertSql.AppendLine(sbSqlKey.ToString().Substring(0, sbSqlKey.ToString().Length - 1));
                insertSql.AppendLine(")");
                insertSql.AppendLine("values");
                insertSql.AppendLine("(");
                insertSql.AppendLine(sbSqlValue.ToString().Substring(0, sbSqlValue.ToString().Length - 1));
                insertSql.AppendLine(")");
                insertSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(insertSql.ToString(), null, dt);
            // Unlike the recheck insert, this also requires a returned row before reading the
            // identity; otherwise id is 0.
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
        /// 根据ID更新一条记录
        /// </summary>
        /// <param name="ht">字段数据</param>
        /// <param name="id">ID，标识一条记录的唯一性</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Update(Hashtable ht, long id,string appendSql)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator de = ht.GetEnumerator();
            sbSql.AppendLine("Update UnderTake_ReCheckDetail Set");
            int p = 1;
            while (de.MoveNext())
            {
                if (p > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    p++;
                }
                sbSql.Append("[" + de.Key.ToString().Replace("]", "]]") + "]=");

                // Whitespace-only values are stored as Null; other values have single quotes
                // doubled and are written as quoted strings.
                if (!de.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + de.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            //确定要更新记录向导条件
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            // appendSql is added after the where clause without a separator and runs in the same
            // Execute batch, so it must be complete SQL text or empty.
            sbSql.AppendLine(appendSql);
            ReturnCode returnCode = DataSource.Execute(sbSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 根据ID查询数据信息
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>DataTable 返回查询出的数据</returns>
        public DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.* from UnderTake_ReCheckDetail a with(nolock) ");
            sbSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">页数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <param name="totalCount">查询出的总行数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The page index and size, condition and order are passed as typed parameters; how
            // they are applied is decided by the stored procedure.
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("UnderTake_ReCheckDetail_GetByQuery", parms, ds);
            // The procedure's second result set is expected to hold the total count in its first
            // cell; the first result set holds the page rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询UnderTake_ReCheckDetail表中数据并返回DataTable
        /// </summary>
        /// <param name="pageSize">页数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <returns>DataTable 返回查询出的数据</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Forwards to the counting overload and discards totalCount.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
    }
}
