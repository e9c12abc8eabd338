<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PracticingAuditEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.PracticingAuditEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="HiddenId" runat="server" />
        <input type="hidden" id="PractID" runat="server" />
        <input type="hidden" id="Type" runat="server" />
        <asp:DropDownList ID="InfoType" runat="server" />
        <input type="text" id="InfoDate" runat="server" />
        <input type="text" id="InfoName" runat="server" />
        <input type="text" id="InfoCompanyName" runat="server" />
        <asp:Label ID="InfoReamrk" runat="server" />
        <asp:Label ID="InfoMobile" runat="server" />
        <asp:RadioButtonList ID="Status" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
    </form>
</body>
</html>
