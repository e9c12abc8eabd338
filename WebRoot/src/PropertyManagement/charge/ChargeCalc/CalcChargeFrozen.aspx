<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CalcChargeFrozen.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.CalcChargeFrozen" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <textarea id="txtReason" runat="server"></textarea>
    </form>
</body>
</html>
