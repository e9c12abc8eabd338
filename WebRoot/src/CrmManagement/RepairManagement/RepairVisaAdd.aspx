<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairVisaAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairVisaAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnVisaUpload" runat="server" />
        <input type="hidden" id="txtPrecinctID" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="text" id="txtParentAncestorName" runat="server" />
        <input type="hidden" id="hidParentID" runat="server" />
        <input type="text" id="txtCode" runat="server" />
        <input type="text" id="txtVisaName" runat="server" />
        <input type="text" id="txtOrderID" runat="server" />
        <input type="text" id="txtNo" runat="server" />
        <input type="text" id="txtBrand" runat="server" />
        <input type="text" id="txtUnit" runat="server" />
        <input type="text" id="txtJY" runat="server" />
        <input type="text" id="txtMaterialPrice" runat="server" />
        <input type="text" id="txtMaterialLoss" runat="server" />
        <input type="text" id="txtOtherFee" runat="server" />
        <input type="text" id="txtDismantlePrice" runat="server" />
        <input type="checkbox" id="chkIsClose" runat="server" />
        <input type="checkbox" id="chkCalTaxRate" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
