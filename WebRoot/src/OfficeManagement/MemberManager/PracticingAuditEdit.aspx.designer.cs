namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class PracticingAuditEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PractID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Type;

        protected global::System.Web.UI.WebControls.DropDownList InfoType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText InfoDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText InfoName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText InfoCompanyName;

        protected global::System.Web.UI.WebControls.Label InfoReamrk;

        protected global::System.Web.UI.WebControls.Label InfoMobile;

        protected global::System.Web.UI.WebControls.RadioButtonList Status;

        protected global::System.Web.UI.WebControls.TextBox Remark;
    }
}
