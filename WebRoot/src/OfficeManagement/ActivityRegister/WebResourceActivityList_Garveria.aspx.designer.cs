namespace WebRoot.OfficeManagement.ActivityRegister
{
    public partial class WebResourceActivityList_Garveria
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDownMain;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDownList;
    }
}
