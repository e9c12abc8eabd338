<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialIntergrateSelectMore.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.MaterialIntergrateSelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lbl_SAPCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lbl_ContractCode" runat="server" />
        <asp:Label ID="lbl_ContractSupplier" runat="server" />
        <asp:Label ID="lbl_ContractMaterialName" runat="server" />
        <asp:Label ID="lbl_ContractMaterialCode" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
