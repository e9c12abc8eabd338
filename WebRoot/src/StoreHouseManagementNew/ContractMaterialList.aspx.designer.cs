namespace WebRoot.StoreHouseManagementNew
{
    public partial class ContractMaterialList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcelOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Excel;
        protected global::System.Web.UI.WebControls.Label lbl_ContractCode;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DepartmentName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDepartmentID;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
    }
}
