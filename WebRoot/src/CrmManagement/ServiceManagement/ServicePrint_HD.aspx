<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServicePrint_HD.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServicePrint_HD" %>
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
