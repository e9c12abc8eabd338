namespace WebRoot.StoreHouseManagementNew
{
    public partial class StockQueryList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.WebControls.Label lbl_Brand;
        protected global::System.Web.UI.WebControls.Label lbl_Model;
        protected global::System.Web.UI.WebControls.Label lbl_MaterialType;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lbl_AssetCode;
        protected global::System.Web.UI.WebControls.Label lbl_NCCode;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_Spec;
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseID;
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseTypeId;
        protected global::System.Web.UI.WebControls.DropDownList dStoreHouseType;
        protected global::System.Web.UI.WebControls.Label lbl_InOutStockDate;
    }
}
