<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeDevelopArea.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargeDevelopArea" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:NewseeComboBox ID="Precincts" runat="server" />
        <select id="GiveType" runat="server"></select>
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
