namespace WebRoot.StoreHouseManagementNew
{
    public partial class InventoryDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btn_Save2;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lbl_AssetCode;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio3;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio4;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio5;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton Radio6;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddRow;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSaveRow;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddDel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBatchInv;
    }
}
