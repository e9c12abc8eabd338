<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MonthlyChargeRuleSet.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.K3.MonthlyChargeRuleSet" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="RenewalPeriod" runat="server" />
        <input type="text" id="MaxBillFines" runat="server" />
    </form>
</body>
</html>
