namespace WebRoot.OfficeManagement.ActivityManagement
{
    public partial class CompanyScoreSettingList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnQuery;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
    }
}
