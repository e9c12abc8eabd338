<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PreChargeDetail.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.PreChargeDetail" %>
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
        <input type="text" id="ShouldBeginDate" runat="server" />
        <input type="text" id="ShouldEndDate" runat="server" />
    </form>
</body>
</html>
