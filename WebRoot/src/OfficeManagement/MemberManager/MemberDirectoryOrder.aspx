<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberDirectoryOrder.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.MemberDirectoryOrder" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidID" runat="server" />
        <input type="text" id="txtMemberNo" runat="server" />
        <input type="text" id="txtCompanyName" runat="server" />
        <input type="text" id="txtDirectoryNum" runat="server" />
    </form>
</body>
</html>
