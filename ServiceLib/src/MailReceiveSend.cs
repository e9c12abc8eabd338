 /*
  * Builds SQL statements for the SR_MailReceiveSend table and runs them through DataSource to
  * insert, update, delete, page through and fetch mail records. Insert and Update turn a Hashtable
  * of column/value pairs into the column list and values, and an empty value becomes SQL NULL. The
  * comma-separated Delete overload sends its ID string through ToIdList first, so only parsed
  * numbers reach the statement. Each call builds its SQL from its own arguments, and no state is
  * kept between calls.
  */
 using System;
using System.Collections;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// 供应商邮件
    /// </summary>
    public class MailReceiveSend
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are appended in the same enumeration pass, so the column list and
            // the value list stay aligned position by position, whatever order the Hashtable
            // yields.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder keys = new StringBuilder();
            StringBuilder values = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // Spaces are removed from the key and any ] is doubled so the name stays inside
                // its bracket quoting. Each entry ends in a comma that is trimmed below.
                keys.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Values must be non-null because ToString is called on each. An empty string is
                // written as unquoted Null, so the column receives SQL NULL rather than ''.
                if (!enumerator.Value.ToString().Equals(""))
                { values.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',"); }
                else { values.Append("Null,"); }
            }
            // With an empty Hashtable nothing is appended, so the SQL text stays empty, and id is
            // 0 unless a row comes back.
            if (keys.Length > 0)
            {
                sb.AppendLine("Insert into SR_MailReceiveSend ");
                sb.AppendLine("(");
                // Substring drops the trailing comma, so "[A],[B]," becomes "[A],[B]".
                sb.AppendLine(keys.ToString().Substring(0, keys.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(values.ToString().Substring(0, values.ToString().Length - 1));
                sb.AppendLine(")");
                // SCOPE_IDENTITY() in the same batch returns this insert's identity value as a
                // one-row result, and that value is read into id below.
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            sb.AppendLine("Update SR_MailReceiveSend Set");
            // i only marks the first pair: it gets no leading comma, and every later pair gets
            // one.
            int i = 1;
            while (enumerator.MoveNext())
            {
                if (i > 1) { sb.Append(","); } else { i++; }
                
                sb.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Here the value is trimmed before the emptiness test, so whitespace-only values
                // also become Null, unlike Insert. Non-empty values have their single quotes
                // doubled.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                    sb.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                else
                    sb.Append("Null");
            }
            // sb already holds the Update header, so this test always passes and the WHERE clause
            // is always added. With an empty Hashtable the statement has no SET pairs.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        /// <param name="ids">ID集合多条用，分开(1,2,3)</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // A null or unparsable ID list returns a new ReturnCode without touching the database,
            // so no row is deleted if any part is not a number.
            ReturnCode rc = new ReturnCode();
            string idList = ToIdList(ids);
            if (idList == null) { return rc; }
            rc = DataSource.Execute("Delete from SR_MailReceiveSend where id in(" + idList + ")", null);
            return rc;
        }

        /// <summary>
        /// 将逗号分隔的ID串转换为数字列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Each comma-separated part is trimmed, parsed as a long and re-joined, so " 1, 2,3"
            // becomes "1,2,3". Null input, or any part that fails to parse (including an empty one
            // from "1,,2" or ""), makes the result null.
            if (ids == null) { return null; }
            StringBuilder list = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (!long.TryParse(part.Trim(), out value)) { return null; }
                if (list.Length > 0) { list.Append(","); }
                list.Append(value);
            }
            return list.ToString();
        }

        /// <summary>
        /// 删除单条记录
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from SR_MailReceiveSend where id =" + id, null);
            return rc;
        }

        /// <summary>
        /// 查询多条记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            // condition is appended after where 1=1, so it must begin with a connector such as
            // and. Both queries below use it.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,case when a.IsNotice=1 then '已通知' else '未通知' end IsNoticeName, b.ParamValueName MailTypeName");
            sb.AppendLine("     from SR_MailReceiveSend a WITH(NOLOCK) ");
            sb.AppendLine("         left join System_ParamValue b  WITH(NOLOCK) on a.MailTypeID = b.ParamValue and b.ParamTypeID=602024");
            sb.AppendLine("     where 1=1 "+ condition);
            sb.AppendLine(") mail");
            // currentPage is zero-based: pageSize 20 with currentPage 2 selects rowIndex 41
            // through 60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            // The second result set counts rows for the same condition without the join to b, so
            // condition can refer only to alias a. Tables[1] holds this count and Tables[0] holds
            // the page.
            sb.AppendLine("select COUNT(*) from SR_MailReceiveSend a  WITH(NOLOCK) where 1=1 " + condition);
            DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询单条记录
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select *,case when a.IsNotice=1 then '已通知' else '未通知' end IsNoticeName from SR_MailReceiveSend a  WITH(NOLOCK) where Id=" + id, null, dt);
            return dt;
        }
    }
}
