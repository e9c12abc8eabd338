/*
 * Reads and writes rows of Quality_QualityCheckStandardItem by building SQL text and handing it to
 * BelleRia.DataSource, which returns either a ReturnCode or a DataTable. Insert and Update take a
 * Hashtable that maps column names to values and turn empty values into SQL Null. After writing,
 * both recompute the parent standard's SumScore from the items that share its
 * QualityCheckStandardID. Deleting a list of ids first reduces the list to parsed numbers; single
 * delete, batch save and item retrieval go through stored procedures instead. The query methods
 * page with row_number and splice in a caller's condition fragment after "where 1=1 ".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
using System.Collections;

namespace WyglClass.Quality
{
    /// <summary>
    /// 品质管理-品质检查标准项对象
    /// </summary>
    public class QualityCheckStandardItem
    {
        #region 插入对象

        /// <summary>
        /// 插入对象
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            // Keys and values are appended in the same pass over the Hashtable, so each column
            // stays paired with its value whatever order the table yields.
            IDictionaryEnumerator arrEnumerator = ht.GetEnumerator();
            StringBuilder sbKeys = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            StringBuilder sbSql = new StringBuilder();
            while (arrEnumerator.MoveNext())
            {
                // Spaces are stripped from the column name and any ] is doubled inside the
                // brackets. Each entry ends with a comma, and the Substring calls below cut off
                // the last one.
                sbKeys.Append("[" + PublicFuction.CStrToSqlStr(arrEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes Null here; a value of spaces is quoted as it
                // is. A null value in the Hashtable throws on ToString.
                if (!arrEnumerator.Value.ToString().Equals(""))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(arrEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }

            // With an empty Hashtable no statement is built, and the text passed to Query is
            // empty.
            if (sbKeys.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityCheckStandardItem ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbKeys.ToString().Substring(0, sbKeys.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                // After the insert, the same batch recomputes the total for the standard that owns
                // the new item.
                sbSql.AppendLine("declare @StandardID bigint ,@SumScore decimal(18,2)");
                // This is the first result set of the batch, so row 0, column 0 of dt holds the
                // new identity that is read into id below.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
                // SCOPE_IDENTITY is used again to find which standard the new row belongs to.
                sbSql.AppendLine("select @StandardID = QualityCheckStandardID from Quality_QualityCheckStandardItem with(nolock) where ID = SCOPE_IDENTITY()");
                // Only items with ItemKind 3 count toward the total. If there are none, SUM yields
                // NULL and SumScore becomes NULL. For example, kind-3 items scoring 10.5 and 4.5
                // give 15.00.
                sbSql.AppendLine("select @SumScore=SUM(ItemScore) from Quality_QualityCheckStandardItem with(nolock) where ItemKind=3 and QualityCheckStandardID=@StandardID");
                sbSql.AppendLine("update Quality_QualityCheckStandard set SumScore=@SumScore where ID=@StandardID");

            }
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(sbSql.ToString(), null, dt);
            // id stays 0 when the batch returned no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        #endregion

        #region 修改对象
        /// <summary>
        /// 修改对象
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator arrEnumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update Quality_QualityCheckStandardItem Set");
            // i only records whether a pair has already been written, so a comma goes before every
            // pair except the first.
            int i = 1;
            while (arrEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Here only ] is doubled in the key; in the value, single quotes are doubled on
                // the lines below.
                sbSql.Append("[" + arrEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming become Null, but a non-empty value is
                // written untrimmed.
                if (!arrEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + arrEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            if (sbSql.Length > 0)
            {
                // Limits the update to the one item with this id.
                sbSql.AppendLine(" where ID=" + id);
            }
            // The total is recomputed after the update, so a changed ItemScore or ItemKind reaches
            // the parent standard's SumScore under the same ItemKind 3 rule as Insert.
            sbSql.AppendLine("declare @StandardID bigint ,@SumScore decimal(18,2)");
            sbSql.AppendLine("select @StandardID = QualityCheckStandardID from Quality_QualityCheckStandardItem with(nolock) where ID = " + id);
            sbSql.AppendLine("select @SumScore=SUM(ItemScore) from Quality_QualityCheckStandardItem with(nolock) where ItemKind=3 and QualityCheckStandardID=@StandardID");
            sbSql.AppendLine("update Quality_QualityCheckStandard set SumScore=@SumScore where ID=@StandardID");

            // Execute returns no rows, so nothing is read back beyond the ReturnCode.
            ReturnCode rc = BelleRia.DataSource.Execute(sbSql.ToString());          
            return rc;
        }
        #endregion

        #region 只允许批量删除
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Only ids that ToIdList could parse reach the in() list. If none parse, the list
            // inside in() is empty.
            rc = BelleRia.DataSource.Execute("Delete from Quality_QualityCheckStandardItem where id in(" + ToIdList(ids) + ")");
            return rc;
        }

        /// <summary>
        /// Splits on commas, trims each part, keeps only parts that parse as long and rewrites them
        /// in canonical form. For example, "3, x,007" gives "3,7".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
        #endregion

        #region 单个对象删除
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id,long PrecinctID)
        {
            ParameterList plist = new ParameterList();
            // @ErrMsg must stay the first parameter, because getParameter(0) reads it back after
            // the call.
            plist.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            plist.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_QualityCheckStandardItem_Delete", plist);
            // For any result code of zero or below, the procedure's @ErrMsg text replaces the
            // summary.
            if (rc.Code <= 0)
                rc.Summary = plist.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion;

        #region 条件查询方法集
        /// <summary>
        /// 根据查询条件，返回查询记录总数
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Defaults to newest ID first. orderby and condition are inserted as raw SQL text, so
            // condition must be empty or begin with " and ".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder QuerySql = new StringBuilder();
            QuerySql.AppendLine("select * from ");
            QuerySql.AppendLine("(");
            QuerySql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            QuerySql.AppendLine("         a.*");
            QuerySql.AppendLine("     from Quality_QualityCheckStandardItem a with(nolock)");
            QuerySql.AppendLine("     where 1=1 " + condition);
            QuerySql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20 and currentPage 2, rows 41 through 60
            // are kept.
            QuerySql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            QuerySql.AppendLine("");
            // The second statement counts every match without paging and becomes Tables[1] of the
            // DataSet.
            QuerySql.AppendLine("select COUNT(*) from Quality_QualityCheckStandardItem a with(nolock) where 1=1 " + condition);
            DataSet dt = new DataSet();
            BelleRia.DataSource.Query(QuerySql.ToString(), dt);
            totalCount = 0;
            // totalCount stays 0 when the count table has no row.
            if (dt.Tables[1] != null && dt.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }

        /// <summary>
        /// Same paged query without the count statement, so only Tables[0] is filled.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder QuerySql = new StringBuilder();
            QuerySql.AppendLine("select * from ");
            QuerySql.AppendLine("(");
            QuerySql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            QuerySql.AppendLine("         a.*");
            QuerySql.AppendLine("     from Quality_QualityCheckStandardItem a with(nolock)");
            QuerySql.AppendLine("     where 1=1 " + condition);
            QuerySql.AppendLine(") mail");
            QuerySql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            QuerySql.AppendLine("");
            DataSet dt = new DataSet();
            BelleRia.DataSource.Query(QuerySql.ToString(), dt);
            return dt.Tables[0];
        }
        /// <summary>
        /// 根据查询条件，返回查询记录总数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>返回值是查询记录总数</returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder QuerySql = new StringBuilder();
            QuerySql.AppendLine("select COUNT(*) from Quality_QualityCheckStandardItem a with(nolock) where 1=1 " + condition);
            DataSet dt = new DataSet();
            BelleRia.DataSource.Query(QuerySql.ToString(), dt);
            // Reads the single COUNT(*) cell of the first result set.
            return PublicFuction.CNullToInt(dt.Tables[0].Rows[0][0]);
        }
        #endregion

        #region 获取对象
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // A self-join on ParentID adds the parent's AncestorID, AncestorName and OrderStr. For
            // an item whose ParentID matches no row, these columns are null.
            BelleRia.DataSource.Query("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,b.OrderStr ParentOrderStr  from Quality_QualityCheckStandardItem a with(nolock)  left join Quality_QualityCheckStandardItem b with(nolock) on a.ParentID=b.ID where a.Id=" + id, null, dt);
            return dt;
        }

        public DataTable Get(long id, out int maxChildrenOrderID)
        {
            DataSet ds = new DataSet();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            sbSql.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sbSql.AppendLine("     left join Quality_QualityCheckStandardItem b with(nolock) on a.ParentID=b.ID");
            sbSql.AppendLine("where a.Id=" + id);
            // The second result set holds the highest orderID among this item's children. With no
            // children MAX gives NULL, which then goes through CNullToInt.
            sbSql.AppendLine("select max(orderID) from Quality_QualityCheckStandardItem a with(nolock) where a.ParentID=" + id);
            sbSql.AppendLine("");
            sbSql.AppendLine("");
            sbSql.AppendLine("");
            BelleRia.DataSource.Query(sbSql.ToString(), ds);
            maxChildrenOrderID = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 获取树节点
        public DataTable GetTreeNode(long parentID)
        {
            // Builds a fragment that starts with " and ", as the string overload requires.
            string condition = " and A.ParentID=" + parentID;
            return GetTreeNode(condition);
        }
        public DataTable GetTreeNode(string where)
        {
            // The left join yields one row per child, and distinct folds these back to one row per
            // item. HasChildren is 1 when any child row joined. Rows are ordered by OrderStr.
            string sSql =@"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM Quality_QualityCheckStandardItem a with(nolock) 
     left join Quality_QualityCheckStandardItem child with(nolock) on a.ID=child.ParentID where 1=1 " + where + " Order By A.OrderStr ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dt);
            return dt;
        }
        #endregion

        /// <summary>
        /// Both save strings are passed with size -1, and the three ids go in as bigint.
        /// </summary>
        public ReturnCode SaveBatch(long standardID, long masterID, string saveStr, string newSaveStr, long userID)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            plist.addParameter("@standardID", System.Data.SqlDbType.BigInt, 8, standardID);
            plist.addParameter("@masterID", System.Data.SqlDbType.BigInt, 8, masterID);
            plist.addParameter("@userID", System.Data.SqlDbType.BigInt, 8, userID);
            plist.addParameter("@saveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            plist.addParameter("@newSaveStr", System.Data.SqlDbType.NVarChar, -1, newSaveStr);
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_QualityCheckStandardItem_SaveBatch", plist);
            // Only result codes at or below -9010 copy @ErrMsg into the summary, a narrower test
            // than the single Delete's test of zero or below.
            if (rc.Code <= -9010)
                rc.Summary = plist.getParameter(0).Value.ToString();
            return rc;
        }

        public DataTable GetStandardItems(long standardID, long masterID, long tempStandardID)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@standardID", System.Data.SqlDbType.BigInt, 8, standardID);
            plist.addParameter("@masterID", System.Data.SqlDbType.BigInt, 8, masterID);
            plist.addParameter("@tempStandardID", System.Data.SqlDbType.BigInt, 8, tempStandardID);
            DataTable dt = new DataTable();
            // The ReturnCode is not checked; the caller receives whatever rows the procedure put
            // into dt.
            ReturnCode rc = BelleRia.DataSource.RunProc("Quality_QualityCheckStandardItem_GetStandardItems", plist,dt);
            return dt;
        }
    }
}
