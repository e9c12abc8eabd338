<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryDeficitManageList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.InventoryDeficitManageList" %>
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
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <input type="hidden" id="UpdateUserID" runat="server" />
        <asp:DropDownList ID="dStoreHouseType" runat="server" />
    </form>
</body>
</html>
