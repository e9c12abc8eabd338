<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StoreHouseBillEnterpriseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.StoreHouseBillEnterpriseDetail" %>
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
        <asp:Label ID="lbl_BusType" runat="server" />
        <input type="text" id="BusType" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_ApplyDept" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <input type="hidden" id="hidStoreHouseTypeId" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="text" id="DeptReceiveName" runat="server" />
        <input type="hidden" id="DeptReceiverAccount" runat="server" />
        <asp:Label ID="lbl_IsContainFixedAsset" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <asp:Label ID="lbl_InvoiceType" runat="server" />
        <input type="radio" id="InvoiceType_0" runat="server" />
        <input type="radio" id="InvoiceType_1" runat="server" />
        <asp:Label ID="lbl_Invoice" runat="server" />
        <input type="text" id="Invoice" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_InOutStockDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <asp:Label ID="lbl_ReceptionTime" runat="server" />
        <input type="text" id="ReceptionTime" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_Buyer" runat="server" />
        <input type="text" id="BuyerName" runat="server" />
        <input type="hidden" id="BuyerAccount" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="FinancialName" runat="server" />
        <input type="hidden" id="FinancialAccount" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="spnApplyBillId" runat="server"></div>
        <input type="text" id="BuyBillNo" runat="server" />
        <input type="hidden" id="hidBuyBillId" runat="server" />
        <div id="totalInfo" runat="server"></div>
    </form>
</body>
</html>
