/*
 * Manages the building-class tree in Wygl_Build_BuildClass: reading it, filling web list controls
 * with it, and adding, updating and deleting classes. Each class row carries a LayerID, a
 * ParentID, an OrderID among its siblings, and ancestor paths (AncestorID, AncestorName) that add
 * builds from the parent row. BandSelect loads rows through a permission procedure or the root
 * query, builds a Tree from them and walks it depth first with addTree. Each class is therefore
 * listed right after its parent, with "--" for each level below the first. Inserts and updates
 * collect values in the inherited Parameters before calling submit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Text;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Build
{
	/// <summary>
	/// Summary description for BuildClass.
	/// </summary>
    public class BuildClass : BusinessBase
    {
        public BuildClass() : base("Wygl_Build_BuildClass")
        {
        }

        /// <summary>
        /// Lists the classes the current user may see; same as BandSelect with IsGetRoot false.
        /// </summary>
        public void BandSelect(ListControl ddlTmp, string General)
        {
            BandSelect(ddlTmp, General, false);
        }

        /// <summary>
        /// 绑定建筑物分类下拉列表(结构化输出)
        /// </summary>
        public void BandSelect(ListControl ddlTmp, string General, bool IsGetRoot)
        {
            DataTable dtClass = new DataTable();

            // IsGetRoot true lists only LayerID 1 rows. Otherwise it lists the current user's
            // permitted classes from Wygl_Build_BuildClass_GetByUserPermission.
            if (!IsGetRoot)
                dtClass = new BuildClass().queryAllPermission();
            else
                dtClass = new BuildClass().queryRoot();

            Tree t1 = new Tree(dtClass);
            // Does for the root's children what addTree does for any node. The list comes out in
            // pre-order: each class, then its whole subtree, then its next sibling.
            for (int i = 0; i < t1.Root.Childs.Length; i++)
            {
                ListItem item1 = new ListItem();
                if (t1.Root.Childs[i].LayerID == 1)
                {
                    item1.Text = t1.Root.Childs[i].Name;
                }
                else
                {
                    string sDot = "";
                    // Adds "--" for each level past the first. For example, LayerID 3 runs t over
                    // 2 and 3 and gives "----Name".
                    for (int t = 2; t <= t1.Root.Childs[i].LayerID; t++)
                    {
                        sDot += "--";
                    }
                    item1.Text = sDot + t1.Root.Childs[i].Name;
                }
                item1.Value = t1.Root.Childs[i].ID.ToString();
                ddlTmp.Items.Add(item1);
                addTree(ddlTmp, t1.Root.Childs[i]);
            }
            // Only a DropDownList gets the placeholder item with value "0", and it is appended
            // after all classes rather than placed first.
            if (ddlTmp is DropDownList)
            {
                ListItem item2;
                // If General is found in the list, the placeholder is added and that class is
                // selected. If General is set but not found, nothing is added or selected. If
                // General is empty, the placeholder is added and selected.
                if (General != null && General != "")
                {
                    item2 = ddlTmp.Items.FindByValue(General);
                    if (item2 != null)
                    {
                        ddlTmp.ClearSelection();
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        item2.Selected = true;
                    }
                }
                else
                {
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }
        /// <summary>
        /// 根加载树形结构的数据(结构化输出)
        /// </summary>
        public void addTree(ListControl ddlTmp, Item iItem)
        {
            // Recurses into each child right after adding it, so the recursion is as deep as the
            // tree. The indent rule is the same as in BandSelect.
            for (int i = 0; i < iItem.Childs.Length; i++)
            {
                ListItem item1 = new ListItem();
                if (iItem.Childs[i].LayerID == 1)
                {
                    item1.Text = iItem.Childs[i].Name;
                }
                else
                {
                    string sDot = "";
                    for (int t = 2; t <= iItem.Childs[i].LayerID; t++)
                    {
                        sDot += "--";
                    }
                    item1.Text = sDot + iItem.Childs[i].Name;
                }
                item1.Value = iItem.Childs[i].ID.ToString();
                ddlTmp.Items.Add(item1);
                addTree(ddlTmp, iItem.Childs[i]);
            }
        }
        
        /// <summary>
        /// 查询所有分类树形结果
        /// </summary>
        /// <returns></returns>
        public override int findAll()
        {
            // Rows come sorted by LayerID and then OrderID, so each layer's rows come before the
            // next layer's.
            string strSQL = " SELECT * FROM " + TableName + " with(nolock) ORDER BY LayerID,OrderID";

            return submit(strSQL, OperatorType.Query);
        }
        public DataTable queryAll()
        {
            string strSQL = " Select * from " + TableName + " with(nolock)  ORDER BY LayerID,OrderID ";
            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, null, xTable);

            return xTable;
        }
        /// <summary>
        /// 查询用户权限的所有建筑物分类
        /// </summary>
        /// <returns></returns>
        public DataTable queryAllPermission()
        {
            DataTable xTable = new DataTable();

            ParameterList paras = new ParameterList();
            // The class list depends on the current user's ID, read from SystemUsers at call time.
            paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);

            DataSource.RunProc("Wygl_Build_BuildClass_GetByUserPermission", paras, xTable);

            return xTable;
        }

        /// <summary>
        /// 获取项目的建筑物分类
        /// </summary>
        /// <returns></returns>
        public DataTable queryByProjHouseID(long projHouseID)
        {
            DataTable xTable = new DataTable();

            ParameterList paras = new ParameterList();
            // Filters by a project house ID as well as by the current user.
            paras.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, projHouseID);
            paras.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8,BelleRia.Ado.SystemUsers.UserID);

            DataSource.RunProc("Wygl_Build_BuildClass_GetByHouseID", paras, xTable);

            return xTable;
        }

        /// <summary>
        /// 查询所有顶级树形结点(文件夹)
        /// </summary>
        /// <returns></returns>
        public DataTable queryRoot()
        {
            // LayerID 1 marks top-level classes, which add stores with ParentID 0.
            string strSQL = " Select * from " + TableName + " with(nolock)  where LayerID =1 ORDER BY LayerID,OrderID ";
            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, null, xTable);

            return xTable;
        }

        /// <summary>
        /// 根据ID返回子节点数
        /// </summary>
        /// <returns></returns>
        public int getLayer(string ID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, ID);

            // ISNULL turns a NULL LayerID into 0, and a missing ID also returns 0. A result of 0
            // therefore means either no row or no layer.
            string strSQL = " SELECT ISNULL(LayerID,0) AS Layer FROM " + TableName + " with(nolock) WHERE ID = @ID";
            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, paras, xTable);

            if (xTable != null && xTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(xTable.Rows[0].ItemArray[0]);
            }
            else
                return 0;

        }
        /// <summary>
        /// 根据ID返回建筑物分类
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable findItem(string ID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, ID);

            string strSQL = " SELECT * From " + TableName + " with(nolock)  Where ID = @ID";

            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, paras, xTable);

            return xTable;
        }

        /// <summary>
        /// 根据ID返回子建筑物分类
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable findSubItem(string ID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParentID", System.Data.SqlDbType.NVarChar, 50, ID);

            // Returns direct children only, not deeper descendants.
            string strSQL = " SELECT * From " + TableName + " with(nolock)  Where ParentID = @ParentID";

            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, paras, xTable);

            return xTable;
        }
        /// <summary>
        /// 添加建筑物分类
        /// </summary>
        /// <returns></returns>
        public int add(string Code, string Name, string ParentID, string OrderID, string Remark)
        {
            string strLayerID, strAncestorID, strAncestorName;
            // A null, empty or "0" ParentID makes a root class. Any other value must name an
            // existing class, because findItem's Rows[0] throws when nothing matches.
            if ((ParentID != null) && (!ParentID.Equals("")) && (!ParentID.Equals("0")))  //等于空或0,为root节点
            {
                System.Data.DataTable xTable = findItem(ParentID);

                // The new row's paths extend the parent's. Parent ID 5 at LayerID 1 gives LayerID
                // "2", AncestorID "|5|" and AncestorName equal to the new name. A child of that
                // class (ID 8, name B) with name C gives LayerID "3", AncestorID "|5|8|" and
                // AncestorName "B->C".
                strLayerID = (PublicFuction.CNullToInt(xTable.Rows[0]["LayerID"]) + 1).ToString();
                strAncestorID = (PublicFuction.CNullToInt(xTable.Rows[0]["LayerID"]) > 1) ? xTable.Rows[0]["AncestorID"].ToString() : "|";
                strAncestorName = (PublicFuction.CNullToInt(xTable.Rows[0]["LayerID"]) > 1) ? xTable.Rows[0]["AncestorName"].ToString() + "->" : ""; ;
                strAncestorID = strAncestorID + xTable.Rows[0]["ID"].ToString() + "|";
                strAncestorName += Name;

                Parameters.addParameter("@ParentID", ParentID);
                Parameters.addParameter("@AncestorID", strAncestorID);
                Parameters.addParameter("@AncestorName", strAncestorName);
            }
            else
            {
                // Roots get LayerID 1, ParentID 0 and AncestorID "|0|", and their AncestorName is
                // their own name.
                strLayerID = "1";
                strAncestorID = "|0|";
                strAncestorName = Name;

                Parameters.addParameter("@ParentID", "0");
                Parameters.addParameter("@AncestorID", strAncestorID);
                Parameters.addParameter("@AncestorName", strAncestorName);
            }

            // A null Code, OrderID or Remark is left out of the insert, while Name is always sent.
            if (Code != null) Parameters.addParameter("@Code", Code);
            Parameters.addParameter("@Name", Name);
            if (OrderID != null) Parameters.addParameter("@OrderID", OrderID);
            if (Remark != null) Parameters.addParameter("@Remark", Remark);

            Parameters.addParameter("@layerID", strLayerID);

            // submit runs the insert with the Parameters collected above.
            return submit(OperatorType.Insert);
        }
        public ReturnCode delete(long buildClassID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@BuildClassID", System.Data.SqlDbType.BigInt, 8, buildClassID);

            // The message depends on the procedure's return code. A positive code means deleted,
            // and -9010, -9020 and -9030 get the failure texts shown. Any other code shows nothing
            // and is only returned.
            ReturnCode retCode = DataSource.RunProc("Wygl_Build_BuildClass_Delete", paras);
            if (retCode.Code > 0)
                PublicFuction.PopMsg("删除成功!");
            else if (retCode.Code == -9010)
                PublicFuction.PopMsg("删除失败！分类ID有误。");
            else if (retCode.Code == -9020)
                PublicFuction.PopMsg("删除失败！当前分类或下级分类存在建筑本体数据。");
            else if (retCode.Code == -9030)
                PublicFuction.PopMsg("删除失败！当前分类或下级分类存在建筑维保方案数据。");

            return retCode;
        }
        /// <summary>
        /// 更新项目分类
        /// </summary>
        /// <returns></returns>
        public int update(string Code, string Name, string ParentID, string OrderID, string Remark, string id)
        {
            // Only Code, Name, OrderID and Remark are written. A null Code, OrderID or Remark
            // leaves that column out.
            if (Code != null) Parameters.addParameter("@Code", Code);
            Parameters.addParameter("@Name", Name);
            if (OrderID != null) Parameters.addParameter("@OrderID", OrderID);
            if (Remark != null) Parameters.addParameter("@Remark", Remark);

            long idValue;
            // Only the parsed number goes into the condition text. For example, "12" gives
            // "ID=12", and non-numeric text leaves idValue at 0 and gives "ID=0".
            long.TryParse(id, out idValue);
            Parameters.addConditions("AND", "ID=" + Convert.ToString(idValue));

            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 根据ParentID自动取最大的OrderID
        /// </summary>
        /// <returns></returns>
        public string GetMaxOrderID(string ParentID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ParentID", System.Data.SqlDbType.NVarChar, 50, ParentID);

            // Computes the next OrderID among siblings. Existing OrderIDs 1, 2 and 5 give 6; no
            // siblings gives isnull(NULL,0)+1 = 1.
            string strSQL = " "
                + " declare @MaxOrderID int \n"
                + " select @MaxOrderID = Max(OrderID) from [Wygl_Build_BuildClass] with(nolock)  where ParentID=@ParentID \n"
                + " select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n"
                + " select @MaxOrderID as MaxOrderID \n";

            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, paras, xTable);

            // Falls back to "1" if the query does not return exactly one row.
            string strMaxOrderID = "1";

            if (xTable != null && xTable.Rows.Count == 1)
            {
                strMaxOrderID = xTable.Rows[0]["MaxOrderID"].ToString();
            }

            return strMaxOrderID;

        }

        /// <summary>
        /// 根据Name 和OrderID自动取得类ID
        /// </summary>
        /// <returns></returns>
        public long GetClassID(string Name, string OrderID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@OrderID", System.Data.SqlDbType.NVarChar, 50, OrderID);
            paras.addParameter("@Name", System.Data.SqlDbType.NVarChar, 4000, Name);

            string strSQL = " "
                + " select ID from [Wygl_Build_BuildClass] with(nolock)  where OrderID= @OrderID and name =@Name";

            DataTable xTable = new DataTable();

            DataSource.Query(strSQL, paras, xTable);

            long lngClassID = 0;

            // Returns 0 unless exactly one class has both this OrderID and this Name, so duplicate
            // matches also give 0.
            if (xTable != null && xTable.Rows.Count == 1)
            {
                lngClassID = long.Parse(xTable.Rows[0]["ID"].ToString());
            }

            return lngClassID;
        }

        public DataTable GetBuildClass2Excel(long BuildClassID)
        {
            ParameterList prams = new ParameterList();
            prams.addParameter("@BuildClassID", System.Data.SqlDbType.BigInt, 8, BuildClassID);

            StringBuilder strSql = new StringBuilder();

            // Collects the leaf classes under BuildClassID. The recursive CTE starts at that class
            // (or at every class when the ID is 0) and follows ParentID downward. Only rows with
            // no child in the collected set go into @TClass.
            strSql.AppendLine(" declare @TClass table(ID bigint,ParentID bigint) ");
            strSql.AppendLine(" ;WITH TClass AS("); 
            strSql.AppendLine("  select a.ID,a.ParentID from Wygl_Build_BuildClass a   with (nolock) ");
            strSql.AppendLine("  where a.ID=case when @BuildClassID=0 then a.ID else @BuildClassID end ");
            strSql.AppendLine("  UNION ALL ");
            strSql.AppendLine("  SELECT b.ID,b.ParentID FROM Wygl_Build_BuildClass b   with (nolock) ");
            strSql.AppendLine("  INNER JOIN  TClass c ON b.ParentID = c.ID ) ");
            strSql.AppendLine("  insert into @TClass ");
            strSql.AppendLine("  select * from TClass  a");
            strSql.AppendLine("  where not exists(select 1 from TClass where ParentID=a.ID )");

            // With ID 0, a class is reached from each of its ancestors as well as by itself, so
            // DISTINCT removes the repeats. Ordering by AncestorID and then OrderID keeps the
            // classes of one branch together.
            strSql.AppendLine("  select distinct * from Wygl_Build_BuildClass a with(nolock) ");
            strSql.AppendLine("  join  @TClass b on a.ID=b.ID ");
            strSql.AppendLine("  order by  AncestorID,OrderID   ");

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), prams, dt);
            return dt;
            
        }
    }
}
