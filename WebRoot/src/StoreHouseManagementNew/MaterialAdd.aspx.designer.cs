namespace WebRoot.StoreHouseManagementNew
{
    public partial class MaterialAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Label lbl_MaterialCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MaterialCode;
        protected global::System.Web.UI.WebControls.Label lbl_MaterialName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MaterialName;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MaterialClassName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hidMaterialClassID;
        protected global::System.Web.UI.WebControls.DropDownList dMaterialAttributeList;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rd_IsDisable0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rd_IsDisable1;
        protected global::System.Web.UI.WebControls.Label lbl_Remark;
        protected global::System.Web.UI.WebControls.TextBox Remark;
        protected global::System.Web.UI.WebControls.Label lbl_MinOrder;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MinOrder;
        protected global::System.Web.UI.WebControls.Label lbl_RefPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputText RefPrice;
        protected global::System.Web.UI.WebControls.Label lbl_AmountLow;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AmountLow;
        protected global::System.Web.UI.WebControls.Label lbl_AmountHigh;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AmountHigh;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BtnUpLoad;
    }
}
