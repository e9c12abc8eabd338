<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentByPos.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.PaymentByPos" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
    </form>
</body>
</html>
