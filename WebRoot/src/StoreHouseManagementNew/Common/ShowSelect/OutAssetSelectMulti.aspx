<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OutAssetSelectMulti.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.OutAssetSelectMulti" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="txtHouseName" runat="server" />
        <input type="hidden" id="hidHouseID" runat="server" />
        <asp:TextBox ID="txtBillNo" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lbl_ApplyBuyDate" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="lbl_MaterialType" runat="server" />
        <input type="text" id="DrawUserName" runat="server" />
        <input type="hidden" id="DrawUserID" runat="server" />
        <input type="text" id="txtDepartmentName" runat="server" />
        <input type="hidden" id="hidDepartmentID" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
