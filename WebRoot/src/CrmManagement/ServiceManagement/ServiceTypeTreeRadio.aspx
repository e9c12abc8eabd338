<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceTypeTreeRadio.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceTypeTreeRadio" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
    </form>
</body>
</html>
