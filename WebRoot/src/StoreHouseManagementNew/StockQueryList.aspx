<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StockQueryList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.StockQueryList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnExcelOut" runat="server" />
        <div id="Excel" runat="server"></div>
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_Brand" runat="server" />
        <asp:Label ID="lbl_Model" runat="server" />
        <asp:Label ID="lbl_MaterialType" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lbl_AssetCode" runat="server" />
        <asp:Label ID="lbl_NCCode" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_Spec" runat="server" />
        <asp:Label ID="lbl_StoreHouseID" runat="server" />
        <asp:Label ID="lbl_StoreHouseTypeId" runat="server" />
        <asp:DropDownList ID="dStoreHouseType" runat="server" />
        <asp:Label ID="lbl_InOutStockDate" runat="server" />
    </form>
</body>
</html>
