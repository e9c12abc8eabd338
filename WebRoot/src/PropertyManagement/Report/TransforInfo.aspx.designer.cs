namespace WebRoot.PropertyManagement.Report
{
    public partial class TransforInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Obtelix.Web.Control.ObtelixComboBox HouseKind;

        protected global::Obtelix.Web.Control.ObtelixComboBox Precincts;

        protected global::System.Web.UI.HtmlControls.HtmlInputText BeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
