<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ArrearageCallAccount.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ArrearageCallAccount" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:ObtelixComboBox ID="Precincts" runat="server" />
        <input type="text" id="ShouldBeginDate" runat="server" />
        <input type="text" id="ShouldEndDate" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <input type="text" id="PaidEndDate" runat="server" />
    </form>
</body>
</html>
