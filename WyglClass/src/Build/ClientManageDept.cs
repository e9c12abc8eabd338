/*
 * Reads and writes rows of the Wygl_Owner_ClientManageDept table, which forms a tree: each row
 * points to its parent through ParentID, carries an AncestorID string that is searched for
 * pipe-delimited IDs, and is ordered by OrderID and OrderStr. Plain inserts and updates turn a
 * Hashtable of column names and values into SQL text. Paged and counted reads splice
 * caller-supplied condition and orderby fragments into the SQL. Tree edits go through a stored
 * procedure. No state is kept between calls; each method builds its own statement, runs it through
 * DataSource and returns a DataTable, a count or the ReturnCode.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Build
{
    /// <summary>
	/// wyglOwnerClientManageDept 的摘要说明。
	/// </summary>
	public class ClientManageDept
	{
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds an INSERT from ht, using each key as a column name and its value as that
            // column's value, and runs it in one batch with SELECT SCOPE_IDENTITY() so the new
            // row's identity comes back through id. Columns and values are appended in the same
            // pass over the enumerator, so they stay paired even though Hashtable order is not
            // fixed.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // The key goes through PublicFuction.CStrToSqlStr, then spaces are removed and any
                // ']' is doubled before bracketing, so a key such as 'Dept Name' becomes
                // [DeptName].
                sbField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Because ToString is called here, a null value in ht throws
                // NullReferenceException. An empty string is written as Null, but a
                // whitespace-only string is kept as a quoted value, unlike Update, which trims
                // first.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            // With an empty ht nothing is appended to sbSql, and the empty text is still passed to
            // DataSource.Query below.
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into Wygl_Owner_ClientManageDept ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));//去掉最后的逗号
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));//去掉最后的逗号
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity generated by this INSERT in the same
                // scope, as a one-row result read into dtIdentity.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dtIdentity = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, dtIdentity);
            // When the query yields no rows, id falls back to 0. The ReturnCode from
            // DataSource.Query is returned in either case, so check rc rather than relying on id
            // alone.
            id = dtIdentity.Rows.Count > 0 ? PublicFuction.CNullToInt64(dtIdentity.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht,long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // Builds a single UPDATE ... SET col='value', ... where ID=id statement from ht and
            // executes it; every pair in ht is written.
            IDictionaryEnumerator iENum = ht.GetEnumerator();
            sbSql.AppendLine("Update Wygl_Owner_ClientManageDept Set");
            // flag starts at 1 and is raised to 2 after the first pair, so a comma goes before
            // every pair except the first; for example, two entries give [A]='x',[B]=Null.
            int flag = 1;
            while (iENum.MoveNext())
            {
                if (flag > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    flag++;
                }

                // Column names here only have ']' doubled. Spaces are kept and CStrToSqlStr is not
                // applied, unlike in Insert.
                sbSql.Append("[" + iENum.Key.ToString().Replace("]", "]]") + "]=");

                // Values that are empty after trimming become Null. Otherwise the untrimmed value
                // is quoted with single quotes doubled, so it's is written as 'it''s'.
                if (!iENum.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + iENum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            if (sbSql.Length > 0)
            {
                // id is concatenated as a number, so the WHERE clause matches a single ID value.
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 根据ID批量删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbIds = new StringBuilder();
            // ids is a comma-separated list such as '3, 7,12'. Each piece is trimmed, parsed as a
            // long and written back, giving 3,7,12 for the IN list. A blank or non-numeric piece
            // makes long.Parse throw before any SQL runs, and a null ids throws on Split.
            foreach (string item in ids.Split(','))
            {
                if (sbIds.Length > 0)
                {
                    sbIds.Append(",");
                }
                sbIds.Append(long.Parse(item.Trim()));
            }
            rc = DataSource.Execute("Delete from Wygl_Owner_ClientManageDept where id in(" + sbIds.ToString() + ")", null);

            return rc;
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();

            StringBuilder sbSql = new StringBuilder();
            // Descendants are removed first by finding the node's ID between pipes in AncestorID:
            // with id 5, a value such as |1|5|8| matches while |15| does not. Both statements
            // reach DataSource.Execute as one batch.
            sbSql.AppendLine("Delete from Wygl_Owner_ClientManageDept where AncestorID like '%|" + id + "|%'");
            // The node itself is deleted last; its ancestors and siblings stay in place.
            sbSql.AppendLine("Delete from Wygl_Owner_ClientManageDept where id =" + id);

            rc = DataSource.Execute(sbSql.ToString(), null);

            return rc;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // A null or empty orderby falls back to newest ID first. orderby and condition are
            // pasted into the SQL text, so condition must begin like ' and a.X=1' to follow 'where
            // 1=1', and both may use the alias a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Wygl_Owner_ClientManageDept a");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // currentPage is zero-based: with pageSize 10, page 0 returns rowIndex 1 to 10 and
            // page 2 returns 21 to 30. The rowIndex column stays in the result.
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            strSql.AppendLine("");
            // A second statement counts all rows matching condition, ignoring paging, and fills
            // ds.Tables[1].
            strSql.AppendLine("select COUNT(*) from Wygl_Owner_ClientManageDept a where 1=1 " + condition);

            DataSet ds = new DataSet();

            DataSource.Query(strSql.ToString(), ds);

            // Reading Tables[1] for the count and Tables[0] for the page depends on
            // DataSource.Query filling ds in statement order.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// The same paged query as above without the count statement; it returns only the page in
        /// ds.Tables[0].
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Wygl_Owner_ClientManageDept a");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            strSql.AppendLine("");

            DataSet ds = new DataSet();

            DataSource.Query(strSql.ToString(), ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件获取记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSql = new StringBuilder();
            // condition takes the same ' and ...' form used by GetByQuery, so the same filter
            // gives a count that matches the paged results.
            strSql.AppendLine("select COUNT(*) from Wygl_Owner_ClientManageDept a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(strSql.ToString(), ds);
            // COUNT(*) without GROUP BY always returns one row, so Rows[0][0] is present once the
            // query succeeds.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dtResult = new DataTable();

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("declare @ChildMaxOrderID int");
            // @ChildMaxOrderID takes the highest OrderID among the direct children of @ID, or 0
            // when there are none, and is returned as an extra column on the node's row.
            sbSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_Owner_ClientManageDept a where a.ParentID=@ID");
            sbSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            sbSql.AppendLine("from Wygl_Owner_ClientManageDept a ");
            // The self LEFT JOIN adds the parent's AncestorID and AncestorName as ParentAncestorID
            // and ParentAncestorName. When no parent row matches, these columns are null and the
            // node row is still returned.
            sbSql.AppendLine("     left join Wygl_Owner_ClientManageDept b on a.ParentID=b.ID ");
            sbSql.AppendLine("where a.ID=@ID");

            ParameterList pl = new ParameterList();
            // Unlike the string-built queries, the ID here is bound as a BigInt parameter.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataSource.Query(sbSql.ToString(), pl,dtResult);

            // The table has no rows when no record has this ID.
            return dtResult;
        }

        /// <summary>
        /// Returns only the highest OrderID among the direct children of id, or 0 when there are
        /// none, using the same expression as Get.
        /// </summary>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dtResult = new DataTable();

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select  isnull(MAX(OrderID),0) from Wygl_Owner_ClientManageDept a where a.ParentID=@ID");

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);

            DataSource.Query(sbSql.ToString(), pl, dtResult);

            // MAX over no rows still yields one row, and isnull turns its null into 0, so
            // Rows[0][0] exists after a successful query.
            return PublicFuction.CNullToInt(dtResult.Rows[0][0]);
        }

        /// <summary>
        /// 获取树节点
        /// </summary>
        /// <returns></returns>
        public DataTable GetTreeNode(long parentID)
        {
            // Selects the direct children of parentID by handing a ParentID filter to the string
            // overload.
            string where = " and A.ParentID=" + parentID;
            return GetTreeNode(where);
        }
        public DataTable GetTreeNode(string where)
        {
            // Left-joining each node to its children gives one row per child, and distinct
            // collapses them back to one row per node. HasChildren is 1 when at least one child
            // joined and 0 otherwise. where is appended after 'where 1=1', and rows are sorted by
            // OrderStr.
            string strSql = "SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   \n     FROM Wygl_Owner_ClientManageDept a \n     left join Wygl_Owner_ClientManageDept child on a.ID=child.ParentID where 1=1 "+where+" Order By A.OrderStr ";//依据是否有子节点设置节点图标
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 树添加或修改
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="name"></param>
        /// <param name="remark"></param>
        /// <param name="parentID">父ID（修改操作忽略该参数）</param>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark, long userID, int LivingHouseType, string LivingHouseValue, string UnLivingHouseValue)
        {
            // Passes every value as a typed parameter to the
            // Wygl_Owner_ClientManageDeptTreeInsertUpdate stored procedure, which receives both ID
            // and ParentID. Name is declared at 500 and Remark at 8000 characters, and the
            // procedure's ReturnCode is passed straight back.
            ParameterList pl = new ParameterList();

            pl.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            pl.addParameter("@Name", SqlDbType.VarChar, 500, name);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            pl.addParameter("@Remark", SqlDbType.VarChar, 8000, remark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@LivingHouseType", SqlDbType.Int, 4, LivingHouseType);
            pl.addParameter("@LivingHouseValue", SqlDbType.VarChar, 100, LivingHouseValue);
            pl.addParameter("@UnLivingHouseValue", SqlDbType.VarChar, 100, UnLivingHouseValue);

            ReturnCode rc=DataSource.RunProc("Wygl_Owner_ClientManageDeptTreeInsertUpdate", pl);
            return rc;
        }
	}
}
