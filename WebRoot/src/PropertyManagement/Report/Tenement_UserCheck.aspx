<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Tenement_UserCheck.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Tenement_UserCheck" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
    </form>
</body>
</html>
