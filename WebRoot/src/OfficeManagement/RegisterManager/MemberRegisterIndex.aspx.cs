/*
 * Serves a member-registration list page. On first load it fills the page with checkbox markup and
 * a class-category drop-down. After that the browser calls the AjaxPro methods below to fetch grid
 * pages, delete a record, load class checkboxes for the chosen class types, send a message and
 * count the messages sent. Grid and GetTrainingClass both narrow their queries to the session's
 * DepartmentID when the session user holds the role named in their role query. Grid returns an
 * escaped XML fragment whose Action links call client Grid functions by record ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using BPM.Client;
using System.Security.Cryptography;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;
using System.Web.Configuration;
using RegisterManager.Training;
using RegisterManagerLib;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterIndex : BasePage
    {
        /// <summary>
        /// Default menu for authorization. Page_Load replaces it only with a query-string MenuID
        /// that exists in System_Menu and whose URL points at this page.
        /// </summary>
        private string MenuID = "106015";
        /// <summary>
        /// Used by GetTrainingClass to run the class query. A new one is created for each page
        /// instance.
        /// </summary>
        RegisterManagerLib.TrainingClass bllTrainClass = new TrainingClass();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class with AjaxPro so the client can call the AjaxMethod members. It
            // runs on every request, postbacks included.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberRegisterIndex));
            if (!string.IsNullOrEmpty(Request.QueryString["MenuID"]))
            {
                //只取打开本页的菜单
                ParameterList menuParas = new ParameterList();
                menuParas.addParameter("@MenuID", SqlDbType.VarChar, 50, Request.QueryString["MenuID"]);
                DataTable dtMenu = new DataTable();
                // The URL filter stops a query-string menu ID from switching authorization to a
                // menu that belongs to another page. When no row matches, MenuID keeps its
                // default.
                BelleRia.DataSource.Query("select MenuID from System_Menu WITH(NOLOCK) where MenuID=@MenuID and URL like '%MemberRegisterIndex.aspx%'", menuParas, dtMenu);
                if (dtMenu.Rows.Count > 0)
                    MenuID = Request.QueryString["MenuID"];
            }
            // Built only after the menu check, so it receives either the checked query-string ID
            // or the default.
            BelleRia.Base.Authorization _Authorization = new Authorization(MenuID);
            if (!Page.IsPostBack)
            {
                // A check value of -1 leaves every box unchecked unless some parameter value ID is
                // literally "-1". An empty disabled string leaves the boxes enabled.
                litBookWay.Text = GetReceiveBookWay("-1", "");
                litTrainingClassType.Text = GetTrainingClassType("-1", "");
                BindCate();
            }
        }
        private void BindCate()
        {
            Category bllCategory = new Category();
            DataTable dt = bllCategory.GetAllCategory();
            sltTrainingCate.DataSource = dt;
            sltTrainingCate.DataTextField = "TrainingName";
            sltTrainingCate.DataValueField = "ID";
            sltTrainingCate.DataBind();
            // The placeholder is inserted after DataBind because binding clears the existing
            // items. Its value 0 tells it apart from the bound IDs.
            sltTrainingCate.Items.Insert(0, new ListItem("——请诜择班别——", "0"));
        }

        /// <summary>
        /// 获取会员报名列表
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            #region 数据权限过滤
            // Counts the session user's rows for the named role. Only a count of exactly 1 adds
            // the department filter below.
            string sqlRoleUser = @"select count(1) from System_RoleUser a
                        left join System_Roles b on a.roleid = b.id
                        where b.rolename = '合作开班单位' and a.userid = "+Session["UserID"];
            DataTable dtRoleUser = new DataTable();
            DataSource.Query(sqlRoleUser, null, dtRoleUser);
            #endregion


            StringBuilder strXML = new StringBuilder();
            int RecordCount = 0;
            // Condition comes from the client and goes through FormatCondition before this method
            // appends its own clause.
            Condition = BelleRia.PublicFrame.FormatCondition(Condition);
            // A count query returns one row, so Rows[0] exists here.
            if (dtRoleUser.Rows[0][0].ToString() == "1")
            {
                Condition = Condition + "  and m.ViewDept=" + Session["DepartmentID"];
            }

            // GetByQuery takes a zero-based page index, hence CurrentPage - 1. RecordCount comes
            // back as the total that the grid header uses for paging.
            DataTable dt = new MemberRegister().GetByQuery(CurrentPage - 1, PageSize, Condition, "A.ID desc", out RecordCount);
            BelleRia.Grid mygrid = new BelleRia.Grid(PageSize, CurrentPage, RecordCount);

            strXML.Append(mygrid.GridHead);
            //Begin row  
            for (int i = 0; i < dt.Rows.Count; i++)
            {
             
                strXML.Append("<Item>");
                strXML.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // GetProperty adds value and resourceId attributes, so the client can read which
                // records are selected.
                strXML.Append("<input type='checkbox' ID=\"CID\" name=\"CID\" " + GetProperty(dt.Rows[i]) + " />");
                strXML.Append("\n]]></ID>");
                strXML.Append("<ID CLASS=\"Col0\"><![CDATA[\n");
                // Numbers rows continuously across pages. With PageSize 20 on page 3, the first
                // row shows 1 + 20 × 2 = 41.
                strXML.Append((i + 1 + PageSize * (CurrentPage - 1)).ToString());
                strXML.Append("\n]]></ID>");
                strXML.Append("<RegisterID ><![CDATA[\n");//RegisterID
                strXML.Append(dt.Rows[i]["RegisterID"].ToString());
                strXML.Append("\n]]></RegisterID>");
                strXML.Append("<MemberName><![CDATA[\n");//报名人
                strXML.Append(dt.Rows[i]["MemberName"].ToString());
                strXML.Append("\n]]></MemberName>");
                strXML.Append("<WorkCompany><![CDATA[\n");//公司名称
                strXML.Append(dt.Rows[i]["WorkCompany"].ToString());
                strXML.Append("\n]]></WorkCompany>");
                strXML.Append("<Content ><![CDATA[\n");//报名班级
                strXML.Append(dt.Rows[i]["Content"].ToString());
                strXML.Append("\n]]></Content>");
                strXML.Append("<StatusName CLASS=\"ColC\"><![CDATA[\n");//状态
                strXML.Append(dt.Rows[i]["StatusName"].ToString());
                strXML.Append("\n]]></StatusName>");
                strXML.Append("<RegisterDate ><![CDATA[\n");//报名日期
                strXML.Append(BelleRia.Base.PublicFuction.CNullToDate(dt.Rows[i]["RegisterDate"].ToString(), "yy-MM-dd HH:mm"));
                strXML.Append("\n]]></RegisterDate>");
                strXML.Append("<ShouldBalance CLASS=\"ColC\"><![CDATA[\n");//应付金额
                strXML.Append(dt.Rows[i]["ShouldBalance"].ToString());
                strXML.Append("\n]]></ShouldBalance>");
                strXML.Append("<ActuralBalance CLASS=\"ColC\"><![CDATA[\n");//实际付款
                strXML.Append(dt.Rows[i]["ActuralBalance"].ToString());
                strXML.Append("\n]]></ActuralBalance>");
                strXML.Append("<BuyBookName CLASS=\"ColC\"><![CDATA[\n");//领取资料
                strXML.Append(dt.Rows[i]["BuyBookName"].ToString());
                strXML.Append("\n]]></BuyBookName>");
                strXML.Append("<BillHead CLASS=\"ColC\"><![CDATA[\n");//发票抬头
                // A database null arrives as DBNull, whose ToString() is empty, so the cell
                // renders blank either way.
                strXML.Append(dt.Rows[i]["BillHead"] == null ? "" : dt.Rows[i]["BillHead"].ToString());
                strXML.Append("\n]]></BillHead>");
                strXML.Append("<Remark ><![CDATA[\n");//备注
                strXML.Append(dt.Rows[i]["Remark"] == null ? "" : dt.Rows[i]["Remark"].ToString());
                strXML.Append("\n]]></Remark>");
                strXML.Append("<Action CLASS=\"ColC\"><![CDATA[\n");//操作
                string deletestr= "";
                // For RegType 1, 5 or 6 the audit and edit links call the _norsalix variant of
                // Grid.Audit. Those types also get the payment links and the status-3 view link
                // below.
                if (RegType == 1 || RegType == 6 || RegType == 5)
                {
                    deletestr = "_norsalix";
                }
                // Status 1 offers only the audit link. A status other than 1 or 3 offers edit,
                // plus the payment links for the types above. Status 3 offers view, but only for
                // those types.
                if (dt.Rows[i]["Status"].ToString() == "1")
                {
                    strXML.Append("<a href=\"javascript:Grid.Audit"+ deletestr + "(" + dt.Rows[i]["ID"].ToString() + ");\" >审核</a>");
                }
                else
                {
                    if (dt.Rows[i]["Status"].ToString() != "3")
                    {
                        if (RegType == 1 || RegType == 6 || RegType == 5)
                        {
                            strXML.Append("<a href=\"javascript:Grid.Pay(" + dt.Rows[i]["ID"].ToString() + ");\" >缴款</a>");
                            strXML.Append("<a href=\"javascript:Grid.PayDetail(" + dt.Rows[i]["ID"].ToString() + ");\" >缴款明细</a>");
                        }
                        strXML.Append("<a href=\"javascript:Grid.Audit"+ deletestr + "(" + dt.Rows[i]["ID"].ToString() + ");\" >修改</a>");
                    }
                    else
                    {
                        if (RegType == 1 || RegType == 6 || RegType == 5)
                        {
                            strXML.Append("<a href=\"javascript:Grid.Audit"+ deletestr + "(" + dt.Rows[i]["ID"].ToString() + ");\" >查看</a>");
                        }
                    }
                }
                // Status 3 records also get an express-delivery link. The literal 11 and the
                // member ID are passed to the client unchanged.
                if (dt.Rows[i]["Status"].ToString() == "3")
                {
                    strXML.Append("<a href=\"javascript:Grid.GoExpressRecor(" + dt.Rows[i]["ID"].ToString() + ",11," + dt.Rows[i]["MemberID"].ToString() + ");\" >快递</a>");
                }
                strXML.Append("<a href=\"javascript:Grid.Detail(" + dt.Rows[i]["ID"].ToString() + ");\" >报名信息</a>");
                // Both branches call Grid.SendMsg. AuditMsgCount only decides the label: first
                // send when it is 0, send again otherwise.
                if (dt.Rows[i]["AuditMsgCount"].ToString() == "0")
                {
                    strXML.Append("<a href=\"javascript:Grid.SendMsg(" + dt.Rows[i]["ID"].ToString() + ");\" >发送短信</a>");
                }
                else
                {
                    strXML.Append("<a href=\"javascript:Grid.SendMsg(" + dt.Rows[i]["ID"].ToString() + ");\" >再次发送</a>");
                }
                // Status 3 records get no delete link.
                if (dt.Rows[i]["Status"].ToString() != "3")
                {
                 strXML.Append("<a href=\"javascript:Grid.Delete(" + dt.Rows[i]["ID"].ToString() + ");\" >删除</a>");
                }
                strXML.Append("\n]]></Action>");
                strXML.Append("</Item>");
            }
            strXML.Append("</TABLE>");

            // escape percent-encodes the XML before it goes back through Ajax, so the client has
            // to unescape it before parsing.
            return Microsoft.JScript.GlobalObject.escape(strXML.ToString());
        }

        private string GetProperty(DataRow dr)
        {
            // Builds the checkbox attributes from the row's ID and resourceId. Both columns must
            // be in the GetByQuery result, or the indexer throws.
            return " value='" + dr["ID"] + "' resourceId='" + dr["resourceId"] + "' style=\"border:0:padding:0;background:null;\" "; ;
        }

        /// <summary>
        /// 单记录删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(string id)
        {
            // long.Parse throws on an empty or non-numeric id, so the Ajax call fails instead of
            // returning a code.
            long ID = long.Parse(id);
            ReturnCode rCode = new MemberRegister().Delete(ID);
            // Joins code and summary with #, so the client splits on the first # to separate them.
            return Microsoft.JScript.GlobalObject.escape(rCode.Code + "#" + rCode.Summary);
        }

        /// <summary>
        /// 根据多个培训班类别ID，获取班级的选择项目
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GetTrainingClass(string TrainingClassType)
        {
            // Passing a space as isChecked leaves every generated class checkbox unchecked. The
            // markup is escaped the same way as the grid output.
            return Microsoft.JScript.GlobalObject.escape(GetTrainingClass(TrainingClassType, " "));
        }

        /// <summary>
        /// 获取领取资料复选框
        /// </summary>
        /// <param name="checkValue"></param>
        /// <param name="disabled">是否禁用</param>
        /// <returns></returns>
        private string GetReceiveBookWay(string checkValue, string disabled)
        {
            StringBuilder sbStr = new StringBuilder();
            DataTable dtTemp = new SystemParamValue().queryParam(10601501);
            string checkStr = "";
            // Each parameter row becomes one checkbox and label pair. ParamValueID serves as both
            // the id suffix and the value.
            foreach (DataRow dr in dtTemp.Rows)
            {
                // Plain string equality decides the checked box, so "01" would not match a value
                // ID of "1".
                checkStr = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sbStr.AppendLine("<input type=\"checkbox\" id=\"ckbReceiveBookWay_" + dr["ParamValueID"].ToString() + "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"ckbReceiveBookWay\" " + checkStr + " >");
                sbStr.AppendLine("<label for=\"ckbReceiveBookWay_" + dr["ParamValueID"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
            }
            return sbStr.ToString();
        }
        /// <summary>
        /// 获取领取发票方式
        /// </summary>
        /// <param name="checkValue"></param>
        /// <param name="disabled">是否禁用</param>
        /// <returns></returns>
        private string GetReceiveReceiptWay(string checkValue, string disabled)
        {
            StringBuilder sbStr = new StringBuilder();
            // Same layout as GetReceiveBookWay, but reads its own parameter group and uses
            // ckbReceiveReceiptWay ids and names.
            DataTable dtTemp = new SystemParamValue().queryParam(10601502);
            string checkStr = "";
            foreach (DataRow dr in dtTemp.Rows)
            {
                checkStr = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sbStr.AppendLine("<input type=\"checkbox\" id=\"ckbReceiveReceiptWay_" + dr["ParamValueID"].ToString() + "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + " name=\"ckbReceiveReceiptWay\" " + checkStr + " >");
                sbStr.AppendLine("<label for=\"ckbReceiveReceiptWay_" + dr["ParamValueID"].ToString() + "\">" + dr["ParamValueName"].ToString() + "</label>");
            }
            return sbStr.ToString();
        }

        /// <summary>
        /// 获取培训班类型复选框
        /// </summary>
        /// <param name="checkValue"></param>
        /// <param name="disabled">是否禁用</param>
        /// <returns></returns>
        private string GetTrainingClassType(string checkValue, string disabled)
        {
            StringBuilder sbStr = new StringBuilder();
            DataTable dtTemp = new SystemParamValue().queryParam(10604534);
            // Every type checkbox calls Grid.SetTrainClass when clicked.
            string clientEvent = " onclick='Grid.SetTrainClass()' ";
            string checkStr = "";
            foreach (DataRow dr in dtTemp.Rows)
            {
                checkStr = dr["ParamValueID"].ToString() == checkValue ? "checked=\"checked\"" : "";
                sbStr.AppendLine("<input type=\"checkbox\" id=\"ckbTrainingClassType_" + dr["ParamValueID"].ToString() +
                    "\" value='" + dr["ParamValueID"].ToString() + "' class=\"Null\"" + disabled + clientEvent +
                    " name=\"ckbTrainingClassType\" " + checkStr + " >");
                sbStr.AppendLine("<label for=\"ckbTrainingClassType_" + dr["ParamValueID"].ToString() + "\">" +
                    dr["ParamValueName"].ToString() + "</label>");
            }
            return sbStr.ToString();
        }

        /// <summary>
        /// 获取培训班复选框
        /// </summary>
        /// <param name="TrainingClassType"></param>
        /// <param name="isChecked">用于标记是否处于选中状态</param>
        /// <returns></returns>
        private string GetTrainingClass(string TrainingClassType, string isChecked)
        {
            StringBuilder sbStr = new StringBuilder();

            List<string> typeIds = new List<string>();
            // Parses the comma-separated type list entry by entry, dropping blank and non-numeric
            // entries. For example, "3, x,,5" yields 3 and 5, and a null list yields nothing.
            foreach (string typeId in (TrainingClassType ?? "").Split(','))
            {
                long typeValue;
                if (long.TryParse(typeId.Trim(), out typeValue))
                {
                    // Only numbers re-formatted by long.ToString reach the IN clause built below.
                    typeIds.Add(typeValue.ToString());
                }
            }
            if (typeIds.Count == 0)
            {
                // With no valid type ID, the method returns an empty string without running any
                // query.
                return sbStr.ToString();
            }
            string strconditon = " and a.TrainingClassType in (" + string.Join(",", typeIds.ToArray()) + ")";

            #region 数据权限过滤
            string sqlRoleUser = @"select count(1) from System_RoleUser a
                        left join System_Roles b on a.roleid = b.id
                        where b.rolename = '合作开班单位' and a.userid = " + Session["UserID"];
            DataTable dtRoleUser = new DataTable();
            DataSource.Query(sqlRoleUser, null, dtRoleUser);
            // Same role check as in Grid, but here the filter goes through the A3.ViewDept column
            // of the class query.
            if (dtRoleUser.Rows[0][0].ToString() == "1")
            {
                strconditon = strconditon + "  and A3.ViewDept=" + Session["DepartmentID"];
            }
            #endregion

            DataTable dtTemp = bllTrainClass.Query(strconditon);
            foreach (DataRow dr in dtTemp.Rows)
            {
                // isChecked is inserted into the tag as given. A space leaves the boxes unchecked,
                // while checked="checked" would tick all of them.
                sbStr.AppendLine("<input type=\"checkbox\" id=\"ckbTrainingClass_" + dr["ID"].ToString() + "\" value='" + dr["ID"].ToString() + "' class=\"Null\" name=\"ckbTrainingClass\" " + isChecked + " >");
                sbStr.AppendLine("<label for=\"ckbTrainingClass_" + dr["ID"].ToString() + "\">" + dr["TrainingClassName"].ToString() + "</label>");
            }
            return sbStr.ToString();
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SendMsg(long memberRegisterID)
        {
            ParameterList pList = new ParameterList();
            // Added first so that getParameter(0) below reads back the text the procedure puts in
            // it.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, memberRegisterID);

            ReturnCode rCode = DataSource.RunProc("Register_MemberRegister_AuditSendMsg", pList);
            // For codes up to 9010 the summary is replaced by the @ErrMsg text. Higher codes keep
            // the summary that RunProc returned.
            if (rCode.Code <= 9010)
            {
                rCode.Summary = pList.getParameter(0).Value.ToString();
            }
            return PublicFunction.Code2Json(rCode);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public long GetMsgCount(long memberRegisterID)
        {
            int count = 0;
            // Counts the message rows linked to this registration.
            string Sql = "select Count(*) from CRM_MessageSend where MemberRegisterID=" + memberRegisterID;
            DataTable dtTemp = new DataTable();
            DataSource.Query(Sql, null, dtTemp);
            // Falls back to 0 when no row comes back. The int count is widened to the long return
            // type.
            if (dtTemp.Rows.Count > 0)
            {
                count = PublicFuction.CNullToInt(dtTemp.Rows[0][0]);
            }
            return count;
        }

    }
}
