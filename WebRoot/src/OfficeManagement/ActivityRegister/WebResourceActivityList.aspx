<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebResourceActivityList.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityList_bellato" %>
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
        <input type="button" id="btnDownMain" runat="server" />
        <input type="button" id="btnDownList" runat="server" />
    </form>
</body>
</html>
