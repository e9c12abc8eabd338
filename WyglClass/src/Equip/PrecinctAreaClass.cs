/*
 * Maintains Wygl_Equip_PrecinctAreaClass, a tree of areas where each row names its ParentID, an
 * OrderID among its siblings, an OrderStr that orders the tree, and an AncestorID path that
 * encloses ancestor ids in '|' signs. The Hashtable Insert and Update build SQL from whatever
 * columns the caller supplies, and tree edits go through the TreeInsertUpdate stored procedure.
 * Get and GetChildMaxOrderID provide the data for placing a new child after its siblings.
 * GetTreeNode returns one level at a time with a HasChildren flag, and Delete(long) removes a node
 * along with every descendant whose path contains it.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Equip
{
	public class PrecinctAreaClass
	{
		/// <summary>
		/// Builds the insert as the binding table's Hashtable Insert does: columns and values come
		/// from one pass so they stay paired, exact empty strings become Null, and select
		/// SCOPE_IDENTITY() returns the new key read into id.
		/// </summary>
		public ReturnCode Insert(Hashtable ht,out long id)
		{
			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

			StringBuilder strSql = new StringBuilder();
			StringBuilder strSql1 = new StringBuilder();
			StringBuilder strSqlValues = new StringBuilder();
			while (myEnumerator.MoveNext())
			{
				strSql1.Append("["+myEnumerator.Key.ToString().CStrToSqlStr().Replace(" ","")+"],");
				
				if(!myEnumerator.Value.ToString().Equals(""))
			    {
        			strSqlValues.Append("'"+myEnumerator.Value.ToString().CStrToSqlStr()+"',");
			    }
				else
				{
				    strSqlValues.Append("Null,");
				}

			}

			if (strSql1.Length > 0)
			{
				strSql.AppendLine("Insert into Wygl_Equip_PrecinctAreaClass ");
				strSql.AppendLine("(");
				strSql.AppendLine(strSql1.ToString().Substring(0,strSql1.ToString().Length-1));
				strSql.AppendLine(")");
				strSql.AppendLine("values");
				strSql.AppendLine("(");
				strSql.AppendLine(strSqlValues.ToString().Substring(0,strSqlValues.ToString().Length-1));
				strSql.AppendLine(")");
				strSql.AppendLine("select SCOPE_IDENTITY()");
			}
			DataTable dt=new DataTable();
		    ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
			return returnCode;
		}
		/// <summary>
		/// 根据Hashtable更新数据
		/// </summary>
		/// <param name="ht"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public ReturnCode Update(Hashtable ht, long id)
		{
			// A comma precedes every assignment but the first. Values that are blank after
			// trimming become Null, and others are quoted with single quotes doubled; the row is
			// chosen by ID alone.
			StringBuilder strSql = new StringBuilder();

			IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

			strSql.AppendLine("Update Wygl_Equip_PrecinctAreaClass Set");
			int i = 1;

			while (myEnumerator.MoveNext())
			{
				if (i>1)
				{
					strSql.Append(",");
				}
                else
                {
                    i++;
                }
				
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
				{
					strSql.Append("["+myEnumerator.Key.ToString()+"]='" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
				}
				else
				{
					strSql.Append("["+myEnumerator.Key.ToString()+"]=Null");
				}
			}

			if (strSql.Length > 0)
			{
                strSql.AppendLine(" where ID=" + id);
			}
		    ReturnCode returnCode = DataSource.Execute(strSql.ToString());
		
			return returnCode;
		}
		/// <summary>
		/// Removes only the listed rows, after ToIdList filtering; their descendants stay, unlike
		/// with Delete(long).
		/// </summary>
		public ReturnCode Delete(string ids)
		{
			ReturnCode returnCode =new  ReturnCode();
			returnCode = DataSource.Execute("Delete from Wygl_Equip_PrecinctAreaClass where id in(" + ToIdList(ids) + ")");
			return returnCode;
		}

		/// <summary>
		/// Trims each comma-separated part, keeps those that parse as a long, and rejoins them with
		/// commas: "4, ,9" gives "4,9".
		/// </summary>
		private static string ToIdList(string ids)
		{
			StringBuilder sb = new StringBuilder();
			if (ids != null)
			{
				foreach (string part in ids.Split(','))
				{
					long value;
					if (long.TryParse(part.Trim(), out value))
					{
						if (sb.Length > 0)
						{
							sb.Append(",");
						}
						sb.Append(value);
					}
				}
			}
			return sb.ToString();
		}
        /// <summary>
        /// Deletes descendants first and the node second, in one batch and one Execute call. A row
        /// is a descendant when its AncestorID contains "|id|", and the delimiters stop id 1 from
        /// matching a path entry 12 or 21: "%|1|%" matches "|3|1|" but not "|12|".
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode returnCode = new ReturnCode();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Delete from Wygl_Equip_PrecinctAreaClass where AncestorID like '%|" + id + "|%'");
            sb.AppendLine("Delete from Wygl_Equip_PrecinctAreaClass where id =" + id);
            returnCode = DataSource.Execute(sb.ToString());
            return returnCode;
        }
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
		{
            // A null or empty orderby falls back to newest ID first; any other text goes straight
            // into the OVER clause, so it must be a valid SQL order list.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

		    StringBuilder strSql=new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Wygl_Equip_PrecinctAreaClass a");
            // condition follows "where 1=1", so it must be empty or begin with "and", as in " and
            // A.ParentID=3".
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // Pages count from 0: with pageSize 20, currentPage 0 keeps rows 1 to 20 and
            // currentPage 2 keeps rows 41 to 60.
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1) );
            strSql.AppendLine("");
			// This second statement in the batch puts the page in ds.Tables[0] and the total of
			// all matching rows in ds.Tables[1].
			strSql.AppendLine("select COUNT(*) from Wygl_Equip_PrecinctAreaClass a where 1=1 " + condition);

			DataSet ds = new DataSet();
			DataSource.Query(strSql.ToString(), ds);
			totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
		}
		/// <summary>
		/// The same paged query, without the count statement.
		/// </summary>
		public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
		{
			orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

		    StringBuilder strSql=new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Wygl_Equip_PrecinctAreaClass a");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1) );
            strSql.AppendLine("");

			DataSet ds = new DataSet();
			DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
		}
		/// <summary>
		/// condition takes the same "and ..." form as in GetByQuery.
		/// </summary>
		public int GetByQueryCount(string condition)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.AppendLine("select COUNT(*) from Wygl_Equip_PrecinctAreaClass a where 1=1 " + condition);

			DataSet ds = new DataSet();
			DataSource.Query(strSql.ToString(), ds);
			return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
		}
		 
		#region  树形菜单使用
		/// <summary>
		/// ID 获取_PrecinctAreaClass
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public DataTable Get(long id)
        {
            // Adds two extras to the node's row. ChildMaxOrderID is the largest OrderID among its
            // direct children, or 0 when it has none. ParentAncestorID and ParentAncestorName are
            // copied from its parent and are null for a root. The declare and first select must
            // come first so the variable is filled before the main select reads it.
            DataTable tb=new DataTable();
            StringBuilder sbSql=new StringBuilder();
			sbSql.AppendLine("declare @ChildMaxOrderID int");
			sbSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_Equip_PrecinctAreaClass a where a.ParentID=@ID");

            sbSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
			sbSql.AppendLine("from Wygl_Equip_PrecinctAreaClass a ");
            sbSql.AppendLine("     left join Wygl_Equip_PrecinctAreaClass b on a.ParentID=b.ID ");
            sbSql.AppendLine("where a.ID=@ID");

			ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);
			DataSource.Query(sbSql.ToString(), parameterList,tb);

			return tb;
        }
        /// <summary>
        /// Returns the highest OrderID among the direct children of id, or 0 when it has none;
        /// children with OrderID 1, 2 and 5 give 5.
        /// </summary>
        public int GetChildMaxOrderID(long id)
        {
            DataTable tb = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select  isnull(MAX(OrderID),0) from Wygl_Equip_PrecinctAreaClass a where a.ParentID=@ID");

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sbSql.ToString(), parameterList, tb);

            return PublicFuction.CNullToInt(tb.Rows[0][0]);
        }
		
		/// <summary>
		/// 返回TreeBall 绑定DataTable
		/// </summary>
		/// <param name="parentID"></param>
		/// <returns></returns>
        public DataTable GetTreeNode(long parentID)
        {
            // Limits the tree query to the direct children of parentID, with the "and" prefix that
            // follows "where 1=1".
            string @where=" and A.ParentID="+parentID;
            return GetTreeNode(@where);
		}
		/// <summary>
		/// 返回TreeBall 绑定DataTable
		/// </summary>
		/// <param name="where"></param>
		/// <returns></returns>
        public DataTable GetTreeNode(string @where)
        {
            // The left join gives one row per child, and HasChildren is 1 when a child was found.
            // distinct folds those repeats back to one row per node, and rows are sorted by
            // OrderStr.
            string strSql = @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM Wygl_Equip_PrecinctAreaClass a 
     left join Wygl_Equip_PrecinctAreaClass child on a.ID=child.ParentID where 1=1 " + @where + " Order By A.OrderStr ";
			DataTable tb = new DataTable();
			DataSource.Query(strSql, null, tb);
			return tb;
		}

        /// <summary>
        /// Sends all node values to the tree procedure and returns its code. userID comes from the
        /// caller, not from the session; Name may hold up to 500 characters and Remark up to 8000.
        /// </summary>
        public  ReturnCode TreeInsertUpdate(long iD, long parentID, string name, int orderID, string remark,long userID)
        {
            ParameterList parameterList = new ParameterList();
			parameterList.addParameter("@ID", SqlDbType.BigInt, 8, iD );
			parameterList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID );
			parameterList.addParameter("@Name", SqlDbType.VarChar, 500, name );
			parameterList.addParameter("@OrderID", SqlDbType.Int, 4, orderID );
			parameterList.addParameter("@Remark", SqlDbType.VarChar, 8000, remark );
			parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID );
			ReturnCode returnCode = DataSource.RunProc("Wygl_Equip_PrecinctAreaClassTreeInsertUpdate", parameterList);
            return returnCode;
        }
		#endregion
	}
}
