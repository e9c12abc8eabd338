<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudyList.aspx.cs" Inherits="WebRoot.OfficeManagement.StudyCenter.StudyList" %>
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
    </form>
</body>
</html>
