<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingExamEvalSumPrint.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.TrainingExamEvalSumPrint" %>
<%@ Register TagPrefix="cc1" Namespace="WebRoot.ExtendControl" Assembly="WebRoot" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ReportViewerControl ID="rptViewer" runat="server" />
    </form>
</body>
</html>
