<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopExpenseAccounting.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeCalc.DevelopExpenseAccounting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="text" id="CheckBeginDate" runat="server" />
        <input type="text" id="CheckEndDate" runat="server" />
        <div id="HouseName" runat="server"></div>
        <input type="text" id="UserNameList" runat="server" />
        <input type="hidden" id="UserIDArray" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
