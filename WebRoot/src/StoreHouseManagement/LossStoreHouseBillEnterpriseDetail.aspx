<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LossStoreHouseBillEnterpriseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.LossStoreHouseBillEnterpriseDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnSaveAndApprove" runat="server" />
        <asp:Label ID="lbl_Title" runat="server" />
        <input type="text" id="Title" runat="server" />
        <asp:Label ID="lbl_BillNo" runat="server" />
        <input type="text" id="BillNo" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <asp:Label ID="lbl_HouseType" runat="server" />
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="radio" id="AssetBelong_1" runat="server" />
        <input type="radio" id="AssetBelong_0" runat="server" />
        <asp:Label ID="lbl_IsContainFixedAsset" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <asp:Label ID="Label2" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_InOutStockDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_ApplyDept" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <input type="text" id="PurchaseInquirer" runat="server" />
        <input type="hidden" id="PurchaseInquirerAccount" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="TechName" runat="server" />
        <input type="hidden" id="TechAccount" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="FinancialName" runat="server" />
        <input type="hidden" id="FinancialAccount" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="text" id="txtPropertyManagementLeaderName" runat="server" />
        <input type="hidden" id="hidPropertyManagementLeader" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
    </form>
</body>
</html>
