<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingClassEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingClassEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <asp:HiddenField ID="hidID" runat="server" />
        <asp:HiddenField ID="hidResourceId" runat="server" />
        <asp:Label ID="titleLab" runat="server" />
        <asp:TextBox ID="txtTitle" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtValidDays" runat="server" />
        <asp:TextBox ID="txtCompanyReportName" runat="server" />
        <input type="checkbox" id="ckbPrintPaged" runat="server" />
        <asp:TextBox ID="txtPersonalReportName" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Literal ID="litClassType" runat="server" />
        <textarea id="txtWarmTips" runat="server"></textarea>
        <input type="radio" id="rdoIsRadioTrainingClass_1" runat="server" />
        <input type="radio" id="rdoIsRadioTrainingClass_0" runat="server" />
        <input type="radio" id="rdoMemberType1" runat="server" />
        <input type="radio" id="rdoMemberType2" runat="server" />
        <input type="radio" id="rdoMemberType3" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Repeater ID="rptAttach" runat="server"><ItemTemplate><span title="<%# Eval("FileName") %>"><%# Eval("serverFileName") %></span></ItemTemplate></asp:Repeater>
        <asp:Label ID="Label7" runat="server" />
        <asp:TextBox ID="txtViewDept" runat="server" />
        <input type="text" id="txtPublicDate" runat="server" />
        <asp:Label ID="lblStartDate" runat="server" />
        <input type="text" id="txtStartDate" runat="server" />
        <input type="text" id="txtCourseStartDate" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="txtKeywords" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="txtFromBy" runat="server" />
        <input type="radio" id="rdoIsShowHotel_1" runat="server" />
        <input type="radio" id="rdoIsShowHotel_0" runat="server" />
        <input type="radio" id="rdoIsShowCerMailAddr_1" runat="server" />
        <input type="radio" id="rdoIsShowCerMailAddr_0" runat="server" />
        <input type="radio" id="rdHotelDateModify_1" runat="server" />
        <input type="radio" id="rdHotelDateModify_0" runat="server" />
        <input type="radio" id="rdIsHotelFeeUnion_1" runat="server" />
        <input type="radio" id="rdIsHotelFeeUnion_0" runat="server" />
        <input type="radio" id="rdoStudentType1" runat="server" />
        <input type="radio" id="rdoStudentType2" runat="server" />
        <input type="radio" id="rdoStudentType3" runat="server" />
        <input type="radio" id="rdoIsShowVisit_1" runat="server" />
        <input type="radio" id="rdoIsShowVisit_0" runat="server" />
        <input type="radio" id="rdoIsShowMeals_1" runat="server" />
        <input type="radio" id="rdoIsShowMeals_0" runat="server" />
        <input type="radio" id="rdoRegisterKind_1" runat="server" />
        <input type="radio" id="rdoRegisterKind_2" runat="server" />
        <input type="radio" id="rdoRegisterKind_0" runat="server" />
        <div id="spnAgencyNames" runat="server"></div>
        <input type="hidden" id="hidAgencyIds" runat="server" />
        <input type="checkbox" id="ckbPayModeShow_0" runat="server" />
        <input type="checkbox" id="ckbPayModeShow_1" runat="server" />
        <input type="checkbox" id="ckbPayModeShow_2" runat="server" />
        <input type="checkbox" id="ckbPayModeShow_3" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <input type="file" id="fileAttach1" runat="server" />
        <input type="file" id="fileAttach2" runat="server" />
        <textarea id="Content" runat="server"></textarea>
        <asp:PlaceHolder ID="pHolder" runat="server" />
    </form>
</body>
</html>
