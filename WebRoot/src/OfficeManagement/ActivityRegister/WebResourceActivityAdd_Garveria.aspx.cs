/*
 * Shows one activity registration for audit and records reviewer decisions. On first load, the
 * query id loads the entity; a query type of "2" shows final-review data and hides the first-stage
 * buttons, any other type does the reverse. The page also sets isEnd and TypeID for use by the
 * markup. Save and CancelAudit are client-callable: Save deserializes JSON and routes by status to
 * first-stage or final-stage audit, and CancelAudit takes an "id-status" string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;
using RegisterManager.Activity;
using Newtonsoft.Json;

namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class WebResourceActivityAdd_Garveria : BasePage
    {
        WebResourceActivity bllWebResourceActivity = new WebResourceActivity();
        /// <summary>
        /// Filled from GetHurl on the first request only.
        /// </summary>
        protected string Hurl = "";
        /// <summary>
        /// 是否是结束
        /// </summary>
        protected string isEnd = "1===2";
        protected int TypeID = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebResourceActivityAdd_Garveria));

            // Loading only on the first request keeps postbacks from overwriting the form.
            if (!IsPostBack)
            {
                if (Hurl == "") Hurl = bllWebResourceActivity.GetHurl();

                BindControl();
                long id = 0;
                long.TryParse(Request.QueryString["id"], out id);
                if (id > 0)
                {
                    InitData(id);
                }
                else
                {

                }
            }
        }

        private void BindControl()
        {
           
        }

        private void InitData(long id)
        {
            // A value of "2" selects the final-review view; anything else, including no value,
            // shows the first-stage view.
            string type = PublicFuction.CNullToStr(Request.QueryString["type"]);//申报类型
            WebResourceActivityEntity entity = bllWebResourceActivity.GetEntity(id);
            this.txtstatus.Value = entity.status.ToString();
            this.txtCreateDate.Value = PublicFuction.CNullToDate(entity.CreateDate, "yyyy-MM-dd");
            if (type != "2")
            {
                this.hidCheckerUserID.Value = entity.CheckerUserID.ToString();
                this.txtCheckerUserName.Value = entity.CheckerUserName.ToString();
                this.txtCheckerDate.Value = PublicFuction.CNullToDate(entity.CheckerDate, "yyyy-MM-dd");
                txtAuditRemark.Value = PublicFuction.CNullToStr(entity.AuditRemark);             
                // First-stage view hides the final-review buttons.
                btnNoPassEnd.Visible = false;
                btnPassEnd.Visible = false;
                btnCancelEnd.Visible = false;
            }
            else
            {
                this.hidCheckerUserID.Value = PublicFuction.CNullToStr(entity.EndCheckerUserID);
                this.txtCheckerUserName.Value = PublicFuction.CNullToStr(entity.EndCheckerUserName);
                this.txtCheckerDate.Value = PublicFuction.CNullToDate(entity.EndCheckerDate, "yyyy-MM-dd");
                txtAuditRemark.Value = PublicFuction.CNullToStr(entity.EndAuditRemark);      
                btnPass.Visible = false;
                btnNoPass.Visible = false;
                btnCancel.Visible = false;

                // Switches the default "1===2" text to "1===1" when the final-review view is
                // shown.
                isEnd = "1===1";
            }

            this.lblMemberName.Text = entity.MemberName;
            this.lblTitle.Text = entity.ResourceTitle;
            // Status text comes from the static helper on the list page.
            this.lblStatus.Text = WebResourceActivityList_Garveria.GetStatusName(entity.status);
            TypeID = entity.TypeID;


        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Save(string saveJson)
        {
            long id = 0;
            ReturnCode resultInfo = new ReturnCode();
            WebResourceActivityEntity entity = JsonConvert.DeserializeObject<WebResourceActivityEntity>(saveJson);
            // The checker is always the session user, whatever the JSON contained.
            entity.CheckerUserID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            // An ID of zero or less skips all work and returns a fresh ReturnCode.
            if (entity.ID > 0)
            {//找到 

                // Status below 5, e.g. 3, goes to the first-stage Audit; 5 and above go to
                // AuditEnd.
                if (entity.status < 5)
                {//审核
                    resultInfo = bllWebResourceActivity.Audit(entity.ID.ToString(), (int)entity.status, entity.AuditRemark, entity.CheckerUserID);
                }
                else
                {//终审审核
                    resultInfo = bllWebResourceActivity.AuditEnd(entity.ID.ToString(), (int)entity.status, entity.AuditRemark, entity.CheckerUserID);
                    if (entity.status == 5)
                    {//终审修改
                        // Company 27 updates through AuditRalvarioInfo, every other company
                        // through AuditMemberInfo; neither result is included in the returned
                        // value.
                        if (CompanyID == 27)
                        {
                            bllWebResourceActivity.AuditRalvarioInfo(entity.ID.ToString());
                        }
                        else {
                            bllWebResourceActivity.AuditMemberInfo(entity.ID.ToString());
                        }                       
                    }
                }

            }

            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(resultInfo));
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string CancelAudit(string saveJson)
        {
            ReturnCode resultInfo = new ReturnCode();

            // Expects "id-status", e.g. "15-2" gives id 15 and status 2; any other number of parts
            // returns a fresh ReturnCode without calling CancelAudit.
            string[] arrJson = saveJson.Split('-');
            if (arrJson != null && arrJson.Length == 2)
            {
                int id = PublicFuction.CNullToInt(arrJson[0]);
                int status = PublicFuction.CNullToInt(arrJson[1]);
                resultInfo = bllWebResourceActivity.CancelAudit(id, status);
            }
            
            return Microsoft.JScript.GlobalObject.escape(JsonConvert.SerializeObject(resultInfo));
        }
    }
}
