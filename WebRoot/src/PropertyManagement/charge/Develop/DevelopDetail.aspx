<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopDetail.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.DevelopDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="hidden" id="hidBatchId" runat="server" />
        <asp:TextBox ID="txtHouseName" runat="server" />
        <asp:TextBox ID="txtName" runat="server" />
    </form>
</body>
</html>
