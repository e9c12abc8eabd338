namespace WebRoot.StoreHouseManagement
{
    public partial class MoveStoreHouseBillEnterpriseList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelBillOut;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.WebControls.Label lbl_BillNo;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lbl_CheckStatus;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InCompanyId;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyBuyDate;
        protected global::System.Web.UI.WebControls.Label lbl_MoveArea;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton MoveArea_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton MoveArea_0;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InPrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InHouseId;
    }
}
