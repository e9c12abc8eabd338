namespace WebRoot.StoreHouseManagement
{
    public partial class LossStoreHouseBillEnterpriseDetail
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
        protected global::System.Web.UI.WebControls.Label lbl_StoreHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_HouseType;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HouseType_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HouseType_1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AssetBelong_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton AssetBelong_0;
        protected global::System.Web.UI.WebControls.Label lbl_IsContainFixedAsset;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_0;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BtnUpLoad;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SubmitDate;
        protected global::System.Web.UI.WebControls.Label lbl_InOutStockDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText InOutStockDate;
        protected global::System.Web.UI.WebControls.Label lbl_House;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyUser;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyUserAccount;
        protected global::System.Web.UI.WebControls.Label lbl_ApplyDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApplyDeptId;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PurchaseInquirer;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PurchaseInquirerAccount;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TechName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TechAccount;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FinancialName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden FinancialAccount;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPropertyManagementLeaderName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPropertyManagementLeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnGrid;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RowOper;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridAdd;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridDel;
    }
}
