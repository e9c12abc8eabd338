<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="MonthClosingBPMLog.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.MonthClosingBPMLog" %>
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
