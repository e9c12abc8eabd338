namespace WebRoot
{
    public partial class IDMSyncTest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Action;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Filter;
        protected global::System.Web.UI.HtmlControls.HtmlInputText DN;
    }
}
