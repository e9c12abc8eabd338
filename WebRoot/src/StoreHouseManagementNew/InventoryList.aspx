<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.InventoryList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnDetailSearch" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lbl_StoreHouseTypeId" runat="server" />
        <asp:DropDownList ID="dStoreHouseType" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
