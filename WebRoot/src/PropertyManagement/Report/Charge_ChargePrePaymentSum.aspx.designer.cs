namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_ChargePrePaymentSum
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox ChargeItemID;

        protected global::Newsee.Web.Control.NewseeComboBox Precincts;

        protected global::Newsee.Web.Control.NewseeComboBox PreSettingID;
    }
}
