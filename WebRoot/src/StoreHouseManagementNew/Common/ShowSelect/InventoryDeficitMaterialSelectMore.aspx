<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryDeficitMaterialSelectMore.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.InventoryDeficitMaterialSelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
        <asp:TextBox ID="MaterialCode" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="MaterialName" runat="server" />
        <asp:TextBox ID="Brand" runat="server" />
        <asp:TextBox ID="AssetCode" runat="server" />
        <asp:TextBox ID="Model" runat="server" />
        <input type="hidden" id="DrawUserID" runat="server" />
        <asp:TextBox ID="Spec" runat="server" />
        <asp:TextBox ID="InventoryPlanName" runat="server" />
        <asp:TextBox ID="BillNo" runat="server" />
        <asp:Label ID="lbl_MaterialType" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
