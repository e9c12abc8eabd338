<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PersonExpertList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.PersonExpertList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
    </form>
</body>
</html>
