<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IDMSyncTest.aspx.cs" Inherits="WebRoot.IDMSyncTest" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="Action" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="text" id="Filter" runat="server" />
        <input type="text" id="DN" runat="server" />
    </form>
</body>
</html>
