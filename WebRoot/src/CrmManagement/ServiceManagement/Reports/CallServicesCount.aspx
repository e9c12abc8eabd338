<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CallServicesCount.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.CallServicesCount" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
    </form>
</body>
</html>
