namespace WebRoot.StoreHouseManagementNew.Report
{
    public partial class MaterialInventoryDetail
    {
        protected global::Obtelix.Web.Control.ObtelixComboBox Precincts;

        protected global::System.Web.UI.WebControls.CheckBoxList StoreHouseType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText StartDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputText EndDate;
    }
}
