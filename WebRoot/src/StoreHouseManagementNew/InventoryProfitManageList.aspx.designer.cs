namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryProfitManageList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelBillOut;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.DropDownList dStoreHouseType;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyDeptId;
    }
}
