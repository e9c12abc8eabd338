namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnMergePrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnUpLoad;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnIsBreakUpload;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnRepairUpload;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnRelevanceCar;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctFlag;
        protected global::System.Web.UI.WebControls.TextBox hdnPrecinctNames;
        protected global::System.Web.UI.WebControls.TextBox ResName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Flag;
    }
}
