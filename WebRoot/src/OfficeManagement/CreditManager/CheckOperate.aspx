<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CheckOperate.aspx.cs" Inherits="WebRoot.OfficeManagement.CreditManager.CheckOperate" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnFInfoPass" runat="server" />
        <input type="button" id="btnFInfoNotPass" runat="server" />
        <input type="button" id="btnFProPass" runat="server" />
        <input type="button" id="btnFProNotPass" runat="server" />
        <input type="button" id="btnTFPass" runat="server" />
        <input type="button" id="btnTFNotPass" runat="server" />
        <input type="button" id="btnTLPass" runat="server" />
        <input type="button" id="btnTLNotPass" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblCompanyName" runat="server" />
        <asp:Label ID="lblCreateDate" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <input type="text" id="txtCheckerDate" runat="server" />
        <textarea id="txtAuditRemark" runat="server"></textarea>
    </form>
</body>
</html>
