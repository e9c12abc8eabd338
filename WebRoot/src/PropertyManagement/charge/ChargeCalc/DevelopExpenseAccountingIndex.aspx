<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopExpenseAccountingIndex.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.DevelopExpenseAccountingIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
