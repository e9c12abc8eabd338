<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeBankQuotaAdd.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeBankQuotaAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <input type="hidden" id="hdnID" runat="server" />
        <select id="BankID" runat="server"></select>
        <select id="BankCardType" runat="server"></select>
        <input type="text" id="BankCode" runat="server" />
        <input type="text" id="Quota" runat="server" />
        <textarea id="Remark" runat="server"></textarea>
    </form>
</body>
</html>
