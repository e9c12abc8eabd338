/*
 * Code-behind for a page that adds or edits one construction unit under a parent, using the
 * RepairConstruction service. On first load, the query-string id and ParentID choose the mode. In
 * edit mode, InitUpdate fills the fields from Get(id). In add mode, GetCode supplies a new code
 * and InitAdd fills the parent data. Button visibility follows Authorization for MenuID. Save and
 * Delete are AjaxPro methods called from the browser; each checks permissions again and returns a
 * "code#summary" string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ServiceLib.RepairManagement;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using Newtonsoft.Json;

namespace WebRoot.CrmManagement.RepairManagement
{
    public class RepairConstructionAdd : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnAdd;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnDelete;
        protected HtmlInputHidden hidPrecinctID;
        protected HtmlInputText txtPrecinctName;
        protected HtmlInputText txtParentAncestorName;
        protected HtmlInputHidden hidParentID;
        protected HtmlInputText txtCode;
        protected HtmlInputText txtConstructionName;
        protected HtmlInputText txtPhoneNum;
        protected HtmlInputText txtOrderID;
        protected HtmlInputCheckBox chkIsClose;
        protected HtmlTextArea txtRemark;

        /// <summary>
        /// Menu identifier given to Authorization both at page load and in each Ajax call, so the
        /// buttons shown and the server-side checks use the same rights.
        /// </summary>
        public string MenuID = "602220";//判断权限菜单MenuID
        /// <summary>
        /// Layer marker: 0 when no id is given, otherwise 1 or 2 from the record's layer. Any other
        /// layer value leaves the default of 2.
        /// </summary>
        public int Flag = 2;//默认二级
        private RepairConstruction bllRepairConstruction = new RepairConstruction();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postback or not, so the client proxies for Save and Delete
            // are always registered.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairConstructionAdd));
            if(!IsPostBack)
            {
                Authorization bllPermissionAgent = new Authorization(MenuID);
                long id = 0;
                long ParentID = 0;
                // TryParse leaves 0 when the parameter is missing or not a number, and 0 means add
                // mode below.
                long.TryParse(Request.QueryString["id"], out id);
                long.TryParse(Request.QueryString["ParentID"],out ParentID);

                // The lookup also runs for id 0. An empty result keeps layerID at 0.
                DataTable dt=bllRepairConstruction.GetConstructionLayerByID(id);
                int layerID = 0;
                if (dt.Rows.Count!=0)
                {
                    // The layer number is taken from the first column of the first row.
                    layerID = PublicFuction.CNullToInt(dt.Rows[0][0]);
                }


                if (id==0)
                {
                    Flag = 0;
                }
                else if (layerID ==1)
                {
                    Flag = 1;
                }
                else if (layerID == 2)
                {
                    Flag = 2;
                }

                if (id > 0)
                {
                    // In edit mode, Save and Delete follow the Modify right. InitUpdate runs
                    // afterwards and may hide them again for layer-1 records.
                    btnSave.Visible = btnDelete.Visible = bllPermissionAgent.Modify;
                    InitUpdate(id);
                }
                else
                {
                    btnSave.Value = "保存";
                    btnSave.Visible = bllPermissionAgent.Add;
                    btnDelete.Visible = false;
                    btnAdd.Visible = false;
                    // A new record gets a code from the service, which the user can still change
                    // before saving.
                    txtCode.Value = bllRepairConstruction.GetCode();
                    // InitAdd runs after the visibility assignments above, so if it hides btnSave,
                    // that wins.
                    InitAdd(ParentID);
                }
                
            }
        }

        #region 初始化页面
        /// <summary>        
        /// 初始化修改
        /// </summary>
        /// <param name="id">ID</param>
        private void InitUpdate(long id)
        {
            DataTable dt = bllRepairConstruction.Get(id);
            if (dt.Rows.Count > 0)
            {
                txtCode.Value = dt.Rows[0]["Code"].ToString();
                txtConstructionName.Value = dt.Rows[0]["ConstructionName"].ToString();
                txtOrderID.Value = dt.Rows[0]["OrderID"].ToString();
                txtRemark.Value = dt.Rows[0]["Remark"].ToString();
                hidParentID.Value = dt.Rows[0]["ParentID"].ToString();
                txtParentAncestorName.Value = dt.Rows[0]["ParentAncestorName"].ToString();
                // Only the exact string "0" unchecks the box. Any other value, including the empty
                // string from DBNull, checks it.
                chkIsClose.Checked = dt.Rows[0]["IsClose"].ToString() == "0" ? false : true;
                txtPrecinctName.Value = dt.Rows[0]["PrecinctName"].ToString();
                hidPrecinctID.Value = dt.Rows[0]["PrecinctID"].ToString();
                txtPhoneNum.Value = dt.Rows[0]["PhoneNum"].ToString();
               

                // Layer-1 records are shown read-only by hiding both buttons, whatever Modify
                // allowed earlier.
                if (dt.Rows[0]["LayerID"].ToString() == "1")//一级不能删，不能改
                {
                    btnSave.Visible = false;
                    btnDelete.Visible = false;
                }
            }
        }

        /// <summary>
        /// 初始化添加
        /// </summary>
        private void InitAdd(long parentID)
        {
            if (parentID > 0)//判断是否是二级
            {
                DataTable dt = bllRepairConstruction.Get(parentID);
                if (dt.Rows.Count > 0)
                {
                    hidParentID.Value = dt.Rows[0]["ID"].ToString();
                    txtParentAncestorName.Value = dt.Rows[0]["AncestorName"].ToString();
                    // The next order number is one past the parent's largest child order:
                    // ChildMaxOrderID 4 gives 5, and a null converts to 0, giving 1.
                    txtOrderID.Value = (PublicFuction.CNullToInt(dt.Rows[0]["ChildMaxOrderID"]) + 1).ToString();
                }
            }
            else
            {
                // Without a positive parent id, the save button is hidden on this page.
                btnSave.Visible = false;
                // The order is still prefilled, using the same non-positive parentID as the key.
                int orderID = bllRepairConstruction.GetChildMaxOrderID(parentID);
                txtOrderID.Value = (orderID + 1).ToString();
            }

        }

        #endregion

        #region ajax方法

        /// <summary>
        /// 添加修改
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(long iD, long precinctID, string Code, string className, long parentID, int orderID, string remark,
            long userID, int IsClose, string PhoneNum) 
        {
            // The client's userID argument is replaced by the session's UserID, so the passed
            // value is ignored.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Authorization bllPermissionAgent = new Authorization(MenuID);
            // Editing (iD > 0) needs Modify and creating needs Add. A denied call returns -1
            // without touching data.
            if (iD > 0 ? !bllPermissionAgent.Modify : !bllPermissionAgent.Add)
            {
                return Microsoft.JScript.GlobalObject.escape("-1#没有操作权限！");
            }
           // The argument order here puts parentID before the name, unlike Save's own signature.
           ReturnCode rt= bllRepairConstruction.TreeInsertUpdate(iD, precinctID, Code, parentID, className, orderID, remark, userID, IsClose, PhoneNum);
            // Codes -100 (duplicate code) and -200 (duplicate first-level name) get readable
            // messages. Other codes keep the service's summary.
            if (rt.Code == -100)
            {
                rt.Summary = "施工单位编码重复！";
            }
            if (rt.Code == -200)
            {
                rt.Summary = "一级施工单位名称重复！";
            }
            // Code and summary are joined with '#' and passed through JScript escape. For example,
            // code -100 gives the escaped form of "-100#施工单位编码重复！".
            return Microsoft.JScript.GlobalObject.escape(rt.Code + "#" + rt.Summary);
        }
        

        /// <summary>
        /// 删除
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Delete(long id) 
        {
            // Deletion is guarded by the Modify right; there is no separate delete right.
            if (!new Authorization(MenuID).Modify)
            {
                return "-1#没有操作权限！";
            }
            ReturnCode rt = bllRepairConstruction.Delete(id);
            // Any negative code is reported as the unit being used by repair orders, replacing the
            // service's summary.
            if (rt.Code < 0)
            { rt.Summary ="施工单位已被维保修单选择";
            }
            // Unlike Save, this string is returned without escaping.
            return rt.Code + "#" + rt.Summary;
        }
        #endregion

       
    }
}
