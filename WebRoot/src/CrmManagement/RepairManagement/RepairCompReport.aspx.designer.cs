namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCompReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden DB;
        protected global::System.Web.UI.HtmlControls.HtmlSelect cboDB;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden PrecinctIDs;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStatBegin;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStatEnd;
    }
}
