<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BuildCheckItemList.aspx.cs" Inherits="Webroot.PropertyManagement.Build.Build.BuildCheckItemList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="Button3" runat="server" />
    </form>
</body>
</html>
