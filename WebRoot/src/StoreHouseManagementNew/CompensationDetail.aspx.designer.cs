namespace WebRoot.StoreHouseManagementNew
{
    public partial class CompensationDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Title;
        protected global::System.Web.UI.HtmlControls.HtmlInputText BillNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden KeyLock;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText HouseName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHouseId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyDeptId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ApplyUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApplyUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFixedAsset_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFinanceAccountAsset_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IsContainFinanceAccountAsset_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton InvoiceType_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton InvoiceType_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompensatorUserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompensatorUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HasEMSAccount_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HasEMSAccount_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompensatorDeptName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompensatorDeptID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CompensatorDeptManagerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompensatorDeptManagerAccount;
        protected global::System.Web.UI.WebControls.DropDownList dCompensationWay;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SalarySpecialistName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidSalarySpecialistAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText FinanceDeptAssetACCTName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFinanceDeptAssetACCTAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BtnUpLoad;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HouseType_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton HouseType_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ServiceCenterManagerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidServiceCenterManagerAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AreaMaintainerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAreaMaintainerAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText AreaLeaderName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAreaLeaderAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText GroupLeaderName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidGroupLeaderAccount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SubmitDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CheckDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnGrid;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RowOper;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridAdd;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor btnGridDel;
    }
}
