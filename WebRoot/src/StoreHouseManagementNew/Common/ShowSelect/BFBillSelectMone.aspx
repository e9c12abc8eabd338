<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="BFBillSelectMone.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.BFBillSelectMone" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="txtBillNo" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lbl_ApplyBuyDate" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
