<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ContentSelect.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ContentSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="hidContent" runat="server" />
        <input type="button" id="btnSearch" runat="server" />
    </form>
</body>
</html>
