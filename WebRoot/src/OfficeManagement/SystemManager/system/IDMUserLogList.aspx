<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMUserLogList.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMUserLogList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lbl_Account" runat="server" />
        <asp:Label ID="lbl_UserName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
