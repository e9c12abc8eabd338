<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargePreAging.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargePreAging" %>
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
