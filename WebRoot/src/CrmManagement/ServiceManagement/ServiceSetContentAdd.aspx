<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceSetContentAdd.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceSetContentAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <textarea id="Content" runat="server"></textarea>
        <asp:RadioButtonList ID="StyleID" runat="server" />
        <table id="Grid1" runat="server"></table>
    </form>
</body>
</html>
