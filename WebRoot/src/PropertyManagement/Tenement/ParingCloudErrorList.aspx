<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ParingCloudErrorList.aspx.cs" Inherits="WebRoot.PropertyManagement.Tenement.ParingCloudErrorList" %>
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
