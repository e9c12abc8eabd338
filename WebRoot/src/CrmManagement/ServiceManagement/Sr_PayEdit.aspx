<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Sr_PayEdit.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Sr_PayEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidinput" runat="server" />
        <input type="text" id="txtMoney" runat="server" />
        <select id="SelectLabor" runat="server"></select>
    </form>
</body>
</html>
