/*
 * Manages check-item rows in the Wygl_Build_BuildCheckItem table through the inherited
 * BusinessBase plumbing and fills web list controls with an indented node tree. BandSelect and
 * addTree build that list from BuildClass data rather than from this table, walking parents before
 * their children. The query methods return DataTables filled by DataSource, either from SQL text
 * or from stored procedures. add and update put their values into the inherited Parameters
 * collection and then call submit. delete, InsertAndUpdate, findItemByClassID and GetByPlanID
 * leave the real work to named stored procedures.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Collections;

using System.Web.UI.WebControls;

namespace WyglClass.Build
{
    /// <summary>
    /// 小区维修项目类
    /// </summary>
    public class BuildCheckItem : BusinessBase
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public BuildCheckItem()
            : base("Wygl_Build_BuildCheckItem")
        {
        }
        #endregion

        #region 自定义方法

        ///<summary>
        /// 绑定权限的下拉框
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="General"></param>
        public void BandSelect(System.Web.UI.WebControls.ListControl ddlTmp, string General)
        {
            // Passes IsGetRoot as false, so the tree is built from BuildClass.queryAll rather than
            // queryRoot.
            BandSelect(ddlTmp, General, false);
        }

        /// <summary>
        /// 绑定权限的下拉框
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="General"></param>
        /// <param name="IsGetRoot"></param>
        public void BandSelect(System.Web.UI.WebControls.ListControl ddlTmp, string General, bool IsGetRoot)
        {
            ArrayList al = new ArrayList();
            DataTable dt = new DataTable();
            ///查询用户类能够查看的根节点，用户查看次级节点，但是查看不到次级节点的兄弟节点
            if (IsGetRoot)
            {
                // Only the set of rows changes between the two branches; both feed the same Tree
                // and the same indentation and selection steps below.
                dt = new BuildClass().queryRoot();
            }
            else
            {
                dt = new BuildClass().queryAll();
            }
            // Tree turns the flat table into nodes under a Root; each top-level child is added and
            // then addTree adds its whole subtree, so every node is listed right after its parent.
            Tree t = new Tree(dt);
            for (int i = 0; i < t.Root.Childs.Length; i++)
            {
                ListItem li = new ListItem();
                // Layer 1 items carry no prefix; deeper items get "--" for each layer from 2 up to
                // LayerID, e.g. LayerID 3 gives "----Name", and a LayerID of 0 or below also gives
                // no prefix.
                if (t.Root.Childs[i].LayerID == 1)
                {
                    li.Text = t.Root.Childs[i].Name;
                }
                else
                {

                    string ss = "";
                    for (int j = 2; j <= t.Root.Childs[i].LayerID; j++)
                    {
                        ss += "--";
                    }
                    li.Text = ss + t.Root.Childs[i].Name;
                }

                // The item value is the node ID as text, which is what General is later matched
                // against.
                li.Value = t.Root.Childs[i].ID.ToString();
                ddlTmp.Items.Add(li);
                addTree(ddlTmp, t.Root.Childs[i]);
            }
            // Only a DropDownList gets the "---请选择---" placeholder (value "0") and a set
            // selection; any other ListControl receives the tree items alone.
            if (ddlTmp is DropDownList)
            {
                if (General != null && General != "")
                {
                    // When General matches an item value, the selection is cleared, the
                    // placeholder is appended last and the matching item is selected; when it
                    // matches nothing, no placeholder is added and the selection is left as it
                    // was.
                    ListItem itTmp = ddlTmp.Items.FindByValue(General);
                    if (itTmp != null)
                    {
                        ddlTmp.ClearSelection();
                        ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                        itTmp.Selected = true;
                    }
                }
                else
                {
                    // With no General the placeholder is appended as the last item, so Count - 1
                    // is its index and it becomes the selected entry.
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Recursively appends every child of iItem with the same "--" per-layer prefix rule as
        /// BandSelect, each child followed by its own descendants, so recursion depth equals tree
        /// depth.
        /// </summary>
        public void addTree(System.Web.UI.WebControls.ListControl ddlTmp, Item iItem)
        {
            for (int i = 0; i < iItem.Childs.Length; i++)
            {
                ListItem li = new ListItem();
                if (iItem.Childs[i].LayerID == 1)
                {
                    li.Text = iItem.Childs[i].Name;
                }
                else
                {
                    string ss = "";
                    for (int j = 2; j <= iItem.Childs[i].LayerID; j++)
                        ss += "--";
                    li.Text = ss + iItem.Childs[i].Name;
                }
                li.Value = iItem.Childs[i].ID.ToString();
                ddlTmp.Items.Add(li);
                addTree(ddlTmp, iItem.Childs[i]);
            }
        }

        /// <summary>
        /// 查询所有记录
        /// </summary>
        /// <returns></returns>
        public override int findAll()
        {
            // Ordering by LayerID and then OrderID lists all layer-1 rows before any layer-2 row,
            // with siblings in OrderID order.
            string strSQL = " SELECT * FROM " + TableName + " ORDER BY LayerID,OrderID";
            return submit(strSQL, OperatorType.Query);
        }

        /// <summary>
        /// 根据条件查询所有记录
        /// </summary>
        /// <returns></returns>
        public DataTable query(string where)
        {
            // where must not be null; the whole fragment is lowercased and every occurrence of
            // "where" in it is removed, and the result is appended after "WHERE 1=1", so the
            // remaining text is expected to begin with AND.
            if (where.ToLower().IndexOf("where") != -1) where = where.ToLower().Replace("where", string.Empty);
            // The left join to Wygl_Build_BuildClass lets the caller's fragment filter on class
            // columns through alias B while only A's columns are returned.
            string strSql = " SELECT A.* FROM " + TableName + " A left join Wygl_Build_BuildClass B ON A.BuildClassID=B.ID WHERE 1=1 " + where + " ORDER BY [BuildClassID],[ItemName],[ID] ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            strSql = null;
            where = null;
            return dt;
        }

        /// <summary>
        /// 查询所有记录
        /// </summary>
        /// <returns></returns>
        public DataTable queryAll()
        {
            // Same rows and order as findAll, but returned directly as a DataTable from
            // DataSource.Query instead of going through submit.
            string strSQL = " Select * from " + TableName + "   ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询根节点记录
        /// </summary>
        /// <returns></returns>
        public DataTable queryRoot()
        {
            // Restricts to LayerID = 1, the top level of the tree.
            string strSQL = " Select * from " + TableName + "  where LayerID =1 ORDER BY LayerID,OrderID ";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }
        #endregion

        #region 获得指定条件的树
        /// <summary>
        /// 获取指定项目的级数
        /// </summary>
        /// <param name="ID">查询的项目ID</param>
        /// <returns></returns>
        public int getLayer(string ID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            // ISNULL maps a null LayerID to 0, so the method returns 0 both for a missing row and
            // for a row without a layer.
            string strSQL = " SELECT ISNULL(LayerID,0) AS Layer FROM " + TableName + " WHERE ID = @ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paramList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0].ItemArray[0]);
            }
            return 0;
        }

        /// <summary>
        /// 查询该项目的具体信息
        ///</summary>
        public DataTable findItem(string ID)
        {
            // The ID goes in as a VarChar(50) parameter rather than being joined into the SQL
            // text.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            // The inner join to Wygl_Build_BuildClass drops an item whose BuildClassID has no
            // class row, while the left join to CRM_HouseInfo keeps items without a house and
            // leaves HouseName null.
            string strSQL = " SELECT a.*,b.Name CLassName,c.HouseName From " + TableName + " a JOIN dbo.Wygl_Build_BuildClass b ON  a.BuildClassID=b.ID left join CRM_HouseInfo c on a.houseID=c.ID " +
                   "  Where a.ID = @ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 查询下级项目
        ///</summary>
        public DataTable findSubItem(string ID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.VarChar, 50, ID);
            // Matches ParentID only, so just direct children are returned, not deeper descendants.
            string strSQL = " SELECT * From " + TableName + "  Where ParentID = @ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 查询该小区或单元的检查项目
        ///</summary>
        public DataTable findItemByClassID(long buildClassID, long houseID, string itemStatus)
        {
            // Filtering, including by the current user's ID, happens inside the stored procedure;
            // this method returns whatever rows the procedure puts into dt.
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@buildClassID", SqlDbType.BigInt, 8, buildClassID);
            paramList.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@ItemStatus", SqlDbType.VarChar, 20, itemStatus);

            //添加权限查询条件
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetByClassID", paramList, dt);

            return dt;
        }

        /// <summary>
        /// 查询指定ID数组的记录集
        ///</summary>
        public DataTable findItemByIDs(string IDs)
        {
            System.Text.StringBuilder idList = new System.Text.StringBuilder();
            // IDs is split on commas and each part is trimmed of spaces and single quotes; parts
            // that do not parse as a long are dropped, e.g. "'12', 7,abc" becomes "12,7".
            foreach (string part in (IDs ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            // With nothing left the list becomes "IN(NULL)", which matches no row, so an empty or
            // all-invalid input returns an empty table.
            if (idList.Length == 0)
            {
                idList.Append("NULL");
            }
            // Only parsed numbers and commas reach the SQL text here.
            string strSQL = " SELECT * From " + TableName + "  Where ID IN(" + idList.ToString() + ")";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 增加一项操作项目
        ///</summary>
        public int add(string ItemName, string ItemContent, string BuildClassID, string OrderID, string HouseID,
            string InputType, string ItemStatus, string MinValue, string MaxValue, string ValueUnit, string CheckItemClass)
        {
            // Every value is added as a string to the inherited Parameters collection; submit with
            // OperatorType.Insert then runs on what was collected, and CreateUserID is always the
            // current user.
            Parameters.addParameter("@ItemName", ItemName);
            Parameters.addParameter("@ItemContent", ItemContent);
            Parameters.addParameter("@BuildClassID", BuildClassID);
            Parameters.addParameter("@OrderID", OrderID);
            Parameters.addParameter("@HouseID", HouseID);
            Parameters.addParameter("@InputType", InputType);
            Parameters.addParameter("@ItemStatus", ItemStatus);
            Parameters.addParameter("@MinValue", MinValue);
            Parameters.addParameter("@MaxValue", MaxValue);
            Parameters.addParameter("@ValueUnit", ValueUnit);
            Parameters.addParameter("@CheckItemClass", CheckItemClass);
            Parameters.addParameter("@CreateUserID", SystemUsers.UserID.ToString());

            return submit(OperatorType.Insert);
        }

        /// <summary>
        /// 修改一项操作项目
        ///</summary>
        public int update(string ID, string ItemName, string ItemContent, string OrderID,
            string InputType, string ItemStatus, string MinValue, string MaxValue, string ValueUnit, string CheckItemClass)
        {
            // BuildClassID and HouseID are not set here, so update leaves them unchanged, while
            // CreateUserID is overwritten with the current user on each update.
            Parameters.addParameter("@ItemName", ItemName);
            Parameters.addParameter("@ItemContent", ItemContent);
            Parameters.addParameter("@OrderID", OrderID);
            Parameters.addParameter("@InputType", InputType);
            Parameters.addParameter("@ItemStatus", ItemStatus);
            Parameters.addParameter("@MinValue", MinValue);
            Parameters.addParameter("@MaxValue", MaxValue);
            Parameters.addParameter("@ValueUnit", ValueUnit);
            Parameters.addParameter("@CreateUserID", SystemUsers.UserID.ToString());
            Parameters.addParameter("@CheckItemClass", CheckItemClass);
            long idValue;
            // If ID does not parse, idValue stays 0 and the condition becomes "ID=0"; e.g. "abc"
            // targets ID 0.
            long.TryParse(ID, out idValue);
            Parameters.addConditions("AND", "ID=" + idValue);
            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 删除一项检查项目
        ///</summary>
        public ReturnCode delete(long checkItemID)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg must stay the first parameter because it is read back by index 0 after the
            // call.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            paramList.addParameter("@BuildCheckItemID", SqlDbType.BigInt, 8, checkItemID);

            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItem_Delete", paramList);

            // For return codes at or below -9010 the procedure's @ErrMsg text replaces the
            // summary, so the caller gets the procedure's message.
            if (result.Code <= -9010)
                result.Summary = paramList.getParameter(0).Value.ToString();

            return result;
        }

        /// <summary>
        /// 一次性插入或更新检查项目
        ///</summary>
        public ReturnCode InsertAndUpdate(long classID, long houseID, string attachStr)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ClassID", SqlDbType.BigInt, 8, classID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            // A size of -1 on NVarChar declares nvarchar(max), so attachStr is passed with no
            // length cap.
            paramList.addParameter("@AttachStr", SqlDbType.NVarChar, -1, attachStr);

            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItem_InsertAndUpdate", paramList);

            return result;
        }

        /// <summary>
        /// 获取最大姐排序
        ///</summary>
        public string GetMaxOrderID(string ParentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.VarChar, 50, ParentID);
            // The script takes the highest OrderID among siblings with that ParentID, turns a null
            // (no siblings) into 0 and adds 1, e.g. siblings 1, 2, 5 give "6" and no siblings give
            // "1".
            string strSQL = " declare @MaxOrderID int \n " +
                "select @MaxOrderID = Max(OrderID) from [" + TableName + "] where ParentID=@ParentID \n" +
                 "select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n" +
                "select @MaxOrderID as MaxOrderID \n";

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, paramList, dt);
            // "1" is returned as well if the query does not yield exactly one row.
            string MaxOrderID = "1";
            if (dt != null && dt.Rows.Count == 1)
                MaxOrderID = dt.Rows[0]["MaxOrderID"].ToString();
            return MaxOrderID;
        }

        /// <summary>
        /// 查询检查计划的检查项目
        ///</summary>
        public DataTable GetByPlanID(long planID)
        {
            ParameterList paramList = new ParameterList();

            // As in delete, @ErrMsg sits at index 0 so it can be read back by position, here with
            // a 50-character size.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@PlanID", SqlDbType.Int, 4, planID);

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetByPlanID", paramList, ds);

            if (result.Code <= -9010)
            {
                result.Summary = paramList.getParameter(0).Value.ToString();
            }

            // With no result table, a negative code raises an exception carrying the summary and
            // any other code yields an empty table; when a table does come back it is returned
            // even if the code is negative.
            if (ds.Tables.Count == 0)
            {
                if (result.Code < 0)
                    throw new Exception(result.Summary);
                return new DataTable();
            }

            return ds.Tables[0];
        }

        #endregion
    }
}
