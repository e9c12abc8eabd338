namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairExemptList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPrecinctName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPrecinctID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerRoomName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCustomerRoomID;
    }
}
