namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class CheckOperate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnFInfoPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnFInfoNotPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnFProPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnFProNotPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTFPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTFNotPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTLPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTLNotPass;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblCompanyName;
        protected global::System.Web.UI.WebControls.Label lblCreateDate;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCheckerDate;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtAuditRemark;
    }
}
