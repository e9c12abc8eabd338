<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PosBankStatement.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.K3.PosBankStatement" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="text" id="PaidBeginDate" runat="server" />
        <input type="text" id="PaidEndDate" runat="server" />
    </form>
</body>
</html>
