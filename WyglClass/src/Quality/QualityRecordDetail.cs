/*
 * Reads and writes rows of the Quality_QualityRecordDetail table. Insert builds an insert from a
 * Hashtable of column names and values and reads the new identity back with SCOPE_IDENTITY. Update
 * writes such a map as a Set list for one ID and then adds any extra SQL the caller passes, in the
 * same statement text. Get reads one row by id without taking shared locks. The paged and count
 * queries go through stored procedures with typed parameters and are private, so only members of
 * this class can call them.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;


namespace WyglClass.Quality
{
    public class QualityRecordDetail
    {
        /// <summary>
        /// 创建质量记录稽查改善情况
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values come from one enumerator in a single pass, so each column stays
            // paired with its value whatever order Hashtable yields.
            System.Collections.IDictionaryEnumerator dictEnum = ht.GetEnumerator();

            System.Text.StringBuilder sqlColumn = new System.Text.StringBuilder();
            System.Text.StringBuilder sqlValue = new System.Text.StringBuilder();

            while (dictEnum.MoveNext())
            {
                // Keys become bracketed names with spaces removed and ']' doubled. The trailing
                // comma on each entry is cut off when the statement is assembled.
                sqlColumn.Append("[" + PublicFuction.CStrToSqlStr(dictEnum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null, so spaces stay a quoted value here
                // while Update trims first. A null value throws on ToString.
                if (!dictEnum.Value.ToString().Equals(""))
                {
                    sqlValue.Append("'" + PublicFuction.CStrToSqlStr(dictEnum.Value.ToString()) + "',");
                }
                else
                {
                    sqlValue.Append("Null,");
                }
            }

            string sql = "";
            System.Text.StringBuilder SQLStringList = new System.Text.StringBuilder();
            // With an empty Hashtable the statement text stays empty and that empty string is sent
            // to DataSource.Query.
            if (sqlColumn.Length > 0)
            {
                //主表
                sql = "Insert into Quality_QualityRecordDetail ";
                //生成插入语句
                SQLStringList.AppendLine(sql);
                SQLStringList.AppendLine("(");
                SQLStringList.AppendLine(sqlColumn.ToString().Substring(0, sqlColumn.ToString().Length - 1));
                SQLStringList.AppendLine(")");
                SQLStringList.AppendLine("values");
                SQLStringList.AppendLine("(");
                SQLStringList.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                SQLStringList.AppendLine(")");
                // SCOPE_IDENTITY yields the identity created by this batch's insert as the one
                // cell read below.
                SQLStringList.AppendLine("select SCOPE_IDENTITY()");
                
            }

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(SQLStringList.ToString(), null, dt);
            // id is 0 when the query returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return code;
        }

        /// <summary>
        /// 更新质量记录稽查改善情况
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id, string appendSql)
        {
            
            StringBuilder sqlSet = new StringBuilder();
            IDictionaryEnumerator dictEnum = ht.GetEnumerator();
            sqlSet.AppendLine("Update Quality_QualityRecordDetail Set");
            // k is 1 only before the first entry, so commas go between assignments and never
            // before the first one.
            int k = 1;
            while (dictEnum.MoveNext())
            {
                if (k > 1)
                {
                    sqlSet.Append(",");
                }
                else
                {
                    k++;
                }
                sqlSet.Append("[" + dictEnum.Key.ToString().Replace("]", "]]") + "]=");
                //根据值来加单引号
                if (!dictEnum.Value.ToString().Trim().Equals(""))
                {
                    // Whitespace-only values were turned into Null above; other values are quoted
                    // untrimmed with single quotes doubled.
                    sqlSet.Append("'" + dictEnum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlSet.Append("Null");
                }

            }
            //组合成Update SQL
            if (sqlSet.Length > 0)
            {
                //主表
                sqlSet.AppendLine(" where ID=" + id);
            }
            
            // appendSql goes after the where clause and is sent in the same Execute call, so it
            // runs right after the update in one batch. A null appendSql adds only a line break.
            sqlSet.AppendLine(appendSql);

            //执行处理
            var code = DataSource.Execute(sqlSet.ToString(), null);
            return code;
        }


        /// <summary>
        /// 根据ID获取质量记录稽查改善情况详细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            // with(nolock) reads without taking shared locks, so the row may show changes that are
            // not yet committed.
            sql.AppendLine("select a.* from Quality_QualityRecordDetail a with(nolock) ");
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }


        #region  查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parms = new ParameterList();
            // The four values go to the procedure as typed parameters, and their declared sizes
            // limit condition to 1000 and orderby to 250 characters.
            parms.addParameter("@PageIndex", SqlDbType.Int,4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode ret= DataSource.RunProc("Quality_QualityRecordDetail_GetByQuery", parms, ds);
            // The page is read from table 0 and the total from the first cell of table 1, so the
            // procedure must return its result sets in that order.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Delegates to the overload above and discards the total.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 查询总记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Quality_QualityRecordDetail_GetByQueryCount", parms, ds);

            // The count is read from the first cell of the first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
