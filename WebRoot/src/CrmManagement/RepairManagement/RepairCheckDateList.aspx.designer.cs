namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairCheckDateList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSync;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPatchUpdate;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPatchCancel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HouseIDs;
        protected global::System.Web.UI.HtmlControls.HtmlInputText tdHouseName;
    }
}
