namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class WebResourceActivityAdd_Garveria
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNoPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPassEnd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNoPassEnd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCancelEnd;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblMemberName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCreateDate;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtstatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCheckerDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCheckerUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCheckerUserID;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtAuditRemark;
    }
}
