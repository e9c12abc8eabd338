<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ParingCloudErrorMsgAdd.aspx.cs" Inherits="WebRoot.PropertyManagement.Tenement.ParingCloudErrorMsgAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="SyncType" runat="server" />
    </form>
</body>
</html>
