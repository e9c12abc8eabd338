namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class MemberDirectoryList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDelete;

        protected global::System.Web.UI.WebControls.Literal MemberTypeList;
    }
}
