<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CrossGroupMoveStoreHouseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.CrossGroupMoveStoreHouseDetail" %>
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
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_BusType" runat="server" />
        <select id="BusType" runat="server"></select>
        <asp:Label ID="lbl_IsContainFixedAsset" runat="server" />
        <input type="radio" id="IsContainFixedAsset_1" runat="server" />
        <input type="radio" id="IsContainFixedAsset_0" runat="server" />
        <asp:Label ID="lbl_IsContainFinancialAccountAsset" runat="server" />
        <input type="radio" id="IsContainFinancialAccountAsset_1" runat="server" />
        <input type="radio" id="IsContainFinancialAccountAsset_0" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <input type="text" id="FinancialName" runat="server" />
        <input type="hidden" id="FinancialAccount" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <asp:Label ID="lbl_MoveOutHouse" runat="server" />
        <input type="radio" id="MoveOutHouse_1" runat="server" />
        <input type="radio" id="MoveOutHouse_0" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="text" id="OutDeptName" runat="server" />
        <input type="hidden" id="OutDeptId" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="lbl_OutDeptHeadPerson" runat="server" />
        <input type="text" id="OutDeptHeadPersonName" runat="server" />
        <input type="hidden" id="OutDeptHeadPerson" runat="server" />
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <asp:Label ID="lbl_InvoiceBelongHouse" runat="server" />
        <input type="radio" id="InvoiceBelongHouse_1" runat="server" />
        <input type="radio" id="InvoiceBelongHouse_0" runat="server" />
        <asp:Label ID="LabelGroup" runat="server" />
        <input type="text" id="InGroupName" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="InHouseName" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <input type="text" id="InDeptName" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <input type="text" id="InDeptAssetManager" runat="server" />
        <input type="hidden" id="InDeptAssetManagerAccount" runat="server" />
        <asp:Label ID="lbl_InDeptHeadPerson" runat="server" />
        <input type="text" id="InDeptHeadPersonName" runat="server" />
        <input type="hidden" id="InDeptHeadPerson" runat="server" />
        <asp:Label ID="lbl_InReason" runat="server" />
        <asp:TextBox ID="InReason" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="text" id="InCompanyName" runat="server" />
        <asp:Label ID="lbl_InDeptChargePerson" runat="server" />
        <input type="text" id="InDeptChargePersonName" runat="server" />
        <input type="hidden" id="InDeptChargePerson" runat="server" />
        <asp:Label ID="lbl_InDeptFixManage" runat="server" />
        <input type="text" id="InDeptFixManageName" runat="server" />
        <input type="hidden" id="InDeptFixManage" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <input type="text" id="InDeptCheckName" runat="server" />
        <input type="hidden" id="InDeptCheckAccount" runat="server" />
        <asp:Label ID="lbl_OutDeptChargePerson" runat="server" />
        <input type="text" id="OutDeptChargePersonName" runat="server" />
        <input type="hidden" id="OutDeptChargePerson" runat="server" />
        <asp:Label ID="lbl_OutDeptFixManage" runat="server" />
        <input type="text" id="OutDeptFixManageName" runat="server" />
        <input type="hidden" id="OutDeptFixManage" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="text" id="OutDeptCheckName" runat="server" />
        <input type="hidden" id="OutDeptCheckAccount" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
    </form>
</body>
</html>
