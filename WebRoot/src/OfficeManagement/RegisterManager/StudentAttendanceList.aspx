<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentAttendanceList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.StudentAttendanceList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnUpload" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="hidden" id="hidTrainClassID" runat="server" />
    </form>
</body>
</html>
