<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetBuyBillSelectOne.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.AssetBuyBillSelectOne" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lbl_BillNo" runat="server" />
        <asp:Label ID="lbl_ApplyBuyDate" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
