namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Permanent_ResidenceFamilyMemberTM
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Obtelix.Web.Control.ObtelixComboBox HouseKind;

        protected global::System.Web.UI.HtmlControls.HtmlSelect IsCz;

        protected global::Obtelix.Web.Control.ObtelixComboBox HouseType;
    }
}
