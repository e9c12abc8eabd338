<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ScrapDisposalDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.ScrapDisposalDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lbl_Title" runat="server" />
        <input type="text" id="Title" runat="server" />
        <asp:Label ID="lbl_BillNo" runat="server" />
        <input type="text" id="BillNo" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_OutDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <asp:Label ID="lbl_ApplyDept" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
        <asp:Label ID="Label14" runat="server" />
        <input type="text" id="FinancialName" runat="server" />
        <input type="hidden" id="FinancialAccount" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <asp:Label ID="Label5" runat="server" />
        <input type="text" id="PropertyCenterManager" runat="server" />
        <input type="hidden" id="PropertyCenterManagerAccount" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="ReceptionTime" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="FromBillNo" runat="server" />
        <input type="hidden" id="FromBillID" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <input type="text" id="StoreHouseName" runat="server" />
        <input type="hidden" id="StoreHouseId" runat="server" />
        <input type="hidden" id="hidStoreHouseTypeId" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="radio" id="AssetBelong_1" runat="server" />
        <input type="radio" id="AssetBelong_0" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <input type="text" id="BuyerName" runat="server" />
        <input type="hidden" id="BuyerAccount" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <input type="text" id="txtPropertyManagementLeaderName" runat="server" />
        <input type="hidden" id="hidPropertyManagementLeader" runat="server" />
        <asp:Label ID="lbl_IsContainFinancialAccountAsset" runat="server" />
        <input type="radio" id="IsContainFinancialAccountAsset_1" runat="server" />
        <input type="radio" id="IsContainFinancialAccountAsset_0" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_HouseType" runat="server" />
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <asp:Label ID="lbl_IsContainFixedAsset" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <input type="text" id="TechName" runat="server" />
        <input type="hidden" id="TechAccount" runat="server" />
        <asp:Label ID="Label15" runat="server" />
        <input type="text" id="ChiefAssetManager" runat="server" />
        <input type="hidden" id="ChiefAssetManagerAccount" runat="server" />
        <asp:Label ID="Labe20" runat="server" />
        <input type="text" id="txtPropertyManagementName" runat="server" />
        <input type="hidden" id="hidPropertyManagement" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="spnApplyBillId" runat="server"></div>
        <div id="totalInfo" runat="server"></div>
    </form>
</body>
</html>
