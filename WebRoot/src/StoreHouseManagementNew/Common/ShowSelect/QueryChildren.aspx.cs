/*
 * Returns one level of a lazily expanded tree as XML written straight to the response. When
 * ParentID is given, it loads the child house records of that node, limited to the operator's
 * CRM_OperatorHouse grants unless the session is a super operator or a super operator passes
 * NoPower=1. Each row becomes a nested "tree" element, and when the row has children its src
 * points back to this page for the next level. Without ParentID and without connConfigID, a stored
 * procedure supplies department nodes and the house records attached to them. GetCustomerInfo adds
 * owner and tenant names to node text when a system parameter enables it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using WyglClass.House;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Xml;

namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public class QueryChildren : System.Web.UI.Page
    {
        /// <summary>
        /// Prepended to the icon name from HouseInfo.GetIcon; it is cleared when NoImgLinkPrefix=1,
        /// so the icon then holds only the returned name.
        /// </summary>
        protected string ImgPathPrefix = "/images/CrmManagement/MemberManagement/house/";

        private void Page_Load(object sender, System.EventArgs e)
        {
            string parentID = PublicFuction.CNullToStr(Request.QueryString["ParentID"]);
            string fatherDepartmentID = PublicFuction.CNullToStr(Request.QueryString["FatherDepartmentID"]);
            // NoPower is honoured only for a super operator session; for anyone else it is empty,
            // so the grant-restricted query runs and the department procedure receives the session
            // user's ID.
            string noPower = new PublicFrame(Session).IsSuperOperator() ? PublicFuction.CNullToStr(Request.QueryString["NoPower"]) : "";
            string depAncestorID = PublicFuction.CNullToStr(Request.QueryString["DepAncestorID"]);
            int showPrecinct = PublicFuction.CNullToInt(Request.QueryString["ShowPrecinct"]);
            // connConfigID is read only when ParentID is empty; a non-empty value there skips the
            // department branch, and the response gets no XML at all.
            string connConfigId = PublicFuction.CNullToStr(Request.QueryString["connConfigID"]);

            //0,选项前Div结构为20PX,在选择员工的时候，组织机构和楼盘都会调用此页面，两个选项控制不一，故需此字段
            string treeType = string.IsNullOrEmpty(Request.QueryString["TreeType"]) ? "0" : Request.QueryString["TreeType"];
            // Any non-empty IsShowCheckBox value turns on the encoded text format; the value
            // itself is not parsed.
            bool isShowCheckBox = !string.IsNullOrEmpty(Request.QueryString["IsShowCheckBox"]);
            // Request[] searches query string, form, cookies and server variables, unlike the
            // QueryString reads above.
            bool isShowAsTreeCheckBox = Request["checkbox"] == "1";
            string isSelectCheck = Request.QueryString["isSelectCheck"];    //是否有选择权限

            SystemParamValue pValue = new SystemParamValue();
            // The default "1" is used when the parameter has no stored value; only the value 1
            // makes GetCustomerInfo query customers.
            int isshowCustomer = PublicFuction.CNullToInt(pValue.getParamValue("30150565", "1"));
            if (parentID.Length > 0)
            {
                // The root "tree" element wraps one child "tree" element per returned row, encoded
                // as UTF-8.
                XmlTextWriter xmltw = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.UTF8);
                xmltw.WriteStartDocument();
                xmltw.WriteStartElement("tree");
                string strSql = string.Empty;
                ParameterList sqlParam = new ParameterList();
                sqlParam.addParameter("@ParentID", SqlDbType.VarChar, 0, parentID);
                PublicFrame sendpf = new PublicFrame(Session);
                string fConnStr = "";
                string fConnStr2 = "";
                // In checkbox mode, extra joins supply SecCityID: the city ID when CityKind is 2,
                // its ParentID when CityKind is 3, and 0 otherwise. The city comes from the
                // product matched on dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3).
                if (isShowCheckBox)
                {
                    fConnStr = "left join Knowledge_ProjectProduct k on k.ProjectHouseID =dbo.Get_StrArrayStrOfIndex(a.AncestorID,'|',3) \n " +
                        "left join Sales_ProjectCity k2 on k2.ID=k.CityID \n";
                    fConnStr2 = ",case when isnull(k2.CityKind,0)=2 then k2.ID when  isnull(k2.CityKind,0)=3 then k2.ParentID " +
                        " else 0 end SecCityID \n";
                }
                //检测是否为系统管理员，如果是则可以查看所有的楼盘
                if (sendpf.IsSuperOperator() || noPower == "1")
                {
                    // hasChilid is 1 when any record has this ID as ParentID, otherwise NULL.
                    // RoomStatus defaults to ten zeros when there is no room row.
                    strSql = "select a.ID, a.ResName,a.ResKind,a.AncestorID,a.ResIcon,isnull(b.RoomStatus,'0000000000') RoomStatus " +
                        "\n\t,ISNULL(f.[CustomerName],'') Owner, ISNULL(h.[CustomerName],'') Renter,(SELECT 1 WHERE exists(" +
                        " SELECT 1 FROM CRM_HouseInfo a2 WHERE a2.ParentID=a.ID) ) hasChilid" + fConnStr2 +
                        " from CRM_HouseInfo  a \n left join CRM_RoomInfo b on a.ID=b.HouseID \n " +
                        "LEFT JOIN [Wygl_Tenement_Sales] e ON a.ID = e.[HouseID] " +
                        "AND e.[TenementStatus]='1'\n LEFT JOIN [Wygl_Tenement_CustomerInfo] f ON e.[CustomerID] = f.[ID] " +
                        " \n LEFT JOIN [Wygl_Tenement_RentMaster] g ON a.id = g.[HouseID] AND g.[IsCeased]=1 \n LEFT JOIN [Wygl_Tenement_CustomerInfo] " +
                        "h ON g.[RentCustomerID] = h.[ID] \n" + fConnStr + " where a.ParentID = @ParentID order by a.OrderID";
                }
                else
                {
                    sqlParam.addParameter("@OperatorCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Session["UserID"].ToString()));
                    // A house is kept when the operator holds a grant on the house itself, on one
                    // of its ancestors (a.AncestorID contains |HouseID|), or on a descendant
                    // (b.AncestorID contains |a.id|), so the path down to granted houses stays
                    // visible. DISTINCT removes duplicates from several matching grants, and
                    // OrderID must be selected because SQL Server requires ORDER BY columns in a
                    // DISTINCT select list.
                    strSql = " select distinct a.ID,a.ResName,a.ResKind,a.AncestorID,a.ResIcon,a.OrderID,isnull(c.RoomStatus,'0000000000') RoomStatus " +
                        "\n\t,ISNULL(f.[CustomerName],'') Owner, ISNULL(h.[CustomerName],'') Renter,(SELECT 1 WHERE exists(" +
                        " SELECT 1 FROM CRM_HouseInfo a2 WHERE a2.ParentID=a.ID) ) hasChilid" + fConnStr2 +
                        " from CRM_HouseInfo a \n inner join CRM_OperatorHouse b \n on b.AncestorID like '%|'+convert(varchar(20),a.id)+'|%' " +
                        "\n or (a.id=b.HouseID) \n or a.AncestorID like +'%|'+convert(varchar(20),b.HouseID)+'|%' \n left join " +
                        "CRM_RoomInfo c on a.ID=c.HouseID \n LEFT JOIN [Wygl_Tenement_Sales] e ON a.ID = e.[HouseID] AND " +
                        "e.[TenementStatus]='1'\n LEFT JOIN [Wygl_Tenement_CustomerInfo] f ON e.[CustomerID] = f.[ID] \n " +
                        "LEFT JOIN [Wygl_Tenement_RentMaster] g ON a.id = g.[HouseID] AND g.[IsCeased]=1 \n LEFT JOIN " +
                        "[Wygl_Tenement_CustomerInfo] h ON g.[RentCustomerID] = h.[ID] \n" + fConnStr +
                        " where b.OperatorCode = @OperatorCode and a.ParentID=@ParentID order by a.OrderID ";
                }
                DataTable dt = new DataTable();
                DataSource.Query(strSql, sqlParam, dt);
                bool NoImgLinkPrefix = PublicFuction.CNullToInt(Request["NoImgLinkPrefix"]) == 1;
                if (NoImgLinkPrefix)
                {
                    ImgPathPrefix = string.Empty;
                }
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string id = dt.Rows[i]["ID"].ToString();
                            string resKind = dt.Rows[i]["ResKind"].ToString();
                            string resName = dt.Rows[i]["ResName"].ToString() + this.GetCustomerInfo(id, resKind, isshowCustomer);
                            string ancestorID = dt.Rows[i]["AncestorID"].ToString();
                            string roomStatus = dt.Rows[i]["RoomStatus"].ToString();
                            // Builds the tooltip: an owner "A" and a renter "B" give "A(业) B(租)".
                            // Either part is dropped when its name is empty.
                            string strOwner = dt.Rows[i]["Owner"].ToString().Length == 0 ? "" : dt.Rows[i]["Owner"].ToString() + "(业)";
                            string strRentter = dt.Rows[i]["Renter"].ToString().Length == 0 ? "" : " " + dt.Rows[i]["Renter"].ToString() + "(租)";
                            string tipOyner = strOwner + strRentter;

                            string icon = string.Empty;
                            if (isShowCheckBox)
                            {
                                string strID = string.Empty;
                                // With TreeType "0", ancestorID "|1|5|" and id "12", strID is
                                // "|1|5|12|". Otherwise SecCityID 3 is put in front, giving
                                // "|3|1|5|12|".
                                if (treeType.Equals("0"))
                                {
                                    strID = ancestorID + id + "|";
                                }
                                else
                                {
                                    strID = "|" + dt.Rows[i]["SecCityID"] + ancestorID + id + "|";
                                }
                                // Pipes become underscores, so "|1|5|12|" turns into "_1_5_12_"
                                // and cannot clash with the '|' separators of the encoded text
                                // "0|name|_1_5_12_".
                                strID = strID.Replace("|", "_");
                                resName = "0|" + resName + "|" + strID;
                            }
                            string src = null;
                            // Only rows with children get a src, so only they can be expanded; the
                            // link repeats the display options so the next level renders the same
                            // way.
                            if (dt.Rows[i]["hasChilid"].ToString() == "1")
                            {
                                src = "QueryChildren.aspx?ParentID=" + id + "&TreeType=" + treeType
                                    + (NoImgLinkPrefix ? "&NoImgLinkPrefix=1" : "") //前缀为了srcHttp路径上用来拼接出图片的路径，当出现下级根据树状结构或是拉效果的时候用；出现树状结构html标签上的target的状态的时候有用到，则增此变量修改为空
                                    + "&IsShowCheckBox=" + isShowCheckBox +"&isSelectCheck="+isSelectCheck+
                                    "&NoPower="+noPower;
                            }
                            // The checkbox uses the node ID as its element id, and "&checkbox=1"
                            // is added to the link so child levels also render checkboxes.
                            if (isShowAsTreeCheckBox)
                            {
                                resName = "<input class='treeCheckbox' type='checkbox' id='" + id + "' /><label for='" + id + "' >" + resName + "</label>";
                                if (src != null)
                                {
                                    src += "&checkbox=1";
                                }
                            }
                            // The icon depends on both the resource kind and the room status
                            // string.
                            icon = this.ImgPathPrefix + HouseInfo.GetIcon(resKind,roomStatus);
                            xmltw.WriteStartElement("tree");
                            xmltw.WriteAttributeString("id", id);
                            xmltw.WriteAttributeString("text", resName);
                            xmltw.WriteAttributeString("src", src);
                            // Clicking a node calls the client-side listInfo with the node's ID
                            // and resource kind.
                            xmltw.WriteAttributeString("action", "javascript:listInfo(" + id + ",'" + resKind + "')");
                            xmltw.WriteAttributeString("isSelectCheck", isSelectCheck);
                            xmltw.WriteAttributeString("icon", icon);
                            xmltw.WriteAttributeString("openIcon", icon);
                            xmltw.WriteAttributeString("title", tipOyner);
                            xmltw.WriteEndElement();
                        }
                    }

                }
                // Close ends the writer and also closes the response output stream, so nothing can
                // be written after it.
                xmltw.WriteEndElement();
                xmltw.WriteEndDocument();
                xmltw.Close();
            }
            else
            {
                if (string.IsNullOrEmpty(connConfigId))
                {
                    // At the top department level DepAncestorID is absent, so FatherDepartmentID
                    // becomes the start of the path.
                    if (string.IsNullOrEmpty(depAncestorID)) depAncestorID = fatherDepartmentID;
                    ParameterList param = new ParameterList();
                    param.addParameter("@FatherDepartmentID", SqlDbType.VarChar, 0, fatherDepartmentID);
                    param.addParameter("@DepAncestorID", SqlDbType.VarChar, 0, depAncestorID);
                    // With NoPower=1 the procedure receives user ID 1 instead of
                    // SystemUsers.UserID.
                    if (noPower == "1")
                        param.addParameter("@UserID", SqlDbType.BigInt, 0, 1);
                    else
                        param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                    DataSet ds = new DataSet();
                    // The first result table holds departments (DepartmentID, DepartmentName); the
                    // second holds house records, each tagged with a DepartmentID.
                    DataSource.RunProc("House_House_DepartmentTree", param, ds);
                    XmlTextWriter xmltw = new XmlTextWriter(Response.OutputStream, System.Text.Encoding.UTF8);
                    xmltw.WriteStartDocument();
                    xmltw.WriteStartElement("tree");
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables[0];
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    //记录表2(Tables[1])中的数据都是以表1中数据为节点的，但是表1中可能并不是全部，故而需要表2表名
                                    string id = dt.Rows[i]["DepartmentID"].ToString();
                                    string resName = dt.Rows[i]["DepartmentName"].ToString();
                                    string icon = string.Empty;
                                    string src = null;
                                    string strID = string.Empty;
                                    // With depAncestorID "3" and id "7", strID becomes "_3_7_",
                                    // and the text becomes "-1|name|_3_7_". Department and house
                                    // nodes here use the "-1" prefix, while the ParentID branch
                                    // uses "0".
                                    strID = "|" + depAncestorID + "|" + id + "|";
                                    strID = strID.Replace("|", "_");
                                    resName = "-1|" + resName + "|" + strID;
                                    // The path grows with underscores: "3" plus "7" gives "3_7",
                                    // which is sent as DepAncestorID. At the next level, id "9"
                                    // then yields strID "_3_7_9_".
                                    string dep_ancestorID = depAncestorID + "_" + id;
                                    // Every department node gets a src, so each can be expanded,
                                    // even when it turns out to have nothing below it.
                                    src = "QueryChildren.aspx?FatherDepartmentID=" + id + "&TreeType=" + treeType + "" +
                                        "&IsShowCheckBox=" + isShowCheckBox + "&DepAncestorID=" + dep_ancestorID + "&ShowPrecinct=" + showPrecinct +
                                        "&NoPower="+noPower;
                                    if (isShowAsTreeCheckBox)
                                    {
                                        resName = "<input class='treeCheckbox' type='checkbox' id='" + id + "' /><label for='" + id + "' >" + resName + "</label>";
                                        if (src != null)
                                            src += "&checkbox=1";
                                    }
                                    icon = "../../../images/OfficeManagement/tree/foldericon.png";
                                    xmltw.WriteStartElement("tree");
                                    xmltw.WriteAttributeString("id", id);
                                    // isdept="1" marks department nodes; house nodes do not carry
                                    // this attribute.
                                    xmltw.WriteAttributeString("isdept", "1");
                                    xmltw.WriteAttributeString("text", resName);
                                    xmltw.WriteAttributeString("src", src);
                                    // Department nodes pass '0','0' to listInfo instead of an ID
                                    // and kind.
                                    xmltw.WriteAttributeString("action", "javascript:listInfo('0','0')");
                                    xmltw.WriteAttributeString("icon", icon);
                                    xmltw.WriteAttributeString("openIcon", icon);
                                    xmltw.WriteAttributeString("title", "");
                                    xmltw.WriteEndElement();
                                }
                            }
                        }
                        // The second result table is read only inside the Tables.Count > 0 check;
                        // it supplies the house nodes.
                        dt = ds.Tables[1];
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    string parentId = dt.Rows[i]["ID"].ToString();
                                    string resKind = dt.Rows[i]["ResKind"].ToString();
                                    string resName = dt.Rows[i]["ResName"].ToString() + this.GetCustomerInfo(parentId, resKind, isshowCustomer);
                                    string ancestorID = dt.Rows[i]["AncestorID"].ToString();
                                    string departmentID =dt.Rows[i]["DepartmentID"].ToString();
                                    string icon = string.Empty;
                                    string src = null;
                                    string strID = string.Empty;
                                        // With departmentID "7", ancestorID "|1|" and parentId
                                        // "12", strID is "|7|1|12|", which becomes "_7_1_12_".
                                        strID = "|" + departmentID + ancestorID + parentId + "|";
                                        strID = strID.Replace("|", "_");
                                        resName = "-1|" + resName + "|" + strID;
                                    string id = parentId;
                                    // With ShowPrecinct=1, only the link changes to ParentID=-1;
                                    // the node keeps its real ID in its id, checkbox and action.
                                    if (showPrecinct == 1)
                                    {
                                        id = "-1";//显示到楼盘时后台就不再拆分楼盘的数据加载
                                    }
                                    // The link carries the record's own DepartmentID as
                                    // DepAncestorID, and expanding it goes to the ParentID branch.
                                    src = "QueryChildren.aspx?ParentID=" + id + "&TreeType=" + treeType + "" +
                                        "&IsShowCheckBox=" + isShowCheckBox + "&DepAncestorID=" + departmentID + "&ShowPrecinct=" + showPrecinct +
                                        "&NoPower="+noPower;
                                    if (isShowAsTreeCheckBox)
                                    {
                                        resName = "<input class='treeCheckbox' type='checkbox' id='" + parentId + "' /><label for='" + parentId + "' >" + resName + "</label>";
                                        if (src != null)
                                            src += "&checkbox=1";
                                    }
                                    // Every house node from the second table uses the same fixed
                                    // precinct icon, whatever its resource kind.
                                    icon = "../../../images/crm/Complaints/images/MemberManagement/house/precinct.gif";
                                    xmltw.WriteStartElement("tree");
                                    xmltw.WriteAttributeString("id", parentId);
                                    xmltw.WriteAttributeString("text", resName);
                                    xmltw.WriteAttributeString("src", src);
                                    xmltw.WriteAttributeString("action", "javascript:listInfo(" + parentId + ",'" + resKind + "')");
                                    xmltw.WriteAttributeString("icon", icon);
                                    xmltw.WriteAttributeString("openIcon", icon);
                                    xmltw.WriteAttributeString("title", "");
                                    xmltw.WriteEndElement();
                                }
                            }
                        }
                    }
                    xmltw.WriteEndElement();
                    xmltw.WriteEndDocument();
                    xmltw.Close();
                }
            }
        }

        /// <summary>
        /// 根据参数获取房客信息
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ResKind">资源类型</param>
        /// <param name="ShowCustomer">是否显示房客</param>
        /// <returns></returns>
        public string GetCustomerInfo(string HouseID, string ResKind, int ShowCustomer)
        {
            // Returns an empty string unless ShowCustomer is 1 and ResKind is one of "5" to "9".
            // For each qualifying node it makes one procedure call, so larger levels mean more
            // database round trips.
            string strTip = string.Empty;
            if (ShowCustomer == 1)
            {
                DataTable dt = new DataTable();
                if (ResKind == "5" || ResKind == "6" || ResKind == "7"
                    || ResKind == "8" || ResKind == "9")
                {
                    ParameterList plist = new ParameterList();
                    plist.addParameter("@SelfID", SqlDbType.Int, 0, PublicFuction.CNullToInt(HouseID));
                    DataSource.RunProc("Tenement_Customer_FindByHouse", plist, dt);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string flag = PublicFuction.CNullToStr(dt.Rows[i]["Flag"]);
                        string cName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        // Rows with an owner A and a tenant B give "(业主 A)(租户 B)", in row order;
                        // rows whose Flag is neither value add nothing.
                        if (flag.Equals("业主"))
                        {
                            strTip = strTip + "(业主 " + cName + ")";
                        }
                        if (flag.Equals("租户"))
                        {
                            strTip = strTip + "(租户 " + cName + ")";
                        }
                    }
                }
            }
            return strTip;
        }
    }
}
