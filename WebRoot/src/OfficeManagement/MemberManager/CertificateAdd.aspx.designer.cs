namespace WebRoot.OfficeManagement.MemberManager
{
    public partial class CertificateAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.WebControls.Repeater certificateTypeRepeater;
        protected global::System.Web.UI.WebControls.Panel HZModle2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CertificateName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText certificateNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText ownerName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText companyName;
        protected global::System.Web.UI.WebControls.Panel HZModle1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText OwnerCertificateNO;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PostTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MobilePhone;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TrainName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CertificateLevel;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CertificateValidBeginDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText CertificateValidEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HeadFileID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CertFileID;
    }
}
