namespace WebRoot.StoreHouseManagement
{
    public partial class MaterialStoreHouseBillEnterpriseList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelBillOut;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.WebControls.Label lbl_BillNo;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lbl_CheckStatus;
        protected global::System.Web.UI.WebControls.Label lbl_BusType;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyBuyDate;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
    }
}
