<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShouldChargeImportForBPM.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.ShouldChargeImportForBPM" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <select id="ChargeItemID" runat="server"></select>
    </form>
</body>
</html>
