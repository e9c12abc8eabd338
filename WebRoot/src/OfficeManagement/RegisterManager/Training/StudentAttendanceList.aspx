<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentAttendanceList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.StudentAttendanceList" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermStu.ascx" TagPrefix="uc1" TagName="CategoryTermStu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnUpload" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="Button3" runat="server" />
        <input type="button" id="Button4" runat="server" />
        <uc1:CategoryTermStu ID="CT1" runat="server" />
    </form>
</body>
</html>
