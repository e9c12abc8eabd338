<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ChargeStandardCustomerLog.aspx.cs" Inherits="WebRoot.PropertyManagement.Charge.ChargeSet.ChargeStandardCustomerLog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
