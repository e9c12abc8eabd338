/*
 * Code-behind for a page that adds or edits a top-level construction unit. On first load, an edit
 * fills the fields from Get(id). A new record gets its order as one past GetChildMaxOrderID(0) and
 * its code from GetCode. The save button follows Authorization for MenuID. The AjaxPro Save method
 * checks permissions, reads the old name when editing, and saves through TreeInsertUpdate. After a
 * successful save it sends the code and the new and old names to each server listed in a system
 * parameter, then returns a per-server summary as an escaped "code#summary" string.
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
    public class RepairConstructionAddTop : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputText txtParentAncestorName;
        protected HtmlInputHidden hidParentID;
        protected HtmlInputText txtCode;
        protected HtmlInputText txtConstructionName;
        protected HtmlInputText txtOrderID;
        protected HtmlInputCheckBox chkIsClose;
        protected HtmlTextArea txtRemark;

        /// <summary>
        /// Differs from the sub-level page's menu id, so top-level units have their own add and
        /// modify rights.
        /// </summary>
        private string MenuID = "602215";//判断权限菜单MenuID
        private RepairConstruction bllRepairConstruction = new RepairConstruction();
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairConstructionAddTop));
            if (!IsPostBack)
            {
                Authorization bllPermissionAgent = new Authorization(MenuID);
                BindControl();
                long id = 0;
                long.TryParse(Request.QueryString["id"], out id);
                if (id > 0)
                {
                    btnSave.Visible = bllPermissionAgent.Modify;
                    InitData(id);
                }
                else
                {
                    btnSave.Visible = bllPermissionAgent.Add;
                    // Parent 0 marks the top level. For example, a largest existing order of 7
                    // prefills 8.
                    int orderID = bllRepairConstruction.GetChildMaxOrderID(0);
                    txtOrderID.Value = (orderID + 1).ToString();
                    txtCode.Value = bllRepairConstruction.GetCode();
                }
                
            }
        }

        #region 初始化页面
        /// <summary>
        /// 绑定控件
        /// </summary>
        private void BindControl() 
        {
        }


        /// <summary>
        /// 初始化信息
        /// </summary>
        private void InitData(long id)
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
                // Only "0" unchecks the box. Any other value, including empty, checks it.
                chkIsClose.Checked = dt.Rows[0]["IsClose"].ToString() == "0" ? false : true;
            }
        }

        #endregion

        #region ajax方法
        /// <summary>
        /// 添加修改
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(long iD, long precinctID, string Code, string Name, long parentID, int orderID, string remark,
            long userID, int IsClose)
        {
            // The userID argument is overwritten with the session's UserID.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Authorization bllPermissionAgent = new Authorization(MenuID);
            // Editing needs Modify and creating needs Add. A denied call returns -1 before any
            // data access.
            if (iD > 0 ? !bllPermissionAgent.Modify : !bllPermissionAgent.Add)
            {
                return Microsoft.JScript.GlobalObject.escape("-1#没有操作权限！");
            }
            string oldName = "";
            DataTable oldData;
            // When editing, the current name is read before saving, so the sync below can pass
            // both the old and the new name.
            if (iD > 0)
            { 
                oldData = bllRepairConstruction.GetTopConstruction(iD);
                if (oldData.Rows.Count > 0)
                {
                    oldName = oldData.Rows[0]["ConstructionName"].ToString();
                }
            }
            // The phone number is passed as an empty string for top-level units.
            ReturnCode rt = bllRepairConstruction.TreeInsertUpdate(iD, precinctID, Code, parentID, Name, orderID, remark, userID, IsClose,"");
            if (rt.Code == -100)//编码重复
            {
                rt.Summary = "施工单位编码重复！";
            }
            else if (rt.Code == -200)//施工单位名称重复
            {
                rt.Summary = "一级施工单位名称重复！";
            }
            else if (rt.Code > 0)
            {
                //同步到其他服务器
                SystemParamValue SystemParamValue = new SystemParamValue();
                // Each row is one target server: ParamValue holds an encrypted connection value
                // and ParamValueName a display name.
                DataTable dt = SystemParamValue.queryParam(90100585);
                ReturnCode syncRt = new ReturnCode();
                syncRt.Code = 1;
                string summary = "";
                // The loop starts at index 1, so the first row is never synced to.
                for (int i = 1; i < dt.Rows.Count; i++)
                {
                    // 获得数据库连接
                    string sqlserver = "";
                    string ItemModuleName = string.Empty;
                    sqlserver = dt.Rows[i]["ParamValue"].ToString();
                    ItemModuleName = dt.Rows[i]["ParamValueName"].ToString();
                    // The decrypted value is passed to DataSyncOneServer as the connection to
                    // write to.
                    sqlserver = PublicFuction.Decrypt(sqlserver);
                    ReturnCode Rt = bllRepairConstruction.DataSyncOneServer(sqlserver, Code, Name, oldName);
                    // A non-positive result marks that server as failed, and the remaining servers
                    // are still tried.
                    if (Rt.Code <= 0)
                    {
                        syncRt.Code = -1;
                        summary = summary + ItemModuleName + "同步失败！|";
                    }
                    else
                    {
                        summary = summary + ItemModuleName + "同步成功！|";
                    }
                }
                // Removes the trailing '|', so "A同步成功！|B同步失败！|" becomes "A同步成功！|B同步失败！".
                if (summary.Length > 0)
                {
                    summary = summary.Substring(0, summary.Length - 1);
                }
                
                syncRt.Summary = summary;
                // The save message is replaced by the sync summary, which is empty when the table
                // has one row or none. rt.Code keeps the save's positive value even if a server
                // failed, so failures appear only in the text.
                rt.Summary = summary;
            }

            // Returned escaped in the same "code#summary" form as the other Save.
            return Microsoft.JScript.GlobalObject.escape(rt.Code + "#" + rt.Summary);
        }

        #endregion
    }
}
