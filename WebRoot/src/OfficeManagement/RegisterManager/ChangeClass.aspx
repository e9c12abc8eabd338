<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangeClass.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.ChangeClass" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="btnDel" runat="server" />
    </form>
</body>
</html>
