<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeNcEBSReport.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargeNcEBSReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
    </form>
</body>
</html>
