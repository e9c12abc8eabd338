namespace WebRoot.OfficeManagement.ActivityManagement
{
    public partial class CompanyScoreSettingAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.TextBox BasicInfoColumn;
        protected global::System.Web.UI.WebControls.TextBox BasicInfoColumnName;
        protected global::System.Web.UI.WebControls.TextBox ScoreRule;
    }
}
