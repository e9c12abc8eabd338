<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairAssignJobAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairAssignJobAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAddRow" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
    </form>
</body>
</html>
