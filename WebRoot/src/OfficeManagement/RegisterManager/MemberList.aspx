<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnDel" runat="server" />
    </form>
</body>
</html>
