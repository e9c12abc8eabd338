<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentLoad.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.StudentLoad" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermSel.ascx" TagPrefix="uc1" TagName="CategoryTermSel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnLoad" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <uc1:CategoryTermSel ID="CTS1" runat="server" />
    </form>
</body>
</html>
