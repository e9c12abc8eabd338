<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentCopyTo.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.StudentCopyTo" %>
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
        <select id="sltTrainingCate" runat="server"></select>
        <select id="selTerm" runat="server"></select>
    </form>
</body>
</html>
