namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDetailSearch;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseTypeId;

        protected global::System.Web.UI.WebControls.DropDownList dStoreHouseType;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Label Label3;
    }
}
