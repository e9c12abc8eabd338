namespace WebRoot.StoreHouseManagementNew
{
    public partial class UnBuyMaterialInUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.PlaceHolder dataHolder;
    }
}
