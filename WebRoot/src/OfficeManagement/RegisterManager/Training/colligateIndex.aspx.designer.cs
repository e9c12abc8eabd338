namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class colligateIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExcel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSend;
        protected global::WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;
    }
}
