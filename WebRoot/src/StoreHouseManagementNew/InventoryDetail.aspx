<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.InventoryDetail" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btn_Save2" runat="server" />
        <input type="button" id="btnExcel" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <div id="Excel" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lbl_AssetCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="radio" id="Radio1" runat="server" />
        <input type="radio" id="Radio2" runat="server" />
        <input type="radio" id="Radio3" runat="server" />
        <input type="radio" id="Radio4" runat="server" />
        <input type="radio" id="Radio5" runat="server" />
        <input type="radio" id="Radio6" runat="server" />
        <input type="button" id="btnAddRow" runat="server" />
        <input type="button" id="btnSaveRow" runat="server" />
        <input type="button" id="btnAddDel" runat="server" />
        <input type="button" id="btnBatchInv" runat="server" />
    </form>
</body>
</html>
