<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ServiceResponsibility.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceResponsibility" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
