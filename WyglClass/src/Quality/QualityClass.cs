/*
 * Reads and writes Quality_QualityClass, a tree of check categories in which each row has a
 * ParentID, an OrderID and an AncestorID string where ancestor ids appear wrapped as |id|. Insert
 * and Update build SQL from a Hashtable of column names and values, as the standard item class
 * does, but recompute no totals. Delete by id refuses while any Quality_QualityCheckStandard row
 * uses the class or one of its descendants; otherwise it removes the descendants, then the class
 * itself. Paged queries, tree-node reads and lookups of the highest child order feed tree editing,
 * which can go through the Quality_QualityClassTreeInsertUpdate procedure.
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
    /// 品质管理-品质检查分类对象
    /// </summary>
    public class QualityClass
    {
        #region 插入对象
        
        /// <summary>
        /// 插入对象
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            // Keys and values are appended in the same enumeration, so each column lines up with
            // its value.
            IDictionaryEnumerator arrEnumerator = ht.GetEnumerator();
            StringBuilder sbKeys = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            StringBuilder sbSql = new StringBuilder();
            while (arrEnumerator.MoveNext())
            {
                // Spaces are stripped from the column name and ] is doubled. The trailing comma is
                // cut off by Substring later.
                sbKeys.Append("[" + PublicFuction.CStrToSqlStr(arrEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes Null; a null entry throws on ToString.
                if (!arrEnumerator.Value.ToString().Equals(""))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(arrEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }

            if (sbKeys.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityClass ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbKeys.ToString().Substring(0, sbKeys.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                // Unlike the standard item insert, only the new identity is selected back.
                sbSql.AppendLine("select SCOPE_IDENTITY()");

            }
            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(sbSql.ToString(), null, dt);
            // id is 0 when no row came back.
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
            sbSql.AppendLine("Update Quality_QualityClass Set");
            // i only tracks whether the first pair was written, so a comma goes before each later
            // pair.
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
                sbSql.Append("[" + arrEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Empty-after-trim values become Null; other values are quoted with ' doubled, and
                // they are not trimmed.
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
                // Limits the update to the row with this id.
                sbSql.AppendLine(" where ID=" + id);
            }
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
            // Only ids that ToIdList parsed are included. This deletes only the listed rows and
            // leaves their descendants in place.
            rc = BelleRia.DataSource.Execute("Delete from Quality_QualityClass where id in(" + ToIdList(ids) + ")");
            return rc;
        }

        /// <summary>
        /// Keeps only comma-separated parts that parse as long after trimming, so " 5,abc,6 "
        /// becomes "5,6".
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
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();       
            // Counts standards whose QualityClassID is this class or any class whose AncestorID
            // contains |id|. For id 12, a class with |12| anywhere in its path counts.
            BelleRia.DataSource.Query(" select count(*) from Quality_QualityCheckStandard a where a.QualityClassID in (select c.ID from Quality_QualityClass c where c.ID =" + id + " or c.AncestorID like '%|" + id + "|%')", null, dt);
            // The count is compared as text against "0"; any other value blocks the delete.
            if (dt.Rows[0][0].ToString() != "0")
            {
                // Returns code -99 and a fixed message saying the class already has check scoring
                // tables and cannot be deleted, without touching the database.
                rc.Code = -99;
                rc.Summary ="该检查分类已经存在检查评分表，不能删除！";
                return rc;
            }           
            else
            {
                StringBuilder sbSql = new StringBuilder();
                // Descendants found through the |id| path are deleted first, then the class row.
                // Both statements run in one Execute call.
                sbSql.AppendLine("Delete from Quality_QualityClass where AncestorID like '%|" + id + "|%'");
                sbSql.AppendLine("Delete from Quality_QualityClass where id =" + id);
                rc = BelleRia.DataSource.Execute(sbSql.ToString());            
                return rc;
            }
        }
        #endregion;

        #region 条件查询方法集
        /// <summary>
        /// 根据查询条件，返回查询记录总数
        /// </summary>
        /// <param name="condition">查询条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Defaults to newest ID first. condition must be empty or start with " and ".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder QuerySql = new StringBuilder();
            QuerySql.AppendLine("select * from ");
            QuerySql.AppendLine("(");
            QuerySql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            QuerySql.AppendLine("         a.*");
            QuerySql.AppendLine("     from Quality_QualityClass a");
            QuerySql.AppendLine("     where 1=1 " + condition);
            QuerySql.AppendLine(") mail");
            // currentPage is zero-based: pageSize 10 and currentPage 0 keep rows 1 through 10.
            QuerySql.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
            QuerySql.AppendLine("");
            QuerySql.AppendLine("select COUNT(*) from Quality_QualityClass a where 1=1 " + condition);
            DataSet dt = new DataSet();
            BelleRia.DataSource.Query(QuerySql.ToString(), dt);
            // The unpaged count comes from the second result set. Unlike the standard item
            // version, Tables[1] is read without first checking for a row.
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }

        /// <summary>
        /// Same page without the count statement.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder QuerySql = new StringBuilder();
            QuerySql.AppendLine("select * from ");
            QuerySql.AppendLine("(");
            QuerySql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            QuerySql.AppendLine("         a.*");
            QuerySql.AppendLine("     from Quality_QualityClass a");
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
            QuerySql.AppendLine("select COUNT(*) from Quality_QualityClass a where 1=1 " + condition);
            DataSet dt = new DataSet();
            BelleRia.DataSource.Query(QuerySql.ToString(), dt);
            // Reads the single COUNT(*) cell.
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
            StringBuilder sbSql = new StringBuilder();
            // The variable holds the highest OrderID among this class's children, or 0 when there
            // are none, and is returned as the ChildMaxOrderID column.
            sbSql.AppendLine("declare @ChildMaxOrderID int");
            sbSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Quality_QualityClass a where a.parentID=@ID");
            sbSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,p.ParamValueName ClassTypeName  ");
            sbSql.AppendLine("from Quality_QualityClass a ");
            sbSql.AppendLine("     left join Quality_QualityClass b on a.ParentID=b.ID ");
            // The ClassType code is joined to its display name in System_ParamValue, filtered by a
            // fixed ParamTypeID. If no name matches, ClassTypeName is null.
            sbSql.AppendLine("     left join System_ParamValue p on p.ParamValue=a.ClassType and p.ParamTypeID='30550615' ");
            sbSql.AppendLine("where a.Id=@ID");
            ParameterList plist = new ParameterList();
            // id is passed as the parameter @ID instead of being spliced into the text.
            plist.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            BelleRia.DataSource.Query(sbSql.ToString(), plist, dt);
            return dt;
        }
        /// <summary>
        /// Returns only the highest child OrderID; isnull makes it 0 for a class with no children.
        /// </summary>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select  isnull(MAX(OrderID),0) from Quality_QualityClass a where a.parentID=@ID");
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            BelleRia.DataSource.Query(sbSql.ToString(), plist, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        #endregion

        #region 获取树节点
        public DataTable GetTreeNode(long parentID)
        {
            // The fragment starts with " and " to follow "where 1=1".
            string condition = " and A.ParentID=" + parentID;
            return GetTreeNode(condition);
        }
        public DataTable GetTreeNode(string where)
        {
            // distinct collapses the one-row-per-child join back to one row per class. HasChildren
            // is 1 when any child exists, and rows are ordered by AncestorID, then OrderID.
            string sSql = @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM Quality_QualityClass a 
     left join Quality_QualityClass child on a.ID=child.ParentID where 1=1 " + where + " Order By A.AncestorID,A.OrderID ";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dt);
            return dt;
        }
        #endregion

        public ReturnCode QualityClassTreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark, long userID,int TypeID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, iD);
            param.addParameter("@ParentID", System.Data.SqlDbType.BigInt, 8, parentID);
            param.addParameter("@Name", System.Data.SqlDbType.VarChar, 500, name);
            param.addParameter("@OrderID", System.Data.SqlDbType.Int, 4, orderID);
            param.addParameter("@Remark", System.Data.SqlDbType.VarChar, 8000, remark);
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            param.addParameter("@ClassType", System.Data.SqlDbType.Int, 4, TypeID);
            ReturnCode rc=BelleRia.DataSource.RunProc("Quality_QualityClassTreeInsertUpdate", param);

            return rc;
        }
    }
}
