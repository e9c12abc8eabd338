namespace WebRoot.StoreHouseManagementNew
{
    public partial class ContractMaterialDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Label lbl_ContractCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContractCode;
        protected global::System.Web.UI.WebControls.Label lbl_ContractBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContractBeginDate;
        protected global::System.Web.UI.WebControls.Label lbl_ContractEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ContractEndDate;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DepartmentName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDepartmentID;
        protected global::System.Web.UI.WebControls.Label lbl_Remark;
        protected global::System.Web.UI.WebControls.TextBox Remark;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HouseNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_Supplier;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Supplier;
        protected global::System.Web.UI.WebControls.Label lbl_SupplierContactPerson;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SupplierContactPerson;
        protected global::System.Web.UI.WebControls.Label lbl_SupplierContact;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SupplierContact;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsAreaGroup_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsAreaGroup_1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridAdd;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridStop;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridDel;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnExcelIN;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridSearch;
    }
}
