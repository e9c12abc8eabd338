<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_Calc_BindRealEstate.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_Calc_BindRealEstate" %>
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
        <input type="text" id="txt_CustomerName" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
