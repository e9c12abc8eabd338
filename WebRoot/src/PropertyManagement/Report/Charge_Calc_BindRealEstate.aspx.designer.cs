namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Calc_BindRealEstate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::Newsee.Web.Control.NewseeComboBox Precincts;

        protected global::System.Web.UI.HtmlControls.HtmlInputText ShouldBeginDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText ShouldEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txt_CustomerName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
