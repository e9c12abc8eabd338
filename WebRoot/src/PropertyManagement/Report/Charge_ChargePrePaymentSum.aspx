<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_ChargePrePaymentSum.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_ChargePrePaymentSum" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:NewseeComboBox ID="ChargeItemID" runat="server" />
        <cc1:NewseeComboBox ID="Precincts" runat="server" />
        <cc1:NewseeComboBox ID="PreSettingID" runat="server" />
    </form>
</body>
</html>
