namespace WebRoot.PropertyManagement.Report
{
    public partial class ChargeDevelopReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::System.Web.UI.HtmlControls.HtmlSelect GiveType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
