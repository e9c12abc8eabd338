<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeDevelopReport.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargeDevelopReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <select id="GiveType" runat="server"></select>
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
