<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMDeptSync.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMDeptSync" %>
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
        <input type="text" id="AncestorName" runat="server" />
    </form>
</body>
</html>
