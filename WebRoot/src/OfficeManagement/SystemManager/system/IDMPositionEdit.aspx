<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMPositionEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMPositionEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="Action" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="PositionName" runat="server" />
        <input type="text" id="erpDept" runat="server" />
        <input type="hidden" id="hidRolesID" runat="server" />
        <input type="text" id="ERPPosition" runat="server" />
        <img id="chiRole" runat="server" alt="" />
    </form>
</body>
</html>
