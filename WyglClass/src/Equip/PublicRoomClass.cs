/*
 * Keeps a tree of public-facility classes in one table, where each row stores LayerID, ParentID,
 * an AncestorID path of ancestor IDs and an AncestorName path of names. add and update derive the
 * path columns from the parent row read with findItem. They fill the inherited Parameters list
 * before calling submit, and update then rewrites descendants' AncestorName after a rename.
 * BandSelect loads every row, builds a Tree and walks it depth first through addTree to fill a
 * list control with indented names.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Web.UI.WebControls;
using System.Data;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.Equip;

namespace WyglClass.Equip
{
    /// <summary>
    /// 公共设施分类操作类
    /// </summary>
    public class PublicRoomClass : BusinessBase
    {
        /// <summary>
        /// 初始化对像
        /// </summary>
        public PublicRoomClass()
            : base("Wygl_Equip_PublicRoomClass")
        {
 
        }

        /// <summary>
        /// Calls the three-argument overload with false as the last argument.
        /// </summary>
        public void BandSelect(ListControl ddlTmp, string General)
        {
            this.BandSelect(ddlTmp, General, false);
        }

        /// <summary>
        /// Appends items to ddlTmp without clearing what is already there, in depth-first order, so
        /// each top-level node is followed at once by its whole subtree. Each item's text is the
        /// name indented by its layer, and its value is the row ID; for a DropDownList, General is
        /// the value to preselect.
        /// </summary>
        public void BandSelect(ListControl ddlTmp, string General, bool IsGetRoot)
        {
            ArrayList aryCompanys = new ArrayList();

            DataTable dt = new DataTable();
            dt = (new PublicRoomClass()).queryAll();
            Tree tree = new Tree(dt);
            int i = 0;
            // Only the root's direct children are visited here; deeper nodes are added by the
            // addTree call at the end of each pass.
            for (; i < tree.Root.Childs.Length; i++)
            {
                ListItem itm = new ListItem();
                if (tree.Root.Childs[i].LayerID == 1)
                {
                    itm.Text = tree.Root.Childs[i].Name;
                }
                else
                {
                    string prex = "";
                    // Builds LayerID - 1 copies of "--": a node at layer 3 gets "----" before its
                    // name.
                    for (int j = 2; j <= tree.Root.Childs[i].LayerID; j++)
                    {
                        prex += "--";
                    }
                    itm.Text = prex + tree.Root.Childs[i].Name;
                }
                itm.Value = tree.Root.Childs[i].ID.ToString();
                ddlTmp.Items.Add(itm);
                this.addTree(ddlTmp, tree.Root.Childs[i]);
            }
            if (ddlTmp is DropDownList)
            {
                // When General matches an item, the "0" placeholder is appended at the end and the
                // match is selected. When General matches nothing, no placeholder is added and the
                // selection is left as it was.
                if (General != null && General != "")
                {
                    ListItem li = ddlTmp.Items.FindByValue(General);
                    if (li != null)
                    {
                        ddlTmp.ClearSelection();
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        li.Selected = true;
                    }

                }
                else
                {
                    // With no General, the placeholder is appended last and selected through its
                    // index.
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// 绑定树的递归方法
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="iItem"></param>
        public void addTree(ListControl ddlTmp, Item iItem)
        {
            // Uses the same text and value rules as BandSelect. Each child is added before its own
            // children, so a parent sits directly above its subtree, and the recursion stops at
            // nodes whose Childs array is empty.
            for (int i = 0; i < iItem.Childs.Length; i++)
            {
                ListItem itm = new ListItem();
                if (iItem.Childs[i].LayerID == 1)
                {
                    itm.Text = iItem.Childs[i].Name;
                }
                else
                {
                    string prex = "";
                    for (int j = 2; j <= iItem.Childs[i].LayerID; j++)
                    {
                        prex += "--";
                    }
                    itm.Text = prex + iItem.Childs[i].Name;
                }
                itm.Value = iItem.Childs[i].ID.ToString();
                ddlTmp.Items.Add(itm);
                this.addTree(ddlTmp, iItem.Childs[i]);
            }
        }

        /// <summary>
        /// Loads the whole table through the base class's submit in Load mode, in the same order as
        /// queryAll.
        /// </summary>
        public override int findAll()
        {
            string sql = " SELECT * FROM " + this.TableName + " with(nolock) ORDER BY LayerID,OrderID";
            return this.submit(sql, BelleRia.BusinessBase.OperatorType.Load);
        }

        /// <summary>
        /// 无条件全部记录
        /// </summary>
        /// <returns></returns>
        public DataTable queryAll()
        {
            // Ordering by LayerID first puts every top-level row before any deeper row, and
            // OrderID orders the rows within each layer.
            string strSQL = " Select * from " + this.TableName + " with(nolock)  ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得根结点列表
        /// </summary>
        /// <returns></returns>
        public DataTable queryRoot()
        {
            string strSQL = " Select * from " + this.TableName + " with(nolock)  where LayerID =1 ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据类别ID获取 级别
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int getLayer(string ID)
        {
            // ISNULL turns a stored NULL layer into 0, and the else branch returns 0 when no row
            // matches, so 0 covers both cases. A null ID is sent as DBNull and matches no row.
            string sql = " SELECT ISNULL(LayerID,0) AS Layer FROM " + this.TableName + " with(nolock) WHERE ID = @ID";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.NVarChar, 50, (object)ID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0].ItemArray[0]);
            }
            else
                return 0;
        }

        /// <summary>
        /// 根据对象ID，查询对应的记录项
        /// </summary>
        /// <param name="ID">对象ID</param>
        /// <returns>对象各字段的值,表中的所有字段</returns>
        public DataTable findItem(string ID)
        {
            string sql = " SELECT * From " + this.TableName + " with(nolock)  Where ID = @ID";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", SqlDbType.NVarChar, 50, (object)ID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// 根据父级ID，查询下级实体类
        /// </summary>
        /// <param name="ID">父级ID</param>
        /// <returns></returns>
        public DataTable findSubItem(string ID)
        {
            // Returns direct children only. add stores top-level rows with ParentID "0", so
            // passing "0" lists them.
            string sql = " SELECT * From " + this.TableName + " with(nolock)  Where ParentID = @ParentID";
            ParameterList para = new ParameterList();
            para.addParameter("@ParentID", SqlDbType.NVarChar, 50, (object)ID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// 添加类别
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="ParentID"></param>
        /// <param name="OrderID"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public int add(string Name, string ParentID, string OrderID, string Remark)
        {
            string layerID;
            string AncestorID;
            string AncestorName;
            // A null, empty or "0" ParentID makes a top-level class. Any other value must be an
            // existing ID, because Rows[0] of the lookup is read directly and throws when nothing
            // is found.
            if (ParentID != null && !ParentID.Equals("") && !ParentID.Equals("0"))
            {

                DataTable dtParent = this.findItem(ParentID);
                layerID = (PublicFuction.CNullToInt(dtParent.Rows[0]["LayerID"]) + 1).ToString();
                // AncestorID lists the IDs from the top layer down to the parent, each one closed
                // by "|". Under a layer-1 parent with ID 5 the result is "|5|". Under a layer-2
                // parent with ID 9 whose AncestorID is "|5|", it becomes "|5|9|".
                AncestorID = PublicFuction.CNullToInt(dtParent.Rows[0]["LayerID"]) > 1 ? dtParent.Rows[0]["AncestorID"].ToString() : "|";
                // AncestorName chains names with "->" but leaves out the layer-1 class. Under a
                // layer-1 parent it is just Name; under a layer-2 parent named "B" it becomes
                // "B->" + Name.
                AncestorName = PublicFuction.CNullToInt(dtParent.Rows[0]["LayerID"]) > 1 ? dtParent.Rows[0]["AncestorName"].ToString() + "->" : "";

                AncestorID += dtParent.Rows[0]["ID"].ToString() + "|";
                AncestorName += Name;
                this.Parameters.addParameter("@ParentID", ParentID);
                this.Parameters.addParameter("@AncestorID", AncestorID);
                this.Parameters.addParameter("@AncestorName", AncestorName);
            }
            else
            {
                // A top-level class gets layer 1, the fixed AncestorID "|0|", ParentID "0" and its
                // own name as AncestorName.
                layerID = "1";
                AncestorID = "|0|";
                AncestorName = Name;

                this.Parameters.addParameter("@ParentID", "0");
                this.Parameters.addParameter("@AncestorID", AncestorID);
                this.Parameters.addParameter("@AncestorName", AncestorName);
            }
            this.Parameters.addParameter("@Name", Name);
            if (OrderID != null) this.Parameters.addParameter("@OrderID", OrderID);
            if (Remark != null) this.Parameters.addParameter("@Remark", Remark);
            this.Parameters.addParameter("@layerID", layerID);

            // submit in Add mode consumes the parameters collected above, so every addParameter
            // call must come before it.
            return this.submit(BelleRia.BusinessBase.OperatorType.Add);
        }

        //存储过程删除版本
        public ReturnCode delete(Int64 equipClassID)
        {
             // The stored procedure's return code picks the message. A positive code reports
             // success, -9010 a bad class ID, and -9020 fault data under this class or its
             // sub-classes. Any other code shows no message, and the ReturnCode is returned in
             // every case.
             ParameterList para = new ParameterList();
             para.addParameter("@EquipClassID", SqlDbType.BigInt, 8, equipClassID);
             ReturnCode rtn = DataSource.RunProc("Wygl_Equip_PublicRoomClass_Delete", para);
            if (rtn.Code > 0)
                PublicFuction.PopMsg("删除成功!");
            else if (rtn.Code == -9010)
                PublicFuction.PopMsg("删除失败！分类ID有误。");
            else if (rtn.Code == -9020)
                PublicFuction.PopMsg("删除失败！当前分类或下级分类存在故障数据。");
            return rtn;
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="OrderID"></param>
        /// <param name="Remark"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string Name, string ParentID, string OrderID, string Remark, string id)
        {
            // The class stays under its stored parent; its AncestorName is built again as add
            // builds it, so a new name shows in it.
            DataTable dtItem = this.findItem(id);
            // For a top-level class the stored ParentID is "0" and this lookup finds no row. The
            // Rows.Count check below then leaves AncestorName equal to Name.
            DataTable dtParent = this.findItem(dtItem.Rows[0]["ParentID"].ToString());
            string OldAncestorName = dtItem.Rows[0]["AncestorName"].ToString();
            // Example: under a layer-2 parent whose AncestorName is "B", renaming to "D" gives
            // "B->D". Under a layer-1 parent the prefix is dropped and the result is "D".
            string AncestorName = (dtParent.Rows.Count > 0 && PublicFuction.CNullToInt(dtParent.Rows[0]["LayerID"]) > 1 ? dtParent.Rows[0]["AncestorName"].ToString() + "->" : "") + Name;
            this.Parameters.addParameter("@AncestorName", AncestorName);
            this.Parameters.addParameter("@Name", Name);
            if (OrderID != null) this.Parameters.addParameter("@OrderID", OrderID);
            if (Remark != null) this.Parameters.addParameter("@Remark", Remark);
            long recordID;
            // An ID that matches no row (a null or non-numeric one too) has already thrown at the
            // lookup of the stored row above. The parsed long is what goes into the condition
            // text, never the raw string.
            long.TryParse(Convert.ToString(id).Trim(), out recordID);
            this.Parameters.addConditions("AND", "ID=" + recordID.ToString());
            int rc = this.submit(BelleRia.BusinessBase.OperatorType.Update);
            // Below layer 1 the class's AncestorName begins the AncestorName of each class under
            // it, so those take the new name too.
            if (rc > 0 && OldAncestorName != AncestorName && PublicFuction.CNullToInt(dtItem.Rows[0]["LayerID"]) > 1)
            {
                // LEN ignores trailing spaces, so 'x' is appended to count them, and SUBSTRING
                // starts just past the old prefix. Example: class 12 is renamed from "B->C" to
                // "B->D", and a descendant has AncestorID "|5|9|12|" and AncestorName "B->C->E".
                // LEN("B->Cx") is 5, SUBSTRING from position 5 gives "->E", and the row becomes
                // "B->D->E". LIKE '%|12|%' limits the update to rows below class 12.
                string sql = "UPDATE Wygl_Equip_PublicRoomClass SET AncestorName = @NewName + SUBSTRING(AncestorName, LEN(@OldName + 'x'), 4000) WHERE AncestorID LIKE '%|' + @ID + '|%' AND LEFT(AncestorName, LEN(@OldName + '->')) = @OldName + '->'";
                ParameterList para = new ParameterList();
                para.addParameter("@NewName", SqlDbType.NVarChar, 4000, AncestorName);
                para.addParameter("@OldName", SqlDbType.NVarChar, 4000, OldAncestorName);
                para.addParameter("@ID", SqlDbType.VarChar, 50, recordID.ToString());
                DataSource.Execute(sql, para);
            }
            return rc;
        }

        /// <summary>
        /// 获取某父类下最大的序号
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public string GetMaxOrderID(string ParentID)
        {
            // Reads the highest OrderID under this ParentID in Wygl_Equip_EquipClass and adds one;
            // with no such rows ISNULL gives 0 and the result is 1. Example: existing orders 1, 2
            // and 4 give "5".
            string sql = " declare @MaxOrderID int \n"
                        + "select @MaxOrderID = Max(OrderID) from [Wygl_Equip_EquipClass] with(nolock)  where ParentID=@ParentID \n"
                        + "select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n"
                        + "select @MaxOrderID as MaxOrderID \n";
            ParameterList para = new ParameterList();
            para.addParameter("@ParentID", SqlDbType.NVarChar, 50, (object)ParentID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            string maxorderid = "1";
            if (dt != null && dt.Rows.Count == 1)
            {
                maxorderid = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return maxorderid;
        }

        /// <summary>
        /// 获取某父类下最大的序号
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public string GetRoomMaxOrderID(string ParentID)
        {
            // Same calculation as GetMaxOrderID, but over Wygl_Equip_PublicRoomClass.
            string sql = " declare @MaxOrderID int \n"
                        + "select @MaxOrderID = Max(OrderID) from [Wygl_Equip_PublicRoomClass] with(nolock)  where ParentID=@ParentID \n"
                        + "select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n"
                        + "select @MaxOrderID as MaxOrderID \n";
            ParameterList para = new ParameterList();
            para.addParameter("@ParentID", SqlDbType.NVarChar, 50, (object)ParentID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            string maxorderid = "1";
            if (dt != null && dt.Rows.Count == 1)
            {
                maxorderid = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return maxorderid;
        }


        /// <summary>
        /// 导出设施分类
        /// </summary>
        /// <param name="EquipClassID"></param>
        /// <returns></returns>
        public DataTable GetEquipClass2Excel(Int64 EquipClassID)
        {
            ParameterList para = new ParameterList();

            // The value 0 stands for all classes: the CASE makes the anchor match every row
            // instead of one ID.
            para.addParameter("@EquipClassID", SqlDbType.BigInt, 8, EquipClassID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" declare @TClass table(ID bigint,ParentID bigint) ");
            // The recursive CTE collects the anchor rows and then, level by level, every row whose
            // ParentID is an ID already collected, which gives the chosen class and its whole
            // subtree.
            sb.AppendLine(" ;WITH TClass AS("); 
            sb.AppendLine("  select a.ID,a.ParentID from Wygl_Equip_EquipClass a   with (nolock) "); 
            sb.AppendLine("  where a.ID=case when @EquipClassID=0 then a.ID else @EquipClassID end "); 
            sb.AppendLine("  UNION ALL "); 
            sb.AppendLine("  SELECT b.ID,b.ParentID FROM Wygl_Equip_EquipClass b   with (nolock) "); 
            sb.AppendLine("  INNER JOIN  TClass c ON b.ParentID = c.ID ) ");
            sb.AppendLine("  insert into @TClass ");
            sb.AppendLine("  select * from TClass  a");
            // Keeps only leaves, meaning rows with no child inside the collected set. Example:
            // class 5 has children 8 and 9, and 12 sits under 9, so the result is 8 and 12.
            sb.AppendLine("  where not exists(select 1 from TClass where ParentID=a.ID )");
            // With @EquipClassID 0 a row is collected once as an anchor and again below each of
            // its ancestors, and DISTINCT folds those copies into one.
            sb.AppendLine("  select distinct * from Wygl_Equip_EquipClass a with(nolock) ");
            sb.AppendLine("  join  @TClass b on a.ID=b.ID ");
            sb.AppendLine("  order by  AncestorID,OrderID   ");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), para, dt);
            
            return dt;
        }

    }

}
