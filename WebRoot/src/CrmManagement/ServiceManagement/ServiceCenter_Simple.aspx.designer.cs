namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class ServiceCenter_Simple
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden IsButton;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnServiceTypeIDs;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton RelevanceCar;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnRoomExcel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnTransferbatch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtServiceTypeName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnServiceTypeID;
        protected global::System.Web.UI.WebControls.CheckBoxList CblSite;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liCancel;
    }
}
