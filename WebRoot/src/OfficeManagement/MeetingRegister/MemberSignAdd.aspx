<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberSignAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.MemberSignAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myFrom" runat="server">
        <input type="text" id="Name" runat="server" />
        <select id="Sex" runat="server"></select>
        <select id="JobTitle" runat="server"></select>
        <input type="text" id="SignDate" runat="server" />
        <input type="text" id="MemberName" runat="server" />
        <input type="text" id="RegisterDate" runat="server" />
        <select id="IsGuest" runat="server"></select>
        <select id="IsSign" runat="server"></select>
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
    </form>
</body>
</html>
