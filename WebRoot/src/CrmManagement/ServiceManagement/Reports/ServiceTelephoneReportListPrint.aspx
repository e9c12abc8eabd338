<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceTelephoneReportListPrint.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ServiceTelephoneReportListPrint" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <div id="divReport" runat="server"></div>
        <cc1:ReportViewerControl ID="ReportViewerControl1" runat="server" />
    </form>
</body>
</html>
