<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShouldChargeModifyForBPMEmpty.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.ShouldChargeModifyForBPMEmpty" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <select id="ChargeItemID" runat="server"></select>
    </form>
</body>
</html>
