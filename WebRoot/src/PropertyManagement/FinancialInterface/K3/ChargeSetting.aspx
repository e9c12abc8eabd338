<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeSetting.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.K3.ChargeSetting" %>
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
