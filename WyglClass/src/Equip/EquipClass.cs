/*
 * Reads and writes equipment categories stored as a tree in one table. Each row keeps its
 * ParentID, LayerID and OrderID, an AncestorID chain of IDs between bars, and an AncestorName
 * path. add works out the layer and both paths from the parent row that findItem returns. update
 * rebuilds the path name and then rewrites it in the rows below. Both put named values into the
 * inherited Parameters before calling submit. BandSelect loads all rows, or only the top layer,
 * and fills a list control depth-first, indenting each entry by its layer; the other methods are
 * single queries or stored-procedure calls.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Equip
{
    public class EquipClass: BusinessBase
    {

        /// <summary>
        /// The base receives the table name. GetMaxOrderID, the rename cascade in update and
        /// GetEquipClass2Excel write the same name out literally instead of using TableName, so a
        /// rename must touch them too.
        /// </summary>
        public EquipClass()
            : base("Wygl_Equip_EquipClass")
        { 
        
        }
        /// <summary>
        /// 设备分类下拉树
        /// </summary>
        /// <param name="ddlTmp">下拉框</param>
        /// <param name="General">切分的字符串</param>
        public void BandSelect(ListControl ddlTmp, string General)
        {
      
           // Loads the whole tree rather than only the top layer.
           this.BandSelect(ddlTmp, General, false);
        }

        public void BandSelect(ListControl ddlTmp, string General, bool IsGetRoot)
        {
            
            DataTable dt = new DataTable();
            // With IsGetRoot, only rows whose LayerID is 1 are loaded; otherwise every row is
            // loaded, ordered by LayerID and then OrderID. Either way a fresh EquipClass instance
            // runs the query, not this one.
            if (!IsGetRoot)
                dt = new EquipClass().queryAll();
            else
                dt = new EquipClass().queryRoot();

            Tree tree = new Tree(dt);

            // Each top node is appended, and then addTree appends its whole subtree, before the
            // next top node. Every category therefore appears directly above its descendants.
            for (int i = 0; i < tree.Root.Childs.Length; i++)
            {
                ListItem item = new ListItem();
                if (tree.Root.Childs[i].LayerID == 1)
                {
                    item.Text = tree.Root.Childs[i].Name;
                }
                else
                {
                    string ss = "";
                    // Layer n gets n-1 pairs of dashes. Layer 2 shows as "--Name" and layer 3 as
                    // "----Name"; layer 1 takes the branch above and has no prefix.
                    for (int j = 2; j <= tree.Root.Childs[i].LayerID; j++)
                    {
                        ss += "--";
                    }
                    item.Text = ss + tree.Root.Childs[i].Name;
                }
                // The category ID, as text, is what General is later matched against.
                item.Value = tree.Root.Childs[i].ID.ToString();
                ddlTmp.Items.Add(item);
                this.addTree(ddlTmp, tree.Root.Childs[i]);
            }
            ListItem li;
            // Only a DropDownList gets the "0" placeholder and a preselection; other list controls
            // get just the categories.
            if (ddlTmp is DropDownList)
            {
                if (General != null && General != "")
                {
                    // When General matches no item, nothing is selected and no placeholder is
                    // added.
                    li = ddlTmp.Items.FindByValue(General);
                    if (li != null)
                    {
                        ddlTmp.ClearSelection();
                        // Items.Add appends, so the placeholder goes after every category, at the
                        // end of the list.
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        li.Selected = true;
                    }

                }
                else
                {
                    //插入一行“请选择”
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    // The placeholder was just appended as the last item, so this selects it.
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// 新增树列
        /// </summary>
        /// <param name="ddlTmp">树列表</param>
        /// <param name="iItem">节点实体</param>
        public void addTree(ListControl ddlTmp, Item iItem)
        {
            // Same indenting as BandSelect, applied one level down. The recursion stops at nodes
            // whose Childs array is empty.
            for (int i = 0; i < iItem.Childs.Length; i++)
            {
                ListItem item = new ListItem();
                if (iItem.Childs[i].LayerID == 1)
                {
                    item.Text = iItem.Childs[i].Name;
                }
                else
                {
                    string ss = "";
                    for (int j = 2; j <= iItem.Childs[i].LayerID; j++)
                    {
                        ss += "--";
                    }
                    item.Text = ss + iItem.Childs[i].Name;
                }
                item.Value = iItem.Childs[i].ID.ToString();
                ddlTmp.Items.Add(item);
       
                this.addTree(ddlTmp, iItem.Childs[i]);
            }
        }

        public override int findAll()
        {
            // Same ordering as queryAll, but the rows go through submit, which returns an int
            // rather than a DataTable.
            string strSql = " SELECT * FROM " + this.TableName + " with(nolock) ORDER BY LayerID,OrderID";
            return submit(strSql, OperatorType.Query);
        }

        /// <summary>
        /// 显示设备分类
        /// </summary>
        public DataTable queryAll()
        {
            string strSQL = " Select * from " + this.TableName + " with(nolock)  ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 按楼盘ID取得设备类别
        /// </summary>
        /// <param name="projHouseID">楼盘ID</param>
        public DataTable queryByProjHouseID(long projHouseID)
        {
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            // The house ID is sent as an 8-byte BigInt to the stored procedure, which chooses the
            // rows.
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, projHouseID);
            DataSource.RunProc("Wygl_Equip_EquipClass_GetByHouseID", parameters, dt);
            return dt;
        }


        /// <summary>
        /// 显示设备分类顶级
        /// </summary>
        public DataTable queryRoot()
        {
            // Only top-layer rows, so trees built from this result hold no deeper categories.
            string strSQL = " Select * from " + this.TableName + " with(nolock)  where LayerID =1 ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        /// 得到该设备类别的层次
        /// </summary>
        public int getLayer(string ID)
        {
            // ISNULL turns a stored null layer into 0, and an ID with no row also ends at the
            // fallback 0 below. Callers cannot tell the two apart.
            string strSQL = " SELECT ISNULL(LayerID,0) AS Layer FROM " + this.TableName + " with(nolock) WHERE ID = @ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, parameters, dt);
            if (dt != null && dt.Rows.Count>0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0].ItemArray[0]);
            }
            return 0;
        }

        /// <summary>
        /// 按设备类别ID找记录
        /// </summary>
        public DataTable findItem(string ID)
        {
            string strSQL = " SELECT * From " + this.TableName + " with(nolock)  Where ID = @ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 按设备类型ID找子记录
        /// </summary>
        public DataTable findSubItem(string ID)
        {
            string strSQL = " SELECT * From " + this.TableName + " with(nolock)  Where ParentID = @ID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 添加设备类别信息
        /// </summary>
        public int add(string Code,string Name, string ParentID,string OrderID, string Remark)
        {
            string layerID;
            string ancestorID;
            string ancestorName;
            // A ParentID that is null, empty or "0" makes a top-level category.
            if (ParentID != null && !ParentID.Equals("") && !ParentID.Equals("0"))
            {
                // A ParentID with no row makes Rows[0] throw, before any parameter is added or
                // anything is written.
                DataTable parentTable = findItem(ParentID);

                layerID = (PublicFuction.CNullToInt(parentTable.Rows[0]["LayerID"]) + 1).ToString();

                // A layer-1 parent starts a fresh chain. Parent ID 5 at layer 1 gives the child
                // AncestorID "|5|" and AncestorName equal to Name. A child of ID 9 at layer 2
                // named "Pumps" then gets "|5|9|" and "Pumps->Valves".
                ancestorID = PublicFuction.CNullToInt(parentTable.Rows[0]["LayerID"]) > 1 ? parentTable.Rows[0]["AncestorID"].ToString() : "|";
                ancestorName = PublicFuction.CNullToInt(parentTable.Rows[0]["LayerID"]) > 1 ? parentTable.Rows[0]["AncestorName"].ToString() + "->" : "";

                // The parent's own ID always closes the chain, followed by a bar, so every ID in
                // AncestorID sits between two bars.
                ancestorID += parentTable.Rows[0]["ID"].ToString() + "|";
                ancestorName += Name;

                Parameters.addParameter("@ParentID", ParentID);
                Parameters.addParameter("@AncestorID", ancestorID);
                Parameters.addParameter("@AncestorName", ancestorName);
            }
            else
            {
                // Top-level rows get layer 1, parent "0" and AncestorID "|0|". Their children do
                // not copy these, since layer-1 parents start a new chain above.
                layerID = "1";

                ancestorID = "|0|";
                ancestorName = Name;

                Parameters.addParameter("@ParentID", "0");
                Parameters.addParameter("@AncestorID", ancestorID);
                Parameters.addParameter("@AncestorName", ancestorName);
            }

            // Null Code, OrderID or Remark adds no parameter, so those columns get nothing from
            // this call.
            if (Code != null) Parameters.addParameter("@Code", Code);
            Parameters.addParameter("@Name", Name);
            if (OrderID != null) Parameters.addParameter("@OrderID", OrderID);

            if (Remark != null) Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@layerID", layerID);
            // submit consumes the parameters gathered on this instance and returns its count as
            // the result of add.
            return submit(OperatorType.Insert);
        }


		/// <summary>
        /// 删除设备分类
        /// </summary>
        /// <summary>
        /// 回调参数：=-9010  分类ID 不符合存储过程要求  
        /// =-9020  设施设备有关联  
        ///  ＝-9030 维保方案有关联
        /// </summary>
        public ReturnCode delete(long equipClassID)
        {
            // A code above 0 counts as success. -9010, -9020 and -9030 each show their own failure
            // message, and any other code shows nothing. rt is returned unchanged for the caller
            // to check.
            string sqlText = "Wygl_Equip_EquipClass_Delete";
            ParameterList list = new ParameterList();
            list.addParameter("@EquipClassID", SqlDbType.BigInt, 8, equipClassID);
            ReturnCode rt = DataSource.RunProc(sqlText, list);
            if (rt.Code > 0)
                PublicFuction.PopMsg("删除成功!");
            else if (rt.Code == -9010)
                PublicFuction.PopMsg("删除失败！分类ID有误。");
            else if (rt.Code == -9020)
                PublicFuction.PopMsg("删除失败！当前分类或下级分类存在设施设备数据。");
            else if (rt.Code == -9030)
                PublicFuction.PopMsg("删除失败！当前分类或下级分类存在设施维保方案数据。");
            
            return rt;
        }

        /// <summary>
        /// 修改设备分类
        /// </summary>
        public int update(string Code,string Name, string ParentID, string OrderID, string Remark, string id)  {
            // The category stays under its stored parent; its AncestorName is built again as add
            // builds it, so a new name shows in it.
            DataTable itemTable = findItem(id);
            // A top-level category has ParentID 0, which has no row, so parentTable is empty. The
            // test in the next line then takes the empty prefix.
            DataTable parentTable = findItem(itemTable.Rows[0]["ParentID"].ToString());
            string oldAncestorName = itemTable.Rows[0]["AncestorName"].ToString();
            // Same rule as add. Under a layer-1 parent the path is just Name. Under a deeper
            // parent with path "Pumps", the new name "Gates" gives "Pumps->Gates".
            string ancestorName = (parentTable.Rows.Count > 0 && PublicFuction.CNullToInt(parentTable.Rows[0]["LayerID"]) > 1 ? parentTable.Rows[0]["AncestorName"].ToString() + "->" : "") + Name;
            Parameters.addParameter("@AncestorName", ancestorName);
            if (Code != null) Parameters.addParameter("@Code", Code);
            Parameters.addParameter("@Name", Name);
            if (OrderID != null) Parameters.addParameter("@OrderID", OrderID);
            if (Remark != null) Parameters.addParameter("@Remark", Remark);
            // The id is converted to long before it is spliced in, so a non-numeric id never
            // reaches the SQL text; having no row, it throws at the lookup above already.
            Parameters.addConditions("AND", "ID=" + Convert.ToInt64(id));
            int rc = submit(OperatorType.Update);
            // Below layer 1 the category's AncestorName begins the AncestorName of each category
            // under it ("Pumps->" in "Pumps->Valves"), so those take the new name too.
            if (rc > 0 && oldAncestorName != ancestorName && PublicFuction.CNullToInt(itemTable.Rows[0]["LayerID"]) > 1)
            {
                // Rows whose AncestorID holds "|id|" and whose path starts with the old path plus
                // "->" keep their tail and take the new head. The 'x' is there because LEN ignores
                // trailing spaces. For old "Pumps" and new "Fans", LEN("Pumpsx") is 6, SUBSTRING
                // of "Pumps->Valves" from 6 is "->Valves", and the row becomes "Fans->Valves".
                string sql = "UPDATE Wygl_Equip_EquipClass SET AncestorName = @NewName + SUBSTRING(AncestorName, LEN(@OldName + 'x'), 4000) WHERE AncestorID LIKE '%|' + @ID + '|%' AND LEFT(AncestorName, LEN(@OldName + '->')) = @OldName + '->'";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@NewName", SqlDbType.NVarChar, 4000, ancestorName);
                parameters.addParameter("@OldName", SqlDbType.NVarChar, 4000, oldAncestorName);
                // Passed as text so it can be joined into the LIKE pattern between the bars.
                parameters.addParameter("@ID", SqlDbType.VarChar, 50, Convert.ToInt64(id).ToString());
                DataSource.Execute(sql, parameters);
            }
            return rc;
        }

        /// <summary>
        /// 获取最大序号
        /// </summary>
        /// <param name="ParentID"></param>
        public string GetMaxOrderID(string ParentID)
        {
            // Returns the largest OrderID among siblings of ParentID, plus 1. When there are no
            // siblings, isnull makes it 0+1, so the first child gets 1; siblings at 1 and 4 give
            // 5.
            string sqlrowCount = @" declare @MaxOrderID int 
 select @MaxOrderID = Max(OrderID) from [Wygl_Equip_EquipClass] with(nolock)  where ParentID=@ParentID "+
" select @MaxOrderID = isnull(@MaxOrderID,0)+1 "+
" select @MaxOrderID as MaxOrderID "+
" ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ParentID", ParentID);
            DataTable dt = new DataTable();
            DataSource.Query(sqlrowCount, parameters, dt);
            string rowCount = "1";
            // If the query yields anything other than exactly one row, the default "1" is
            // returned.
            if (dt != null && dt.Rows.Count == 1)
            {
                rowCount = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return rowCount;
        }


        /// <summary>
        /// Returns the full rows of the leaf categories under EquipClassID. A category without
        /// children is its own only leaf, and 0 means the whole table. Rows are ordered by
        /// AncestorID and then OrderID.
        /// </summary>
        public DataTable GetEquipClass2Excel(long EquipClassID) {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@EquipClassID", SqlDbType.BigInt, 8, EquipClassID);
            System.Text.StringBuilder sbQuery = new System.Text.StringBuilder();
            sbQuery.AppendLine(" declare @TClass table(ID bigint,ParentID bigint) ");
            sbQuery.AppendLine(" ;WITH TClass AS(");
            sbQuery.AppendLine("  select a.ID,a.ParentID from Wygl_Equip_EquipClass a   with (nolock) ");
            // With 0, every row is an anchor of the recursive walk; otherwise only the given ID
            // is.
            sbQuery.AppendLine("  where a.ID=case when @EquipClassID=0 then a.ID else @EquipClassID end ");
            sbQuery.AppendLine("  UNION ALL ");
            sbQuery.AppendLine("  SELECT b.ID,b.ParentID FROM Wygl_Equip_EquipClass b   with (nolock) ");
            sbQuery.AppendLine("  INNER JOIN  TClass c ON b.ParentID = c.ID ) ");
            sbQuery.AppendLine("  insert into @TClass ");
            sbQuery.AppendLine("  select * from TClass  a");
            // Keeps only nodes that no collected row names as its parent, which are the leaves.
            sbQuery.AppendLine("  where not exists(select 1 from TClass where ParentID=a.ID )");
            // With 0, a leaf is reached once from each anchor above it, so DISTINCT removes the
            // repeats.
            sbQuery.AppendLine("  select distinct * from Wygl_Equip_EquipClass a with(nolock) ");
            sbQuery.AppendLine("  join  @TClass b on a.ID=b.ID ");
            sbQuery.AppendLine("  order by  AncestorID,OrderID   ");
            DataTable dt = new DataTable();
            DataSource.Query(sbQuery.ToString(), parameters, dt);
            return dt;
        }
    }
}
