<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialStoreHouseBillEnterpriseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialStoreHouseBillEnterpriseDetail" %>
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
        <select id="BusType" runat="server">
            <option value="">请选择</option>
            <option value="9103">赠品礼品入库</option>
            <option value="9102">盘盈入库</option>
            <option value="9104">自有资产入库</option>
            <option value="9105">回收入库</option>
            <option value="9106">归还入库</option>
            <option value="9302">调拨入库</option>
        </select>
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="FromBillNo" runat="server" />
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
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_HouseType" runat="server" />
        <input type="radio" id="HouseType_0" runat="server" />
        <input type="radio" id="HouseType_1" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
        <a id="btnExcelIN" runat="server"></a>
    </form>
</body>
</html>
