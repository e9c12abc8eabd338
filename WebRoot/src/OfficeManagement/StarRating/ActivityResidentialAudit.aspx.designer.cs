namespace WebRoot.OfficeManagement.StarRating
{
    public partial class ActivityResidentialAudit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_YearCapital;
        protected global::System.Web.UI.WebControls.FileUpload File_R_YearCapital;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_TotalProfit;
        protected global::System.Web.UI.WebControls.FileUpload File_R_TotalProfit;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ManageTotalArea;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ManageTotalArea;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ManageProjectNum;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ManageProjectNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ExcellentProjectNum;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ExcellentProjectNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ContractRenewalRate;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ContractRenewalRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_CityProjectHonorNum;
        protected global::System.Web.UI.WebControls.FileUpload File_R_CityProjectHonorNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionProjectAudit;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ScoreReductionProjectAudit;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionFalsification;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ScoreReductionFalsification;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionUnprocessed;
        protected global::System.Web.UI.WebControls.FileUpload File_R_ScoreReductionUnprocessed;
        protected global::System.Web.UI.WebControls.PlaceHolder WorkPH;
        protected global::System.Web.UI.WebControls.PlaceHolder AwardPH;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnPass;
    }
}
