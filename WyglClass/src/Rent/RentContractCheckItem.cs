/*
 * Maintains a tree of rental check items in one table. Each row keeps its parent, its depth in
 * LayerID, a pipe-delimited path of ancestor IDs in AncestorID and a '->'-joined path of names in
 * AncestorName. The parameter-based Insert derives the three path columns from the parent row, and
 * Delete uses the AncestorID path to remove a whole subtree with its check details. The
 * four-argument Update rewrites the descendants' name paths level by level after a rename. The
 * hashtable Insert and Update write the given columns and leave the path columns to the caller.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Rent
{
    public class RentContractCheckItem
    {
        public System.Data.DataTable Query(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(" select a.* from Wygl_Rent_RentContractCheckItem a ");
            strSql.AppendLine(" where 1=1 " + strWhere);
            // Ordering by LayerID first lists every top-level item before any child, then siblings
            // by OrderID.
            strSql.AppendLine(" ORDER BY a.LayerID, a.OrderID");
  
            
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取租房检查项目树形结构,GridView树型
        /// </summary>
        /// <param name="checkID">租赁合同检查通知单ID</param>
        /// <returns></returns>
        public System.Data.DataTable QueryTree(string checkID)
        {
            System.Data.DataTable dt =new System.Data.DataTable();
            BelleRia.Base.ParameterList param = new BelleRia.Base.ParameterList();
            param.addParameter("@CheckID", SqlDbType.BigInt, 8,checkID);
            // The stored procedure builds the tree rows for the given check notice, and RunProc
            // fills the returned table with them.
            BelleRia.DataSource.RunProc("Rent_CheckItemTreeQuery", param, dt);
            return dt; 
        }

        /// <summary>
        /// 取最大序数
        /// </summary>
        /// <param name="parentId">父节点</param>
        /// <returns></returns>
        public int GetMaxOrderId(string parentId)
        {
            StringBuilder strSql = new System.Text.StringBuilder();

            // isnull turns an empty child set into 0, so a parent with no children yields 0 rather
            // than NULL.
            strSql.AppendLine(" select isnull(max(orderId),0) from Wygl_Rent_RentContractCheckItem  ");
            strSql.AppendLine(" where parentId= @ParentID");
            ParameterList param = new ParameterList();
            param.addParameter("@ParentID", SqlDbType.BigInt, 8, parentId);
            System.Data.DataTable dt=new System.Data.DataTable();
            DataSource.Query(strSql.ToString(),param,dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        public ReturnCode Delete(string id)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.AppendLine("Begin Transaction");
            strSql.AppendLine("Delete from Wygl_Rent_RentContractCheckDetail where checkItemID In");
            // For item 5 the pattern '%|5|%' matches every descendant, whose AncestorID contains
            // '|5|'. The pipes keep it from matching item 15 or 51. Details of the item and of all
            // its descendants are deleted first.
            strSql.AppendLine("        ( select id from Wygl_Rent_RentContractCheckItem where AncestorID like '%|' + cast(@ID as varchar(50)) + '|%'  or ID=@ID  )  ");
            strSql.AppendLine(" if @@Error<>0  begin   rollback transaction  end ");
            strSql.AppendLine("Delete from Wygl_Rent_RentContractCheckItem where AncestorID like '%|' + cast(@ID as varchar(50)) + '|%' ");
            strSql.AppendLine(" if @@Error<>0  begin   rollback transaction  end ");
            strSql.AppendLine("Delete from Wygl_Rent_RentContractCheckItem where ID in(@ID)");
            strSql.AppendLine(" if @@Error<>0  begin   rollback transaction  end ");
            strSql.AppendLine("Commit transaction");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return DataSource.Execute(strSql.ToString(), param);
        }

        public ReturnCode Insert(string CheckItemName, string OrderId, string ParentID, string Remark)
        {
            string sqlName = PublicFuction.CStrToSqlStr(CheckItemName);
            string sqlRemark = PublicFuction.CStrToSqlStr(Remark);
            StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("insert into Wygl_Rent_RentContractCheckItem(CheckItemName,ParentID,OrderID,LayerID,AncestorID,AncestorName,Remark)");
            // Child branch: the new row takes the parent's LayerID+1, appends the parent's ID and
            // a pipe to its AncestorID, and appends '->name' to its AncestorName. For example,
            // under root 5 'Kitchen' (AncestorID '|0|', layer 1), 'Sink' gets layer 2, AncestorID
            // '|0|5|' and AncestorName 'Kitchen->Sink'.
            strSql.AppendLine("     select '" + sqlName + "', Id,@OrderID,layerID+1,ancestorID+cast(ID as varchar(50))+'|',");
            strSql.AppendLine("         ancestorName+'->" + sqlName + "','" + sqlRemark+ "'  from Wygl_Rent_RentContractCheckItem  where  ID>0 and  ID=@ParentID");
            strSql.AppendLine("     union");
            // Root branch: yields a row only when @ParentID is 0, giving ParentID 0, LayerID 1,
            // AncestorID '|0|' and the name alone as AncestorName. The first branch needs ID>0, so
            // at most one branch yields a row, and a parent ID that matches no row inserts
            // nothing.
            strSql.AppendLine("     select '" + sqlName + "',0,@OrderID,1,'|0|','" + sqlName + "','" + sqlRemark + "'  where 0=@ParentID");

            ParameterList param = new ParameterList();
            param.addParameter("@OrderID", SqlDbType.Int, 4, OrderId);
            param.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            return DataSource.Execute(strSql.ToString(), param);
        }

        public ReturnCode Insert(Hashtable ht)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql(ht));
            strSql.AppendLine("declare @CheckId bigint   ");
            strSql.AppendLine("Set @CheckId = SCOPE_IDENTITY()  ");

            return DataSource.Execute(strSql.ToString(), null);
        }

        public ReturnCode Update(Hashtable ht)
        {
            string id = "0";
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetUpdateSql(ht, out id));
            strSql.AppendLine("declare @CheckId bigint   ");
            strSql.AppendLine("Set @CheckId = " + id);
            return DataSource.Execute(strSql.ToString(), null);
        }

        public ReturnCode Update(string id, string checkItemName, string orderId, string remark)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("declare @Name Nvarchar (100),@Remark Nvarchar(800),@orderId int");
            // Name and remark are embedded as literals after CStrToSqlStr, while the item ID and
            // order go in as parameters.
            strSql.AppendLine("select  @Name='" + PublicFuction.CStrToSqlStr(checkItemName) + "',@orderId= @ItemOrderID,@Remark='" + PublicFuction.CStrToSqlStr(remark) + "'");
            strSql.AppendLine("");
            strSql.AppendLine("declare @maxLayerID int,@layerID int,@orgName nvarchar(100)");
            // @maxLayerID is the deepest layer under the item; with no descendants it is NULL and
            // the later loop never runs.
            strSql.AppendLine("select @maxLayerID=max(layerID) from Wygl_Rent_RentContractCheckItem where AncestorID like '%|' + cast(@ItemID as varchar(50)) + '|%' ");
            // @layerID starts one layer below the item, and @orgName keeps the name from before
            // the update so a rename can be detected.
            strSql.AppendLine("select @layerID=layerID+1,@orgName=checkItemName from Wygl_Rent_RentContractCheckItem where ID=@ItemID");
            // The item's own AncestorName is rebuilt from its parent's. For a root the left join
            // finds no parent, isnull gives an empty prefix, and the path is just the new name.
            strSql.AppendLine("update a set a.CheckItemName=@Name,a.orderId=@orderId,a.Remark=@Remark,a.AncestorName= isnull(b.AncestorName+'->','')+@name ");
            strSql.AppendLine("     from  Wygl_Rent_RentContractCheckItem a   left join Wygl_Rent_RentContractCheckItem b on  a.parentID=b.ID");
            strSql.AppendLine("     where  a.id=@ItemID");

            strSql.AppendLine("");
            // If the name is unchanged the batch stops here, after the item's own fields are
            // updated, because the descendants' name paths are still correct.
            strSql.AppendLine("if @orgName= @Name     return ---跟原来的名称一样不做更新");
            // Layers are processed top down because each descendant reads its parent's
            // AncestorName, which must already be refreshed. For example, renaming a layer-2 item
            // with descendants on layers 3 and 4 updates layer 3, then layer 4.
            strSql.AppendLine("while(@layerID<=@maxLayerID)");
            strSql.AppendLine("begin");
            strSql.AppendLine("     update a set a.AncestorName= b.AncestorName+'->'+a.CheckItemName");
            strSql.AppendLine("     from  Wygl_Rent_RentContractCheckItem a,Wygl_Rent_RentContractCheckItem b ");
            strSql.AppendLine("     where a.parentID=b.ID and a.AncestorID like '%|' + cast(@ItemID as varchar(50)) + '|%'  and a.layerID=@layerID");
            strSql.AppendLine("     set @layerID =@layerID +1");
            strSql.AppendLine("end");
            ParameterList param = new ParameterList();
            param.addParameter("@ItemID", SqlDbType.BigInt, 8, id);
            param.addParameter("@ItemOrderID", SqlDbType.Int, 4, orderId);
            return DataSource.Execute(strSql.ToString(), param);
        }

        #region //私有方法

        //取INSERT SQL语句
        private string GetInsertSql(Hashtable ht)
        {
            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            System.Text.StringBuilder tmp1 = new System.Text.StringBuilder();

            IDictionaryEnumerator div = ht.GetEnumerator();
            while (div.MoveNext())
            {
                // Keys and values are appended together so columns and values align; null or empty
                // values become NULL.
                tmp.Append("[" + PublicFuction.CStrToSqlStr(div.Key.ToString()).Replace("]", "]]") + "],");
                if (div.Value != null && !div.Value.ToString().Equals(""))
                {
                    tmp1.Append("'" + PublicFuction.CStrToSqlStr(div.Value.ToString()) + "',");
                }
                else
                {
                    tmp1.Append("NULL,");
                }
            }
            string strSql = "Insert into Wygl_Rent_RentContractCheckItem \n (";
            if (!tmp.ToString().Equals(""))
            {
                // Substring drops the trailing comma from both lists.
                strSql += tmp.ToString().Substring(0, tmp.ToString().Length - 1) + " \n)Values(\n " + tmp1.ToString().Substring(0, tmp1.ToString().Length - 1) + ")\n ";
            }

            // Removes the quotes around the literal getdate() so a caller can pass it as a value
            // and get the server time.
            return strSql.Replace("'getdate()'", "getdate()");
        }

        //取Update SQL
        private string GetUpdateSql(Hashtable ht,out string id)
        {
            System.Text.StringBuilder tmp = new System.Text.StringBuilder();
            IDictionaryEnumerator div = ht.GetEnumerator();
            string tid = "";
            while (div.MoveNext())
            {
                if(div.Key.ToString().ToLower()=="id" && !div.Value.ToString().Equals(""))
                {
                    // Here the ID is kept as a quoted string literal with single quotes doubled,
                    // and Update also assigns that same text to @CheckId.
                    tid ="'" + div.Value.ToString().Replace("'", "''") + "'";
                }
                else
                {
                    tmp.Append("\n [" + div.Key.ToString().Replace("]", "]]") + "]=");
                    // Blank or whitespace-only values become Null; other values are quoted with
                    // single quotes doubled.
                    if (div.Value != null && !div.Value.ToString().Trim().Equals(""))
                    {
                        tmp.Append("'" + div.Value.ToString().Replace("'", "''") + "',");
                    }
                    else
                    {
                        tmp.Append("Null,");
                    }
                }
            }
            string strSql = "Update Wygl_Rent_RentContractCheckItem Set ";
            if (!tmp.ToString().Equals(""))
                strSql =strSql+tmp.ToString().Substring(0, tmp.ToString().Length - 1) + " \n Where ID=" + tid + " \n";
            id = tid;
            return strSql.Replace("'getdate()'", "getdate()");
        }

        #endregion
    }
}
