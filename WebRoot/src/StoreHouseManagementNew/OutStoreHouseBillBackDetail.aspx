<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OutStoreHouseBillBackDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.OutStoreHouseBillBackDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lbl_BillNo" runat="server" />
        <input type="text" id="BillNo" runat="server" />
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_ApplyDept" runat="server" />
        <input type="text" id="ApplyDeptName" runat="server" />
        <input type="hidden" id="ApplyDeptId" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_InOutStockDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="FromBillNo" runat="server" />
        <input type="hidden" id="FromBillID" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <input type="hidden" id="HouseName" runat="server" />
        <input type="hidden" id="CompanyID" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <input type="text" id="StoreHouseName" runat="server" />
        <input type="hidden" id="StoreHouseId" runat="server" />
        <asp:Label ID="lbl_BusType" runat="server" />
        <select id="BusType" runat="server"></select>
        <asp:Label ID="lbl_OutDate" runat="server" />
        <input type="text" id="OutDate" runat="server" />
        <asp:Label ID="lbl_StockManager" runat="server" />
        <input type="text" id="StockManager" runat="server" />
        <input type="hidden" id="StockManagerUserID" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="text" id="OutDeptName" runat="server" />
        <input type="hidden" id="OutDeptID" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="spnApplyBillId" runat="server"></div>
        <a id="btnAddMaterial" runat="server"></a>
        <div id="totalInfo" runat="server"></div>
    </form>
</body>
</html>
