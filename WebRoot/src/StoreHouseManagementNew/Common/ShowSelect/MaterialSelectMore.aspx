<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialSelectMore.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.MaterialSelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:TextBox ID="MaterialCode" runat="server" />
        <asp:Label ID="lbl_MaterialName" runat="server" />
        <asp:TextBox ID="MaterialName" runat="server" />
        <asp:Label ID="lbl_Brand" runat="server" />
        <asp:TextBox ID="Brand" runat="server" />
        <asp:Label ID="lbl_Spec" runat="server" />
        <asp:TextBox ID="Spec" runat="server" />
        <asp:Label ID="lbl_Model" runat="server" />
        <asp:TextBox ID="Model" runat="server" />
        <asp:Label ID="lbl_AssetCode" runat="server" />
        <asp:TextBox ID="AssetCode" runat="server" />
        <asp:Label ID="lbl_MaterialType" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
