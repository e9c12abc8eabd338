/*
 * Reads and writes the Wygl_Equip_MainEquipClass table of main equipment classes, which forms a
 * tree through ParentID, AncestorID and OrderStr. Insert and Update build their SQL text from
 * Hashtable column/value pairs. The paging and tree queries add caller-supplied condition, where
 * or orderby text straight into the statement. Get, GetChildMaxOrderID and TreeInsertUpdate pass
 * their values as typed parameters through ParameterList. Every database call goes through
 * DataSource, which returns a ReturnCode or fills a DataTable or DataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia.Base;
using System.Data;
using BelleRia;
using System.Collections;


namespace WyglClass.Equip
{
    /// <summary> 
    /// 主设备分类
    /// </summary> 
    public class MainEquipClass
    {
        #region CRUD操作
        /// <summary>
        ///  添加
        /// </summary>
        /// <param name="ht">保存数据键值对</param>
        /// <param name="id">返回ID</param>
        /// <returns></returns> 
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Each Hashtable entry becomes one column name and one value, both built in the same
            // loop, so the column list and the value list stay in the same order.
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            StringBuilder SBSql = new StringBuilder();
            StringBuilder SBText = new StringBuilder();
            StringBuilder SBValue = new StringBuilder();
            while (IDE.MoveNext())
            {
                // Spaces are stripped from the column name and any "]" is doubled so that the name
                // stays inside its square brackets.
                SBText.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty value becomes SQL Null here, so a value of only spaces is
                // stored as text, unlike in Update.
                if (!IDE.Value.ToString().Equals(""))
                {
                    SBValue.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    SBValue.Append("Null,");
                }
            }
            // Both lists end in a trailing comma, which the Substring calls below cut off.
            if (SBText.Length > 0)
            {
                SBSql.AppendLine("Insert into Wygl_Equip_MainEquipClass ");
                SBSql.AppendLine("(");
                SBSql.AppendLine(SBText.ToString().Substring(0, SBText.ToString().Length - 1));
                SBSql.AppendLine(")");
                SBSql.AppendLine("values");
                SBSql.AppendLine("(");
                SBSql.AppendLine(SBValue.ToString().Substring(0, SBValue.ToString().Length - 1));
                SBSql.AppendLine(")");
                // SCOPE_IDENTITY() comes back as a one-row, one-column result, so the INSERT and
                // the read of the new key run as one batch.
                SBSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable list = new DataTable();
            ReturnCode RC = DataSource.Query(SBSql.ToString(), null, list);
            // The new key is read from the first cell and converted to long through CNullToInt64.
            id = PublicFuction.CNullToInt64(list.Rows[0][0]);
            return RC;
        }

        /// <summary>
        ///  修改
        /// </summary>
        /// <param name="ht">保存数据键值对</param>
        /// <param name="id">要改的ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder SBSql = new StringBuilder();
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            SBSql.AppendLine("Update Wygl_Equip_MainEquipClass Set");
            // i only marks whether the first pair has been written. It rises once, from 1 to 2, so
            // every later pair is preceded by a comma and the first is not.
            int i = 1;
            while (IDE.MoveNext())
            {
                if (i > 1)
                {
                    SBSql.Append(",");
                }
                else
                {
                    i++;
                }
                SBSql.Append("[" + IDE.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is empty after trimming is written as Null. Otherwise single quotes
                // are doubled and the value is quoted as a string.
                if (!IDE.Value.ToString().Trim().Equals(""))
                {
                    SBSql.Append("'" + IDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    SBSql.Append("Null");
                }
            }
            // The header line has already been appended, so this check is always true and the ID
            // filter is always added.
            if (SBSql.Length > 0)
            {
                SBSql.AppendLine(" where ID=" + id);
            }
            ReturnCode RC = DataSource.Execute(SBSql.ToString(), null);
            return RC;
        }

        /// <summary>
        ///  删除多个ID
        /// </summary>
        /// <param name="ids">用逗号相连的ID</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode RC = new ReturnCode();

            List<string> safeIds = new List<string>();
            // A null ids string is treated as empty. Each comma-separated part is trimmed and kept
            // only if it parses as a long, in its reformatted form, so "3, x ,7" gives the list
            // 3,7.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    safeIds.Add(value.ToString());
                }
            }
            RC = DataSource.Execute("Delete from Wygl_Equip_MainEquipClass where id in(" + string.Join(",", safeIds) + ")", null);
            return RC;
        }
        /// <summary>
        ///  删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode RC = new ReturnCode();
            StringBuilder SBSql = new StringBuilder();
            // Descendants are found by their AncestorID path, which is expected to hold each
            // ancestor as "|id|". For id 5 this matches "|5|" but not "|15|". Both deletes run in
            // one batch, descendants first and then the node itself.
            SBSql.AppendLine("Delete from Wygl_Equip_MainEquipClass where AncestorID like '%|" + id + "|%'");
            SBSql.AppendLine("Delete from Wygl_Equip_MainEquipClass where id =" + id);
            RC = DataSource.Execute(SBSql.ToString(), null);

            return RC;
        }
        #endregion


        #region 简单查询

        /// <summary>
        /// 分页查询所有(带总数)（微信调用）
        /// </summary>
        /// <param name=" pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, String condition, string orderby, out int totalCount)
        {
            // With no ordering given, the default sort is newest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder SBSql = new StringBuilder();
            SBSql.AppendLine("select * from ");
            SBSql.AppendLine("(");
            // row_number() numbers the filtered rows in the chosen order, so the outer query can
            // cut out one page.
            SBSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            SBSql.AppendLine("         a.*");
            SBSql.AppendLine("     from Wygl_Equip_MainEquipClass a");
            SBSql.AppendLine("     where 1=1 " + condition);
            SBSql.AppendLine(") mail");
            // currentPage starts at zero. For pageSize 10 and currentPage 2 the rows kept are 21
            // to 30.
            SBSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            SBSql.AppendLine("");
            // The second statement counts every row matching the same condition. It arrives as the
            // DataSet's second table, which feeds totalCount below.
            SBSql.AppendLine("select COUNT(*) from Wygl_Equip_MainEquipClass a where 1=1 " + condition);
            DataSet list = new DataSet();
            DataSource.Query(SBSql.ToString(), list);
            totalCount = PublicFuction.CNullToInt(list.Tables[1].Rows[0][0]);
            return list.Tables[0];
        }

        /// <summary>
        /// 分页查询所有
        /// </summary>
        /// <param name=" pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, String condition, string orderby)
        {
            // Same paging as the overload above, without the count query, so the DataSet holds
            // only the page table.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder SBSql = new StringBuilder();
            SBSql.AppendLine("select * from ");
            SBSql.AppendLine("(");
            SBSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            SBSql.AppendLine("         a.*");
            SBSql.AppendLine("     from Wygl_Equip_MainEquipClass a");
            SBSql.AppendLine("     where 1=1 " + condition);
            SBSql.AppendLine(") mail");
            SBSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            SBSql.AppendLine("");
            DataSet list = new DataSet();
            DataSource.Query(SBSql.ToString(), list);
            return list.Tables[0];
        }

        /// <summary>
        /// 查询所有条数
        /// </summary>
        /// <returns></returns>
        public int GetByQueryCount(String condition)
        {
            StringBuilder SBSql = new StringBuilder();
            // Uses the same alias a and "where 1=1" prefix as the paging queries, so the same
            // condition text fits both.
            SBSql.AppendLine("select COUNT(*) from Wygl_Equip_MainEquipClass a where 1=1 " + condition);
            DataSet list = new DataSet();
            DataSource.Query(SBSql.ToString(), list);
            return PublicFuction.CNullToInt(list.Tables[0].Rows[0][0]);
        }
        #endregion


        #region 扩展查询

        /// <summary>
        /// 根据ID查询对应的信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder SBSql = new StringBuilder();
            SBSql.AppendLine("declare @ChildMaxOrderID int");
            // Finds the highest OrderID among the node's direct children, or 0 when it has none,
            // so a caller can place a new child after them.
            SBSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_Equip_MainEquipClass a where a.ParentID=@ID");

            SBSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
            SBSql.AppendLine("from Wygl_Equip_MainEquipClass a ");
            // The left join to the parent row adds its ancestor path and name. For a node whose
            // parent row does not exist, these columns are null.
            SBSql.AppendLine("     left join Wygl_Equip_MainEquipClass b on a.ParentID=b.ID ");
            SBSql.AppendLine("where a.ID=@ID");
            ParameterList List = new ParameterList();
            List.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(SBSql.ToString(), List, dt);
            return dt;
        }

        /// <summary>
        /// 根据ID查询对应的子最大排序
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetChildMaxOrderID(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder SBSql = new StringBuilder();
            // Same child-maximum lookup as in Get, returned alone. A node without children gives
            // 0.
            SBSql.AppendLine("select  isnull(MAX(OrderID),0) from Wygl_Equip_MainEquipClass a where a.ParentID=@ID");
            ParameterList List = new ParameterList();
            List.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSource.Query(SBSql.ToString(), List, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        #endregion

        #region 树操作

        /// <summary>
        /// 读取树的节点
        /// </summary>
        /// <param name="parentID">父ID</param>
        public DataTable GetTreeNode(long parentID)
        {
            // Lists the direct children of parentID by passing a ParentID filter to the string
            // overload.
            String where = " and A.ParentID=" + parentID + "";
            return GetTreeNode(where);
        }

        /// <summary>
        ///  根据条件读取树节点
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetTreeNode(string where)
        {
            // The self-join to child rows sets HasChildren to 1 when at least one child exists.
            // distinct folds the repeated rows a node with several children would give. Nodes are
            // sorted by OrderStr.
            String StrSql = "SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   \n     FROM Wygl_Equip_MainEquipClass a \n     left join Wygl_Equip_MainEquipClass child on a.ID=child.ParentID where 1=1 " + where + " Order By A.OrderStr ";
            DataTable dt = new DataTable();
            DataSource.Query(StrSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 树操作-保存
        /// </summary>
        /// <param name="iD">ID</param>
        /// <param name="parentID">父ID</param>
        /// <param name="code">编码</param>
        /// <param name="name">名称</param>
        /// <param name="orderID">排序</param>
        /// <param name="remark">备注</param>
        /// <param name="userID">操作人</param>
        /// <returns></returns>
        public ReturnCode TreeInsertUpdate(long iD, long parentID, string code, string name, int orderID, string remark, long userID)
        {
            // All tree fields go to the stored procedure as typed parameters, and what it does
            // with them is left to that procedure. Code and Name are limited to 500 characters and
            // Remark to 8000.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            param.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            param.addParameter("@Code", SqlDbType.VarChar, 500, code);
            param.addParameter("@Name", SqlDbType.VarChar, 500, name);
            param.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            param.addParameter("@Remark", SqlDbType.VarChar, 8000, remark);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode RC = DataSource.RunProc("Wygl_Equip_MainEquipClassTreeInsertUpdate", param);
            return RC;
        }


        #endregion
    }
}
