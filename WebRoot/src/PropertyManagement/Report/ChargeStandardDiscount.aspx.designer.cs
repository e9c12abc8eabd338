namespace WebRoot.PropertyManagement.Report
{
    public partial class ChargeStandardDiscount
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox Precincts;
    }
}
