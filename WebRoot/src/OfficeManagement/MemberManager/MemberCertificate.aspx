<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberCertificate.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.MemberCertificate" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="MemberName" runat="server" />
        <asp:Label ID="MemberNo" runat="server" />
        <asp:Label ID="MemberType" runat="server" />
        <asp:Label ID="MemberDate" runat="server" />
        <asp:Label ID="effectiveDate" runat="server" />
    </form>
</body>
</html>
