<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ServiceResponsibilityProgress.aspx.cs" Inherits="WebRoot.PropertyManagement.ServiceManagement.ServiceResponsibilityProgress" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="dataHolder" runat="server" />
        <div><%= CustomerCount %></div>
        <div><%= ErrorCount %></div>
    </form>
</body>
</html>
