namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TrainingClassEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected global::System.Web.UI.WebControls.HiddenField hidID;
        protected global::System.Web.UI.WebControls.HiddenField hidResourceId;
        protected global::System.Web.UI.WebControls.Label titleLab;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtValidDays;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyReportName;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox ckbPrintPaged;
        protected global::System.Web.UI.WebControls.TextBox txtPersonalReportName;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Literal litClassType;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtWarmTips;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsRadioTrainingClass_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsRadioTrainingClass_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoMemberType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoMemberType2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoMemberType3;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Repeater rptAttach;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox txtViewDept;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPublicDate;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseStartDate;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtKeywords;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtFromBy;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowHotel_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowHotel_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowCerMailAddr_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowCerMailAddr_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdHotelDateModify_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdHotelDateModify_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdIsHotelFeeUnion_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdIsHotelFeeUnion_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoStudentType1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoStudentType2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoStudentType3;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowVisit_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowVisit_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowMeals_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoIsShowMeals_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoRegisterKind_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoRegisterKind_2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoRegisterKind_0;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spnAgencyNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAgencyIds;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox ckbPayModeShow_0;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox ckbPayModeShow_1;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox ckbPayModeShow_2;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox ckbPayModeShow_3;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFileID;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileAttach1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileAttach2;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected global::System.Web.UI.WebControls.PlaceHolder pHolder;
    }
}
