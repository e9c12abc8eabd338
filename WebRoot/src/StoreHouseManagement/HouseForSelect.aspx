<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HouseForSelect.aspx.cs" Inherits="WebRoot.StoreHouseManagement.HouseForSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:PlaceHolder ID="jsHolder" runat="server" />
    </form>
</body>
</html>
