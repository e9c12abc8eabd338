<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CertificateDynamicReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.Training.CertificateDynamicReport" %>
<%@ Register TagPrefix="cc1" Namespace="CrystalDecisions.Web" Assembly="CrystalDecisions" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
        <cc1:CrystalReportSource ID="CrystalReportSource1" runat="server" />
    </form>
</body>
</html>
