namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class InventoryAsset
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Action;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAssetId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAccountPrice;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsAddRow;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAssetStatusName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtInventoryDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAccountAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtActualAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtInventroyResult;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDiffAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAccountPrice;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtDiffReason;
        protected global::System.Web.UI.HtmlControls.HtmlInputText UsePlace;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark;
    }
}
