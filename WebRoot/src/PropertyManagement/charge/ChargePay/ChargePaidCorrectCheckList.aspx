<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargePaidCorrectCheckList.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.ChargePaidCorrectCheckList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="button" id="btnCancel" runat="server" />
        <input type="button" id="btnPatchCancel" runat="server" />
        <input type="button" id="btnCheck" runat="server" />
        <input type="text" id="sCustomerName" runat="server" />
        <input type="hidden" id="hCustomerID" runat="server" />
        <input type="hidden" id="hHouseID" runat="server" />
        <input type="text" id="sHouseName" runat="server" />
    </form>
</body>
</html>
