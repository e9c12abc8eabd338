namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Permanent_ResidenceFamilyMember
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox HouseKind;

        protected global::System.Web.UI.HtmlControls.HtmlSelect IsCz;

        protected global::Newsee.Web.Control.NewseeComboBox HouseType;
    }
}
