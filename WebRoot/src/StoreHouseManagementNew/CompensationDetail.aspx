<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompensationDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.CompensationDetail" %>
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
        <input type="hidden" id="KeyLock" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="hidApplyDeptId" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="hidApplyUserID" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <input type="radio" id="IsContainFinanceAccountAsset_1" runat="server" />
        <input type="radio" id="IsContainFinanceAccountAsset_0" runat="server" />
        <input type="radio" id="InvoiceType_0" runat="server" />
        <input type="radio" id="InvoiceType_1" runat="server" />
        <input type="text" id="CompensatorUserName" runat="server" />
        <input type="hidden" id="hidCompensatorUserID" runat="server" />
        <input type="radio" id="HasEMSAccount_1" runat="server" />
        <input type="radio" id="HasEMSAccount_0" runat="server" />
        <input type="text" id="CompensatorDeptName" runat="server" />
        <input type="hidden" id="hidCompensatorDeptID" runat="server" />
        <input type="text" id="CompensatorDeptManagerName" runat="server" />
        <input type="hidden" id="hidCompensatorDeptManagerAccount" runat="server" />
        <asp:DropDownList ID="dCompensationWay" runat="server" />
        <input type="text" id="SalarySpecialistName" runat="server" />
        <input type="hidden" id="hidSalarySpecialistAccount" runat="server" />
        <input type="text" id="FinanceDeptAssetACCTName" runat="server" />
        <input type="hidden" id="hidFinanceDeptAssetACCTAccount" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <input type="text" id="ServiceCenterManagerName" runat="server" />
        <input type="hidden" id="hidServiceCenterManagerAccount" runat="server" />
        <input type="text" id="AreaMaintainerName" runat="server" />
        <input type="hidden" id="hidAreaMaintainerAccount" runat="server" />
        <input type="text" id="AreaLeaderName" runat="server" />
        <input type="hidden" id="hidAreaLeaderAccount" runat="server" />
        <input type="text" id="GroupLeaderName" runat="server" />
        <input type="hidden" id="hidGroupLeaderAccount" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <input type="text" id="CheckDate" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
    </form>
</body>
</html>
