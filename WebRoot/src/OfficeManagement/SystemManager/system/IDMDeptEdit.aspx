<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMDeptEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.SystemManager.system.IDMDeptEdit" %>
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
        <input type="text" id="ERPDeptName" runat="server" />
        <input type="hidden" id="hidERPDeptId" runat="server" />
    </form>
</body>
</html>
