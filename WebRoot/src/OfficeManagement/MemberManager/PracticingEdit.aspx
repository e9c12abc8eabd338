<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PracticingEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.PracticingEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="HiddenId" runat="server" />
        <img id="HeadPic" runat="server" alt="" />
        <input type="hidden" id="HeadFileID" runat="server" />
        <asp:CheckBoxList ID="UserIdent" runat="server" />
        <input type="text" id="Name" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <asp:RadioButtonList ID="Sex" runat="server" />
        <input type="text" id="PostTitle" runat="server" />
        <input type="text" id="EmployeeID" runat="server" />
        <asp:Repeater ID="rptTrainOther" runat="server" />
        <asp:Repeater ID="rptTrain" runat="server" />
        <asp:Repeater ID="rptContest" runat="server" />
        <asp:Repeater ID="rptHonor" runat="server" />
        <asp:Repeater ID="rptBadNews" runat="server" />
    </form>
</body>
</html>
