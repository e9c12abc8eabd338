<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberStatisticsReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberStatisticsReport" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ReportViewerControl ID="ReportViewerControl1" runat="server" />
    </form>
</body>
</html>
