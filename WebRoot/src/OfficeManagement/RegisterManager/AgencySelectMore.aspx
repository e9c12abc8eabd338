<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AgencySelectMore.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.AgencySelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ListBox ID="lstAllUser" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
    </form>
</body>
</html>
