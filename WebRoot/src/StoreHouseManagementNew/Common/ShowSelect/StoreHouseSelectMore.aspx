<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StoreHouseSelectMore.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.StoreHouseSelectMore" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lbl_StoreHouseName" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="DepartmentName" runat="server" />
        <input type="hidden" id="hidDepartmentID" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_SHManageUserName" runat="server" />
        <input type="text" id="SHManageUserName" runat="server" />
        <input type="hidden" id="hidSHManageUserID" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
