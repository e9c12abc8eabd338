<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CertificateList.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.CertificateList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDownMain" runat="server" />
        <input type="button" id="btnImport" runat="server" />
        <asp:Repeater ID="certificateTypeRepeater" runat="server" />
    </form>
</body>
</html>
