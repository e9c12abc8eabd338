namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TrainingNoticeAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTrainingClassRoomName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTrainingClassRoomId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOrgTrainingClassRoomId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtNoticeTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPubDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtLimitDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Content;
        protected global::FredCK.FCKeditorV2.FCKeditor txtNoticeContent;
    }
}
