/*
 * Reads and writes a property hierarchy kept in CRM_HouseInfo, where each node's AncestorID holds
 * a pipe-delimited path of parent IDs beginning with |0| and ResKind gives the node's level. Most
 * methods build SQL text or stored-procedure parameter lists, run them through DataSource, and
 * return DataTables, strings or flags. Per-user visibility comes from joins on CRM_OperatorHouse
 * keyed by the session's UserID, so many methods need a live HTTP request with UserID in session.
 * Static helpers turn room status digit strings and rent, charge and service codes into names,
 * icon files and colors. Node lists loaded by LoadMultiParentNodes and LoadChildNodes are cached,
 * and StopRoom, UniteRoom and DelHouse invalidate them through ClearHouseCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia.Log;
using BelleRia.Tools;
using System.Web.SessionState;
using BelleRia;
using System.Text;
using WyglClass.Tenement;
using BelleRia.Tools.NSCache;
using BelleRia.Tools.NSCache.CacheKey;
using BelleRia.Ado;
using System.Data.Common;
namespace WyglClass.House
{
    public partial class HouseInfo
    {
        #region 参数定义
        /// <summary>
        /// Logger used only by ClearHouseCache, which records cache-deletion exceptions here
        /// instead of throwing them to the caller.
        /// </summary>
        private BelleRia.Log.ILogger dbLog = new BelleRia.Log.DBLogger();

        /// <summary>
        /// Only the HttpSessionState constructor sets this; the other constructors leave it null.
        /// GetGrantedHouses, GetGrantedRoomsQueryCondition and GetGrantedHouseString read it, and
        /// GetGrantedRoomsQueryCondition dereferences it directly, so an instance built another way
        /// throws there.
        /// </summary>
        private System.Web.SessionState.HttpSessionState Session;

        /// <summary>
        /// Filled lazily by the RoomStatusColor, RentStatusColor, ChargeStatusColor and
        /// ServiceStatusColor getters. Being static, each loaded table is shared by every instance
        /// and request and is not reloaded, so edits to those parameter rows show only after the
        /// application domain restarts.
        /// </summary>
        static DataTable _RoomStatusColor;
        static DataTable _RentStatusColor;
        static DataTable _ChargeStatusColor;
        static DataTable _ServiceStatusColor;

        /// <summary>
        /// Data-less root of the in-memory tree. load hangs ResKind "1" items directly under it and
        /// finds every other item's parent through it; only the UserID/AncestorID constructor fills
        /// it.
        /// </summary>
        private HouseItem root = new HouseItem();

        #endregion

        /// <summary>
        /// 默认构造函数。
        /// </summary>
        public HouseInfo()
        {
        }

        #region 房产信息基础查询操作

        #region 根据resid获得该房产信息
        /// <summary>
        /// Returns "ResID#HouseName#CustomerID#CustomerName" built from two queries: the house row,
        /// then a left join to its sale row with TenementStatus '1' and that sale's customer. The
        /// AncestorID argument is not used. For house 56 named H with no active sale the result is
        /// "56#H##", because isnull turns the missing customer fields into empty strings.
        /// </summary>
        public string findinfo(long ResID, string AncestorID)
        {
            string resInfo = "";
            try
            {
                string sql = "select * from CRM_HouseInfo WITH(NOLOCK) where id=" + PublicFuction.CNullToStr(ResID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    resInfo = PublicFuction.CNullToStr(ResID) + "#";
                    resInfo += PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    // The left joins start from a house row that the first query just found, so at
                    // least one row comes back and Rows[0] exists. With several active sales, only
                    // the first returned row is used.
                    string sql2 = @"select isnull(b.CustomerID,'') CustomerID,isnull(c.CustomerName,'') CustomerName from CRM_HouseInfo a WITH(NOLOCK) 
 left join Wygl_Tenement_Sales b WITH(NOLOCK) on a.ID=b.HouseID and b.TenementStatus = '1' 
 left join Wygl_Tenement_CustomerInfo c WITH(NOLOCK) on b.CustomerID=c.ID 
 where a.ID=" + PublicFuction.CNullToStr(ResID);
                    DataTable houseInfo = new DataTable();
                    DataSource.Query(sql2, null, houseInfo);
                    resInfo += "#" + PublicFuction.CNullToStr(houseInfo.Rows[0]["CustomerID"]) + "#" + PublicFuction.CNullToStr(houseInfo.Rows[0]["CustomerName"]);
                    return resInfo;
                }
                else
                {
                    // A missing house row and any exception both return "ResID###". Callers
                    // splitting on '#' therefore always get four fields, the last three empty.
                    return PublicFuction.CNullToStr(ResID) + "###";
                }
            }
            catch
            {
                return PublicFuction.CNullToStr(ResID) + "###";
            }
        }


        #endregion
        
        #region 获取某房产下面所有子房产
        /// <summary>
        /// 获取某房产下面所有子房产
        /// </summary>
        /// <param name="HouseID">某房产id</param>
        /// <returns>子房产列表</returns>
        public DataTable getChildHouseList(long HouseID)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                // 调用存储过程 House_House_HouseViewMain 做查询
                ParameterList pl = new ParameterList();
                // Exceptions inside this try block, including a missing session UserID, are caught
                // below and rethrown as a new plain Exception.
                pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                // Reads UserID from the current HTTP session. Outside a request, or with no UserID
                // stored, this line throws before the procedure runs.
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("House_House_HouseViewMain", pl, dt);
                pl.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception e)
            {
                // Rethrows a new Exception that carries only the message. Callers cannot catch the
                // original exception type, and the new exception has no inner exception attached.
                throw new Exception(e.Message);
            }
        }
        // 带查询条件的Overload getChildHouseList
        public DataTable getChildHouseList(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            try
            {
                // 调用存储过程 House_House_ChildHouse 做查询
                ParameterList pl = new ParameterList();
                // 存储过程接受 Keys:Values 的Hashtable集合
                System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                // The Hashtable is enumerated in its own internal order; the order does not matter
                // because parameters are matched by name.
                while (myEnumerator.MoveNext())
                {
                    // Each entry becomes a VarChar(2000) parameter named exactly by its key, so
                    // keys must already be the procedure's parameter names. A null value throws on
                    // ToString before the procedure runs.
                    pl.addParameter(myEnumerator.Key.ToString(), System.Data.SqlDbType.VarChar, 2000, myEnumerator.Value.ToString());
                }
                // @UserID is appended after the caller's entries. Like the other overload, it
                // needs a session UserID.
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());

                DataSource.RunProc("House_House_ChildHouse", pl, dt);
                pl.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        public DataTable Query(string Condition)
        {
            // 1 普通的房产树，带查询条件
            // 过滤得到属于某管理处下的房产id
            string sql;
            
            // The left join returns houses without a CRM_RoomInfo row too, with RoomStatus
            // defaulting to ten '0' digits. The static status helpers below read single positions
            // of that string, so the default lands in their "position 0 is '0'" branch.
            sql = "select a.ID,a.ResName,a.HouseName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,isnull(b.RoomStatus,'0000000000') RoomStatus from CRM_HouseInfo a WITH(NOLOCK) \n" +
            " left join CRM_RoomInfo b WITH(NOLOCK) on a.ID=b.HouseID \n";


            // Only a session UserName other than "admin" adds the operator join. A missing
            // UserName takes the unfiltered where 1=1 branch.
            if (System.Web.HttpContext.Current.Session["UserName"] != null && !System.Web.HttpContext.Current.Session["UserName"].ToString().Equals("admin"))
            {
                // The three join conditions keep a house when it is an ancestor of a granted node
                // (its ID appears in the grant's AncestorID), the granted node itself, or a
                // descendant of it (the grant's HouseID appears in the house's AncestorID).
                // Testing o.OperatorCode in WHERE makes this left join behave like an inner join.
                sql += " left join CRM_OperatorHouse o WITH(NOLOCK) \n" +
                    " on o.AncestorID like '%|' + convert(varchar(20),a.id) + '|%' \n" +
                    " or (a.id=o.HouseID) \n" +
                    " or a.AncestorID like + '%|' + convert(varchar(20),o.HouseID) + '|%' \n" +
                    " where o.OperatorCode = '" + PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"].ToString()) + "' \n ";

            }
            else
            {
                sql += "  where 1=1 \n";
            }
            // Condition is appended verbatim after the WHERE clause, so it has to begin with a
            // connector such as " and ...".
            if (!String.IsNullOrEmpty(Condition))
            {
                sql += Condition;
            }
            // Rows are ordered by OrderID alone. Houses sharing an OrderID come back in whatever
            // order the server picks.
            sql += " Order by a.OrderID ";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 绑定房产类型(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindHouseKind(PlaceHolder ph, bool checkedAll)
        {
            DataTable dtParam = new System.Data.DataTable();
            // Reads every parameter row of one fixed type; each row yields one checkbox.
            string sql = @" Select * From System_ParamValue WITH(NOLOCK) Where ParamTypeID=1035 
";
            DataSource.Query(sql, null, dtParam);
            if (dtParam != null)
            {
                for (int j = 0; j < dtParam.Rows.Count; j++)
                {
                    // Writes raw checkbox markup rather than server controls, so the choices come
                    // back only through the posted "HouseKind" form field. The value and id use
                    // ParamValueID, and checkedAll decides whether every box starts checked.
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"HouseKind\" " + (checkedAll ? "checked" : "") + " value=\"" + dtParam.Rows[j]["ParamValueID"].ToString() +
                        "\" id=\"HouseKind_" + dtParam.Rows[j]["ParamValueID"].ToString() + "\"><Label for=\"HouseKind_" + dtParam.Rows[j]["ParamValueID"].ToString() + "\">" + dtParam.Rows[j]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }

        /// <summary>
        /// 绑定房产类型(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindHouseKind(PlaceHolder ph)
        {
            // Convenience overload that starts with every box checked.
            BindHouseKind(ph, true);
        }

        /// <summary>
        /// 绑定房型(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindHouseType(PlaceHolder ph, bool checkedAll)
        {
            DataTable dtParam = new System.Data.DataTable();
            // Rows are ordered by ParamValueID. Unlike BindHouseKind, the checkbox values below
            // are ParamValue rather than ParamValueID.
            string sql = @" Select * From System_ParamValue WITH(NOLOCK) Where ParamTypeID='1019' order by ParamValueID 
";
            DataSource.Query(sql, null, dtParam);
            if (dtParam != null)
            {
                // Defines selectAll and disSelectAll, which tick or clear every element with a
                // given name. BindRoomStatusName emits the same script text, so a page using both
                // defines identical functions twice.
                string strScript = @"<script language=""javascript"">  function selectAll(name){var objs = document.getElementsByName(name);	for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function disSelectAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>";
                ph.Controls.Add(new LiteralControl(strScript));
                // The two links call those functions with the "HouseType" field name, matching the
                // name given to each checkbox below.
                ph.Controls.Add(new LiteralControl("&nbsp;<a href='javascript:selectAll(\"HouseType\")'><u>全选</u></a>&nbsp;&nbsp;<a href='javascript:disSelectAll(\"HouseType\")'><u>全不选</u></a><br>"));
                for (int j = 0; j < dtParam.Rows.Count; j++)
                {
                    ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"HouseType\"  " + (checkedAll ? "checked" : "") + " value=\"" + dtParam.Rows[j]["ParamValue"].ToString() + "\" id=\"HouseType_" + dtParam.Rows[j]["ParamValue"].ToString() + "\"><Label for=\"HouseType_" + dtParam.Rows[j]["ParamValue"].ToString() + "\">" + dtParam.Rows[j]["ParamValueName"].ToString() + "</Label>"));
                }
            }
        }
        /// <summary>
        /// 绑定房型(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindHouseType(PlaceHolder ph)
        {
            BindHouseType(ph, true);
        }

        #region 绑定房产状态(用于控制权限分配的控件)
        /// <summary>
        /// 绑定房产状态(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindRoomStatusName(PlaceHolder ph, bool checkedAll)
        {
            DataTable dtParam = new System.Data.DataTable();
            // DISTINCT collapses parameter rows that share both flag and flag name, so each
            // paramFlag normally yields one checkbox. Rows are ordered by flag, which the
            // line-break grouping below relies on.
            string sql = @" Select distinct paramFlag,ParamFlagName From System_ParamValue WITH(NOLOCK) Where ParamTypeID=90100635 order by paramFlag 
";
            DataSource.Query(sql, null, dtParam);
            if (dtParam != null)
            {
                string strScript = @"<script language=""javascript"">  function selectAll(name){var objs = document.getElementsByName(name);	for(var i=0; i<objs.length; i++){objs[i].checked = true;}}function disSelectAll(name){var objs = document.getElementsByName(name);for(var i=0; i<objs.length; i++){objs[i].checked = false;}}</script>";
                ph.Controls.Add(new LiteralControl(strScript));
                ph.Controls.Add(new LiteralControl("&nbsp;<a href='javascript:selectAll(\"RoomStatusName\")'><u>全选</u></a>&nbsp;&nbsp;<a href='javascript:disSelectAll(\"RoomStatusName\")'><u>全不选</u></a><br>"));
                // iFlag holds the previous row's flag and starts at 0. Comparing tens digits
                // groups flags by tens, and each new group starts on a new line.
                int iFlag = 0;
                int iLen = 0;
                for (int j = 0; j < dtParam.Rows.Count; j++)
                {
                    // int.Parse throws on a flag that is not an integer. The rendering then stops
                    // midway with the earlier checkboxes already added.
                    iLen = int.Parse(dtParam.Rows[j]["paramFlag"].ToString());
                    // Worked example with flags 10, 11 and 20. For 10, 10/10=1 differs from
                    // 0/10=0, so a <BR/> comes first. For 11, 1 equals 1, so no break. For 20, 2
                    // differs from 1, so a break. A first flag from 0 to 9 gets no break.
                    if (!((iLen / 10).Equals(iFlag / 10)))
                    {
                        ph.Controls.Add(new LiteralControl("<BR/><input type=\"checkbox\" class=\"CheckBox\" name=\"RoomStatusName\" " + (checkedAll ? "checked" : "") + " value=\"" + dtParam.Rows[j]["paramFlag"].ToString() +
                            "\" id=\"paramFlag_" + dtParam.Rows[j]["paramFlag"].ToString() + "\"><Label for=\"RoomStatusName_" + dtParam.Rows[j]["paramFlag"].ToString() + "\">" + dtParam.Rows[j]["ParamFlagName"].ToString() + "</Label>"));
                    }
                    else
                    {
                        ph.Controls.Add(new LiteralControl("<input type=\"checkbox\" class=\"CheckBox\" name=\"RoomStatusName\" " + (checkedAll ? "checked" : "") + " value=\"" + dtParam.Rows[j]["paramFlag"].ToString() +
                            "\" id=\"paramFlag_" + dtParam.Rows[j]["paramFlag"].ToString() + "\"><Label for=\"RoomStatusName_" + dtParam.Rows[j]["paramFlag"].ToString() + "\">" + dtParam.Rows[j]["ParamFlagName"].ToString() + "</Label>"));
                    }
                    iFlag = iLen;
                }
            }
        }

        /// <summary>
        /// 绑定房产状态(用于控制权限分配的控件)
        /// </summary>
        /// <param name="ph"></param>
        public void BindRoomStatusName(PlaceHolder ph)
        {
            BindRoomStatusName(ph, true);
        }
        #endregion

        #endregion

        #region 非静态构造函数。
        /// <summary>
        /// 非静态构造函数。
        /// </summary>
        /// <param name="UserID"></param>	
        /// <param name="AncestorID"></param>	
        public HouseInfo(string UserID, string AncestorID)
        {
            // Builds the whole permitted tree under Root at construction time, using one query and
            // one in-memory pass.
            load(UserID, AncestorID);
        }

        /// <summary>
        /// 2006-3-17add
        /// </summary>
        /// <param name="Session"></param>
        public HouseInfo(System.Web.SessionState.HttpSessionState Session)
        {
            // Leaves Root empty. Use this form before calling GetGrantedHouses,
            // GetGrantedRoomsQueryCondition or GetGrantedHouseString.
            this.Session = Session;
        }

        private void load(string UserID, string AncestorID)
        {
            // Rows come from findall already limited to what UserID may see along the AncestorID
            // path.
            DataTable dt = findall(UserID, AncestorID);
            HouseItem houseItem = null;
            if (dt == null)
            {
                return;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                houseItem = new HouseItem(row);
                // ResKind "1" rows attach straight to the root and become the tree's top level.
                if (houseItem.ResKind == "1")
                {
                    root.addChild(houseItem);
                }
                else
                {
                    // The parent is looked up by ParentID through root.getChildById, so the
                    // parent's row must appear earlier in the result. findall's ORDER BY a.ResKind
                    // is what places parent rows first, which holds only when each parent's
                    // ResKind sorts before its children's.
                    root.getChildById(PublicFuction.CNullToInt64(row["ParentID"])).addChild(houseItem);
                }
            }
        }
        #endregion

        #region 房屋信息树形结构
        /// <summary>
        /// 属性Root,也即返回根节点
        /// </summary>
        public HouseItem Root
        {
            get
            {
                return root;
            }
        }
        #endregion

        #region 查找用户可以处理的房产列表
        private DataTable findall(string UserID, string AncestorID)
        {
            // The join keeps houses that are ancestors of, equal to, or descendants of a granted
            // node. @UserID '1' drops the operator test, though the inner join still needs some
            // matching CRM_OperatorHouse row. The AncestorID test keeps children of the given path
            // plus the nodes named in it: '|0|12|' returns the nodes whose path is '|0|12|' and
            // node 12 itself. DISTINCT removes the repeats that come from matching several grants.
            string sql = " select distinct a.ID,a.ResID,a.ResName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,a.ResComment, \n" +
                        " a.ResIcon,a.ParentID,isnull(c.RoomStatus,'0000000000') RoomStatus \n" +
                        " from CRM_HouseInfo a WITH(NOLOCK) \n" +
                        " inner join CRM_OperatorHouse b WITH(NOLOCK) \n" +
                        " on b.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' \n" +
                        " or (a.id=b.HouseID) \n" +
                        " or a.AncestorID like +'%|'+convert(varchar(20),b.HouseID)+'|%' \n" +
                        " left join CRM_RoomInfo c WITH(NOLOCK) on a.ID=c.HouseID \n" +
                        " where (b.OperatorCode = @UserID or @UserID='1') and (a.AncestorID=@AncestorID or @AncestorID like '%|'+convert(varchar(20),a.ID)+'|%') \n" +
                        " order by a.ResKind,a.ID,a.OrderID ";
            ParameterList pl = new ParameterList();
            // Both values go in as NVarChar text, and the SQL compares them as strings.
            AddTextParameter(pl, "@UserID", UserID);
            AddTextParameter(pl, "@AncestorID", AncestorID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        #endregion

        #region 取得有权限的根节点（无父节点）
        /// <summary>
        /// 得到根节点（无父节点）
        /// </summary>
        /// <returns></returns>
        public DataTable getRootHouse()
        {
            string sql = string.Empty;

            // Returns top-level nodes (ParentID 0) that are granted directly to the session user;
            // a grant on a lower node does not bring its top ancestor in. The left join adds the
            // precinct Logo column, which is null when no precinct row exists.
            sql = " select distinct A.*,P.Logo \n" +
                  " from CRM_HouseInfo a WITH(NOLOCK) \n" +
                  " inner join CRM_OperatorHouse b WITH(NOLOCK) On A.ID=b.HouseID \n" +
                  " Left Join Wygl_Res_Precinct p WITH(NOLOCK) On A.ID=P.HouseID \n" +
                  " where b.OperatorCode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'\n" +
                  " and a.ParentID=0 order by a.OrderID,A.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        #region 根据用户ID据取得小区
        public DataTable GetPrecinctByUserID()
        {
            string sql = string.Empty;

            // Lists non-deleted ResKind '1' nodes granted directly to the session user, with their
            // pinyin columns, in OrderID order. The UserID goes into the SQL unquoted, so it has
            // to be numeric text or the statement fails.
            sql = " select ID,ResName,pinyin,py from CRM_HouseInfo WITH(NOLOCK) where reskind = '1' and ISNULL(IsDelete,0)=0 and id in ( select HouseID from CRM_OperatorHouse where OperatorCode =" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " ) order by orderid ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion


        #region 绑定小区信息
        /// <summary>
        /// 绑定小区信息
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="PrecinctID"></param>
        public void BindPrecinict(System.Web.UI.HtmlControls.HtmlSelect ddlTmp, string PrecinctID)
        {
            // Loads every non-deleted ResKind '1' node, not only those granted to the user. Items
            // are appended to whatever the control already holds.
            string sql = "select ID,ResName from CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and ISNULL(IsDelete,0)=0 ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sValue = dt.Rows[i]["ID"].ToString();
                string sText = dt.Rows[i]["ResName"].ToString();
                ddlTmp.Items.Add(new ListItem(sText, sValue));
            }

            // The placeholder item with value "0" is appended after the real items, so it is
            // always last.
            ListItem item = new ListItem("---请选择---", "0");
            ddlTmp.Items.Add(item);

            // With an empty PrecinctID the placeholder is selected. With a value that matches no
            // item, this method marks nothing, and the control's own default stands.
            if (!string.IsNullOrEmpty(PrecinctID))
            {
                ListItem temp = ddlTmp.Items.FindByValue(PrecinctID);
                if (temp != null) temp.Selected = true;
            }
            else item.Selected = true;
        }

        /// <summary>
        /// 绑定小区信息
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="PrecinctID"></param>
        public void BindPrecinict(ListControl ddlTmp, string PrecinctID)
        {
            string sql = "select ID,ResName from CRM_HouseInfo WITH(NOLOCK) where ResKind='1' and ISNULL(IsDelete,0)=0 ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sValue = dt.Rows[i]["ID"].ToString();
                string sText = dt.Rows[i]["ResName"].ToString();
                ddlTmp.Items.Add(new ListItem(sText, sValue));
            }
            //是下拉框的操作
            if (ddlTmp is DropDownList)
            {
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                // ClearSelection runs before the lookup so that the found item becomes the only
                // selection. When PrecinctID matches nothing, no item is left selected.
                ddlTmp.ClearSelection();
                ListItem temp = ddlTmp.Items.FindByValue(PrecinctID);
                if (temp != null) temp.Selected = true;
            }
        }

        #endregion

        #region 保存房产分割、合并、更新等操作信息
        #region 获得房产属性信息
        /// <summary>
        /// 新增一间房产
        /// </summary>
        /// <param name="ResID">ResName+ChargeArea+BelongFloor+HouseType的GUID</param>
        /// <param name="ResName">房产名称</param>
        /// <param name="ChargeArea">收费面积</param>
        /// <param name="BelongFloor">所属楼层</param>
        /// <param name="RoomDetailID">房间类型ID</param>
        /// <param name="HouseType">房型ID</param>
        /// <param name="HelpInput">助记码</param>
        /// <param name="SelfID">父ID</param>
        /// <returns>新增的ID</returns>
        public string SplitRoom(string ResID, string ResName, decimal ChargeArea, int BelongFloor,
            string RoomDetailID, string HouseType, string HelpInput, string SelfID, string RoomName)
        {
            // Creates a room through House_House_SplitRoom and returns the MaxID column of its
            // first result row as text. An empty result makes Rows[0] throw, and that surfaces as
            // a plain Exception from the catch below.
            ReturnCode rc = new ReturnCode();
            DataTable dt = new System.Data.DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ResID", System.Data.SqlDbType.VarChar, 20, ResID);
                pl.addParameter("@ResName", System.Data.SqlDbType.VarChar, 100, ResName);
                pl.addParameter("@ChargeArea", System.Data.SqlDbType.Decimal, 0, ChargeArea);
                // BelongFloor is an int but is sent as VarChar(20) text. RoomDetailID and SelfID
                // are converted with CStrToInt64 for their BigInt parameters.
                pl.addParameter("@BelongFloor", System.Data.SqlDbType.VarChar, 20, BelongFloor);
                pl.addParameter("@RoomDetailID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(RoomDetailID));
                pl.addParameter("@HouseType", System.Data.SqlDbType.VarChar, 20, HouseType); // 房型ID
                pl.addParameter("@HelpInput", System.Data.SqlDbType.VarChar, 50, HelpInput);
                pl.addParameter("@SelfID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(SelfID));
                pl.addParameter("@RoomName", System.Data.SqlDbType.VarChar, 100, RoomName);
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataSource.RunProc("House_House_SplitRoom", pl, dt);
                pl.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
                return dt.Rows[0]["MaxID"].ToString();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 终止房产信息
        public void StopRoom(string SelfID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {

                ParameterList pl = new ParameterList();
                pl.addParameter("@SelfID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(SelfID));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                // A negative code from House_House_StopRoom aborts before the cache is touched.
                // The tree cache is therefore cleared only after a successful stop.
                rc = DataSource.RunProc("House_House_StopRoom", pl);
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    throw new Exception();
                }

                //清除缓存
                int resKind = GetHouseResKind(PublicFuction.CNullToInt(SelfID));
                ClearHouseCache(resKind, PublicFuction.CNullToInt(SelfID));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 修改仪表具体位置
        public void UpdateMeter(string ID, string ResID, string Position)
        {
            ReturnCode rc = new ReturnCode();

            DataTable dt = new System.Data.DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // ID and ResID arrive as strings but go into BigInt parameters, so the value has
                // to be convertible to a number. House_House_SplitMeter runs only for its effect;
                // its result table is discarded.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                pl.addParameter("@ResID", System.Data.SqlDbType.BigInt, 0, ResID);
                pl.addParameter("@Position", System.Data.SqlDbType.VarChar, 100, Position);
                DataSource.RunProc("House_House_SplitMeter", pl, dt);
                pl.clareParameters();
                if (dt == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 合并房间
        /// <summary>
        /// 合并房间
        /// </summary>
        /// <param name="UpdateFlag"></param>
        /// <param name="SelfID"></param>
        /// <returns></returns>
        public void UniteRoom(string UpdateFlag, string SelfID, long ParentID)
        {
            ReturnCode rc = new ReturnCode();

            try
            {

                ParameterList pl = new ParameterList();
                // UpdateFlag is passed through unchanged as VarChar(1000) text for the procedure
                // to interpret.
                pl.addParameter("@UpdateFlag", System.Data.SqlDbType.VarChar, 1000, UpdateFlag);
                pl.addParameter("@SelfID", System.Data.SqlDbType.BigInt, 0, SelfID);
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
                rc = DataSource.RunProc("House_House_UniteRoom", pl);
                if (rc.Code < 0)
                {
                    // Unlike StopRoom, the procedure's message is kept in the thrown exception and
                    // survives the rewrap below.
                    throw new Exception(rc.Message);
                }

                //清除缓存
                int resKind = GetHouseResKind(PublicFuction.CNullToInt(ParentID));
                ClearHouseCache(resKind, PublicFuction.CNullToInt(ParentID));
                pl.clareParameters();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #endregion

        #region 小区统计信息
        /// <summary>
        /// 小区统计信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataTable PrecinctSum(string PrecinctID)
        {
            // The session UserID is read before the try block, so a missing value throws the
            // original exception rather than the rewrapped one.
            string UserID = System.Web.HttpContext.Current.Session["UserID"].ToString();

            ReturnCode rc = new ReturnCode();

            DataTable dt = new System.Data.DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar, 20, PrecinctID);
                pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 20, UserID);
                rc = DataSource.RunProc("House_House_PrecinctSum", pl, dt);
                pl.clareParameters();
                // Only codes below -99 count as failure. Codes from -1 to -99 still return the
                // table as filled.
                if (rc.Code < -99)
                {
                    throw new Exception();
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 小区统计信息2
        /// <summary>
        /// 小区统计信息
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataSet PrecinctSum2(string PrecinctID)
        {
            string UserID = System.Web.HttpContext.Current.Session["UserID"].ToString();

            ReturnCode rc = new ReturnCode();

            DataSet ds = new System.Data.DataSet();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.VarChar, 20, PrecinctID);
                pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 20, UserID);
                // Same inputs and failure threshold as PrecinctSum, but House_House_PrecinctSumNew
                // fills a DataSet, so several result tables can come back.
                rc = DataSource.RunProc("House_House_PrecinctSumNew", pl, ds);
                pl.clareParameters();
                if (rc.Code < -99)
                {
                    throw new Exception();
                }
                return ds;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 获得房产相关信息
        /// <summary>
        /// 获得房产相关信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable getHouseInfo(string HouseID)
        {
            // The house ID arrives as NVarChar text and is assigned to a bigint variable inside
            // the batch. A non-numeric HouseID makes that conversion fail on the server.
            string sql = " Declare @HouseID bigint \n" +
                         " Set @HouseID=@HouseIDText \n" +
                         " Select * From Crm_HouseInfo A WITH(NOLOCK) Left Join Crm_RoomInfo B WITH(NOLOCK) On A.ID=B.HouseID \n";
            // Session UserID "1" skips the operator join. Any other user sees the row only when it
            // is a granted node, an ancestor of one, or a descendant of one.
            if (System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql += " Where 1=1 \n";
            }
            else
            {
                sql += " Left Join CRM_OperatorHouse x WITH(NOLOCK) \n" +
                       " on x.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' \n" +
                       " or (a.id=x.HouseID) \n" +
                       " or a.AncestorID like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
                       " where x.OperatorCode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "' ";
            }
            // Appended after either branch; both branches end in a WHERE clause that this AND
            // extends.
            sql += " And A.ID=@HouseID";

            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@HouseIDText", HouseID);
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询房屋所有客户信息
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable QueryHouseCustomer(long HouseID)
        {
            // HouseID is a long, so the concatenated declaration holds only digits. The left joins
            // give one row per active sale (TenementStatus '1') and individual-info row, or a
            // single null-filled row when the house has no owner.
            string sql = @" Declare @HouseID bigint 
 Set @HouseID=" + HouseID + @" 
 Select A.* ,A.ID as HouseID,C.ID As CustomerID,C.CustomerName,I.HomePhone,I.MobilePhone From Crm_HouseInfo A WITH(NOLOCK) 
Left join Wygl_Tenement_Sales s WITH(NOLOCK) on a.ID =s.HouseID and TenementStatus='1'  Left join Wygl_Tenement_CustomerInfo C WITH(NOLOCK) on C.ID =s.CustomerID 
 Left join Wygl_Tenement_IndividualInfo I WITH(NOLOCK) on C.ID=I.CustomerID 
  Where 1=1";
            sql += " And A.ID=@HouseID";
            System.Data.DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // The table passes through CustomerInfo.DecryptPhone for the HomePhone and MobilePhone
            // columns, and that call's result is what gets returned.
            return new CustomerInfo().DecryptPhone(dt, new string[] { "HomePhone", "MobilePhone" });
        }
        #endregion

        #region 根据房产类别决定显示对应的图标
        /// <summary>
        /// 根据房产类别决定显示对应的图标
        /// </summary>
        /// <param name="ResKind"></param>
        /// <returns></returns>
        public string GetIconByResKind(string ResKind)
        {
            // Returns a relative URL. Only kinds 1 to 5 have their own icon; every other kind,
            // including 10 and 11 that GetIcon shows as buildings and units, gets other.gif. A
            // null ResKind throws on Equals.
            string baseUrl = "../../../images/CrmManagement/MemberManagement/house/";

            string url = string.Empty;

            if (ResKind.Equals("1"))
            {
                url = baseUrl + "precinct.gif";
            }

            else if (ResKind.Equals("2"))//组团
                url = baseUrl + "blocking.gif";
            else if (ResKind.Equals("3")) //楼幢
                url = baseUrl + "building.gif";
            else if (ResKind.Equals("4"))//单元
                url = baseUrl + "floor.gif";
            else if (ResKind.Equals("5")) //房间
                url = baseUrl + "room.gif";
            else//其他
                url = baseUrl + "other.gif";

            return url;
        }
        #endregion

        #region 得到房产图标（按房产类别 + 状态）
        /// <summary>
        /// 得到房产图标（按房产类别 + 状态）
        /// </summary>
        /// <param name="ResKind">房产类型</param>
        /// <param name="HouseStatus">房产状态</param>
        public static string GetIconSale(string ResKind, string HouseStatus)
        {
            // Returns a bare file name, without the folder prefix that GetIconByResKind adds.
            string url = "other.gif";
            switch (ResKind)
            {
                case "1": url = "precinct.gif"; break; //小区
                case "2": url = "blocking.gif"; break; //组团
                case "3": case "10": url = "building.gif"; break; //楼幢
                case "4": case "11": url = "floor.gif"; break; //单元
                // For room-like kinds the status string is tested from position 6 down to 0, and
                // the first match wins; fewer than seven characters makes Substring(6, 1) throw.
                // For example, '0001000000' has '0' at positions 6, 5 and 4 and '1' at 3, so it
                // gives sale3.gif. Position 2 is matched on the digit '2', not '1'.
                case "5": case "6": case "7": case "8": case "9": case "13":
                    if (HouseStatus.Substring(6, 1) == "1")
                    {
                        url = "sale6.gif";//已售未领
                        break;
                    }
                    else if (HouseStatus.Substring(5, 1) == "1")
                    {
                        url = "sale5.gif";//停用
                    }
                    else if (HouseStatus.Substring(4, 1) == "1")
                    {
                        url = "sale4.gif";//出租
                    }
                    else if (HouseStatus.Substring(3, 1) == "1")
                    {
                        url = "sale3.gif";//入住
                    }
                    else if (HouseStatus.Substring(2, 1) == "2")
                    {
                        url = "sale2.gif";//装修完未入住                        
                    }
                    else if (HouseStatus.Substring(1, 1) == "1")
                    {
                        url = "sale1.gif";//空关
                    }
                    else if (HouseStatus.Substring(0, 1) == "1")
                    {
                        url = "sale0.gif";//已售未领
                    }
                    else if (HouseStatus.Substring(0, 1) == "0")
                    {
                        url = "room1.gif";//空置
                    }
                    else
                    {
                        url = "room1.gif";  //已售未领
                    }

                    break; //房间 //别墅 //排屋
            }
            return url;
        }

        /// <summary>
        /// 得到房产图标（按房产类别 + 状态）
        /// </summary>
        /// <param name="ResKind">房产类型</param>
        /// <param name="RoomStatus">房产状态</param>
        public static string GetIcon(string ResKind, string RoomStatus)
        {
            string url = "other.gif";
            switch (ResKind)
            {
                case "1": url = "precinct.gif"; break; //小区
                case "2": url = "blocking.gif"; break; //组团
                case "3": case "10": url = "building.gif"; break; //楼幢
                case "4": case "11": url = "floor.gif"; break; //单元
                // Positions are tested in the order 5, 2, 4, 3, 1, 0, so position 2 outranks 4 and
                // 3. For example, '0011000000' returns room7.gif although position 3 is also '1'.
                // Only '1' counts at position 2 here, and at least six characters are needed for
                // Substring(5, 1).
                case "5": case "6": case "7": case "8": case "9": case "13":
                    if (RoomStatus.Substring(5, 1) == "1")
                    {
                        url = "room8.gif";//未领房产
                        break;
                    }
                    else if (RoomStatus.Substring(2, 1) == "1")
                    {
                        url = "room7.gif";//装修中
                    }
                    else if (RoomStatus.Substring(4, 1) == "1")
                    {
                        url = "room6.gif";//出租
                    }
                    else if (RoomStatus.Substring(3, 1) == "1")
                    {
                        url = "room5.gif";//入住
                    }
                    else if (RoomStatus.Substring(1, 1) == "1")
                    {
                        url = "room3.gif";//空关
                    }
                    else if (RoomStatus.Substring(0, 1) == "1")
                    {
                        url = "room2.gif";//未领
                    }
                    else if (RoomStatus.Substring(0, 1) == "0")
                    {
                        url = "room1.gif";//空置
                    }
                    else
                    {
                        url = "room5.gif";
                    }
                    break; //房间 //别墅 //排屋
            }
            return url;
        }
        /// <summary>
        /// 根据房产类型得名称
        /// </summary>
        /// <param name="ResKind"></param>
        /// <returns></returns>
        public static string GetRoomName(string ResKind)
        {
            // Kinds without a case here, such as 12 or 14, keep the default "未知". A null ResKind
            // does too, since a C# string switch sends null to no case rather than throwing.
            string name = "未知";
            switch (ResKind)
            {
                case "1":
                    name = "小区";
                    break;
                case "2":
                    name = "组团";
                    break;
                case "3":
                    name = "大楼";
                    break;
                case "10":
                    name = "停车场";
                    break;
                case "4":
                    name = "单元";
                    break;
                case "11":
                    name = "车区";
                    break;
                case "5":
                    name = "房间";
                    break;
                case "6":
                    name = "别墅";
                    break;
                case "7":
                    name = "排屋";
                    break;
                case "8":
                    name = "储藏室";
                    break;
                case "9":
                    name = "车位";
                    break;
                case "13":
                    name = "自行车库";
                    break;
                case "15":
                    name = "卫星收视";
                    break;
            }
            return name;
        }
        #region 房间入住状态名称
        /// <summary>
        /// 房间入住状态名称
        /// </summary>
        /// <param name="RoomStatus"></param>
        /// <returns></returns>
        public static string GetStatusName(string RoomStatus)
        {
            // Test order is position 5, position 2 equal to '1', 4, 3, position 2 equal to '2',
            // then 1 and 0. For example, '0021000000' returns "入住" because position 3 is checked
            // before position 2's value '2'; '0020000000' reaches "装修完未入住". At least six
            // characters are required.
            string name = "入住";
            if (RoomStatus.Substring(5, 1) == "1")
            {
                name = "停用";
            }
            else if (RoomStatus.Substring(2, 1) == "1")
            {
                name = "装修中";
            }
            else if (RoomStatus.Substring(4, 1) == "1")
            {
                name = "出租";
            }
            else if (RoomStatus.Substring(3, 1) == "1")
            {
                name = "入住";
            }
            else if (RoomStatus.Substring(2, 1) == "2")
            {
                name = "装修完未入住";
            }
            else if (RoomStatus.Substring(1, 1) == "1")
            {
                name = "空关";
            }
            else if (RoomStatus.Substring(0, 1) == "1")
            {
                name = "未领";
            }
            else if (RoomStatus.Substring(0, 1) == "0")
            {
                name = "空置";
            }
            else
            {
                name = "入住";  // 表示房间状态异常
            }
            return name;
        }
        #endregion
        #region 房间入住状态颜色
        public static DataTable RoomStatusColor
        {
            get
            {
                // The first access loads the table through queryParam with a fixed parameter type
                // and keeps it in the static field. If queryParam returns null, the next access
                // queries again.
                if (_RoomStatusColor != null) return _RoomStatusColor;
                _RoomStatusColor = new SystemParamValue().queryParam(30150516);
                return _RoomStatusColor;
            }
        }

        public static DataTable RentStatusColor
        {
            get
            {
                // Same lazy load as RoomStatusColor, for the rent color table.
                if (_RentStatusColor != null) return _RentStatusColor;
                _RentStatusColor = new SystemParamValue().queryParam(30150518);
                return _RentStatusColor;
            }
        }

        public static DataTable ChargeStatusColor
        {
            get
            {
                // Same lazy load, for the charge color table.
                if (_ChargeStatusColor != null) return _ChargeStatusColor;
                _ChargeStatusColor = new SystemParamValue().queryParam(30150519);
                return _ChargeStatusColor;
            }
        }

        public static DataTable ServiceStatusColor
        {
            get
            {
                // Same lazy load, for the service color table.
                if (_ServiceStatusColor != null) return _ServiceStatusColor;
                _ServiceStatusColor = new SystemParamValue().queryParam(30150517);
                return _ServiceStatusColor;
            }
        }

        private static string GetColor(DataTable dt, int ID)
        {
            // Black is the fallback when no row matches.
            string re = "#000000";
            // DataTable.Select filters on "ParamValueID=<ID>", and the first match's ParamValue
            // text is the color. A null table throws here.
            DataRow[] rows = dt.Select("ParamValueID=" + ID);
            if (rows.Length > 0) re = rows[0]["ParamValue"].ToString();
            return re;
        }

        /// <summary>
        /// 房间入住状态颜色
        /// </summary>
        /// <param name="RoomStatus"></param>
        /// <returns></returns>
        public static string GetRoomStatusColor(string RoomStatus)
        {
            // Follows GetStatusName's test order and maps each outcome to ParamValueIDs 1 to 8 of
            // the room color table. The fallback uses 4, the same entry as the plain position-3
            // case. Every branch assigns, so the initial literal is never returned.
            string color = "#138507";
            if (RoomStatus.Substring(5, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 1);
            }
            else if (RoomStatus.Substring(2, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 2);
            }
            else if (RoomStatus.Substring(4, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 3);
            }
            else if (RoomStatus.Substring(3, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 4);
            }
            else if (RoomStatus.Substring(2, 1) == "2")
            {
                color = GetColor(RoomStatusColor, 5);
            }
            else if (RoomStatus.Substring(1, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 6);
            }
            else if (RoomStatus.Substring(0, 1) == "1")
            {
                color = GetColor(RoomStatusColor, 7);
            }
            else if (RoomStatus.Substring(0, 1) == "0")
            {
                color = GetColor(RoomStatusColor, 8);
            }
            else
            {
                color = GetColor(RoomStatusColor, 4);  // 表示房间状态异常
            }
            return color;
        }
        #endregion

        #region 房间出租状态
        /// <summary>
        /// 房间出租状态
        /// </summary>
        /// <param name="RentStatus"></param>
        /// <returns></returns>
        public static string GetRoomRentStatusName(string RentStatus)
        {
            // "0" and any unlisted code, including null and code 4, read as "待租". GetHouseList's
            // SQL names code 4 separately. The initial value is always overwritten.
            string name = "不可租";
            switch (RentStatus)
            {
                case "0":
                    name = "待租";
                    break;
                case "1":
                    name = "不可租";
                    break;
                case "2":
                    name = "已租";
                    break;
                case "3":
                    name = "待审核";
                    break;
                default:
                    name = "待租";
                    break;
            }
            return name;
        }

        /// <summary>
        /// 房间出租状态颜色
        /// </summary>
        /// <param name="RentStatus"></param>
        /// <returns></returns>
        public static string GetRoomRentStatusColor(string RentStatus)
        {
            // Codes "0" to "3" map to ParamValueIDs 1 to 4 of the rent color table. Other codes
            // get the fixed color without reading the table, so the table is loaded only for
            // listed codes.
            string color = "#e4265c";
            switch (RentStatus)
            {
                case "0":
                    color = GetColor(RentStatusColor, 1);
                    break;
                case "1":
                    color = GetColor(RentStatusColor, 2);
                    break;
                case "2":
                    color = GetColor(RentStatusColor, 3);
                    break;
                case "3":
                    color = GetColor(RentStatusColor, 4);
                    break;
                default:
                    color = "#e4265c";
                    break;
            }
            return color;
        }
        #endregion

        #region 房间入住缴费状态颜色
        /// <summary>
        /// 房间入住缴费状态颜色
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        public static string GetRoomChargeStatusColor(string Status)
        {
            // The mapping is crossed: status "0" reads ParamValueID 2 and "1" reads ParamValueID
            // 1. Any other status, null included, gets the fixed color.
            string color = "#e4265c";
            switch (Status)
            {
                case "0":
                    color = GetColor(ChargeStatusColor, 2);
                    break;
                case "1":
                    color = GetColor(ChargeStatusColor, 1);
                    break;
                default:
                    color = "#e4265c";
                    break;
            }
            return color;
        }

        /// <summary>
        /// 房间服务状态颜色
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        public static string GetRoomServiceStatusColor(string Status)
        {
            // Same crossed mapping as GetRoomChargeStatusColor, applied to the service color
            // table.
            string color = "#e4265c";
            switch (Status)
            {
                case "0":
                    color = GetColor(ServiceStatusColor, 2);
                    break;
                case "1":
                    color = GetColor(ServiceStatusColor, 1);
                    break;
                default:
                    color = "#e4265c";
                    break;
            }
            return color;
        }
        #endregion

        #endregion

        #region 获得房产名称
        /// <summary>
        /// 该函数含两个功能函数：
        /// 1.检查小区名称是否已经存在系统中，不存在则返回小区名称
        /// 2.创建小区外的其他房产时，根据所属上级编号得到该房产的完整名称
        /// </summary>
        /// <param name="ResKind"></param>
        /// <param name="ParentID"></param>
        /// <param name="ResName"></param>
        /// <returns></returns>
        public string GetHouseName(string ResKind, string ParentID, string ResName)
        {
            string Name = string.Empty;
            // For ResKind "1" this checks that no undeleted top-level precinct already uses the
            // name. It returns the literal text "false" when the name is taken, otherwise the name
            // itself.
            if (ResKind == "1")
            {
                string sql = "select ResName from CRM_HouseInfo WITH(NOLOCK) where ParentID=0 and ResKind='1' and ResName=@ResName AND ISNULL(IsDelete,0)=0 ";
                ParameterList pl = new ParameterList();
                AddTextParameter(pl, "@ResName", ResName);
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Name = "false";
                }
                else
                {
                    Name = ResName;
                }
            }
            else
            {
                // For other kinds it builds the full name from the parent's HouseName, "->" and
                // ResName: parent "A->B" with ResName "101" gives "A->B->101". A ParentID with no
                // row makes Rows[0] throw to the caller, since nothing catches it here.
                string sql = "select HouseName from CRM_HouseInfo WITH(NOLOCK) where ID=@ParentID";
                ParameterList pl = new ParameterList();
                AddTextParameter(pl, "@ParentID", ParentID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                Name = dt.Rows[0]["HouseName"].ToString() + "->" + ResName;
            }
            return Name;
        }

        /// <summary>
        /// 如果是右键的话，根据所选择的房产ID获得该房间所有属性
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetHouseName(string ID)
        {
            // The first statement reads the node's AncestorID into a variable. The second returns
            // the node plus every node whose ID appears in that path, ordered by ID.
            string sql = "declare @AncestorID varchar(100) \n" +
                         " select @AncestorID = AncestorID from CRM_HouseInfo WITH(NOLOCK) where ID=@ID \n" +
                         " select * from CRM_HouseInfo WITH(NOLOCK) where ID=@ID or @AncestorID like '%|'+convert(varchar(20),ID)+'|%' order by ID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@ID", ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string str = "";
            // ResName values are joined with no separator. For node 56 with path '|0|12|34|' the
            // order is 12, 34, 56, which follows the path only when ancestors have smaller IDs.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                str += PublicFuction.CNullToStr(dt.Rows[i]["ResName"]);
            }
            return str;
        }
        //得到该房产名称
        public string GetHouseName(int ID)
        {
            // ID is an int, so the concatenated SQL holds only digits. An unknown ID gives an
            // empty string.
            string sql = " Select Top 1 HouseName From Crm_HouseInfo WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            string HouseName = string.Empty;
            if (dt.Rows.Count > 0)
            {
                HouseName = dt.Rows[0][0].ToString();
            }
            return HouseName;
        }
        //获得该房产的竣工日期
        public string GetHouseCreateDate(int ID)
        {
            string sql = " Select Top 1 CompleteDate From Crm_HouseInfo WITH(NOLOCK) Where ID =" + ID.ToString() + " ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            string CompleteDate = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // DBNull.ToString is an empty string, so a null CompleteDate returns empty, just
                // as a missing row does. A date value comes back as the column's ToString text.
                CompleteDate = dt.Rows[0][0].ToString();
            }
            return CompleteDate;
        }

        /// <summary>
        /// 得到小区房产名称组合名
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetHouseNameList(string ID)
        {
            string Name = string.Empty;
            if (!string.IsNullOrEmpty(ID))
            {
                ParameterList pl = new ParameterList();
                // Each comma-separated ID becomes its own parameter through AddListParameters, so
                // "12,34" turns into "in (@ID0,@ID1)". Names come back in server order, not input
                // order.
                string sql = " Select HouseName From Crm_HouseInfo WITH(NOLOCK) Where ID in (" + AddListParameters(pl, "@ID", ID) + ") ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Name = Name + PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]) + ",";
                }
                // Drops the comma left after the last name; an empty result stays empty.
                if (Name != "")
                {
                    Name = Name.Substring(0, Name.Length - 1);
                }
            }
            return Name;
        }

        /// <summary>
        /// 根据房产ID返回名称的组合
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <returns></returns>
        public string GetResName(string AncestorID)
        {
            string resName = string.Empty;
            // '|' and '-' both act as separators. For example, "|0|12|34|" becomes ",0,12,34," and
            // then, after the single leading and trailing commas are cut, "0,12,34". A null
            // AncestorID throws on Replace.
            AncestorID = AncestorID.Replace("|", ",").Replace("-", ",");
            if (AncestorID.StartsWith(","))
            {
                AncestorID = AncestorID.Substring(1);
            }
            if (AncestorID.EndsWith(","))
            {
                AncestorID = AncestorID.Substring(0, AncestorID.Length - 1);
            }
            ParameterList pl = new ParameterList();
            // Each ID becomes a separate parameter. Results are ordered by ID, not by position in
            // the path.
            string sql = "select ResName from CRM_HouseInfo WITH(NOLOCK) where ID in (" + AddListParameters(pl, "@ID", AncestorID) + ") order by ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            foreach (DataRow dr in dt.Rows)
            {
                resName += dr[0].ToString() + "->";
            }
            if (resName.Length > 0)
            {
                // Removes the two characters of the final "->": "A->B->" becomes "A->B".
                resName = resName.Substring(0, resName.Length - 2);
            }
            return resName;
        }
        #endregion

        #region 根据房产ID获得该ID对应的数据表里的数据ID
        /// <summary>
        /// 根据房产ID获得该ID对应的数据表里的数据ID
        /// </summary>
        /// <param name="id">房产ID</param>
        /// <returns></returns>
        public long GetIDInSubDB(long id)
        {
            // id is a long, so the concatenated SQL holds only digits.
            string sql = "select SubHouseID from CRM_HouseInfo WITH(NOLOCK) where ID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                long SubHouseID = PublicFuction.CNullToInt64(dt.Rows[0]["SubHouseID"]);
                // When SubHouseID converts to 0, the house's own id is returned. For example, id
                // 56 with SubHouseID 900 returns 900, and with SubHouseID 0 or null it returns 56.
                // A missing row returns -1.
                return SubHouseID == 0 ? id : SubHouseID;
            }
            return -1;
        }
        /// <summary>
        /// 根据ID获取分库ID，没有分库则返回-1 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public long GetSubDBID(long id)
        {
            string sql = "select DBID from CRM_HouseInfo WITH(NOLOCK) where ID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns DBID converted with CNullToInt64. Only a missing house row gives the -1
                // below.
                return PublicFuction.CNullToInt64(dt.Rows[0]["DBID"]);
            }
            return -1;
        }
        /// <summary>
        /// 根据小区ID获得小区短名
        /// </summary>
        /// <param name="precinctID">小区ID</param>
        /// <returns></returns>
        public string GetPrecinctShortName(long precinctID)
        {
            string sql = "select HouseShortName from CRM_HouseInfo WITH(NOLOCK) where ID =" + precinctID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            string res = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns an empty string when the precinct row is missing, as well as when
                // HouseShortName is null.
                res = PublicFuction.CNullToStr(dt.Rows[0]["HouseShortName"]);
            }
            return res;
        }
        #endregion

        #region 判断该类型的房产是不是房间（不带停车场系查询条件）
        /// <summary>
        /// 判断该类型的房产是不是房间（不带停车场系查询条件）
        /// </summary>
        /// <param name="ResKind"></param>
        /// <returns></returns>
        public bool IsRoom(string ResKind)
        {
            bool flag = false;
            // Only kinds 5 to 9 count as rooms; 13 is excluded here although GetIcon and
            // BatchUpdate treat it as room-like.
            if (ResKind == "5" || ResKind == "6" || ResKind == "7" || ResKind == "8" || ResKind == "9")
            {
                flag = true;
            }
            return flag;
        }
        #endregion

        #region 绑定房产信息
        /// <summary>
        /// 绑定某有权限下的房产树型结构
        /// </summary>
        /// <param name="ddlTmp"></param>
        /// <param name="General"></param>
        /// <returns></returns>
        public void BandRootHouseForHtml(ListControl ddlTmp, string General)
        {
            // Any exception while querying or binding, including a missing session UserID, is
            // swallowed and leaves the control as it was. The General selection below is still
            // attempted.
            try
            {
                DataTable dt = getRootHouse();
                ddlTmp.DataMember = "CRM_HouseInfo";
                ddlTmp.DataSource = dt;
                ddlTmp.DataTextField = "ResName";
                ddlTmp.DataValueField = "ID";
                ddlTmp.DataBind();
                // The placeholder goes in after DataBind and is selected as the last index, so
                // only drop-down lists default to it.
                if (ddlTmp is DropDownList)
                {
                    ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                    ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
                }

            }
            catch
            {
            }
            // A non-empty General that matches an item replaces whatever was selected, placeholder
            // included. A non-matching value leaves the selection alone.
            if (General != null && General != "")
            {
                ListItem li = ddlTmp.Items.FindByValue(General);
                if (li != null)
                {
                    ddlTmp.ClearSelection();
                    li.Selected = true;
                }
            }
        }

        #endregion

        #region 获得该房产的计费面积
        /// <summary>
        /// 获得该房产的计费面积
        /// </summary>
        /// <param name="RoomDetailID"></param>
        /// <returns></returns>
        public string GetChargeArea(string RoomDetailID)
        {
            string sql = " select * from CRM_RoomDetail WITH(NOLOCK) where ID=@RoomDetailID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@RoomDetailID", RoomDetailID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            string ChargeArea = "0.00";
            // Only an exactly-one-row result with non-empty ChargeArea replaces the "0.00"
            // default. No row, several rows, or a null area all return "0.00".
            if (dt != null && dt.Rows.Count == 1)
            {
                if (dt.Rows[0]["ChargeArea"].ToString() != "")
                {
                    ChargeArea = dt.Rows[0]["ChargeArea"].ToString();
                }
            }
            return ChargeArea;
        }
        #endregion

        #region 获得该房产的最大OrderID(大楼里面的房间不能有重复的OrderID)
        /// <summary>
        /// 获得该房产的最大OrderID(大楼里面的房间不能有重复的OrderID)
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public string GetMaxOrderID(string ParentID)
        {
            // @BuildingID is set only when ParentID's own parent is a ResKind '3' node. The
            // maximum then covers ParentID's children plus the children of every child of that
            // building, so rooms anywhere in the building share one sequence. No existing row
            // gives isnull(null,0)+1 = 1; a maximum of 12 gives 13.
            string sql = " declare @MaxOrderID int,@BuildingID bigint  \n" +
                        " select @BuildingID = b.ID from CRM_HouseInfo a WITH(NOLOCK) join CRM_HouseInfo b WITH(NOLOCK) on a.ParentID=b.ID  where b.ResKind='3' and a.ID= @ParentID --大楼不能有重复的房间OrderID  \n" +
                        " select @MaxOrderID = max(OrderID) from CRM_HouseInfo WITH(NOLOCK) where ParentID=@ParentID Or ParentID IN(select ID from CRM_HouseInfo WITH(NOLOCK) where parentID=@BuildingID) \n" +
                        " select @MaxOrderID = isnull(@MaxOrderID,0)+1 \n" +
                        " select @MaxOrderID as MaxOrderID \n";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@ParentID", ParentID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // The batch always ends with a one-row select, so this default is used only when the
            // query itself fails to fill the table.
            string OrderID = "1"; //默认从1开始
            if (dt != null && dt.Rows.Count == 1)
            {
                OrderID = dt.Rows[0]["MaxOrderID"].ToString();
            }
            return OrderID;
        }

        /// <summary>
        /// 根据父节点ID获取最大的楼层数
        /// </summary>
        /// <param name="ParentID"></param>
        public DataTable GetMaxOrderID(long ParentID)
        {
            DataTable dtresult = new DataTable();
            ParameterList pl = new ParameterList();
            // The procedure runs without a return-code check, so a failure returns whatever the
            // table holds.
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            DataSource.RunProc("CRM_HouseInfo_GetMaxOrderID", pl, dtresult);
            return dtresult;
        }
        #endregion

        #region 判断一个房产是否可以删除
        /// <summary>
        /// 判断一个房产是否可以删除
        /// </summary>
        /// <param name="HouseID">房产ID</param>
        /// <returns></returns>
        public ReturnCode CanDelHouse(long HouseID)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList pl = new ParameterList();
                // @ErrMsg is added first, so it is parameter 0. It has no input value, and its
                // Value is read back after the call for the low codes handled below.
                pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                rc = DataSource.RunProc("House_House_CanDel", pl);
                // Code 0 sets Summary to "true". Codes from -9010 down take the procedure's
                // @ErrMsg text. Any other code goes through ReturnMessage: -2 gives the
                // registered-owner message, while -50 or any positive code gives the generic one.
                if (rc.Code == 0)
                {
                    rc.Summary = "true";
                }
                else if (rc.Code <= -9010)
                {
                    rc.Summary = pl.getParameter(0).Value.ToString();
                }
                else
                {
                    rc.Summary = ReturnMessage(rc.Code);
                }
                pl.clareParameters();
                return rc;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        #region 删除房产并且返回其父节点
        /// <summary>
        /// 删除房产
        /// </summary>
        /// <param name="reskind"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public ReturnCode DelHouse(int reskind, long houseID, long parentID, out DataTable dtAncestor)
        {
            // Nothing here catches exceptions; a failing procedure call propagates to the caller.
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();

            ReturnCode rc = new ReturnCode();
            rc = DataSource.RunProc("House_House_DeleteHouse", pl, dt);
            // The procedure's result table goes back through dtAncestor whatever the return code
            // is.
            dtAncestor = dt;
            // Only a positive code clears the cache, and it uses the caller-supplied reskind and
            // parentID rather than looking them up.
            if (rc.Code > 0)
            {
                //清除缓存
                ClearHouseCache(reskind, parentID);
            }
            return rc;
        }
        #endregion

        #region 返回提示信息方法
        /// <summary>
        /// 返回提示信息方法
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public string ReturnMessage(int Code)
        {
            string msg = "true";
            // Codes 0 to -11 have fixed texts; every other code, positive or negative, gets the
            // generic "cannot delete now" message.
            switch (Code)
            {
                case 0:
                    msg = "true";
                    break;
                case -1:
                    msg = "该房产已存在验收计划，不能删除！";
                    break;
                case -2:
                    msg = "该房产已登记业主，不能删除！";
                    break;
                case -3:
                    msg = "该房产已存在入伙记录，不能删除！";
                    break;
                case -4:
                    msg = "该房产已存在入住记录，不能删除！";
                    break;
                case -5:
                    msg = "该房产已存在装修记录，不能删除！";
                    break;
                case -6:
                    msg = "该房产已存在出租记录，不能删除！";
                    break;
                case -7:
                    msg = "该房产已登记车辆，不能删除！";
                    break;
                case -8:
                    msg = "该房产已登记仪表，不能删除！";
                    break;
                case -9:
                    msg = "该房产已存在抄表记录，不能删除！";
                    break;
                case -10:
                    msg = "该房产已存在费用记录，不能删除！";
                    break;
                case -11:
                    msg = "该房产已存在缴款记录，不能删除！";
                    break;
                default:
                    msg = "该房产暂时不能删除！";
                    break;
            }
            return msg;
        }
        #endregion

        #region 判断两个房产是否在同一小区
        /// <summary>
        /// 判断两个房产是否在同一小区
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="otherHouseID"></param>
        /// <returns></returns>
        public bool IsSamePrecinct(string houseID, string otherHouseID)
        {
            DataTable dt = new DataTable();
            // Compares what dbo.Get_StrArrayStrOfIndex returns for index 3 of each pipe-delimited
            // path. An unknown ID on either side yields no row and therefore false.
            string sql = " select 1 from CRM_HouseInfo a WITH(NOLOCK),CRM_HouseInfo b WITH(NOLOCK) where a.ID= @HouseID and  b.ID=@OtherHouseID and  dbo.Get_StrArrayStrOfIndex(a.AncestorID+CONVERT(varchar,a.Id),'|',3) =dbo.Get_StrArrayStrOfIndex(b.AncestorID+CONVERT(varchar,a.Id),'|',3) \n";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@HouseID", houseID);
            AddTextParameter(pl, "@OtherHouseID", otherHouseID);
            DataSource.Query(sql, pl, dt);
            // True requires exactly one row in the result.
            return (dt.Rows.Count == 1);
        }
        #endregion

        #region 判断房产是否已经销售
        /// <summary>
        /// 判断房产是否已经销售
        /// </summary>		
        /// <param name="HouseID">房产ID</param>  
        /// <returns>True or False</returns>
        public bool IsSale(string HouseID, string CustomerID)
        {
            bool flag = false;
            DataTable dt = new DataTable();
            try
            {
                // Looks for an active sale (TenementStatus '1') of this house to any customer
                // other than CustomerID.
                string sql = " select 1 from Wygl_Tenement_Sales WITH(NOLOCK) where HouseID=@HouseID and TenementStatus='1' and CustomerID<>@CustomerID \n";
                ParameterList pl = new ParameterList();
                AddTextParameter(pl, "@HouseID", HouseID);
                AddTextParameter(pl, "@CustomerID", CustomerID);
                DataSource.Query(sql, pl, dt);
                // True only when exactly one such row comes back.
                if (dt.Rows.Count == 1)
                {
                    flag = true;
                }
                return flag;
            }
            catch (Exception)
            {
                // An exception also returns true, so a failing query reads as "already sold".
                return true;
            }
        }
        #endregion

        #region 判断房产是否已经出租

        public bool IsRent(string HouseID, string RentCustomerID)
        {
            bool flag = false;
            DataTable dt = new DataTable();
            try
            {
                // Same pattern as IsSale, over rent records with IsCeased '1' held by a different
                // RentCustomerID.
                string sql = " select 1 from Wygl_Tenement_RentMaster WITH(NOLOCK) where HouseID=@HouseID and IsCeased='1' and RentCustomerID<>@RentCustomerID \n";
                ParameterList pl = new ParameterList();
                AddTextParameter(pl, "@HouseID", HouseID);
                AddTextParameter(pl, "@RentCustomerID", RentCustomerID);
                DataSource.Query(sql, pl, dt);
                if (dt.Rows.Count == 1)
                {
                    flag = true;
                }
                return flag;
            }
            catch (Exception)
            {
                // As in IsSale, an exception yields true.
                return true;
            }
        }

        #endregion

        #region 获取根节点房产ID
        /// <summary>
        /// 根据具体房产获取小区
        /// </summary>
        /// <param name="RoomID"></param>
        /// <returns></returns>
        public long GetRootHouse(string RoomID)
        {
            // The recursive CTE climbs from the room one parent per step, keeping the parent's own
            // ParentID; the row whose ParentID is 0 is the top node. For room 56 under 34 under 12
            // (ParentID 0): anchor (56,34), then (34,12), then (12,0), and the walk stops at 12,
            // so 12 is returned. Lay only counts down from 5 and is not used in the result.
            string sql = @";with  tmp as(
	                            select ID,ParentID,5 Lay from CRM_HouseInfo WITH(NOLOCK) where ID=@RoomID
	                            union all
	                            select a.ParentID as ID ,c.ParentID,Lay-1 as Lay
	                            from CRM_HouseInfo a WITH(NOLOCK) 
		                        join tmp b on a.ID=b.ID
		                        join CRM_HouseInfo c WITH(NOLOCK) on C.ID=a.ParentID
	                            where isnull(a.ParentID,0)>0	
                            )
                            select * from  tmp where ParentID=0 ";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@RoomID", RoomID);
            DataSource.Query(sql, pl, dt);
            // An unknown RoomID gives no row and returns 0. A room that is itself top-level
            // matches in the anchor row and returns its own ID.
            if (dt.Rows.Count == 0)
            {
                return 0;
            }
            else
                return PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
        }

        /// <summary>
        /// 根据具体房产获取小区， 返回所有相关小区ID
        /// </summary>
        /// <param name="RoomID"></param>
        /// <returns></returns>
        public string GetRootHouses(string RoomID)
        {
            ParameterList pl = new ParameterList();
            // Same climb as GetRootHouse, started from every ID in the comma list. There is no
            // DISTINCT, so several rooms in one precinct repeat that precinct's ID.
            string sql = @";with  tmp as(
	                            select ID,ParentID,5 Lay from CRM_HouseInfo WITH(NOLOCK) where ID in(" + AddListParameters(pl, "@RoomID", RoomID) + @")
	                            union all
	                            select a.ParentID as ID ,c.ParentID,Lay-1 as Lay
	                            from CRM_HouseInfo a WITH(NOLOCK) 
		                        join tmp b on a.ID=b.ID
		                        join CRM_HouseInfo c WITH(NOLOCK) on C.ID=a.ParentID
	                            where isnull(a.ParentID,0)>0	
                            )
                            select * from  tmp where ParentID=0 ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt == null || dt.Rows.Count == 0)
            {
                // Returns "0" when no row is found.
                return "0";
            }
            else
            {
                string res = "";
                foreach (DataRow dr in dt.Rows)
                {
                    res += "," + dr["ID"].ToString();
                }
                // Drops the leading comma: ",12,15" becomes "12,15".
                res = res.Substring(1, res.Length - 1);
                return res;
            }
        }
        #endregion

        /// <summary>
        /// 根据条件获得相应的前一平和下一个房产ID
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public void selectHouseID(string HouseID, string Condition, out string PreHouseID, out string NextHouseID)
        {
            string sql = string.Empty;
            // Session UserID "1" lists every room. Other users see only rooms that are granted,
            // ancestors of a grant, or descendants of one.
            if (System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql = " select a.HouseID from CRM_RoomInfo a WITH(NOLOCK) \n" +
                " inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n" +
                " where 1=1 \n";
            }
            else
            {
                sql = " select a.HouseID from CRM_RoomInfo a WITH(NOLOCK) \n" +
                " inner join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID \n" +
                " inner join CRM_OperatorHouse c WITH(NOLOCK) on \n" +
                " c.AncestorID like '%|'+convert(varchar(20),b.id)+'|%' \n" +
                " or (b.id=c.HouseID) \n" +
                " or b.AncestorID like +'%|'+convert(varchar(20),c.HouseID)+'|%' \n" +
                " where 1=1 \n";
                sql += " and c.OperatorCode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + "'";
            }
            // Condition is appended verbatim and must start with " and ..."; a null Condition
            // throws on Length.
            if (Condition.Length > 0)
            {
                sql += Condition + " \n";
            }
            // The ordering by OrderStr and then ID defines what "previous" and "next" mean.
            sql += " order by b.OrderStr,b.ID \n";
            System.Data.DataTable dt = new DataTable();
            try
            {
                DataSource.Query(sql, null, dt);
                // A one-row list makes the house its own previous and next.
                if (dt.Rows.Count == 1)
                {
                    PreHouseID = HouseID;
                    NextHouseID = HouseID;
                }
                else
                {
                    // At either end, the missing neighbour becomes the house itself. For rows 5,
                    // 8, 9: HouseID 5 gives previous 5 and next 8, HouseID 9 gives 8 and 9, and
                    // HouseID 8 gives 5 and 9 through the search below.
                    if (dt.Rows[0]["HouseID"].ToString() == HouseID)
                    {
                        PreHouseID = HouseID;
                        NextHouseID = dt.Rows[1]["HouseID"].ToString();
                    }
                    else if (dt.Rows[dt.Rows.Count - 1]["HouseID"].ToString() == HouseID)
                    {
                        PreHouseID = dt.Rows[dt.Rows.Count - 2]["HouseID"].ToString();
                        NextHouseID = HouseID;
                    }
                    else
                    {
                        // Linear search for the first row equal to HouseID; the match lies
                        // strictly inside the list because both ends were handled above.
                        int i = 0;
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (dt.Rows[j]["HouseID"].ToString() == HouseID)
                            {
                                i = j;
                                break;
                            }
                        }
                        PreHouseID = dt.Rows[i - 1]["HouseID"].ToString();
                        NextHouseID = dt.Rows[i + 1]["HouseID"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrown as a plain Exception with only the message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 获取祖先ID，去掉头尾"|0|"，再加上当前ID
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns>祖先ID(包含当前ID，不包含"|0|")</returns>
        public string GetAncestorID(string HouseID)
        {
            string AncestorID = string.Empty;
            // SUBSTRING starts at character 4, past the leading "|0|", and the ID is appended. For
            // AncestorID "|0|12|34|" and ID 56 the result is "12|34|56". An unknown ID returns an
            // empty string.
            string sql = "select substring(AncestorID,4,len(AncestorID)-2) + convert(varchar(20),ID) AncestorID from CRM_HouseInfo WITH(NOLOCK) where ID = @HouseID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@HouseID", HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                AncestorID = dt.Rows[0][0].ToString();
            }
            return AncestorID;
        }
        /// <summary>
        /// 根据孩子查父亲ID
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns>返回父亲ID</returns>
        public string FindFatherID(string HouseID)
        {
            string sql = " select ParentID from CRM_HouseInfo WITH(NOLOCK) where ID= @HouseID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@HouseID", HouseID);
            DataTable dt = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, pl, dt);
                // A missing row, or any query error, returns an empty string instead of throwing.
                return dt.Rows[0]["ParentID"].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        ///  <summary>
        /// 找到房产中对应的业主CustomerID(如果为空则为出租客户的CustomerID)
        ///  </summary>
        /// <param name="HouseID">房产ID</param>
        /// <returns>客户ID</returns>
        public string FindChargeCustomer(string HouseID)
        {
            // 如果存在有效出租客户则返回出租客户，否则返回业主
            string sql = @" select RentCustomerID as CustomerID from Wygl_Tenement_RentMaster WITH(NOLOCK) where IsCeased='1' and HouseID=@HouseID 
 union all 
 select CustomerID from Wygl_Tenement_Sales WITH(NOLOCK) where TenementStatus='1' and HouseID=@HouseID 
";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@HouseID", HouseID);
            DataTable dt = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, pl, dt);
                // Takes the first row of the combined rent and sale rows. With no rows at all, or
                // on any error, "-1" is returned.
                return dt.Rows[0]["CustomerID"].ToString();
            }
            catch
            {
                return "-1";
            }
        }
        /// <summary>
        /// 递归获取客户下属房产
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="GrantedHouses"></param>
        private void recursionHouseID(int HouseID, ArrayList GrantedHouses)
        {
            // 将HouseID加入到具体的数组当中
            if (GrantedHouses.IndexOf(HouseID) == -1)
            {
                // ArrayList stores boxed ints, and IndexOf compares them by value, so an ID
                // already in the list is not added again.
                GrantedHouses.Add(HouseID);
            }
            // 查找下属节点
            DataTable dt = new DataTable();
            // Each visited node costs one child query, making a depth-first walk over the whole
            // subtree.
            DataSource.Query("select ID from CRM_HouseInfo WITH(NOLOCK) where ParentID = " + HouseID, null, dt);
            if (dt.Rows.Count == 0)
            {
                return;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int ctmpHouseID = PublicFuction.CStrToInt(dt.Rows[i]["ID"].ToString());
                recursionHouseID(ctmpHouseID, GrantedHouses);
            }
        }

        /// <summary>
        /// 自定义授权方法
        /// </summary>
        /// <returns></returns>
        public ArrayList GetGrantedHouses()
        {
            // A super operator, as judged by PublicFrame, gets an empty list.
            ArrayList GrantedHouses = new ArrayList(); //已经授权的小区
            PublicFrame pf = new PublicFrame(Session);
            if (!pf.IsSuperOperator())
            {
                string OperatorCode = PublicFuction.CNullToStr(Session["userId"]).Trim();
                // 先处理小区，再处理组团
                string sql = "select AncestorID + Convert(varchar(8),HouseID) + '|' ResID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode = '" + OperatorCode + "'";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string AncestorID = dt.Rows[i][0].ToString();
                    // Replace removes every "|0" occurrence, not just the first, turning
                    // "|0|12|34|" into "|12|34|".
                    if (AncestorID.StartsWith("|0"))  //[授权房产为某一个小区]
                    {
                        AncestorID = AncestorID.Replace("|0", string.Empty);
                    }
                    GrantedHouses.Add(AncestorID);
                }
            }
            return GrantedHouses;
        }

        /// <summary>
        /// 获得已授权的房间的Sql语句的查询条件
        /// </summary>
        /// <returns></returns>
        public string GetGrantedRoomsQueryCondition()
        {
            // The result is cached in session under a per-user key. Once stored, even as an empty
            // string, it is reused until that session entry is removed, so grant changes made
            // during the session are not picked up.
            string SessionKey = "GrantedRoomsQueryCondition" + Session["UserID"].ToString();
            string GrantedRoomsQueryCondition = string.Empty;
            object GrantingRoomsQueryConditionObj = Session[SessionKey];
            if (GrantingRoomsQueryConditionObj != null)
            {  //如果可以从Session中读取到
                GrantedRoomsQueryCondition = GrantingRoomsQueryConditionObj.ToString();
            }
            else
            {
                ArrayList GrantedHouses = GetGrantedHouses();
                foreach (string l in GrantedHouses)
                {
                    // Each granted path becomes a prefix LIKE on the row's own full path:
                    // "|12|34|" gives "... + '|' like '|12|34|%' or ". The condition uses a table
                    // alias y that the caller's query must define.
                    GrantedRoomsQueryCondition += "y.AncestorID + convert(varchar(20),y.ID) + '|' like '" + l + "%' or ";
                }
                if (GrantedRoomsQueryCondition.Length > 0)
                {
                    // Cuts the final " or " (four characters). With no grants the string stays
                    // empty, and that empty value is what gets cached.
                    GrantedRoomsQueryCondition = GrantedRoomsQueryCondition.Substring(0, GrantedRoomsQueryCondition.Length - 4);
                }
                Session[SessionKey] = GrantedRoomsQueryCondition;
            }
            return GrantedRoomsQueryCondition;
        }

        /// <summary>
        /// 获得已经授权的房产查询条件
        /// </summary>
        /// <param name="HouseInfos"></param>
        /// <returns></returns>
        /// 小区条件为：AncestorID like '!A%' and AncestorID like '!B%' 则表示属于A小区或者B小区
        /// 组团条件为：AncestorID like '!A!B%' 表示属于A小区下组团B
        /// 两个以上条件只在中间出现
        public string GetGrantedHouseString(string HouseInfos)
        {
            string ss = string.Empty;
            if (HouseInfos != null && HouseInfos.Length > 0)
            {
                // HouseInfos is a comma list of path prefixes, with '-' allowed as the separator
                // inside a path.
                ss += " and ( ";
                HouseInfos = HouseInfos.Replace("-", "|");
                string[] HouseInfo = HouseInfos.Split(',');
                for (int i = 0; i < HouseInfo.Length; i++)
                {
                    // "12-34,15" becomes "12|34" and "15", producing tests like '12|34%' and '15%'
                    // joined by " or " inside " and ( ... )". Single quotes in each item are
                    // doubled. The test relies on aliases x and y in the caller's query.
                    ss += " (y.AncestorID + convert(varchar(10),x.HouseID) + '|' like '" + HouseInfo[i].Replace("'", "''") + "%') ";
                    if (i != HouseInfo.Length - 1)
                    {
                        ss += " or ";
                    }
                }
                ss += " )\r\n";
            }
            else
            {
                PublicFrame pf = new PublicFrame(Session);
                // With no HouseInfos, super operators get an empty string and so no restriction.
                if (!pf.IsSuperOperator())
                {
                    string grantedRoomsQueryCondition = GetGrantedRoomsQueryCondition();
                    if (grantedRoomsQueryCondition.Length > 0)
                    {
                        // Rows with a blank x.HouseID always pass; other rows must match one
                        // granted path.
                        ss = ss + " and ((isnull(x.HouseID,'') <> '' and (" + grantedRoomsQueryCondition + ")) or (isnull(x.HouseID,'') = ''))\r\n";
                    }
                    else
                    {
                        // With no grants at all, only rows whose x.HouseID is blank pass.
                        ss += " and (isnull(x.HouseID,'') = '')\r\n";
                    }
                }
            }
            return ss;
        }

        public void BatchUpdate(string SelfID, string isBelongFloor, string BelongFloor,
            string isRoomDetailID, string RoomDetailID,
            string isHouseType, string HouseType,
            string isChargeArea, string ChargeArea,
            string HelpInput, string isHelpInput, string isResComment, string ResComment)
        {
            // Passes "0" for the ResKind and HouseKind flags, so those columns are never changed
            // through this overload.
            BatchUpdate(SelfID, isBelongFloor, BelongFloor, "0", "",
            isRoomDetailID, RoomDetailID, isHouseType, HouseType,
            isChargeArea, ChargeArea, HelpInput, isHelpInput, isResComment,
            ResComment, "0", "");
        }

        /// <summary>
        /// 房产批量更新功能
        /// </summary>
        /// <param name="SelfID">房产父ID</param>
        /// <param name="isBelongFloor">修改楼层</param>
        /// <param name="BelongFloor">楼层</param>
        /// <param name="isRoomDetailID">修改房间类型</param>
        /// <param name="RoomDetailID">房间类型ID</param>
        /// <param name="isHouseType">修改房型</param>
        /// <param name="HouseType">房型ID</param>
        /// <param name="isChargeArea">修改计费面积</param>
        /// <param name="ChargeArea">计费面积</param>
        /// <param name="HelpInput">助记码</param>
        /// <param name="isHelpInput">修改助记码</param>
        /// <param name="isResComment">修改状态</param>
        /// <param name="ResComment">房产状态</param>
        public void BatchUpdate(string SelfID, string isBelongFloor, string BelongFloor, string isResKind, string ResKind,
            string isRoomDetailID, string RoomDetailID,
            string isHouseType, string HouseType,
            string isChargeArea, string ChargeArea,
            string HelpInput, string isHelpInput, string isResComment, string ResComment, string isHouseKind, string HouseKind)
        {
            ParameterList pl = new ParameterList();
            string sql = " update CRM_RoomInfo set \n";
            // Each column is included only when its flag is exactly "1"; any other text leaves the
            // column untouched.
            if (isBelongFloor == "1")
            {
                sql += " BelongFloor=@BelongFloor,";
                AddTextParameter(pl, "@BelongFloor", BelongFloor);
            }
            if (isRoomDetailID == "1")
            {
                sql += " RoomDetailID=@RoomDetailID,";
                AddTextParameter(pl, "@RoomDetailID", RoomDetailID);
            }
            if (isHouseType == "1")
            {
                sql += " HouseType=@HouseType,";
                AddTextParameter(pl, "@HouseType", HouseType);
            }
            if (isHouseKind == "1")
            {
                sql += " HouseKind=@HouseKind,";
                AddTextParameter(pl, "@HouseKind", HouseKind);
            }
            if (isChargeArea == "1")
            {
                sql += " ChargeArea=@ChargeArea,";
                AddTextParameter(pl, "@ChargeArea", ChargeArea);
            }
            if (isHelpInput == "1")
            {
                sql += " HelpInput=@HelpInput,";
                AddTextParameter(pl, "@HelpInput", HelpInput);
            }
            // Cuts the trailing comma. With no room flag set it cuts the final newline instead,
            // but that statement is then never executed.
            sql = sql.Substring(0, sql.Length - 1);
            sql += "\n from CRM_RoomInfo a \n" +
                " inner join CRM_HouseInfo b on a.HouseID=b.ID \n" +
                " where b.AncestorID like '%|' + @SelfID + '|%' \n";
            AddTextParameter(pl, "@SelfID", SelfID);

            ParameterList pl2 = new ParameterList();
            string sql2 = " update CRM_HouseInfo set ";
            if (isResKind == "1")
            {
                sql2 += " ResKind=@ResKind," ;
                AddTextParameter(pl2, "@ResKind", ResKind);
            }
            if (isResComment == "1")
            {
                sql2 += " ResComment=@ResComment,";
                AddTextParameter(pl2, "@ResComment", ResComment);
            }
            sql2 = sql2.Substring(0, sql2.Length - 1);
            // Limits the CRM_HouseInfo update to room-like kinds under SelfID that are nobody's
            // parent, so intermediate nodes keep their ResKind and ResComment.
            sql2 += " where ResKind in ('5','6','7','8','9','13')  and ID NOT IN("+
                    "SELECT parentid FROM CRM_HouseInfo"+
                    ") AND AncestorID like '%|' + @SelfID + '|%' ";
            AddTextParameter(pl2, "@SelfID", SelfID);

            try
            {
                // The two statements run as separate Execute calls, the CRM_HouseInfo one first,
                // and each runs only when at least one of its flags is "1".
                if (isResComment == "1" || isResKind=="1" )
                {
                    DataSource.Execute(sql2, pl2);
                }
                if (isBelongFloor == "1" || isRoomDetailID == "1" || isHouseType == "1" || isHouseKind == "1" || isChargeArea == "1" || isHelpInput == "1")
                {
                    DataSource.Execute(sql, pl);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 添加文本参数（空值按空串处理）
        /// </summary>
        /// <param name="pl"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private static void AddTextParameter(ParameterList pl, string name, string value)
        {
            // Null becomes empty text. The declared size is the length plus one, so an empty value
            // still gets size 1. Every value goes in as NVarChar, and the server converts it where
            // the SQL compares it with numeric columns.
            string text = value ?? string.Empty;
            pl.addParameter(name, SqlDbType.NVarChar, text.Length + 1, text);
        }

        /// <summary>
        /// 添加逗号分隔的文本参数列表，返回逗号分隔的参数名
        /// </summary>
        /// <param name="pl"></param>
        /// <param name="prefix"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string AddListParameters(ParameterList pl, string prefix, string values)
        {
            // For "5, 7" with prefix "@ID", items are "5" and " 7", parameters @ID0="5" and
            // @ID1="7", and the return value is "@ID0,@ID1". Null or empty input still produces
            // one parameter, @ID0, holding empty text.
            string[] items = (values ?? string.Empty).Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = prefix + i;
                AddTextParameter(pl, names[i], items[i].Trim());
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// 获取房产列表
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable GetHouseList(string AncestorID, string Condition)
        {
            // An empty AncestorID becomes "0", which the LIKE below matches in any path containing
            // "|0|".
            AncestorID = string.IsNullOrEmpty(AncestorID) ? "0" : AncestorID;
            StringBuilder sb = new StringBuilder();
            // RentStatus 4 is named here as "预留", although GetRoomRentStatusName has no case for
            // it.
            sb.AppendLine(@"select distinct A.ID,A.HouseName,A.OrderStr,case B.RentStatus when 0 then '待租' when 1 then '不可租' when 2 then '已租' when 3 then '待审核' when 4 then '预留' end as RentStatusName");
            sb.AppendLine(@" ,B.HouseId ,B.RentStatus,B.FloorSpace,B.ChargeArea ,J.ParamFlagName as roomStatusName ");
            sb.AppendLine(@" ,D.ParamValueName as HouseKindName  ,e.ParamValueName as housetypeName,h.RoomDetailName,G.CustomerName as Owner,F.CustomerID as OwnerID,b.PrecinctID");
            sb.AppendLine(@" from Crm_HouseInfo A WITH(NOLOCK) ");
            sb.AppendLine(@"     Join Crm_RoomInfo B WITH(NOLOCK) On A.ID=B.HouseID ");
            sb.AppendLine(@"     left join System_ParamValue D WITH(NOLOCK) On B.housetype= D.ParamValueID and D.ParamTypeID in ('1019')");
            sb.AppendLine(@"     left join System_ParamValue E WITH(NOLOCK) on B.HouseKind = E.ParamValueID and E.ParamTypeID in ('1035')");
            sb.AppendLine(@"     left Join Wygl_Tenement_Sales F WITH(NOLOCK) on A.ID = F.HouseID AND f.TenementStatus = 1");
            sb.AppendLine(@"     left join Wygl_Tenement_CustomerInfo G WITH(NOLOCK) on F.CustomerID = G.ID ");
            sb.AppendLine(@"     Left join CRM_RoomDetail H WITH(NOLOCK) on B.RoomDetailId=H.ID");
            sb.AppendLine(@"     left join System_ParamValue J WITH(NOLOCK) ON B.RoomStatus = J.ParamValue and J.ParamTypeID='90100635'");
            sb.AppendLine(@"where ");
            // Selects the node itself plus every node whose path contains it.
            sb.AppendLine(@"       (   A.AncestorID like '%|' + @AncestorID + '|%'  or A.ID=@AncestorID )");
            // Condition is appended on its own line after the WHERE test and must start with " and
            // ..."; an empty Condition adds a blank line.
            sb.AppendLine(Condition);
            sb.AppendLine(@"order by  A.OrderStr");
            sb.AppendLine(@"");


            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@AncestorID", AncestorID);
            DataTable ddldt = new DataTable();
            BelleRia.DataSource.Query(sb.ToString(), pl, ddldt);
            return ddldt;
        }

        /// <summary>
        /// 获取房产列表，顶级
        /// </summary>
        /// <param name="AncestorID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable GetHouseItemList(string AncestorID, string Condition)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"SELECT A.ID,A.HouseName,B.SubConnConfigID,C.ParamValueName as url FROM Crm_HouseInfo AS A WITH(NOLOCK)  ");
            sb.AppendLine(@"LEFT JOIN Wygl_System_SubPrecinctConfig AS B WITH(NOLOCK) ON A.ID=B.PrecinctID  ");
            sb.AppendLine(@"LEFT JOIN System_ParamValue AS C WITH(NOLOCK) ON ParamTypeID='35050519' and C.ParamValue=ISNULL(B.SubConnConfigID,0)  ");
            // Only nodes whose path is exactly '|0|', the top level, are listed.
            sb.AppendLine(@"WHERE A.AncestorID='|0|' ");
            // Condition is appended verbatim before the ORDER BY.
            sb.AppendLine(Condition);
            sb.AppendLine(@"order by  A.OrderStr");
            sb.AppendLine(@"");

            DataTable ddldt = new DataTable();
            BelleRia.DataSource.Query(sb.ToString(), null, ddldt);
            return ddldt;
        }

        /// <summary>
        /// 获取顶级房产列表（AncestorID="0"）
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable GetHouseList(string Condition)
        {
            // "0" as the ancestor matches every node whose path contains "|0|".
            return GetHouseList("0", Condition);

        }


        /// <summary>
        /// 批量放租操作
        /// </summary>
        /// <param name="HouseIds">批量的房产ID</param>
        public ReturnCode UpdateRoomRentStatus(string HouseIds, string RentStatus)
        {
            // Empty or null HouseIds returns a default ReturnCode without touching the database.
            if (string.IsNullOrEmpty(HouseIds))
            {
                ReturnCode rc = new ReturnCode();
                return rc;
            }
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@RentStatus", RentStatus);
            // One parameter per house ID. The returned name list is reused in three places of the
            // batch, so those places all read the same parameters.
            string houseIdList = AddListParameters(pl, "@HouseId", HouseIds);

            sb.AppendLine(@"declare  @NewRentStatus int ,  @ChangeContent nvarchar(255)");
            sb.AppendLine(@"set @NewRentStatus=@RentStatus");
            // Statuses 0, 1 and 4 get a change description; any other status leaves @ChangeContent
            // NULL in the history row.
            sb.AppendLine(@"if(@NewRentStatus=0)	set @ChangeContent='待租房源'");
            sb.AppendLine(@"else if(@NewRentStatus=1)	set @ChangeContent='不可租房源'");
            sb.AppendLine(@"else if(@NewRentStatus=4)	set @ChangeContent='预留房源'");
            sb.AppendLine(@"begin transaction");
            sb.AppendLine(@"     insert into Wygl_Rent_RoomRentStatusChangeDetail ");
            sb.AppendLine(@"             (HouseId,OrgRentStatus,NewRentStatus,ChangeContent,OperatorUserID,OperatorDate,PrevOperatorDate)");
            // OrgRentStatus is the room's current RentStatus or, when that is null, the
            // NewRentStatus of its latest history row. PrevOperatorDate is that row's date or now.
            // The latest row is the one with the largest ID per house.
            sb.AppendLine(@"     select distinct a.houseId,isnull( a.rentstatus,b.NewRentStatus),@NewRentStatus,@ChangeContent,");
            // The session UserID is written into the batch as literal text, so it has to be
            // numeric for the insert to parse.
            sb.AppendLine(System.Web.HttpContext.Current.Session["UserID"].ToString() + @",Getdate(),isnull(b.OperatorDate,Getdate()) ");
            sb.AppendLine(@"         from Crm_roomInfo a	WITH(NOLOCK) ");
            sb.AppendLine(@"         left join Wygl_Rent_RoomRentStatusChangeDetail b WITH(NOLOCK) on a.houseId=b.houseId");
            sb.AppendLine(@"             and  b.id in( ");
            sb.AppendLine(@"                     select max(id) from Wygl_Rent_RoomRentStatusChangeDetail WITH(NOLOCK) group by houseID having HouseId in (" + houseIdList + @")");
            sb.AppendLine(@"                         )");
            sb.AppendLine(@"     where a.HouseId in(" + houseIdList + @")");
            sb.AppendLine(@"     if @@Error<>0  begin   rollback transaction  end");
            // The status update runs after the history insert, so the history records the value
            // before the change.
            sb.AppendLine(@"     update Crm_RoomInfo Set RentStatus=@NewRentStatus	where HouseId in(" + houseIdList + @")");
            sb.AppendLine(@"     if @@Error<>0  begin   rollback transaction  end ");
            sb.AppendLine(@"commit transaction");

            // Returns Execute's ReturnCode for the whole batch.
            return DataSource.Execute(sb.ToString(), pl);
        }

        /// <summary>
        /// 查询出租率
        /// </summary>
        /// <returns>出租率数据表</returns>
        public DataTable GetRentRate(string HouseID, DateTime statDate)
        {
            ParameterList pl = new ParameterList();
            // HouseID is passed through as VarChar(800) text, so its format is whatever
            // Rent_RentRate accepts.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);
            pl.addParameter("@StatDate", SqlDbType.DateTime, 8, statDate);
            DataTable dt = new DataTable();

            DataSource.RunProc("Rent_RentRate", pl, dt);

            return dt;
        }

        public DataTable GetRentHouseSummary(string HouseID, DateTime BeginDate, DateTime endDate)
        {
            ParameterList pl = new ParameterList();
            // Same HouseID text format as GetRentRate; the dates bound the reporting period.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 800, HouseID);  //房产ID
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 8, BeginDate); //开始时间
            pl.addParameter("@EndDate", SqlDbType.DateTime, 8, endDate); //结束时间

            DataTable dt = new DataTable();
            DataSource.RunProc("Rent_RentHouseSummary", pl, dt);
            return dt;
        }

        /// <summary>
        /// 得到房间类型列表
        /// </summary>
        /// <returns>DataTable</returns>		
        public DataTable GetRoomDetail(string condition)
        {
            string sql = "select ID, RoomDetailName, ChargeArea from CRM_RoomDetail WITH(NOLOCK) where 1=1 ";
            // condition is appended after "where 1=1" and must start with " and ...".
            sql += condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #region 根据业主ID查询出租或者出售的房产
        /// <summary>
        /// 根据业主ID查询出租或者出售的房产
        /// </summary>
        /// <param name="ownerCustomerID"></param>
        /// <returns></returns>
        public DataTable QueryHouses(string ownerCustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // The first part lists the owner's active sales (TenementStatus '1'), and the
                // second the customer's rent records with IsCeased '1'. Both keep only rooms with
                // rentStatus 0, which drops houses without a CRM_RoomInfo row. TableFlag '0' marks
                // sales and '1' marks rents. Rent rows return BeginDate as ContractDate with empty
                // From/To dates, and UNION removes identical rows.
                string sql = @" select a.HouseID,b.HouseName,a.ContractID,a.ContractDate,a.FromDate,a.ToDate,'0' TableFlag from Wygl_Tenement_Sales a WITH(NOLOCK) 
 left join CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID 
 left join CRM_RoomInfo c WITH(NOLOCK) on b.ID=c.HouseID 
 where a.CustomerID=@OwnerCustomerID and a.TenementStatus='1' and c.rentStatus=0 
 union 
 select a.HouseID,b.HouseName,a.ContractID,a.BeginDate ContractDate,'' FromDate,'' ToDate,'1' TableFlag from Wygl_Tenement_RentMaster a WITH(NOLOCK) 
 left join  CRM_HouseInfo b WITH(NOLOCK) on a.HouseID=b.ID 
 left join CRM_RoomInfo c WITH(NOLOCK) on b.ID=c.HouseID 
 where a.RentCustomerID=@OwnerCustomerID and a.IsCeased='1' and c.rentStatus=0 
";
                ParameterList pl = new ParameterList();
                AddTextParameter(pl, "@OwnerCustomerID", ownerCustomerID);
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (dt == null)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                // Rethrown as a plain Exception with only the message.
                throw new Exception(e.Message);
            }
        }
        #endregion

        /// <summary>
        /// 是否可租
        /// </summary>
        /// <returns></returns>
        public bool CanRent(string houseID)
        {
            string sql = "select RentStatus from Crm_RoomInfo WITH(NOLOCK) where HouseID =@houseid";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@houseid", houseID);
            DataTable dt = new DataTable();
            // ToLower lowercases the whole statement, so the parameter name is written in lower
            // case to match. True only when RentStatus reads as "0"; a missing room row gives
            // false.
            BelleRia.DataSource.Query(sql.ToLower(), pl, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString() == "0";
            }
            else return false;
        }

        public bool CanRent(string houseID, string contractID)
        {
            // A house already linked to the given contract counts as rentable whatever its
            // RentStatus; otherwise RentStatus has to be 0. Any row in the result means true.
            string sql = @"if exists(select 1 from Wygl_Rent_RentContractHouse WITH(NOLOCK) where houseID=@houseid and ContractID=@contractid)
   select 1 
else 
 select 1 from Crm_RoomInfo WITH(NOLOCK) where houseID=@houseid and RentStatus=0  
";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@houseid", houseID);
            AddTextParameter(pl, "@contractid", contractID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql.ToLower(), pl, dt);
            return dt.Rows.Count > 0;
        }

        #region 房产信息下载
        /// <summary>
        /// 房产信息下载
        /// </summary>
        /// <param name="parentHouseID">父级ID</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable HouseInfoDownLoad(long parentHouseID, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentHouseID", SqlDbType.BigInt, 8, parentHouseID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // The return code is not checked, so a failing procedure yields whatever the table
            // holds.
            ReturnCode rc = DataSource.RunProc("Crm_HouseInfoDownLoad", pl, dt);
            return dt;
        }
        #endregion

        #region 获取小区名称拼音简写
        /// <summary>
        /// 获取小区名称拼音简写
        /// </summary>
        /// <param name="precinctID">小区ID</param>
        /// <param name="precinctName">小区名称</param>
        /// <returns></returns>
        public string GetPrecinctPY(long precinctID, string precinctName)
        {
            string result = "";
            string sql = "";
            ParameterList pl = new ParameterList();
            DataTable dt = new DataTable();
            // A positive precinctID reads the stored py column. Anything else computes it from
            // precinctName with dbo.fun_getPY, and a null name throws on Length there.
            if (precinctID > 0)
            {
                sql = "select * from CRM_HouseInfo WITH(NOLOCK) where ID=@PrecinctID";
                pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                // Only return code 100 is taken as success; any other code leaves the empty
                // result.
                if (rc.Code == 100 && dt != null && dt.Rows.Count > 0)
                {
                    result = PublicFuction.CNullToStr(dt.Rows[0]["py"]);
                }
            }
            else
            {
                sql = " select dbo.fun_getPY(@PrecinctName) as py ";
                pl.addParameter("@PrecinctName", SqlDbType.NVarChar, precinctName.Length + 1, precinctName);
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code == 100)
                {
                    result = PublicFuction.CNullToStr(dt.Rows[0]["py"]);
                }
            }
            return result;
        }
        #endregion

        #region 根据用户编号查询相应的小区列表
        /// <summary>
        /// 根据用户编号查询相应的小区列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public DataTable GetOperatorHouse(long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataTable dt = new DataTable();
            // The procedure runs without a return-code check.
            DataSource.RunProc("CRM_OperatorHouse_GetByUserID", pl, dt);
            return dt;
        }
        #endregion
        #region  获取允许登录的小区
        /// <summary>
        /// 获取允许登录的小区
        /// </summary>
        /// <returns></returns>
        public DataTable GetHouseByUserOperator()
        {
            // ResKind '1' sits in the join condition, so only directly granted top-level precincts
            // of the current SystemUsers.UserID come back.
            string sql = @"SELECT DISTINCT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) JOIN CRM_OperatorHouse b WITH(NOLOCK) ON ResKind = '1' and a.ID = b.HouseID and b.OperatorCode=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        #endregion

        #region 根据关键字查找最高的5条客户和房产信息
        /// <summary>
        /// 根据关键字查找最高的6条客户和房产信息
        /// </summary>
        /// <param name="KeywordType">关键字类型 0 房产名称 1 客户姓名 2 手机号</param>
        /// <param name="Keyword">关键字</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <returns></returns>
        public NSList<CustomerHouseE> SearchTopCustomerHouse(int KeywordType, string Keyword, long PrecinctID)
        {
            NSList<CustomerHouseE> dt;
            // KeywordType 1 searches customer names and 2 mobile numbers; any other value, 0
            // included, searches house names and help codes.
            if (KeywordType == 1)
            {
                dt = SearchTopCustomerHouseByCustomerName(Keyword, PrecinctID);
            }
            else if (KeywordType == 2)
            {
                dt = SearchTopCustomerHouseByMobilePhone(Keyword, PrecinctID);
            }
            else
            {
                dt = SearchTopCustomerHouseByHouseName(Keyword, PrecinctID);
            }
            return dt;
        }
        /// <summary>
        /// 根据业主姓名查找最高的6条客户和房产信息
        /// </summary>
        /// <param name="Keyword">关键字</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByHouseName(string Keyword, long PrecinctID)
        {
            // The first pass returns up to five customer-house pairs in the precinct whose house
            // name or HelpInput contains the keyword. PrecinctID is a long, so its concatenation
            // adds only digits.
            string SQL = @" SELECT  top 5 ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  FROM CRM_HouseInfo hi WITH(NOLOCK) ,dbo.CRM_RoomInfo ri WITH(NOLOCK) ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID WHERE hi.ID=ts.HouseID  AND ts.CustomerID = ci.ID AND ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@Keyword", Keyword);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQL, pl, dt);
            NSList<CustomerHouseE> csList = null;
            if (dt.Rows.Count > 0)
            {
                csList = new NSList<CustomerHouseE>(dt);
            }
            // When fewer than five pairs were found, the gap is filled with plain house rows that
            // have blank customer fields. For example, 3 pairs lead to "top 2". The fill query
            // does not exclude houses already returned.
            if (csList == null || csList.Count < 5)
            {
                SQL = @" SELECT top " + (5 - (csList == null?0:csList.Count)) + @" hi.HouseName,hi.ID AS HouseID,'' AS MobilePhone ,'' as CustomerName  FROM CRM_HouseInfo hi WITH(NOLOCK) ,dbo.CRM_RoomInfo ri WITH(NOLOCK)  WHERE ri.HouseID=hi.ID AND ri.PrecinctID=" + PrecinctID + " AND (hi.HouseName LIKE '%' + @Keyword + '%' OR ri.HelpInput LIKE '%' + @Keyword + '%')";
                ParameterList pl2 = new ParameterList();
                AddTextParameter(pl2, "@Keyword", Keyword);
                DataTable HouseDT = new DataTable();
                BelleRia.DataSource.Query(SQL, pl2, HouseDT);
                // The fill list is built even when empty, so this method never returns null.
                NSList<CustomerHouseE> HouselList = new NSList<CustomerHouseE>(HouseDT);
                if (csList == null)
                {
                    csList = HouselList;
                }
                else
                {
                    csList.AddRange(HouselList);
                }
            }
            return csList;
        }
        /// <summary>
        /// 根据手机号码查找最高的6条客户和房产信息
        /// </summary>
        /// <param name="Keyword">关键字</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByMobilePhone(string Keyword, long PrecinctID)
        {
            // Prefix match on MobilePhone, limited to houses whose path starts with
            // '|0|<PrecinctID>|', i.e. those under that top-level precinct.
            string SQL = " SELECT top 5 ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  FROM CRM_HouseInfo hi WITH(NOLOCK) ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "|%' AND ts.CustomerID = ci.ID AND ii.MobilePhone LIKE @Keyword + '%'";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@Keyword", Keyword);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQL, pl, dt);
            NSList<CustomerHouseE> infoList = null;
            if (dt.Rows.Count > 0)
            {
                infoList = new NSList<CustomerHouseE>(dt);
            }
            if (infoList == null || infoList.Count < 5)
            {
                // The fill rows are customers of the precinct matched by phone prefix, with
                // HouseID 0 and an empty HouseName because no house is joined.
                SQL = @"SELECT top " + (5 - (infoList == null?0:infoList.Count)) + @" ci.CustomerName,ii.MobilePhone,0 as HouseID,'' as HouseName FROM dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID WHERE ii.MobilePhone LIKE @Keyword + '%' AND ci.PrecinctID =" + PrecinctID;
                ParameterList pl2 = new ParameterList();
                AddTextParameter(pl2, "@Keyword", Keyword);
                DataTable CustomerDT = new DataTable();
                BelleRia.DataSource.Query(SQL, pl2, CustomerDT);
                NSList<CustomerHouseE> CustomerList = new NSList<CustomerHouseE>(CustomerDT);
                if (infoList == null)
                {
                    infoList = CustomerList;
                }
                else
                {
                    infoList.AddRange(CustomerList);
                }
            }
            return infoList;
        }
        /// <summary>
        /// 根据客户姓名查找最高的6条客户和房产信息
        /// </summary>
        /// <param name="Keyword">关键字</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <returns></returns>
        private NSList<CustomerHouseE> SearchTopCustomerHouseByCustomerName(string Keyword, long PrecinctID)
        {
            // Substring match on customer name, over customers with a sale row for a house under
            // the precinct's path.
            string SQL = " SELECT  top 5  ci.ID,ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName  FROM CRM_HouseInfo hi WITH(NOLOCK) ,dbo.Wygl_Tenement_Sales ts WITH(NOLOCK) ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID WHERE  hi.ID=ts.HouseID and hi.AncestorID LIKE '|0|" + PrecinctID + "|%' AND ts.CustomerID = ci.ID" + " AND CustomerName LIKE '%' + @Keyword + '%'";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@Keyword", Keyword);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(SQL, pl, dt);
            NSList<CustomerHouseE> infoList = null;
            if (dt.Rows.Count > 0)
            {
                infoList = new NSList<CustomerHouseE>(dt);
            }
            if (infoList == null || infoList.Count < 5)
            {
                // The fill joins hi.ID to ci.PrecinctID, so the house columns of these rows
                // describe the precinct node itself, not a room.
                SQL = @"SELECT top " + (5 - (infoList == null ? 0 : infoList.Count)) + @"  ii.MobilePhone,ci.CustomerName,hi.ID AS HouseID,hi.HouseName FROM  CRM_HouseInfo hi WITH(NOLOCK) ,dbo.Wygl_Tenement_CustomerInfo ci WITH(NOLOCK)  LEFT JOIN dbo.Wygl_Tenement_IndividualInfo ii WITH(NOLOCK) ON ii.CustomerID = ci.ID  where hi.ID=ci.PrecinctID and ci.PrecinctID=" + PrecinctID + @" and CustomerName LIKE '%' + @Keyword + '%'";
                ParameterList pl2 = new ParameterList();
                AddTextParameter(pl2, "@Keyword", Keyword);
                DataTable CustomerDT = new DataTable();
                BelleRia.DataSource.Query(SQL, pl2, CustomerDT);
                NSList<CustomerHouseE> CustomerList = new NSList<CustomerHouseE>(CustomerDT);
                if (infoList == null)
                {
                    infoList = CustomerList;
                }
                else
                {
                    infoList.AddRange(CustomerList);
                }
            }
            return infoList;
        }
        #endregion
        #region 根据小区名称获取对应小区ID
        /// <summary>
        /// 根据小区名称获取对应小区ID
        /// </summary>
        /// <param name="precinctName">小区名称</param>
        /// <returns>小区ID</returns>
        public long QueryByPrecinctName(string precinctName)
        {
            // Exact name match among ResKind 1 nodes. The first row's ID is returned, or 0 when
            // none matches.
            string sql = @"SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ResKind = 1 AND ResName = @ResName";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResName", SqlDbType.VarChar, 100, precinctName);
            BelleRia.DataSource.Query(sql, pl, dt);
            long id = 0;
            if (dt.Rows.Count > 0)
            {
                id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            }
            return id;
        }

        #endregion

        #region 根据具体房产获取所属物业公司
        /// <summary>
        /// 根据具体房产获取所属物业公司
        /// </summary>
        /// <param name="RoomID"></param>
        /// <returns></returns>
        public string GetRootHouseDepartmentID(string RoomID)
        {
            // Same upward walk as GetRootHouse, but each step carries the DepartmentID of the
            // parent row c. The row that reaches ParentID 0 therefore holds the top node's
            // department. A room that is itself top-level returns its own department.
            string sql = @";with tmp as(
	                            select ID,ParentID,5 Lay,DepartmentID from CRM_HouseInfo WITH(NOLOCK) where ID=@RoomID
	                            union all
	                            select a.ParentID as ID ,c.ParentID,Lay-1 as Lay,C.DepartmentID
	                            from CRM_HouseInfo a WITH(NOLOCK) 
		                        join tmp b on a.ID=b.ID
		                        join CRM_HouseInfo c WITH(NOLOCK) on C.ID=a.ParentID
	                            where isnull(a.ParentID,0)>0	
                            )
                            select * from tmp where ParentID=0 ";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@RoomID", RoomID);
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count == 0)
            {
                // "0" when no row is found.
                return "0";
            }
            else
                return dt.Rows[0]["DepartmentID"].ToString();
        }
        #endregion

        #region 根据房产查询小区
        public string GetPrecinctIDbyRoomID(string roomid)
        {
            string sql = "select PrecinctID from CRM_RoomInfo WITH(NOLOCK) where HouseID=@RoomID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@RoomID", roomid);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count == 0)
            {
                // "-1" when the house has no CRM_RoomInfo row; a null PrecinctID becomes
                // CNullToStr's result.
                return "-1";
            }
            else
                return PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]);
        }
        #endregion

        #region 查询房产变动记录
        /// <summary>
        /// 查询房产变动记录
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryHouseInfoLog(string Condition)
        {
            string str_select = @"SELECT A.*,B.HouseName,U.UserName 
                            FROM Crm_HouseInfoLog A WITH(NOLOCK) 
                            LEFT JOIN dbo.CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID
                            LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID = U.UserID
                            WHERE 1=1 ";
            // Condition is appended after "WHERE 1=1" and must start with " and ...". No ORDER BY
            // is applied.
            if (!string.IsNullOrEmpty(Condition))
            {
                str_select = str_select + Condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(str_select, null, dt);
            return dt;
        }
        #endregion

        #region 查询变动记录2
        /// <summary>
        /// 查询变动记录2
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryHouseInfoLog(string Condition, long houseID)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            // A positive houseID builds a recursive CTE that collects the node and all its
            // descendants by following ParentID downward.
            if (houseID > 0)
            {
                sb.AppendLine(@";WITH cte AS(");
                sb.AppendLine(@"SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + houseID);
                sb.AppendLine(@"UNION ALL");
                sb.AppendLine(@"SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
                sb.AppendLine(@"INNER JOIN cte b ON a.ParentID=b.ID) ");

            }
            // DISTINCT is needed because the OR join below can match one log row twice, once
            // through HouseID and once through DestHouseID.
            sb.AppendLine(@"SELECT DISTINCT A.*,B.HouseName,U.UserName FROM Crm_HouseInfoLog A WITH(NOLOCK) ");
            if (houseID > 0)
            {
                sb.AppendLine(@"INNER JOIN cte c ON a.HouseID=c.ID OR a.DestHouseID=c.ID");
            }
            sb.AppendLine(@"LEFT JOIN dbo.CRM_HouseInfo B WITH(NOLOCK) ON A.HouseID = B.ID");
            sb.AppendLine(@"LEFT JOIN dbo.System_Users U WITH(NOLOCK) ON A.CreateUserID = U.UserID");
            sb.AppendLine(@"WHERE 1=1 ");
            if (!string.IsNullOrEmpty(Condition))
            {
                sb.AppendLine(Condition);
            }
            // Newest log entries come first.
            sb.AppendLine(@"ORDER BY a.ID DESC");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;

        }
        #endregion

        #region 获取用户拥有权限的物业公司（全部）
        /// <summary>
        /// 获取用户所拥有权限的物业公司
        /// </summary>
        /// <returns></returns>
        public DataTable GetDepartmentByUserID()
        {
            string sql = string.Empty;

            // Departments of top-level precincts granted directly to the current
            // SystemUsers.UserID, one row per department.
            sql = @" select distinct d.ID,d.DepartmentName from CRM_HouseInfo h WITH(NOLOCK) inner join System_Department d WITH(NOLOCK) on h.DepartmentID=d.ID   where h.reskind = 1 and h.id in ( select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode ="
                 + SystemUsers.UserID + " ) ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion

        #region 查询节点，带缓存
        /// <summary>
        /// 跨子节点的查询，查询出来后数据放入缓存
        /// </summary>
        /// <param name="resKind"></param>
        /// <param name="queryLevel"></param>
        /// <returns></returns>
        public NSList<HouseInfoQueryCache> LoadMultiParentNodes(int resKind, int queryLevel)
        {
            //先从缓存里面取，没取到再从数据库取
            string dbKey = "DB_" + GetDBID();
            // The key combines the tree prefix, the All segment, the database partition and the
            // user ID, so each user and partition has its own entry. resKind and queryLevel are
            // not part of the key, so calls with different values share one cached list.
            string cacheKey = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.All, dbKey, SystemUsers.UserID.ToString() });
            NSList<HouseInfoQueryCache> nsList = CacheManage.GetList<HouseInfoQueryCache>(cacheKey);
            // An empty cached list counts as a miss, so an empty result is queried again on every
            // call.
            if (nsList == null || nsList.Count == 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@Level", SqlDbType.Int, 0, queryLevel);
                pl.addParameter("@ResKind", SqlDbType.Int, 0, resKind);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("House_GetHouseByLevel", pl, dt);
                // A negative code throws with the ReturnCode's Summary, and nothing is cached.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                // 返回所有符合条件的父节点
                NSList<HouseInfoQueryCache> houseInfoList = new NSList<HouseInfoQueryCache>(dt);
                //数据放入到缓存中
                CacheManage.AddList<HouseInfoQueryCache>(cacheKey, houseInfoList);
                return houseInfoList;
            }
            else
            {
                return nsList;
            }
        }

        public NSList<HouseInfoQueryCache> LoadChildNodes(long parentID, int reskind)
        {
            //先从缓存里面取，没取到再从数据库取
            string dbKey = "DB_" + GetDBID();
            // The key adds the parent's full path: node 34 with AncestorID '|0|12|' gives
            // '|0|12|34|'. reskind is not part of the key.
            string ancestorID = GetCacheAncestorID(parentID) + parentID + "|";
            string cacheKey = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.Child, dbKey, SystemUsers.UserID.ToString(), ancestorID });
            NSList<HouseInfoQueryCache> nsList = CacheManage.GetList<HouseInfoQueryCache>(cacheKey);
            // An empty cached list again counts as a miss.
            if (nsList == null || nsList.Count == 0)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ParentID", SqlDbType.BigInt, 0, parentID);
                pl.addParameter("@ResKind", SqlDbType.Int, 0, reskind);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                DataTable dt = new DataTable();
                // A negative return code below throws with its Summary, and nothing is put in the
                // cache.
                ReturnCode rc = DataSource.RunProc("House_GetChildHouse", pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }

                NSList<HouseInfoQueryCache> houseInfoList = new NSList<HouseInfoQueryCache>(dt);
                //数据放入到缓存中
                CacheManage.AddList<HouseInfoQueryCache>(cacheKey, houseInfoList);
                return houseInfoList;
            }
            else
            {
                return nsList;
            }
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="reskind"></param>
        /// <param name="parentID"></param>
        public void ClearHouseCache(int reskind, long parentID)
        {
            ClearHouseCache(reskind, parentID, 0);
        }
        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="reskind"></param>
        /// <param name="parentID"></param>
        public void ClearHouseCache(int reskind, long parentID, long userID)
        {
            string key = string.Empty;
            try
            {
                string dbKey = "DB_" + GetDBID();
                List<string> deleteKey = new List<string>();
                string ancestorID = string.Empty;
                if (reskind == 1)
                {
                    //账号为0时表示所有账号的查询，账号不为0时表示查询单个账号自身房产的缓存
                    if (userID == 0)
                    {
                        // The user-less key is built from the leading parts of the key
                        // LoadMultiParentNodes uses for the All list.
                        key = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.All, dbKey });
                    }
                    else
                    {
                        key = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.All, dbKey, userID.ToString() });
                    }
                }
                else if (reskind > 1)
                {
                    // The parent's path decides whether the All list must go too. A top-level path
                    // "|0|", or an empty one from a missing row, clears it through the reskind 1
                    // branch before the child lists are cleared.
                    ancestorID = GetCacheAncestorID(parentID);
                    if ((ancestorID == "|0|") || (ancestorID == ""))
                    {  //清空结点查看权限。
                        ClearHouseCache(1, 0);
                    }
                    //账号为0时表示所有账号的查询，账号不为0时表示查询单个账号自身房产的缓存
                    if (userID == 0)
                    {
                        // The child key leaves out the path, so every cached child list for this
                        // partition and user scope is cleared, not just one branch.
                        key = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.Child, dbKey });

                    }
                    else
                    {
                        key = KeyRule.GenKey(SystemCacheKey.HouseInfoTree, new string[] { SystemCacheKey.Child, dbKey, userID.ToString() });
                    }
                }
                deleteKey.Add(key);
                // DeleteLike receives the built key in a one-element list.
                CacheManage.DeleteLike(deleteKey);
            }
            catch (Exception e)
            {
                // Cache errors are only logged; callers such as StopRoom and DelHouse continue as
                // if clearing succeeded.
                dbLog.LogException("删除缓存发生异常,key=" + key, e);
            }
        }
        /// <summary>
        /// 获取房产节点类型
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public int GetHouseResKind(long houseID)
        {
            string sql = "select ResKind from CRM_HouseInfo WITH(NOLOCK) where ID =" + houseID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // A missing house returns 1, which makes ClearHouseCache clear the All list.
            int ret = 1;
            if (dt != null && dt.Rows.Count > 0)
            {
                ret = PublicFuction.CNullToInt(dt.Rows[0]["ResKind"]);
            }
            return ret;
        }
        /// <summary>
        /// 获得祖先ID
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public string GetCacheAncestorID(long houseID)
        {
            string AncestorID = string.Empty;
            string sql = "SELECT AncestorID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + houseID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // An empty string comes back when the row is missing; ClearHouseCache treats that like
            // a top-level path.
            if (dt.Rows.Count > 0)
            {
                AncestorID = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return AncestorID;
        }

        /// <summary>
        /// 获取数据库分区ID
        /// </summary>
        /// <returns></returns>
        private long GetDBID()
        {
            // Runs on every LoadMultiParentNodes, LoadChildNodes and ClearHouseCache call, cache
            // hits included.
            string sql = "SELECT * FROM System_Configs WITH(NOLOCK) ";
            long dbId = 1;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // The first configuration row's DBPartitionID is used; an empty table leaves the
                // default 1.
                dbId = PublicFuction.CNullToInt64(dt.Rows[0]["DBPartitionID"]);
            }
            return dbId;
        }
        #endregion
        //根据HouseID获取HouseName
        public string GetHouseNameByHouseID(long HouseID)
        {
            // Same lookup as GetHouseName(int) but takes a long and has no TOP 1; the first
            // returned row is used, and a missing row gives an empty string.
            string str_select = "SELECT HouseName FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + HouseID;
            string result = "";
            DataTable dt = new DataTable();
            DataSource.Query(str_select, null, dt);
            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return result;
        }
        /// <summary>
        /// 获取公司列表
        /// </summary>
        public DataTable getComList()
        {
            string condition = string.Empty;

            // For every ResKind 1 node, asks two server functions for a department name and ID.
            // DISTINCT reduces the results to one row per distinct pair.
            condition = @" SELECT DISTINCT [dbo].[F_GetFengZiDepartmentNameByDepartmentID](h.DepartmentID,1) AS FatherDepartment,
 [dbo].[F_GetFengZiDepartmentID](h.ID,1) AS FatherDepartmentID
 FROM crm_houseinfo h WITH(NOLOCK)  
 where h.ResKind =1 ";
            DataTable dt = new DataTable();
            DataSource.Query(condition, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取顶级房产数据。
        /// </summary>
        /// <returns></returns>
        public DataTable getRootHouseForCom(string ComID)
        {
            string condition = string.Empty;

            // Lists top-level precincts granted directly to the session user whose
            // F_GetFengZiDepartmentID result equals ComID, in OrderID then ID order. The
            // department join adds no columns to the result.
            condition = @" SELECT h.HouseName ResName,h.ID,h.OrderID
 FROM crm_houseinfo h WITH(NOLOCK)  
 inner join CRM_OperatorHouse b WITH(NOLOCK) On h.ID=b.HouseID 
 left join System_Department d with(nolock) on h.DepartmentID=d.ID 
 where  b.OperatorCode = '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"' 
 AND [dbo].[F_GetFengZiDepartmentID](h.ID,1)= @ComID AND h.ResKind =1 
 order by h.OrderID,h.ID ";
            ParameterList pl = new ParameterList();
            // ComID goes in as NVarChar text and is compared with the function's result on the
            // server.
            AddTextParameter(pl, "@ComID", ComID);
            DataTable dt = new DataTable();
            DataSource.Query(condition, pl, dt);
            return dt;
        }
    }
}
