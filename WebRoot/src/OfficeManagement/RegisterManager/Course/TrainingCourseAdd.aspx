<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingCourseAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.TrainingCourseAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lblCate" runat="server" />
        <asp:Label ID="lblTerm" runat="server" />
        <input type="text" id="txtTermID" runat="server" />
        <input type="text" id="txtCourseName" runat="server" />
        <input type="text" id="txtCourseID" runat="server" />
        <asp:DropDownList ID="dllUnit" runat="server" />
        <input type="text" id="txtTeacherName" runat="server" />
        <input type="text" id="txtTeacherID" runat="server" />
        <input type="text" id="txtCourseDate" runat="server" />
        <select id="sltTimeName" runat="server"></select>
        <input type="text" id="txtOrderID" runat="server" />
    </form>
</body>
</html>
