<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceReportWeb.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ServiceReportWeb" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
