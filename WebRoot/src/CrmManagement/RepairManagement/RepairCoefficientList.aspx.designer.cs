namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCoefficientList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
    }
}
