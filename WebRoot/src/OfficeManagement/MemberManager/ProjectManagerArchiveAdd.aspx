<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProjectManagerArchiveAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.ProjectManagerArchiveAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <asp:Repeater ID="certificateTypeRepeater" runat="server" />
        <input type="text" id="propertyManagementCompany" runat="server" />
        <input type="text" id="areaForDevelopment" runat="server" />
        <input type="text" id="projectName" runat="server" />
        <input type="text" id="locationArea" runat="server" />
        <input type="text" id="builtArea" runat="server" />
        <asp:Repeater ID="communityTypeRepeater" runat="server" />
        <input type="text" id="projectManagerName" runat="server" />
        <select id="gender" runat="server"></select>
        <input type="text" id="txtbirthDate" runat="server" />
        <asp:Repeater ID="educationRepeater" runat="server" />
        <asp:Repeater ID="politicalOutlookRepeater" runat="server" />
        <input type="text" id="titleOrSkillLevel" runat="server" />
        <input type="text" id="holdCertificate" runat="server" />
        <input type="text" id="cardId" runat="server" />
        <input type="text" id="phoneNumber" runat="server" />
    </form>
</body>
</html>
