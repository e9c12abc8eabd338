namespace WebRoot.OfficeManagement.NorsalixCreditPlatform
{
	public partial class ScoreReleaseList
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSearch;

		protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPush;
	}
}
