<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SRLevelAssessmentAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.StarRating.SRLevelAssessmentAudit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidTopDays" runat="server" />
        <input type="hidden" id="hidFile_FoundDate" runat="server" />
        <asp:FileUpload ID="File_FoundDate" runat="server" />
        <input type="hidden" id="hidFile_HasBuiltParty" runat="server" />
        <asp:FileUpload ID="File_HasBuiltParty" runat="server" />
        <input type="hidden" id="hidFile_BuiltPartyProjectLeaderRate" runat="server" />
        <asp:FileUpload ID="File_BuiltPartyProjectLeaderRate" runat="server" />
        <input type="hidden" id="hidFile_IsDualEntryAndCrossAppointment" runat="server" />
        <asp:FileUpload ID="File_IsDualEntryAndCrossAppointment" runat="server" />
        <input type="hidden" id="hidFile_IsSoundCorporateSystem" runat="server" />
        <asp:FileUpload ID="File_IsSoundCorporateSystem" runat="server" />
        <input type="hidden" id="hidFile_IsEqIntermediateProfessional" runat="server" />
        <asp:FileUpload ID="File_IsEqIntermediateProfessional" runat="server" />
        <input type="hidden" id="hidFile_IntermediateProfessionalNum" runat="server" />
        <asp:FileUpload ID="File_IntermediateProfessionalNum" runat="server" />
        <input type="hidden" id="hidFile_CollegeDegreeOrAboveProjectLeaderRate" runat="server" />
        <asp:FileUpload ID="File_CollegeDegreeOrAboveProjectLeaderRate" runat="server" />
        <asp:PlaceHolder ID="HonorPH1" runat="server" />
        <asp:PlaceHolder ID="HonorPH2" runat="server" />
        <input type="hidden" id="hidFile_IsJoiningTheAssociationOver2Year" runat="server" />
        <asp:FileUpload ID="File_IsJoiningTheAssociationOver2Year" runat="server" />
        <input type="hidden" id="hidFile_IsSignSelfDisciplineAgreement" runat="server" />
        <asp:FileUpload ID="File_IsSignSelfDisciplineAgreement" runat="server" />
        <input type="hidden" id="hidFile_ParticipateInIndustryActivitiesNum" runat="server" />
        <asp:FileUpload ID="File_ParticipateInIndustryActivitiesNum" runat="server" />
        <input type="hidden" id="hidFile_CityProjectHonorNum" runat="server" />
        <asp:FileUpload ID="File_CityProjectHonorNum" runat="server" />
        <input type="hidden" id="hidFile_IsParticipateInAssociationBrandBuilding" runat="server" />
        <asp:FileUpload ID="File_IsParticipateInAssociationBrandBuilding" runat="server" />
        <input type="hidden" id="hidFile_ParticipateInResearchAndStudyActivitiesNum" runat="server" />
        <asp:FileUpload ID="File_ParticipateInResearchAndStudyActivitiesNum" runat="server" />
        <input type="hidden" id="hidFile_ParticipateInVocationalEducationAndTrainingRate" runat="server" />
        <asp:FileUpload ID="File_ParticipateInVocationalEducationAndTrainingRate" runat="server" />
        <input type="hidden" id="hidFile_PropertyProjectManagementProjectLeaderRate" runat="server" />
        <asp:FileUpload ID="File_PropertyProjectManagementProjectLeaderRate" runat="server" />
        <input type="hidden" id="hidFile_NationalIndustryCompetitionNum" runat="server" />
        <asp:FileUpload ID="File_NationalIndustryCompetitionNum" runat="server" />
        <input type="hidden" id="hidFile_ProvinceIndustryCompetitionNum" runat="server" />
        <asp:FileUpload ID="File_ProvinceIndustryCompetitionNum" runat="server" />
        <input type="hidden" id="hidFile_CityIndustryCompetitionNum" runat="server" />
        <asp:FileUpload ID="File_CityIndustryCompetitionNum" runat="server" />
        <input type="hidden" id="hidFile_ExcellentProjectNum" runat="server" />
        <asp:FileUpload ID="File_ExcellentProjectNum" runat="server" />
        <input type="hidden" id="hidFile_IsProvideExpertsAndHireThem" runat="server" />
        <asp:FileUpload ID="File_IsProvideExpertsAndHireThem" runat="server" />
        <input type="hidden" id="hidFile_YearCapital" runat="server" />
        <asp:FileUpload ID="File_YearCapital" runat="server" />
        <input type="hidden" id="hidFile_TotalProfit" runat="server" />
        <asp:FileUpload ID="File_TotalProfit" runat="server" />
        <input type="hidden" id="hidFile_ManageTotalArea" runat="server" />
        <asp:FileUpload ID="File_ManageTotalArea" runat="server" />
        <input type="hidden" id="hidFile_ManageProjectNum" runat="server" />
        <asp:FileUpload ID="File_ManageProjectNum" runat="server" />
        <input type="hidden" id="hidFile_ContractRenewalRate" runat="server" />
        <asp:FileUpload ID="File_ContractRenewalRate" runat="server" />
        <input type="hidden" id="hidFile_IsOwnerSatisfactionRateAbove85" runat="server" />
        <asp:FileUpload ID="File_IsOwnerSatisfactionRateAbove85" runat="server" />
        <input type="hidden" id="hidFile_Is24HourHotline" runat="server" />
        <asp:FileUpload ID="File_Is24HourHotline" runat="server" />
        <input type="hidden" id="hidFile_IsEnergySavingAndLowCarbon" runat="server" />
        <asp:FileUpload ID="File_IsEnergySavingAndLowCarbon" runat="server" />
        <input type="hidden" id="hidFile_AdministrativeSanctionNum" runat="server" />
        <asp:FileUpload ID="File_AdministrativeSanctionNum" runat="server" />
        <input type="hidden" id="hidFile_ViolationOfBiddingRegulationsNum" runat="server" />
        <asp:FileUpload ID="File_ViolationOfBiddingRegulationsNum" runat="server" />
        <input type="button" id="btnPass" runat="server" />
    </form>
</body>
</html>
