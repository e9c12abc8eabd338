namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_CalcChargeTemp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox Precincts;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
