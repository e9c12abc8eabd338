<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RolesSelect.aspx.cs" Inherits="WebRoot.Mobile.publicInfo.OfficeManagement.ShowSelect.RolesSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
