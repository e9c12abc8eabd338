<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ESBReceipt.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ESBReceipt" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:NewseeComboBox ID="VoucherType" runat="server" />
        <cc1:NewseeComboBox ID="SquareTypeID" runat="server" />
        <cc1:NewseeComboBox ID="StepReason" runat="server" />
        <cc1:NewseeComboBox ID="NcState" runat="server" />
        <cc1:NewseeComboBox ID="CompanyIDs" runat="server" />
    </form>
</body>
</html>
