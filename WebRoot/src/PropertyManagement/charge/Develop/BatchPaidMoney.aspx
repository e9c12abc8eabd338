<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BatchPaidMoney.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.BatchPaidMoney" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="hidden" id="hidBatchId" runat="server" />
        <input type="hidden" id="hida" runat="server" />
        <input type="hidden" id="hidp" runat="server" />
        <select id="DBAccess" runat="server"></select>
        <input type="text" id="txtMoney" runat="server" />
        <input type="text" id="a_sAddDate_dmore" runat="server" />
        <select id="sSquareTypeID" runat="server"></select>
        <select id="sPayBank" runat="server"></select>
    </form>
</body>
</html>
