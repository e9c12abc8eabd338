/*
 * Manages rows of UnderTake_PositionType, which form a tree through ParentID, with AncestorID
 * holding pipe-delimited ancestor ids and OrderStr used for sorting. Insert and Update build SQL
 * from Hashtable key/value pairs, Delete removes either a list of rows or a node together with its
 * subtree, and GetByQuery pages with ROW_NUMBER. Tree readers add a HasChildren flag and the
 * largest child OrderID, UpdateHouse creates top-level nodes from house records, and
 * TreeInsertUpdate passes all of its fields to a stored procedure.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.UnderTake
{
    public class UnderTakePositionType
    {
        /// <summary>
        /// Same pattern as the point Insert: bracketed keys, quoted values, empty values as Null,
        /// and the new id read from SCOPE_IDENTITY, or 0 when no row comes back.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sqlString = new StringBuilder();
            StringBuilder sqlKey = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            while (enumerator.MoveNext())
            {
                sqlKey.Append("[" + PublicFuction.CStrToSqlStr((enumerator.Key.ToString())).Replace(" ", "").Replace("]", "]]") + "],");
                if (!enumerator.Value.ToString().Equals(""))
                {
                    sqlValue.Append("'"+PublicFuction.CStrToSqlStr((enumerator.Value.ToString())) + "',");
                }
                else
                {
                    sqlValue.Append("Null,");
                }
            }
            
            if (sqlKey.Length > 0)
            {
                sqlString.AppendLine("Insert into UnderTake_PositionType ");
                sqlString.AppendLine("(");
                sqlString.AppendLine(sqlKey.ToString().Substring(0, sqlKey.ToString().Length - 1));
                sqlString.AppendLine(")");
                sqlString.AppendLine("values");
                sqlString.AppendLine("(");
                sqlString.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                sqlString.AppendLine(")");
                sqlString.AppendLine("select SCOPE_IDENTITY()");
            }

            
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sqlString.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnCode;
        }

        /// <summary>
        /// The first pair gets no comma and later ones do; blank values become Null and quotes are
        /// doubled, and the statement always targets the single row matching id.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlString = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();

            sqlString.AppendLine("Update UnderTake_PositionType Set");
            int i = 1;
            while (enumerator.MoveNext())
            {
                if (i > 1)
                {
                    sqlString.Append(",");
                }
                else
                {
                    i++;
                }
                sqlString.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    sqlString.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlString.Append("Null");
                }
            }
            string condition = string.Empty;
            if (sqlString.Length > 0)
            {
                sqlString.AppendLine(" where ID=" + id);//如果这里的条件不修改为动态的，要在逻辑层自行校验
            }
            
            ReturnCode returnCode = DataSource.Execute(sqlString.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// Deletes only the listed rows; their descendants stay, unlike Delete(long).
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode code = new ReturnCode();
            code = DataSource.Execute("Delete from UnderTake_PositionType where id in(" + ToIdList(ids) + ")", null);
            return code;
        }

        /// <summary>
        /// Same parsing rules as in the point class: blank pieces are skipped, each piece is parsed
        /// as a long, and "1, x" throws FormatException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                if (part.Trim().Length == 0) continue;
                if (list.Length > 0) list.Append(",");
                list.Append(long.Parse(part.Trim()));
            }
            return list.ToString();
        }

        public ReturnCode UpdateHouse()
        {
            ReturnCode code = new ReturnCode();
            // Copies every house with RESKIND 1 as a root node (ParentID 0, LayerID 1), skipping
            // names already used as AncestorName of a root, so running it again adds only new
            // houses.
            code = DataSource.Execute(@"insert into UnderTake_PositionType(ParentID,Position,Precinctid,RESKIND,LayerID,ORderID,AncestorID,AncestorName,OrderStr)
select 0,HouseName,PrecinctID,RESKIND,1,ORderID,AncestorID,HouseName,OrderStr FROM CRM_HOUSEINFO  WHERE RESKIND = 1 and HouseName not in (SELECT AncestorName FROM UnderTake_PositionType where ParentID = 0)",null);
            return code;
        }

        public ReturnCode Delete(long id)
        {
            ReturnCode code = new ReturnCode();
            StringBuilder sqlString = new StringBuilder();
            // Descendants are removed first through their AncestorID; for id 7 the pattern '%|7|%'
            // matches "|1|7|" but not "|17|", because the pipes bound the number. The node itself
            // is deleted in the same batch.
            sqlString.AppendLine("Delete from UnderTake_PositionType where AncestorID like '%|"+ id +"|%'");
            sqlString.AppendLine("Delete from UnderTake_PositionType where id =" + id );
            code = DataSource.Execute(sqlString.ToString(), null);
            return code;
        }

        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // An empty orderby falls back to newest-first by ID; condition must be empty or start
            // with "and".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine("select * from ");
            sqlString.AppendLine("(");
            sqlString.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
            sqlString.AppendLine("         a.*");
            sqlString.AppendLine("     from UnderTake_PositionType a");
            sqlString.AppendLine("     where 1=1 "+condition);
            sqlString.AppendLine(") mail");
            // currentPage is zero-based: pageSize 10 and currentPage 0 give rows 1 to 10, and
            // currentPage 2 gives rows 21 to 30.
            sqlString.AppendLine("where mail.rowIndex between " + (pageSize*currentPage+1) + " and  " + pageSize*(currentPage+1));
            sqlString.AppendLine("");
            // The count runs with the same condition as a second statement, so it ends up in
            // Tables[1].
            sqlString.AppendLine("select COUNT(*) from UnderTake_PositionType a where 1=1 "+condition);
            DataSet ds = new DataSet();
            DataSource.Query(sqlString.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Returns the page without a total; GetByQueryCount with the same condition supplies it.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine("select * from ");
            sqlString.AppendLine("(");
            sqlString.AppendLine("	    select row_number()over (order by "+orderby+") rowIndex,");
            sqlString.AppendLine("         a.*");
            sqlString.AppendLine("     from UnderTake_PositionType a");
            sqlString.AppendLine("     where 1=1 "+condition);
            sqlString.AppendLine(") mail");
            sqlString.AppendLine("where mail.rowIndex between " + (pageSize*currentPage+1) + " and  " + pageSize*(currentPage+1));
            sqlString.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sqlString.ToString(), ds);
            return ds.Tables[0];
        }

        public int GetByQueryCount(string condition)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine("select COUNT(*) from UnderTake_PositionType a where 1=1 "+ condition);
            DataSet ds = new DataSet();
            DataSource.Query(sqlString.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendLine("declare @ChildMaxOrderID int");
            // ChildMaxOrderID is 0 when the node has no children, so a caller can number a new
            // child from it.
            sqlString.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from UnderTake_PositionType a where a.ParentID=@ID");
            sqlString.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            sqlString.AppendLine("from UnderTake_PositionType a ");
            // The self join adds the parent's AncestorID and AncestorName; for a root with no
            // matching parent they are NULL.
            sqlString.AppendLine("     left join UnderTake_PositionType b on a.ParentID=b.ID ");
            sqlString.AppendLine("where a.ID=@ID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sqlString.ToString(), pl, dt);
            return dt;
        }

        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlString = new StringBuilder();
            // ISNULL gives 0 when the node has no children.
            sqlString.AppendLine("select  isnull(MAX(OrderID),0) from UnderTake_PositionType a where a.ParentID=@ID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sqlString.ToString(), pl, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        public DataTable GetTreeNode(long parentID)
        {
            // Lists the direct children of parentID; 0 lists the roots created by UpdateHouse.
            string where = " and A.ParentID=" + parentID;
            return GetTreeNode(where);
        }

        public DataTable GetTreeNode(string where)
        {
            // The left join yields one row per child, and DISTINCT collapses them to one row per
            // node because HasChildren is the same on each of them; rows are ordered by OrderStr.
            string sqlString = @"SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   
     FROM UnderTake_PositionType a 
     left join UnderTake_PositionType child on a.ID=child.ParentID where 1=1 " + where + @" Order By A.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sqlString, null, dt);
            return dt;
        }

        public ReturnCode TreeInsertUpdate(long iD, long parentID, string name, int orderID, int resKind, string remark, long userID)
        {
            // Every field is passed to UnderTake_PositionTypeTreeInsertUpdate, and its ReturnCode
            // is returned unchanged.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            pl.addParameter("@Name", SqlDbType.VarChar, 500, name);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            pl.addParameter("@ResKind", SqlDbType.Int, 4, resKind);
            pl.addParameter("@Remark", SqlDbType.VarChar, 8000, remark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode code = DataSource.RunProc("UnderTake_PositionTypeTreeInsertUpdate", pl);
            return code;
        }
    }
}
