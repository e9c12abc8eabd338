namespace WebRoot.OfficeManagement.MeetingRegister
{
    public partial class MemberSignAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm myFrom;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Name;
        protected global::System.Web.UI.HtmlControls.HtmlSelect Sex;
        protected global::System.Web.UI.HtmlControls.HtmlSelect JobTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText SignDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MemberName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText RegisterDate;
        protected global::System.Web.UI.HtmlControls.HtmlSelect IsGuest;
        protected global::System.Web.UI.HtmlControls.HtmlSelect IsSign;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
    }
}
