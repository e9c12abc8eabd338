/*
 * Backs a page that rejects practitioner records. On load it registers the class for AjaxPro calls
 * and reads the ID query value. The Reject Ajax method checks read permission for the list's menu,
 * sets the given ids to the Back status through Audit with the session user and reason, and
 * returns the result as escaped JSON.
 */
using RegisterManager.Activity;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.PractitionersInfo
{
    public partial class WebResourcePractitionersInfoReject : BasePage
    {
        protected string TreatmentLinkDisplay = "none";
        protected string ID = "";
        protected string BusinessID = "";
        private string MenuID = "107515";//驳回由上报列表（WebResourcePractitionersInfoList）打开，按列表的菜单判断权限
        WebResourcePractitionersInfo bllWebResourcePractitionersInfo = new WebResourcePractitionersInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without this registration, client script cannot call Reject.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebResourcePractitionersInfoReject));
            ID = BelleRia.Base.PublicFuction.CNullToStr(Request["ID"]);
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Reject(string ids, long userID,string checkerReason)
        {
            // The client-supplied userID is replaced by the session value.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            if (!new BelleRia.Base.Authorization(MenuID).Read)
            {
                throw new UnauthorizedAccessException();
            }

            BelleRia.Base.ReturnCode returnCode = bllWebResourcePractitionersInfo.Audit(ids, (byte)global::RegisterManager.Activity.WebResourcePractitionersInfoEntity.EnumStatus.Back, userID, checkerReason);
            // The client must unescape the text before parsing the JSON.
            return Microsoft.JScript.GlobalObject.escape(Newtonsoft.Json.JsonConvert.SerializeObject(returnCode));
        }
    }
}
