namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairVisaAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnVisaUpload;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtPrecinctID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtParentAncestorName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidParentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtVisaName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOrderID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBrand;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUnit;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtJY;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMaterialPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMaterialLoss;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOtherFee;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDismantlePrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkIsClose;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkCalTaxRate;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark;
    }
}
