<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopBack.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.DevelopBack" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="hidden" id="hidBatchId" runat="server" />
        <select id="sSquareTypeID" runat="server"></select>
        <select id="sPayBank" runat="server"></select>
        <input type="text" id="txtMoney" runat="server" />
    </form>
</body>
</html>
