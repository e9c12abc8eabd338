/*
 * Reads and writes Wygl_Tenement_Parking, a tree of nodes linked by ParentID, with AncestorID path
 * strings and OrderStr sort keys. Insert and Update build SQL text from a Hashtable of column
 * names to values. Deletes, paged queries, counts and tree lookups build SQL by concatenation, and
 * callers pass where-clause fragments that begin with " and " because each query ends in "where
 * 1=1". Get and GetChildMaxOrderID pass the ID as a parameter, while TreeInsertUpdate and
 * GetHouseByUserID hand their work to stored procedures.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace Wygl.Tenement
{
    /// <summary>
    /// 说明:车位的业务处理
    /// </summary>
    public class Parking
    {
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ht">字段名与字段值</param>
        /// <param name="id">新记录的ID</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are built in parallel in the Hashtable's enumeration order, so
            // each value lines up with its column.
            IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (ide.MoveNext())
            {
                // Each key goes through PublicFuction.CStrToSqlStr, then has spaces removed and
                // closing brackets doubled before being bracketed.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An exact empty string becomes SQL NULL; any other value is written as a quoted
                // literal and left to SQL Server to convert to the column type.
                if (!ide.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                    sbValue.Append("Null,");
            }
            // Substring drops the trailing comma: keys Name and Remark with values "A1" and ""
            // give "[Name],[Remark]" and "'A1',Null". An empty Hashtable builds no statement, so
            // the query text is empty.
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into Wygl_Tenement_Parking ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by this insert in the same batch,
                // read back as the first cell of dt.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null,dt);
            // With no returned row the out id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="ht">字段名与字段值</param>
        /// <param name="id">要修改记录的ID</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator idc = ht.GetEnumerator();
            sbSql.AppendLine("Update Wygl_Tenement_Parking Set");
            // Dh is a first-item flag: the first pair bumps it to 2 and gets no comma, and every
            // later pair is preceded by one.
            int Dh = 1;
            while (idc.MoveNext())
            {
                if (Dh > 1)
                {
                    sbSql.Append(",");
                }
                else Dh++;
                sbSql.Append("[" + idc.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, the blank test trims, so a whitespace-only value also becomes
                // NULL; single quotes are doubled inside literals.
                if (!idc.Value.ToString().Trim().Equals(""))
                    sbSql.Append("'" + idc.Value.ToString().Replace("'", "''") + "'");
                else
                    sbSql.Append("Null");
            }

            // The builder always holds the Update prefix, so the where clause is always added:
            // {Name:"B"} with id 5 gives "Update Wygl_Tenement_Parking Set" then "[Name]='B' where
            // ID=5".
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 根据主键ID删除记录
        /// </summary>
        /// <param name="ids">要删除记录的ID，以逗号分隔</param>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            List<string> idList = new List<string>();
            // A null list counts as empty; each piece is trimmed of spaces and single quotes and
            // kept only if it parses as a long, so "1, '2',x" becomes "in(1,2)".
            foreach (string s in (ids ?? string.Empty).Split(','))
            {
                long v;
                if (long.TryParse(s.Trim().Trim('\''), out v))
                    idList.Add(v.ToString());
            }
            rc = DataSource.Execute("Delete from Wygl_Tenement_Parking where id in(" + string.Join(",", idList.ToArray()) + ")", null);
            return rc;
        }
        /// <summary>
        /// 根据主键ID删除记录及其下级记录
        /// </summary>
        /// <param name="id">要删除记录的ID</param>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbSql = new StringBuilder();
            // Descendants go first, matched by "|id|" inside AncestorID (id 7 gives '%|7|%'), then
            // the node itself; both statements run in one Execute call.
            sbSql.AppendLine("Delete from Wygl_Tenement_Parking where AncestorID like '%|" + id + "|%'");
            sbSql.AppendLine("Delete from Wygl_Tenement_Parking where id =" + id);
            rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 根据条件分页查询车位记录，并返回总记录数
        /// </summary>
        /// <param name="condition">条件语句合法的Sql Where Clause</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no ordering given, the newest IDs come first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*,b.HouseName,c.UserName CreateUserName");
            sbSql.AppendLine("     from Wygl_Tenement_Parking a");
            sbSql.AppendLine("     left join Crm_HouseInfo b on a.HouseID=b.ID");
            sbSql.AppendLine("     left join System_users c on a.CreateUserID=c.UserID");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            // Pages count from 0: pageSize 20 and currentPage 2 select row numbers 41 to 60.
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sbSql.AppendLine("");
            // A second statement counts the same joined rows under the same condition; it arrives
            // as table 1 and becomes totalCount.
            sbSql.AppendLine("select COUNT(*) from Wygl_Tenement_Parking a ");
            sbSql.AppendLine("     left join Crm_HouseInfo b on a.HouseID=b.ID");
            sbSql.AppendLine("     left join System_users c on a.CreateUserID=c.UserID");
            sbSql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件分页查询车位记录
        /// </summary>
        /// <param name="condition">条件语句合法的Sql Where Clause</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // No joins are made here, so condition and orderby can refer only to the parking table
            // under alias a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*");
            sbSql.AppendLine("     from Wygl_Tenement_Parking a");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            // Same zero-based paging as the overload above, with no total count.
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sbSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件查询记录数
        /// </summary>
        /// <param name="condition">条件语句合法的Sql Where Clause</param>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sbSql = new StringBuilder();
            // The count also uses only alias a, so conditions naming the house or user joins of
            // the first GetByQuery do not apply here.
            sbSql.AppendLine("select COUNT(*) from Wygl_Tenement_Parking a where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// 根据车位ID查询车位详细信息
        /// </summary>
        /// <param name="id">车位ID</param>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("declare @ChildMaxOrderID int");
            // ChildMaxOrderID is the largest OrderID among direct children, or 0 with none, and is
            // repeated on the result row beside the node's own columns.
            sbSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_Tenement_Parking a where a.ParentID=@ID");
            // The parent's AncestorID and AncestorName come through the self-join and are null
            // when the parent row does not exist.
            sbSql.AppendLine("select a.*,c.HouseName,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            sbSql.AppendLine("from Wygl_Tenement_Parking a ");
            sbSql.AppendLine("     left join Wygl_Tenement_Parking b on a.ParentID=b.ID ");
            sbSql.AppendLine("     left join crm_houseInfo c on c.ID=a.HouseID ");
            sbSql.AppendLine("where a.ID=@ID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sbSql.ToString(), pl, dt);
            return dt;
        }
        //获取最新的order
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // MAX over no rows yields NULL, which isnull turns into 0, so this always returns one
            // row and a node without children gives 0.
            sbSql.AppendLine("select  isnull(MAX(OrderID),0) from Wygl_Tenement_Parking a where a.ParentID=@ID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(sbSql.ToString(), pl, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 获取树控件节点集合
        /// </summary>
        /// <param name="parentID">父节点ID</param>
        public DataTable GetTreeNode(long parentID)
        {
            // parentID is numeric, so the fragment is plain digits, for example " and
            // A.ParentID=3".
            string condition = " and A.ParentID=" + parentID;
            return GetTreeNode(condition);
        }

        /// <summary>
        /// 获取员工对应的楼盘ID
        /// </summary>
        /// <param name="userID">员工ID</param>
        public DataTable GetHouseByUserID(long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // The returned rows are whatever the procedure fills into dt; its ReturnCode is not
            // passed on.
            DataSource.RunProc("Wygl_Tenement_Parking_GetHouseByUserID", pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据条件查询车位树
        /// </summary>
        /// <param name="where">条件语句合法的Sql Where Clause</param>
        public DataTable GetTreeNode(string where)
        {
            // The left self-join yields one row per child, so distinct folds them back to one per
            // node; a node with three children gives three identical rows with HasChildren 1,
            // reduced to one. Nodes are sorted by OrderStr.
            string sql = "SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   \n     FROM Wygl_Tenement_Parking a \n     left join Wygl_Tenement_Parking child on a.ID=child.ParentID where 1=1 " + where + " Order By A.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 树菜单添加，修改结点
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="parentID"></param>
        /// <param name="houseID"></param>
        /// <param name="kind">要插入节点的类型，分区or车位</param>
        /// <param name="name"></param>
        /// <param name="orderID"></param>
        /// <param name="remark"></param>
        /// <param name="userID"></param>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, long houseID, short kind, string name, int orderID, string remark, long userID)
        {
            // One procedure serves both adding and editing a node; which happens for a given @ID
            // is decided inside it.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, iD);
            pl.addParameter("@ParentID", System.Data.SqlDbType.BigInt, 8, parentID);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);
            // The short kind is sent as a BigInt parameter.
            pl.addParameter("@ParkingKind", System.Data.SqlDbType.BigInt, 8, kind);
            pl.addParameter("@Name", System.Data.SqlDbType.VarChar, 500, name);
            pl.addParameter("@OrderID", System.Data.SqlDbType.Int, 4, orderID);
            pl.addParameter("@Remark", System.Data.SqlDbType.VarChar, 8000, remark);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingTreeInsertUpdate", pl);
            return rc;
        }
    }
}
