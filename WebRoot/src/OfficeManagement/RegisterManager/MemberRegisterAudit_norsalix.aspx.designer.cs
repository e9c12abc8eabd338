namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class MemberRegisterAudit_norsalix
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnNoPass;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnClose;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblContent;
        protected global::System.Web.UI.WebControls.FormView fvMember;
        protected global::System.Web.UI.WebControls.FormView fvMemberC;
        protected global::System.Web.UI.WebControls.Literal litAuditInfo;
        protected global::System.Web.UI.WebControls.Literal litAgency;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtRegisterID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContactMobile;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CerMailAddr;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemarkForAdmin;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow hotelInfo;
    }
}
