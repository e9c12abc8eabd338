<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopSummary.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.DevelopSummary" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:TextBox ID="txtBatchID" runat="server" />
    </form>
</body>
</html>
