<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeModifyFailList.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.ChargeModifyFailList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
