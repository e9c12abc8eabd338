<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopExpenseAccountingDetail.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.DevelopExpenseAccountingDetail" %>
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
