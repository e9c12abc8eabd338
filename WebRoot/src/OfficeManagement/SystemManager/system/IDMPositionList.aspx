<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMPositionList.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMPositionList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lbl_PositionName" runat="server" />
    </form>
</body>
</html>
