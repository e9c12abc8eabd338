<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentPosList.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.PaymentPosList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="text" id="BeginPosDate" runat="server" />
        <input type="text" id="EndPosDate" runat="server" />
    </form>
</body>
</html>
