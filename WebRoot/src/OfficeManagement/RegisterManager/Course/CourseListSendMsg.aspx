<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CourseListSendMsg.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.CourseListSendMsg" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <textarea id="txtPhones" runat="server"></textarea>
        <textarea id="txtMsg" runat="server"></textarea>
    </form>
</body>
</html>
