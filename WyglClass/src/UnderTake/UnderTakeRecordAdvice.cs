/*
 * Reads and writes rows of the UnderTake_RecordAdvice table by building SQL text and sending it
 * through DataSource. Insert and Update take a Hashtable whose keys are column names and whose
 * values are column values. Each entry becomes a bracketed column paired with either a quoted
 * literal or Null. Delete, Get and the paging queries work either by ID or by a caller-supplied
 * condition fragment pasted after "where 1=1", so that fragment must be empty or start with a
 * connective such as "and". The class keeps no state between calls, so its methods can be called
 * in any order.
 */
using BelleRia.Base;
using BelleRia;
using System.Data;
using System;
using System.Text;
using System.Collections;

namespace WyglClass.UnderTake
{
    public class UnderTakeRecordAdvice
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are collected in one pass in the Hashtable's enumeration order, so
            // column n always pairs with value n. ToString is called on every value, so a null
            // value throws.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder sb_Key = new System.Text.StringBuilder();
            System.Text.StringBuilder sb_Value = new System.Text.StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // Spaces are removed from the key and any closing bracket is doubled before it is
                // wrapped in brackets, so the key "User ID" becomes "[UserID]".
                sb_Key.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only the exact empty string becomes Null. A value made of spaces is still stored
                // as a quoted literal, whereas Update trims it first.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sb_Value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sb_Value.Append("Null,");
                }
            }

            // This guard keeps an empty Hashtable away from Substring with a length of -1. Inside
            // it, the trailing comma of each list is cut, and SCOPE_IDENTITY() is batched after
            // the insert so the new row's identity comes back from the same call.
            if (sb_Key.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_RecordAdvice ");
                strSql.AppendLine("(");
                strSql.AppendLine(sb_Key.ToString().Substring(0, sb_Key.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(sb_Value.ToString().Substring(0, sb_Value.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);
            // id is the first cell of the first returned row, which is the identity value, or 0
            // when no row came back.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnCode;

        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_RecordAdvice Set");
            // i only marks the first entry. The first pass raises it to 2 and writes no comma, and
            // every later pass writes one, so two entries give "[A]='x',[B]=Null".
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

                // Values that are empty after trimming are written as Null. Otherwise each single
                // quote is doubled, so O'Neil is written as 'O''Neil'.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strWhere = string.Empty;
            // The builder already holds the Update header at this point, so the ID filter is
            // always appended and only that row is changed.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            // The ids text goes through ToIdList first, so only numeric parts reach the in list.
            returnCode = DataSource.Execute("Delete from UnderTake_RecordAdvice where id in(" + ToIdList(ids) + ")", null);
            return returnCode;

        }

        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each part and keeps only the parts that parse as long, then
            // rejoins them with commas. For example, " 3, x,7" becomes "3,7", and a null input is
            // treated as empty.
            StringBuilder idList = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            return idList.ToString();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode = DataSource.Execute("Delete from UnderTake_RecordAdvice where id =" + id, null);
            return returnCode;
        }

        /// <summary>
        /// 查询分页
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Without an ordering, rows come newest ID first. row_number numbers the filtered rows
            // from 1, and currentPage counts from 0, so pageSize 10 with currentPage 2 keeps
            // rowIndex 21 to 30.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*,b.UserName");
            strSql.AppendLine("     from UnderTake_RecordAdvice a with(nolock)");
            // The join to system_Users adds UserName to each row, so condition may also refer to
            // alias b.
            strSql.AppendLine("     left join system_Users b with(nolock) on a.UserID=b.UserID");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            // A second statement in the same batch counts with the same join and condition, so
            // totalCount covers exactly the rows being paged. It arrives as the second table of
            // the DataSet.
            strSql.AppendLine("select COUNT(*) from UnderTake_RecordAdvice a with(nolock) left join system_Users b with(nolock) on a.UserID=b.UserID where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        //查询分页
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload uses the same paging window as the one above but has no user join, so
            // condition may only refer to alias a. GetByQueryCount supplies its matching total.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from UnderTake_RecordAdvice a with(nolock)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        //查询总数
        public int GetByQueryCount(string condition)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Counts over the same table, alias and condition as the four-argument GetByQuery, so
            // the count agrees with its pages.
            strSql.AppendLine("select COUNT(*) from UnderTake_RecordAdvice a with(nolock) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);

            return BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        //根据ID取值
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // Selects every column of the row whose Id matches, with the same nolock hint as the
            // paging queries.
            DataSource.Query("select * from UnderTake_RecordAdvice a with(nolock) where a.Id=" + id, null, dt);
            return dt;
        }
    }
}
