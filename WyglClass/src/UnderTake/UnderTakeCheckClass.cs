/*
 * Reads and writes the check-class tree held in UnderTake_CheckClass, with every statement sent
 * through the static DataSource. Insert and Update turn a Hashtable of column names and values
 * into SQL text. Delete by id removes a node together with every row whose AncestorID path
 * contains "|id|", but refuses while any UnderTake_CheckStandard row points into that subtree. The
 * listing methods page with ROW_NUMBER over a caller-supplied condition fragment and order clause.
 * The tree helpers return child rows with a HasChildren flag, and a stored procedure wrapper
 * handles tree insert and update.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Holds no state, so each method builds and runs its own SQL independently.
    /// </summary>
    public class UnderTakeCheckClass
    {

        #region 方法

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="ht">字段信息</param>
        /// <param name="id">返回记录ID</param>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Hashtable order is arbitrary, but the column list and the value list are filled in
            // the same pass, so the nth column always matches the nth value.
            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // After CStrToSqlStr, spaces are removed and "]" is doubled before bracketing, so
                // a key "Check Name" becomes "[CheckName],". The trailing comma is cut off later.
                sb1.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes NULL here; "  " is stored as '  '. Every
                // value must be non-null, because ToString is called on it.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    sb2.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    sb2.Append("Null,");
                }
            }
            // With an empty Hashtable nothing is appended, so sb stays empty.
            if (sb1.Length > 0)
            {
                sb.AppendLine("Insert into UnderTake_CheckClass ");
                sb.AppendLine("(");
                // The Substring drops the final comma that the loop leaves behind.
                sb.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sb2.ToString().Substring(0, sb2.ToString().Length - 1));
                sb.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this batch's insert, as the
                // single cell of the result.
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode objReturnCode = DataSource.Query(sb.ToString(), null, dt);
            // id falls back to 0 when the query returned no row.
            id = dt.Rows.Count > 0 ? BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return objReturnCode;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();

            // i only works as a first-pass flag: it becomes 2 after the first column, and from
            // then on each assignment is prefixed with a comma.
            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            sb.AppendLine("Update UnderTake_CheckClass Set");
            int i = 1;
            while (enumerator.MoveNext())
            {
                if (i > 1)
                    sb.Append(",");
                else
                    i++;
                sb.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, the value is trimmed first, so whitespace-only values such as "
                // " are also written as NULL.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so it's becomes 'it''s'.
                    sb.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }

            }
            string str = string.Empty;
            // sb already holds the "Update ... Set" line, so this test always passes and the where
            // clause is always appended.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode objReturnCode = DataSource.Execute(sb.ToString(), null);
            return objReturnCode;
        }

        /// <summary>
        /// 删除集合
        /// </summary>
        /// <param name="ids">ID集合</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode objReturnCode = new ReturnCode();
            // The raw list is normalised by ToIdList before it is concatenated into the IN clause.
            ids = ToIdList(ids);
            objReturnCode = DataSource.Execute("Delete from UnderTake_CheckClass where id in(" + ids + ")");
            return objReturnCode;
        }

        /// <summary>
        /// Splits on commas, trims each piece, drops empty pieces, then parses each one as long and
        /// prints it again. For example "1, 02,,3" becomes "1,2,3". Any non-numeric piece makes
        /// long.Parse throw before any SQL is sent.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", ids.Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s).ToString()));
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode objReturnCode = new ReturnCode();
            DataTable dt = new DataTable();
            // Counts standards attached to the node itself or to any descendant. A descendant's
            // AncestorID contains "|id|", so id 5 matches a path such as "|1|5|9|" but not "|15|".
            DataSource.Query(" select count(*) from UnderTake_CheckStandard a WITH(NOLOCK) where a.CheckClassID in (select c.ID from UnderTake_CheckClass c WITH(NOLOCK) where c.ID =" + id + " or c.AncestorID like '%|" + id + "|%')", null, dt);
            // Any non-zero count stops the delete and returns Code -99 with the message, and
            // nothing is removed.
            if (dt.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该查验分类已经存在查验模板，不能删除！";
                return objReturnCode;
            }
            StringBuilder sb = new StringBuilder();
            // Descendants are deleted first and the node itself second, in one batch sent with a
            // single Execute.
            sb.AppendLine("Delete from UnderTake_CheckClass where AncestorID like '%|" + id + "|%'");
            sb.AppendLine("Delete from UnderTake_CheckClass where id =" + id);
            objReturnCode = DataSource.Execute(sb.ToString());
            return objReturnCode;
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Default order is newest ID first. A caller-supplied orderby must name columns
            // visible as alias a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            // condition is appended right after "1=1", so it must start with a connective such as
            // " and ".
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from UnderTake_CheckClass a WITH(NOLOCK)");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20, page 0 covers rows 1–20 and page 2
            // covers rows 41–60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine("");
            // A second result set gives the unpaged total for the same condition and is read from
            // Tables[1].
            sb.AppendLine("select COUNT(*) from UnderTake_CheckClass a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Builds the same paged query as the overload above but without the count query, so
            // only one result set comes back.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from UnderTake_CheckClass a WITH(NOLOCK)");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }
        
        /// <summary>
        /// 根据查询条件获取列表的总记录数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // Uses the same condition rules as GetByQuery and returns the count from the first
            // cell.
            sb.AppendLine("select COUNT(*) from UnderTake_CheckClass a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 获取某个分类
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sb=new StringBuilder();
            // ChildMaxOrderID is the highest OrderID among the node's direct children, or 0 when
            // there are none. It is returned on every row so the caller can number a new child.
            sb.AppendLine("declare @ChildMaxOrderID int");
            sb.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from UnderTake_CheckClass a WITH(NOLOCK) where a.parentID=@ID");
            // The left join to the parent row supplies ParentAncestorID and ParentAncestorName,
            // which are NULL for a root node.
            sb.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,p.ParamValueName CheckClassTypeName  ");
            sb.AppendLine("from UnderTake_CheckClass a WITH(NOLOCK) ");
            sb.AppendLine("     left join UnderTake_CheckClass b WITH(NOLOCK) on a.ParentID=b.ID ");
            sb.AppendLine("     left join System_ParamValue p WITH(NOLOCK) on p.ParamValue=a.CheckClassType and p.ParamTypeID='30550615' ");
            sb.AppendLine("where a.Id=@ID");
            ParameterList ParamList = new ParameterList();
            // The id is passed as a BigInt parameter rather than concatenated into the text.
            ParamList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            DataSource.Query(sb.ToString(), ParamList, dt);
            return dt;
        }
        /// <summary>
        /// 获取节点的最大的兄弟节点的序号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sb=new StringBuilder();
            // Returns the largest OrderID among rows whose ParentID is id, or 0 when id has no
            // children.
            sb.AppendLine("select  isnull(MAX(OrderID),0) from UnderTake_CheckClass a WITH(NOLOCK) where a.parentID=@ID");
            ParameterList ParamList = new ParameterList();
            ParamList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, id);
            DataSource.Query(sb.ToString(), ParamList, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        #endregion

        #region 树形结构查询方法

        public DataTable GetTreeNode(long parentID)
        {
            // Converts a parent id into a where fragment for the string overload; for example, 7
            // gives " and A.ParentID=7".
            string where = " and A.ParentID=" + parentID;
            return GetTreeNode(where);
        }

        public DataTable GetTreeNode(string where)
        {
            // The self left join produces one row per child, DISTINCT collapses them back to one
            // row per node, and HasChildren is 1 when any child exists. Rows come back ordered by
            // AncestorID and then OrderID.
            string sqlWhere = @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM UnderTake_CheckClass a WITH(NOLOCK) 
     left join UnderTake_CheckClass child WITH(NOLOCK) on a.ID=child.ParentID where 1=1 " + where + " Order By A.AncestorID,A.OrderID " ; 

            DataTable dt = new DataTable();
            DataSource.Query(sqlWhere, null, dt);
            return dt;
        }
        #endregion

        #region 存储过程封装
        /// <summary>
        /// 查验项目维护相关维护
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="parentID"></param>
        /// <param name="name"></param>
        /// <param name="orderID"></param>
        /// <param name="remark"></param>
        /// <param name="userID"></param>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public ReturnCode UnderTakeClassTreeInsertUpdate(long iD, long parentID, string name,
            int orderID, string remark, long userID, int TypeID)
        {
            // Parameter names and sizes must match those of the stored procedure. TypeID is sent
            // as @Type.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@Name", SqlDbType.VarChar, 500, name);
            paramList.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            paramList.addParameter("@Remark", SqlDbType.VarChar, 8000, remark);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@Type", SqlDbType.Int, 4, TypeID);
            ReturnCode objReturnCode = DataSource.RunProc("UnderTake_CheckClassTreeInsertUpdate", paramList);
            return objReturnCode;
        }
        #endregion
    }
}
