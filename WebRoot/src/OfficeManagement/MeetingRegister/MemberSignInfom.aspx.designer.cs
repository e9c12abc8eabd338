namespace WebRoot.OfficeManagement.MeetingRegister
{
    public partial class MemberSignInfom
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect training;
    }
}
