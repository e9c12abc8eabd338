<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityList.aspx.cs" Inherits="WebRoot.OfficeManagement.CreditManager.ActivityList" %>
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
        <input type="text" id="txtStartDate" runat="server" />
        <input type="text" id="txtEndDate" runat="server" />
    </form>
</body>
</html>
