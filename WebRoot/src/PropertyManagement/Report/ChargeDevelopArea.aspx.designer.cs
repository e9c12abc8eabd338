namespace WebRoot.PropertyManagement.Report
{
    public partial class ChargeDevelopArea
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox Precincts;

        protected global::System.Web.UI.HtmlControls.HtmlSelect GiveType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
