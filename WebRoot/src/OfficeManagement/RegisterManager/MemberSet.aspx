<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberSet.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberSet" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myFrom" runat="server">
        <select id="RegisterType" runat="server"></select>
        <select id="MemberLevel" runat="server"></select>
        <select id="MemberPayType" runat="server"></select>
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
    </form>
</body>
</html>
