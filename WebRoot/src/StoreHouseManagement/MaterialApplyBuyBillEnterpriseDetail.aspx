<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialApplyBuyBillEnterpriseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialApplyBuyBillEnterpriseDetail" %>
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
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_ApplyDate" runat="server" />
        <input type="text" id="ApplyDate" runat="server" />
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_ApplyDept" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
        <asp:Label ID="lbl_BuyType" runat="server" />
        <asp:CheckBoxList ID="dBuyTypes" runat="server" />
        <input type="text" id="BuyerName" runat="server" />
        <input type="hidden" id="BuyerAccount" runat="server" />
        <asp:Label ID="lbl_HouseType" runat="server" />
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:DropDownList ID="DReceiver" runat="server" />
        <input type="hidden" id="ReceiveAccount" runat="server" />
        <asp:Label ID="lbl_ReceiveContact" runat="server" />
        <input type="text" id="ReceiveContact" runat="server" />
        <asp:Label ID="lbl_ReceiveAddress" runat="server" />
        <input type="text" id="ReceiveAddress" runat="server" />
        <asp:Label ID="lbl_Invoice" runat="server" />
        <asp:DropDownList ID="dInvoice" runat="server" />
        <asp:Label ID="lbl_InvoiceType" runat="server" />
        <input type="radio" id="InvoiceType_0" runat="server" />
        <input type="radio" id="InvoiceType_1" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <input type="text" id="ChiefAssetManager" runat="server" />
        <input type="hidden" id="ChiefAssetManagerAccount" runat="server" />
        <asp:Label ID="Label12" runat="server" />
        <input type="text" id="PropertyCenterManager" runat="server" />
        <input type="hidden" id="PropertyCenterManagerAccount" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="text" id="AssetManagerName" runat="server" />
        <input type="hidden" id="AssetManagerAccount" runat="server" />
        <input type="text" id="HRLeaderName" runat="server" />
        <input type="hidden" id="HRLeaderAccount" runat="server" />
        <input type="text" id="CompanyLeaderName" runat="server" />
        <input type="hidden" id="CompanyLeaderAccount" runat="server" />
        <input type="text" id="DeptApproverName" runat="server" />
        <input type="hidden" id="DeptApproverAccount" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="text" id="txtDepartmentMaterialName" runat="server" />
        <input type="hidden" id="hidDepartmentMaterial" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <input type="text" id="txtPropertyManagementName" runat="server" />
        <input type="hidden" id="hidPropertyManagement" runat="server" />
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
        <a id="btnExcelIN" runat="server"></a>
    </form>
</body>
</html>
