<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairTaxRateAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairTaxRateAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="txtPrecinctID" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="checkbox" id="chkIsClose" runat="server" />
        <input type="text" id="txtSumRate" runat="server" />
        <input type="text" id="txtProfitRate" runat="server" />
        <input type="text" id="txtTaxRate" runat="server" />
    </form>
</body>
</html>
