/*
 * Reads and writes Quality_SurveyAnswer rows by building SQL text and running it through
 * BelleRia.DataSource. Insert and update take a Hashtable that maps column names to values, so
 * column order follows the Hashtable's enumeration and empty values are written as NULL. The paged
 * queries number rows with row_number over a caller-supplied ORDER BY and append the caller's
 * condition after "where 1=1", so the condition must be empty or begin with AND. Paging is
 * zero-based: currentPage 0 returns the first pageSize rows.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using BelleRia.Base;

/// <summary>
///SurveyAnswer 的摘要说明
/// </summary>
namespace WyglClass.Survey
{
    public class SurveyAnswer
    {
        /// <summary>
        /// 往Quality_SurveyAnswer表插入一个新的Survey
        /// </summary>
        public ReturnCode InsertSurveyAnswer(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder sb = new StringBuilder();
            StringBuilder insertSb = new StringBuilder();
            StringBuilder valueSb = new StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // Each key is wrapped in brackets, with its spaces removed and any ] doubled. A
                // value whose ToString is empty is stored as NULL, not as an empty string.
                insertSb.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    valueSb.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    valueSb.Append("Null,");
                }
            }
            // Each loop pass leaves a trailing comma, which Substring removes. "select
            // SCOPE_IDENTITY()" runs in the same batch, so the new identity is the first cell of
            // the only result row and is read into id.
            if (insertSb.Length > 0)
            {
                sb.AppendLine("Insert Into Quality_SurveyAnswer ");
                sb.AppendLine("(");
                sb.AppendLine(insertSb.ToString().Substring(0, insertSb.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(valueSb.ToString().Substring(0, valueSb.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(sb.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// 修改一个Quality_SurveyAnswer Survey
        /// </summary>
        public ReturnCode UpdateSurveyAnswer(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_SurveyAnswer Set");
            // i only records whether the first pair has been written. After that pair a comma goes
            // before every later pair.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values are trimmed before the empty check, so whitespace-only input becomes
                // NULL. Single quotes are doubled inside the literal.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }

            }
            String orderNO = string.Empty;
            // The Update header is always appended, so the length is never zero and the Where
            // clause is always added.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" Where ID=" + id);
            }
            ReturnCode rc = BelleRia.DataSource.Execute(strSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 删除 Quality_SurveyAnswer Survey
        /// </summary>
        /// <param name="ids">以逗号分隔的ID列表</param>
        public ReturnCode DeleteSurveyAnswer(String ids)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder idList = new StringBuilder();
            if (ids != null)
            {
                // Each comma-separated part is stripped of spaces and single quotes and kept only
                // if it parses as a long. For example, "1, '2',x" becomes "1,2".
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                    {
                        if (idList.Length > 0)
                        {
                            idList.Append(",");
                        }
                        idList.Append(value);
                    }
                }
            }
            rc = BelleRia.DataSource.Execute("Delete From Quality_SurveyAnswer Where id in(" + idList.ToString() + ")", null);
            return rc;
        }

        /// <summary>
        /// 删除 Quality_SurveyAnswer Survey
        /// </summary>
        /// <param name="id">ID</param>
        public ReturnCode DeleteSurveyAnswer(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = BelleRia.DataSource.Execute("Delete From Quality_SurveyAnswer Where id =" + id, null);
            return rc;
        }
        /// <summary>
        /// 根据传入的condition 和 page参数返回需要的数据
        /// </summary>
        public DataTable GetSurveyAnswerByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no ordering given, rows are sorted by A.ID descending.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from Quality_SurveyAnswer a WITH(NOLOCK)");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") t");
            // Example: with pageSize 20 and currentPage 2, rows 41 through 60 are returned.
            sb.AppendLine("where t.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            // A second statement in the same batch returns the unpaged total as ds.Tables[1],
            // using the same condition.
            sb.AppendLine("select COUNT(*) from Quality_SurveyAnswer a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 根据传入的condition 和 page参数返回需要的数据
        /// </summary>
        public DataTable GetSurveyAnswerByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from Quality_SurveyAnswer a WITH(NOLOCK)");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") t");
            sb.AppendLine("where t.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }




        /// <summary>
        /// 根据传入的condition 返回总行数
        /// </summary>
        public int GetSurveyAnswerCountByQuery(string condition)
        {
            StringBuilder sb = new StringBuilder();

            // The count is the single cell of the first result table.
            sb.AppendLine("select COUNT(*) from Quality_SurveyAnswer a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID判断一个Survey是否存在
        /// </summary>
        public DataTable GetSurveyAnswer(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.* from Quality_SurveyAnswer a WITH(NOLOCK) ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }


    }
}
