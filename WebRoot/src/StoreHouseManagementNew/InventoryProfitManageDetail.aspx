<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryProfitManageDetail.cs" Inherits="WebRoot.StoreHouseManagementNew.InventoryProfitManageDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="Title" runat="server" />
        <input type="text" id="BillNo" runat="server" />
        <input type="text" id="BuyType" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <input type="text" id="PlanName" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <input type="text" id="txtPropertyManagementLeaderName" runat="server" />
        <input type="hidden" id="hidPropertyManagementLeader" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <input type="text" id="txtPropertyManagementName" runat="server" />
        <input type="hidden" id="hidPropertyManagement" runat="server" />
        <div id="btnGrid" runat="server"></div>
    </form>
</body>
</html>
