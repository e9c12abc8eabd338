<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_MonthlyChargeInfoReport.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_MonthlyChargeInfoReport" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ReportViewerControl ID="ReportViewerControl1" runat="server" />
    </form>
</body>
</html>
