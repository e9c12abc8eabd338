/*
 * Backs a message-sending page: on first load it reads TermStudentIDs from the request and passes
 * them to BindStudent. The AJAX method SendMsg has TermStudent send the text and returns the
 * result code as escaped JSON.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManager.Training;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class StudentListSendMsg : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudentListSendMsg));

            if (!IsPostBack)
            {
                String ids = Request["TermStudentIDs"];
                this.BindStudent(ids);
            }
        }

        private void BindStudent(String ids)
        {

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public String SendMsg(String termStudentIDs, String phs, String msg,long userID)
        {
            // The client-supplied userID is overwritten with the session's UserID, so messages are
            // always recorded under the signed-in user.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            BelleRia.Base.ReturnCode code = new global::RegisterManager.Training.TermStudent().SendMsg(termStudentIDs, phs, msg, userID);
            return Microsoft.JScript.GlobalObject.escape(BelleRia.Base.PublicFunction.Code2Json(code));
        }
    }
}
