namespace WebRoot.PropertyManagement.CallCenter.HollyCRM.phoneBar
{
    public partial class phonebar_HD
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect txtLable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden phoneLable;
    }
}
