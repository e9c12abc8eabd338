<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingCourseList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.TrainingCourseList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="btnAddRemark" runat="server" />
        <input type="button" id="btnSendMsg" runat="server" />
        <input type="button" id="btnCopy" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
    </form>
</body>
</html>
