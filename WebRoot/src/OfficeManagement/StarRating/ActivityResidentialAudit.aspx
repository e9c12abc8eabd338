<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityResidentialAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.StarRating.ActivityResidentialAudit" %>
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
        <input type="hidden" id="hidFile_R_YearCapital" runat="server" />
        <asp:FileUpload ID="File_R_YearCapital" runat="server" />
        <input type="hidden" id="hidFile_R_TotalProfit" runat="server" />
        <asp:FileUpload ID="File_R_TotalProfit" runat="server" />
        <input type="hidden" id="hidFile_R_ManageTotalArea" runat="server" />
        <asp:FileUpload ID="File_R_ManageTotalArea" runat="server" />
        <input type="hidden" id="hidFile_R_ManageProjectNum" runat="server" />
        <asp:FileUpload ID="File_R_ManageProjectNum" runat="server" />
        <input type="hidden" id="hidFile_R_ExcellentProjectNum" runat="server" />
        <asp:FileUpload ID="File_R_ExcellentProjectNum" runat="server" />
        <input type="hidden" id="hidFile_R_ContractRenewalRate" runat="server" />
        <asp:FileUpload ID="File_R_ContractRenewalRate" runat="server" />
        <input type="hidden" id="hidFile_R_CityProjectHonorNum" runat="server" />
        <asp:FileUpload ID="File_R_CityProjectHonorNum" runat="server" />
        <input type="hidden" id="hidFile_R_ScoreReductionProjectAudit" runat="server" />
        <asp:FileUpload ID="File_R_ScoreReductionProjectAudit" runat="server" />
        <input type="hidden" id="hidFile_R_ScoreReductionFalsification" runat="server" />
        <asp:FileUpload ID="File_R_ScoreReductionFalsification" runat="server" />
        <input type="hidden" id="hidFile_R_ScoreReductionUnprocessed" runat="server" />
        <asp:FileUpload ID="File_R_ScoreReductionUnprocessed" runat="server" />
        <asp:PlaceHolder ID="WorkPH" runat="server" />
        <asp:PlaceHolder ID="AwardPH" runat="server" />
        <input type="button" id="btnPass" runat="server" />
    </form>
</body>
</html>
