<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceValidityReportPrint_QUAROTRO.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ServiceValidityReportPrint_QUAROTRO" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <cc1:ReportViewerControl ID="ReportViewerControl1" runat="server" />
    </form>
</body>
</html>
