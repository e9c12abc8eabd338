namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class ActivityAdd_bellato
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtYear;
        protected global::System.Web.UI.WebControls.Literal litClassType;
        protected global::System.Web.UI.WebControls.Literal litMemberType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtKeywords;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPublicDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtLimitDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Content;
        protected global::FredCK.FCKeditorV2.FCKeditor txtContent;
    }
}
