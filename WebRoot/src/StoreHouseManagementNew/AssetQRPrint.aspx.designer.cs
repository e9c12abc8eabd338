namespace WebRoot.StoreHouseManagementNew
{
    public partial class AssetQRPrint
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
