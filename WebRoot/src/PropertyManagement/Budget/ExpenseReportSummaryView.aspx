<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ExpenseReportSummaryView.aspx.cs" Inherits="webroot.PropertyManagement.Budget.ExpenseReportSummaryView" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ReportViewerControl ID="rvcExpenseReportSummary" runat="server" />
    </form>
</body>
</html>
