/*
 * Reads and writes rows of the Quality_QualityRecordAdvice table by building SQL text and handing
 * it to DataSource. Insert and Update turn a Hashtable of column names and values into SQL,
 * writing an empty value as SQL Null, and Insert reads the new identity back. The two Delete
 * overloads remove rows by one id or by a comma-separated list of ids. The paged queries number
 * rows with row_number() and return one zero-based page, and the count queries reuse the same
 * caller condition so their totals match the pages. No state is kept between calls.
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
    public class QualityRecordAdvice
    {
        /// <summary>
        /// 创建质量记录稽查建议
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values come from one enumerator in a single pass, so the nth column always
            // pairs with the nth value even though Hashtable gives no fixed order.
            System.Collections.IDictionaryEnumerator dictEnum = ht.GetEnumerator();

            System.Text.StringBuilder sqlColumn = new System.Text.StringBuilder();
            System.Text.StringBuilder sqlValue = new System.Text.StringBuilder();

            while (dictEnum.MoveNext())
            {
                // Each key becomes a bracketed column name with spaces removed and any ']'
                // doubled, so a key of 'Remark ' becomes [Remark]. Every entry ends with a comma,
                // which is cut off later.
                sqlColumn.Append("[" + PublicFuction.CStrToSqlStr(dictEnum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null here, so a value of spaces stays a
                // quoted string, unlike in Update, which trims before testing. A null value would
                // throw on ToString, so every Hashtable value must be non-null.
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
            // With an empty Hashtable nothing is appended, and an empty string is what reaches
            // DataSource.Query below.
            if (sqlColumn.Length > 0)
            {
                //主表
                sql = "Insert into Quality_QualityRecordAdvice ";
                //生成插入语句
                SQLStringList.AppendLine(sql);
                SQLStringList.AppendLine("(");
                // Substring drops the trailing comma left by the loop, e.g. '[Title],[UserID],'
                // becomes '[Title],[UserID]'; the value list below is trimmed the same way.
                SQLStringList.AppendLine(sqlColumn.ToString().Substring(0, sqlColumn.ToString().Length - 1));
                SQLStringList.AppendLine(")");
                SQLStringList.AppendLine("values");
                SQLStringList.AppendLine("(");
                SQLStringList.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                SQLStringList.AppendLine(")");
                // SCOPE_IDENTITY returns the identity value created by the insert in this same
                // batch, so it comes back as the single cell of the result table.
                SQLStringList.AppendLine("select SCOPE_IDENTITY()");

            }

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(SQLStringList.ToString(), null, dt);
            // The new id is the first cell of the first row; when no row comes back, id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return code;
        }

        /// <summary>
        /// 更新质量记录稽查建议
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {

            StringBuilder sqlSet = new StringBuilder();
            IDictionaryEnumerator dictEnum = ht.GetEnumerator();
            // This header is always written, so the builder is never empty at the later length
            // test and the where ID clause is added on every call. With an empty Hashtable nothing
            // stands between Set and where.
            sqlSet.AppendLine("Update Quality_QualityRecordAdvice Set");
            // k works as a first-item flag: it is 1 only before the first entry, so the first
            // assignment has no comma and every later one gets one, e.g. [Title]='A',[Note]=Null.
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
                // Unlike Insert, the key keeps its spaces; only ']' is doubled.
                sqlSet.Append("[" + dictEnum.Key.ToString().Replace("]", "]]") + "]=");
                //根据值来加单引号
                if (!dictEnum.Value.ToString().Trim().Equals(""))
                {
                    // Whitespace-only values were already sent to Null. Any other value is written
                    // untrimmed, with single quotes doubled, so it's becomes 'it''s'.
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
            //执行处理
            var code = DataSource.Execute(sqlSet.ToString(), null);
            return code;
        }

        //删除记录
        public ReturnCode Delete(string ids)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder idList = new StringBuilder();
            // A null ids is treated as empty. Each comma-separated part is trimmed of spaces and
            // single quotes and kept only if it parses as a long, so "3, '7',x" gives the list
            // 3,7. Parts that don't parse are dropped without notice.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            StringBuilder Sql = new StringBuilder();
            // Only parsed numbers reach the statement text. If no part parsed, the list inside
            // in() is empty.
            Sql.Append("Delete from Quality_QualityRecordAdvice where id in(" + idList.ToString() + ")");
            code = DataSource.Execute(Sql.ToString(), null);
            return code;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder Sql = new StringBuilder();
            // id is a long, so only its digits and an optional minus sign reach the SQL text.
            Sql.Append("Delete from Quality_QualityRecordAdvice where id =" + id);
            code = DataSource.Execute(Sql.ToString(), null);
            return code;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no order given, rows are numbered newest ID first. A caller's orderby goes
            // verbatim into the over clause and may use alias a or b, since both are in scope.
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            //分页
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");

            sql.AppendLine("         a.*,b.UserName");
            sql.AppendLine("     from Quality_QualityRecordAdvice a");
            sql.AppendLine("     left join system_Users b on a.UserID=b.UserID");
            // condition is appended after 'where 1=1 ', so a non-empty condition must begin with a
            // connector, e.g. ' and a.UserID=5'.
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            // Pages are zero-based: pageSize 20 with currentPage 0 gives rows 1 to 20, and
            // currentPage 2 gives rows 41 to 60.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");

            //总记录数
            sql.AppendLine("select COUNT(*) from Quality_QualityRecordAdvice a left join system_Users b on a.UserID=b.UserID where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);

            // The batch returns two result sets, so table 1 holds the count in its first cell and
            // table 0 holds the page.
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
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = String.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            //分页
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");

            // This overload has no join to system_Users, so condition and orderby can only refer
            // to alias a, and there is no UserName column.
            sql.AppendLine("         a.*");
            sql.AppendLine("     from Quality_QualityRecordAdvice a");
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sql.AppendLine("");

            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// 查询总记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sql = new StringBuilder();
            //总记录数
            sql.AppendLine("select COUNT(*) from Quality_QualityRecordAdvice a where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sql.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID获取质量记录稽查建议详细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from Quality_QualityRecordAdvice a where a.Id=" + id, null, dt);
            return dt;
        }

    }
}
