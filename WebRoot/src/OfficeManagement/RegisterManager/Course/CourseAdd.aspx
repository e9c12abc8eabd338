<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CourseAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.CourseAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtCourseName" runat="server" />
        <asp:DropDownList ID="selType" runat="server" />
        <input type="text" id="txtCourseTime" runat="server" />
        <textarea id="txtContent" runat="server"></textarea>
    </form>
</body>
</html>
