namespace WebRoot.StoreHouseManagement
{
    public partial class MoveStoreHouseBillEnterpriseDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSaveAndApprove;
        protected global::System.Web.UI.WebControls.Label lbl_Title;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Title;
        protected global::System.Web.UI.WebControls.Label lbl_BillNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillNo;
        protected global::System.Web.UI.WebControls.Label lbl_DepartmentID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OutDeptCheckName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden OutDeptCheckAccount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl requiredStar1;
        protected global::System.Web.UI.WebControls.Label lbl_Remark;
        protected global::System.Web.UI.WebControls.TextBox Remark;
        protected global::System.Web.UI.WebControls.Label lbl_MoveArea;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton MoveArea_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton MoveArea_0;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InCompanyId;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InHouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseId;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InDeptCheckName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InDeptCheckAccount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl requiredStar2;
        protected global::System.Web.UI.WebControls.Label lbl_InReason;
        protected global::System.Web.UI.WebControls.TextBox InReason;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SubmitDate;
        protected global::System.Web.UI.WebControls.Label lbl_InOutStockDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InOutStockDate;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyUser;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserAccount;
        protected global::System.Web.UI.WebControls.Label lbl_BusType;
        protected global::System.Web.UI.HtmlControls.HtmlSelect BusType;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InDeptAssetManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden InDeptAssetManagerAccount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnGrid;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RowOper;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridAdd;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridDel;
    }
}
