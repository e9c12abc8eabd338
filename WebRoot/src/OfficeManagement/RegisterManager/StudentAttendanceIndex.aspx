<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentAttendanceIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.StudentAttendanceIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
