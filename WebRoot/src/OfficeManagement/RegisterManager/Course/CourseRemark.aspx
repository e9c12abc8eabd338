<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CourseRemark.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.CourseRemark" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidtermId" runat="server" />
        <textarea id="remark" runat="server"></textarea>
    </form>
</body>
</html>
