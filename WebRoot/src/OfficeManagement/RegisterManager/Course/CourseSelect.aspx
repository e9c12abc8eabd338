<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CourseSelect.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.CourseSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="selType" runat="server" />
    </form>
</body>
</html>
