namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class HouseForSelect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.WebControls.PlaceHolder jsHolder;
    }
}
