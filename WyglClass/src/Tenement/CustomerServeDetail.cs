/*
 * Reads and changes CRM_CustomerServeDetail rows with SQL text run through DataSource. Query joins
 * each row to its customer name and serving user's name. Insert and Update get their statements
 * from PublicFunction helpers fed with a Hashtable. The two Delete overloads remove rows by one ID
 * or by a comma-separated list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;
using System.Collections;

namespace WyglClass.Tenement
{
    public class CustomerServeDetail
    {
        /// <summary>
        /// 取查询表结果
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable Query(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,f.UserName as ServeUserName ,b.CustomerName");
            strSql.AppendLine("from CRM_CustomerServeDetail a");
            strSql.AppendLine("left join Wygl_Tenement_CustomerInfo b on a.CustomerID=b.ID");
            strSql.AppendLine("left join System_Users f on f.UserID =a.ServeUserID");
            strSql.AppendLine("");
            strSql.AppendLine("where 1=1 ");
            // condition sits on its own line between "where 1=1" and the ORDER BY, so it must be a
            // predicate fragment starting with AND and carry no ordering of its own; newest IDs
            // come first.
            strSql.AppendLine(condition);
            strSql.AppendLine("order by A.id desc");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht)
        {
            string sql = PublicFunction.GetInsertSql(ht, "CRM_CustomerServeDetail");
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            string sql = PublicFunction.GetUpdateSql(ht, "CRM_CustomerServeDetail", id);
            return DataSource.Execute(sql, null);
        }

        public ReturnCode Delete(long id)
        {
            string strSql = "Delete from CRM_CustomerServeDetail where ID=" + id;
            return DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// Each comma-separated part is trimmed and must parse as a long, otherwise Code -1 is
        /// returned before any SQL runs, so null, an empty string or a trailing comma all fail.
        /// Example: "3, 5" becomes "where ID in (3,5)". Parsed values are written back out as
        /// numbers, so "007" becomes 7.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (!long.TryParse(part.Trim(), out value))
                {
                    ReturnCode rc = new ReturnCode();
                    rc.Code = -1;
                    rc.Summary = "ID格式错误";
                    return rc;
                }
                idList.Add(value.ToString());
            }
            string strSql = "Delete from CRM_CustomerServeDetail where ID in ("+string.Join(",", idList)+")";
            return DataSource.Execute(strSql, null);
        }
    }
}
