<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeItemClassTree.aspx.cs" Inherits="WebRoot.OfficeManagement.Tree.ChargeItemClassTree" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
    </form>
</body>
</html>
