<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryProfitManageList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.InventoryProfitManageList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnExcelBillOut" runat="server" />
        <input type="button" id="btnExcelOut" runat="server" />
        <div id="Excel" runat="server"></div>
        <input type="hidden" id="ApplyUserID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:DropDownList ID="dStoreHouseType" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
    </form>
</body>
</html>
