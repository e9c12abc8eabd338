namespace WebRoot.OfficeManagement.StarRating
{
    public partial class ActivityList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAdd;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
    }
}
