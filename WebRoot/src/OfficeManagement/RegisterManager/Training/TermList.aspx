<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TermList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TermList" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTerm.ascx" TagPrefix="uc1" TagName="CategoryTerm" %>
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
        <uc1:CategoryTerm ID="CT1" runat="server" />
    </form>
</body>
</html>
