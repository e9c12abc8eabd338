/*
 * Reads and maintains public-room equipment check items in the table named in the BusinessBase
 * constructor, and fills list controls with the equipment class hierarchy. Reads use inline SQL
 * through DataSource.Query or stored procedures through DataSource.RunProc; add and delete use
 * procedures, while update fills the inherited Parameters collection and calls submit. BandSelect
 * and addTree work as a pair: BandSelect adds the top-level nodes and addTree recurses into each
 * one, so the list ends up in depth-first order with indentation showing depth. Procedure calls
 * that report errors put @ErrMsg first so its value can be read back by index 0.
 */
#region

using System;
using System.Data;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

#endregion

namespace WyglClass.Equip
{
    /// <summary>
    /// 类名：公共设备巡检项目
    /// 描述：公共设备巡检项目
    /// </summary>
    public class PublicRoomCheckItem : BusinessBase
    {
        #region 公有方法

        #region 构造方法

        /// <summary>
        /// The table name goes to BusinessBase; the inline queries below build their SQL from
        /// this.TableName.
        /// </summary>
        public PublicRoomCheckItem()
            : base("Wygl_Equip_PublicRoomCheckItem")
        {
        }

        #endregion

        /// <summary>
        /// 绑定设备类别下拉列表
        /// </summary>
        /// <param name="ddlTmp">列表控件</param>
        /// <param name="General">默认选中值</param>
        public void BandSelect(ListControl ddlTmp, string General)
        {
            // Defaults to loading the full class hierarchy rather than only the root layer.
            BandSelect(ddlTmp, General, false);
        }

        /// <summary>
        /// 绑定设备类别下拉列表
        /// </summary>
        /// <param name="ddlTmp">列表控件</param>
        /// <param name="General">默认选中值</param>
        /// <param name="IsGetRoot">是否只取根节点</param>
        public void BandSelect(ListControl ddlTmp, string General, bool IsGetRoot)
        {
            // The class data comes from EquipClass rather than this check-item table; IsGetRoot
            // picks between its queryRoot and queryAll results.
            DataTable dtClass = IsGetRoot ? new EquipClass().queryRoot() : new EquipClass().queryAll();
            Tree tree = new Tree(dtClass);

            // Each direct child of the tree root is added, then addTree appends all of its
            // descendants right after it, giving a pre-order listing.
            for (int index = 0; index < tree.Root.Childs.Length; index++)
            {
                ListItem listItem = new ListItem();
                if (tree.Root.Childs[index].LayerID == 1)
                {
                    listItem.Text = tree.Root.Childs[index].Name;
                }
                else
                {
                    // Depth is shown by one "--" per layer below 1: LayerID 3 runs the loop for
                    // layers 2 and 3, giving "----" before the name.
                    string prefix = "";
                    for (int layer = 2; layer <= tree.Root.Childs[index].LayerID; layer++)
                    {
                        prefix += "--";
                    }
                    listItem.Text = prefix + tree.Root.Childs[index].Name;
                }
                // The item value is the node ID as text, which is what FindByValue matches General
                // against below.
                listItem.Value = tree.Root.Childs[index].ID.ToString();
                ddlTmp.Items.Add(listItem);
                addTree(ddlTmp, tree.Root.Childs[index]);
            }

            // Only a DropDownList gets the placeholder and a preselection; other list controls are
            // left with just the class items.
            if (ddlTmp is DropDownList)
            {
                if (!string.IsNullOrEmpty(General))
                {
                    // When General is set but matches no item, nothing is added or selected, so
                    // the list then has no "---请选择---" entry.
                    ListItem selectedItem = ddlTmp.Items.FindByValue(General);
                    if (selectedItem != null)
                    {
                        ddlTmp.ClearSelection();
                        // The placeholder with value "0" is appended after the classes, at the end
                        // of the list; ClearSelection first keeps two items from being marked
                        // selected at once.
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        selectedItem.Selected = true;
                    }
                }
                else
                {
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    // With no General value the placeholder, just added as the last item, becomes
                    // the selection.
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// 递归添加子节点
        /// </summary>
        /// <param name="ddlTmp">列表控件</param>
        /// <param name="iItem">父节点</param>
        public void addTree(ListControl ddlTmp, Item iItem)
        {
            // A node with no children ends the recursion because the loop body never runs.
            for (int index = 0; index < iItem.Childs.Length; index++)
            {
                ListItem listItem = new ListItem();
                if (iItem.Childs[index].LayerID == 1)
                {
                    listItem.Text = iItem.Childs[index].Name;
                }
                else
                {
                    // Same indentation rule as BandSelect, so nodes added here line up with the
                    // top-level entries.
                    string prefix = "";
                    for (int layer = 2; layer <= iItem.Childs[index].LayerID; layer++)
                    {
                        prefix += "--";
                    }
                    listItem.Text = prefix + iItem.Childs[index].Name;
                }
                listItem.Value = iItem.Childs[index].ID.ToString();
                ddlTmp.Items.Add(listItem);
                addTree(ddlTmp, iItem.Childs[index]);
            }
        }

        /// <summary>
        ///     获取所有数据
        /// </summary>
        public override int findAll()
        {
            // Ordering by LayerID then OrderID lists every first-layer row before any deeper row.
            string strQuery =
                " SELECT * FROM " + this.TableName + " ORDER BY LayerID,OrderID";
            // The query is handed to BusinessBase.submit with OperatorType.None and its integer
            // result is returned as is.
            return submit(strQuery, OperatorType.None);
        }

        /// <summary>
        /// 查询数据集
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public DataTable query(string @where)
        {
            // If the text contains "where" anywhere, the whole condition is lowercased and every
            // "where" substring is removed before it is appended after "WHERE 1=1", where it is
            // expected to begin with AND.
            if (@where.ToLower().IndexOf("where") != -1)
                @where = @where.ToLower().Replace("where", string.Empty);
            // The join to Wygl_Equip_EquipClass lets the condition filter on class columns through
            // alias B, while only the item columns from A are returned.
            string sql = " SELECT A.* FROM " + this.TableName + " A "
                + "Left join Wygl_Equip_EquipClass B ON A.EquipClassID=B.ID "
                 + "WHERE 1=1 " + where
                 + " ORDER BY [EquipClassID],[ItemName],[ID] ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            sql = null;
            where = null;
            return dt;
        }

        /// <summary>
        /// 查询所有数据集
        /// </summary>
        /// <returns></returns>
        public DataTable queryAll()
        {
            // Unfiltered, in the same LayerID, OrderID order as findAll, but returned as a
            // DataTable.
            string sql = " Select * from " + this.TableName + "   ORDER BY LayerID,OrderID ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

             return dt;
        }

        /// <summary>
        /// 查询根节点数据
        /// </summary>
        /// <returns></returns>
        public DataTable queryRoot()
        {
            // Same query as queryAll, restricted to first-layer rows.
            string sql = " Select * from " + this.TableName + "  where LayerID =1 ORDER BY LayerID,OrderID ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 根据ID，获取层次
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int getLayer(string ID)
        {
            // ISNULL turns a null LayerID into 0, and the fallback below returns 0 when no row has
            // the ID, so callers get 0 in both cases.
            string sql = " SELECT ISNULL(LayerID,0) AS Layer FROM " + this.TableName
           + " WHERE ID = @ID";
            ParameterList Params = new ParameterList();
            Params.addParameter("@ID", SqlDbType.NVarChar, 50, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, Params, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0].ItemArray[0]);
            }
            else
                return 0;
        }

        /// <summary>
        /// 根据类ID获取详细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable findItem(string ID)
        {
            // The inner join to Wygl_Equip_PublicRoomClass drops an item whose EquipClassID has no
            // class row, while the left join keeps items without a house and leaves HouseName
            // null; the class name comes back as CLassName.
            string sql = " SELECT a.*,b.Name CLassName,c.HouseName From " + this.TableName
           + " a"
           + " JOIN dbo.Wygl_Equip_PublicRoomClass b ON  a.EquipClassID=b.ID "
           + "left join CRM_HouseInfo c on a.houseID=c.ID  "
           + " Where a.ID = @ID";
            ParameterList Params = new ParameterList();
            Params.addParameter("@ID", SqlDbType.NVarChar, 50, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, Params, dt);

            return dt;
        }

        /// <summary>
        /// 根据父类ID获取数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable findSubItem(string ID)
        {
            // Returns direct children only, not deeper descendants.
            string sql = " SELECT * From " + this.TableName
           + "  Where ParentID = @ID";
            ParameterList Params = new ParameterList();
            Params.addParameter("@ID", SqlDbType.NVarChar, 50, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, Params, dt);

            return dt;
        }

        /// <summary>
        /// 获取巡检项目，根据类ID
        /// </summary>
        /// <param name="EquipClassID"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public DataTable findItemByClassID(long equipClassID, long houseID, string itemStatus)
        {
            DataTable dtReturn = new DataTable();
            ParameterList Params = new ParameterList();
            Params.addParameter("@equipClassID", SqlDbType.BigInt, 8, equipClassID);
            Params.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
            Params.addParameter("@ItemStatus", SqlDbType.VarChar, 20, itemStatus);
            // Also passes the logged-in user from SystemUsers.UserID; the returned ReturnCode is
            // not inspected, so the caller only sees the rows the procedure wrote into dtReturn.
            Params.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode code = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItem_GetByClassID", Params, dtReturn);
            return dtReturn;
        }

        public DataTable findItemByIDs(string IDs)
        {
            // Null becomes one empty ID; each piece is trimmed of spaces and single quotes, so
            // "'12', 15" yields @ID0 = "12" and @ID1 = "15" and the SQL reads ID IN(@ID0,@ID1),
            // each value staying a parameter.
            string[] idList = (IDs ?? string.Empty).Split(',');
            string[] paramNames = new string[idList.Length];
            ParameterList Params = new ParameterList();
            for (int index = 0; index < idList.Length; index++)
            {
                paramNames[index] = "@ID" + index;
                Params.addParameter(paramNames[index], SqlDbType.NVarChar, 50, idList[index].Trim().Trim('\'').Trim());
            }

            string sql = " SELECT * From " + this.TableName
          + "  Where ID IN(" + string.Join(",", paramNames) + ")";

            DataTable dt = new DataTable();
            DataSource.Query(sql, Params, dt);

            return dt;
        }

        public int add(string ItemName, string ItemContent, string EquipClassID, string OrderID, string HouseID, string ItemStatus)
        {
            ParameterList Params = new ParameterList();
            Params.addParameter("@ItemName", SqlDbType.NVarChar, 100, ItemName);
            Params.addParameter("@ItemContent", SqlDbType.NVarChar, 1000, ItemContent);
            Params.addParameter("@EquipClassID", SqlDbType.BigInt, 8, EquipClassID);
            Params.addParameter("@OrderID", SqlDbType.Int, 4, OrderID);
            Params.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            Params.addParameter("@ItemStatus", SqlDbType.Int, 4, ItemStatus);
            Params.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID.ToString());
            DataTable dtReturn = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItem_Add", Params, dtReturn);
            // Any row returned by the procedure counts as success and maps to 100; otherwise the
            // procedure's own code is passed back.
            if (dtReturn.Rows.Count > 0)
            {
                return 100;
            }
            else
            {
                return code.Code;
            }
        }
        public int update(string ID, string ItemName, string ItemContent, string OrderID, string ItemStatus)
        {
            // These go into the inherited Parameters collection that submit(OperatorType.Update)
            // reads; the current user is written to CreateUserID here as well.
            Parameters.addParameter("@ItemName", ItemName);
            Parameters.addParameter("@ItemContent", ItemContent);
            Parameters.addParameter("@OrderID", OrderID);
            Parameters.addParameter("@ItemStatus", ItemStatus);
            Parameters.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            // long.Parse throws a FormatException for a non-numeric ID, so only a number reaches
            // the ID condition.
            Parameters.addConditions("AND", "ID=" + long.Parse(ID));
            return submit(OperatorType.Update);
        }
        public ReturnCode delete(long checkItemID)
        {
            ParameterList Params = new ParameterList();
            // @ErrMsg must stay the first parameter, since getParameter(0) reads it back below.
            Params.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            Params.addParameter("@EquipCheckItemID", SqlDbType.BigInt, 8, checkItemID);
            ReturnCode code = DataSource.RunProc("Wygl_Equip_PublicRoomCheckItem_Delete", Params);
            // Codes at or below -9010 have their Summary replaced by the message the procedure put
            // in @ErrMsg.
            if (code.Code <= -9010) code.Summary = Params.getParameter(0).Value.ToString();
            return code;
        }

        /// <summary>
        /// 根据父类ID获取最大排序号
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public string GetMaxOrderID(string ParentID)
        {
            // The batch takes the highest OrderID among rows with the same ParentID and adds 1,
            // with ISNULL making a parent with no children start at 1; siblings ordered 1, 2 and 5
            // give "6".
            string sql = " declare @MaxOrderID int \n"
             + " select @MaxOrderID = Max(OrderID) from [" + this.TableName + "] where ParentID=@ParentID \n"
             + " select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n"
             + " select @MaxOrderID as MaxOrderID \n";
            ParameterList Params = new ParameterList();
            Params.addParameter("@ParentID", SqlDbType.NVarChar, 50, ParentID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, Params, dt);

            // "1" is also returned when the query does not come back with exactly one row.
            string result = "1";
            if (dt != null && dt.Rows.Count == 1)
            {
                result = dt.Rows[0]["MaxOrderID"].ToString();
            }

            return result;
        }

        public DataTable GetByPlanID(long planID)
        {
            ParameterList Params = new ParameterList();
            Params.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            Params.addParameter("@PlanID", SqlDbType.Int, 4, planID);

            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Equip_EquipCheckItem_GetByPlanID", Params, ds);
            // Same @ErrMsg read-back as delete, through index 0.
            if (code.Code <= -9010)
            {
                code.Summary = Params.getParameter(0).Value.ToString();
            }

            // An exception is thrown only when the procedure returned no tables and a negative
            // code; with tables present the first is returned whatever the code, and with no
            // tables and a non-negative code an empty table is returned.
            if (ds.Tables.Count == 0)
            {
                if (code.Code < 0)
                    throw new Exception(code.Summary);
                return new DataTable();
            }
            return ds.Tables[0];
        }
        #endregion
    }
}
