/*
 * Stores and reads rows of the SR_ToolBorrowing table through DataSource by building SQL text.
 * Insert and Update turn a Hashtable of column names to values into one statement, the two Delete
 * overloads remove rows by one id or by a comma list, Get fetches one row, and GetByQuery returns
 * one page plus a total count. Each key becomes a bracketed column name and each value a quoted
 * literal, with an empty value stored as Null. No state is kept between calls, so each method
 * stands on its own.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib
{
    public class ToolBorrowing
    {
        /// <summary>
        /// 增加工具借用信息
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is not fixed, but head and value are filled in the same pass, so the
            // nth column name always lines up with the nth value.
            IDictionaryEnumerator iterator = ht.GetEnumerator();      

            StringBuilder sql = new StringBuilder();
            StringBuilder head = new StringBuilder();
            StringBuilder value = new StringBuilder();

            while (iterator.MoveNext())
            {
                // Keys pass through CStrToSqlStr and lose every space, so a key such as "Tool
                // Name" becomes the column [ToolName].
                head.Append("[" + PublicFuction.CStrToSqlStr(iterator.Key.ToString()).Replace(" ", "") + "],");

                // Only an exactly empty value becomes Null here; a value made only of spaces is
                // stored as those spaces, unlike in Update, which trims before checking.
                if (!iterator.Value.ToString().Equals(""))
                {
                    value.Append("'" + PublicFuction.CStrToSqlStr(iterator.Value.ToString()) + "',");
                }
                else
                {
                    value.Append("Null,");
                }
            }

            if (head.Length > 0)
            {
                sql.AppendLine("Insert into SR_ToolBorrowing ");
                sql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list below is cut
                // the same way.
                sql.AppendLine(head.ToString().Substring(0, head.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(value.ToString().Substring(0, value.ToString().Length - 1));
                sql.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity created by this insert,
                // and that becomes the single row read into dt.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode dr = DataSource.Query(sql.ToString(), null, dt);
            // The new id is handed back so the caller can attach uploaded files to the record.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]); //返回单号方便上传附件
            return dr;
        }

        /// <summary>
        /// 更新工具借用信息
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator iterator = ht.GetEnumerator();
            sql.AppendLine("Update SR_ToolBorrowing Set");
            // i only records whether a column was already written, so a comma goes before every
            // column except the first.
            int i = 1;

            while (iterator.MoveNext())
            {
                if (i > 1) sql.Append(",");
                else i++;

                // Closing brackets inside a key are doubled so that the key stays one bracketed
                // column name.
                sql.Append("[" + iterator.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming are written as Null.
                if (!iterator.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so the value O'Neil is written as 'O''Neil'.
                    sql.Append("'" + iterator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }

            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);
            }

            ReturnCode dr = DataSource.Execute(sql.ToString(), null);
            return dr;
        }

        /// <summary>
        /// 根据ids删除
        /// </summary>
        /// <param name="ids">Id必须用“,”隔开</param>
        public ReturnCode Delete(string ids)
        {
            List<string> safeIds = new List<string>();
            // Each comma-separated part is kept only if it parses as a long, and it is rewritten
            // from the parsed number, so "3, x ,5" yields "3,5" and x is dropped; a null ids is
            // treated as empty.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long number;
                if (long.TryParse(part.Trim(), out number))
                {
                    safeIds.Add(number.ToString());
                }
            }

            ReturnCode dr = new ReturnCode();
            dr = DataSource.Execute("Delete from SR_ToolBorrowing where id in(" + string.Join(",", safeIds.ToArray()) + ")", null);
            return dr;
        }

        /// <summary>
        /// 根据Id删除
        /// </summary>
        /// <param name="id">Id</param>
        public ReturnCode Delete(long id)
        {
            ReturnCode dr = new ReturnCode();
            dr = DataSource.Execute("Delete from SR_ToolBorrowing where id =" + id, null);
            return dr;
        }

        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no ordering given, the newest ids come first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            DataSet source = new DataSet();
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*");
            sql.AppendLine("     from SR_ToolBorrowing a  WITH(NOLOCK) ");
            // condition is appended after where 1=1, so it must begin with a connector such as "
            // and ...".
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") mail");
            // currentPage is zero-based: with pageSize 20 and currentPage 2, rowIndex runs from 41
            // to 60.
            sql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sql.AppendLine("");
            // The count runs with the same condition as a second statement, so the DataSet
            // receives two tables, the page first and the total second.
            sql.AppendLine("select COUNT(*) from SR_ToolBorrowing a  WITH(NOLOCK)  where 1=1 " + condition);

            DataSource.Query(sql.ToString(), source);
            // Tables[1] is the COUNT result, read into totalCount.
            totalCount = PublicFuction.CNullToInt(source.Tables[1].Rows[0][0]);
            return source.Tables[0];
        }

        /// <summary>
        /// 根据Id获取记录
        /// </summary>
        /// <param name="id">Id</param>
        public DataTable Get(long id)
        {
            DataTable data = new DataTable();
            DataSource.Query("select * from SR_ToolBorrowing a   WITH(NOLOCK) where Id=" + id, null, data);
            return data;
        }
    }
}
