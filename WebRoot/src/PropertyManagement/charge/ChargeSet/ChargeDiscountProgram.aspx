<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeDiscountProgram.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeDiscountProgram" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <asp:Label ID="userNameLab" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label9" runat="server" />
    </form>
</body>
</html>
