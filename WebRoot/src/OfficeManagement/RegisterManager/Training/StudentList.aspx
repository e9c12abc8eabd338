<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.StudentList" %>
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
        <input type="button" id="btnDownLoad" runat="server" />
        <input type="button" id="btn" runat="server" />
        <input type="button" id="btnAlter" runat="server" />
        <input type="button" id="btnAddAlter" runat="server" />
        <input type="button" id="btnCopy" runat="server" />
        <input type="button" id="btnShowDelete" runat="server" />
        <input type="button" id="btnSend" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <uc1:CategoryTermStu ID="CT1" runat="server" />
    </form>
</body>
</html>
