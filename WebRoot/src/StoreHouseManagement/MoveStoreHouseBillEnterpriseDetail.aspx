<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MoveStoreHouseBillEnterpriseDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MoveStoreHouseBillEnterpriseDetail" %>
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
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="text" id="OutDeptCheckName" runat="server" />
        <input type="hidden" id="OutDeptCheckAccount" runat="server" />
        <div id="requiredStar1" runat="server"></div>
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <asp:Label ID="lbl_MoveArea" runat="server" />
        <input type="radio" id="MoveArea_1" runat="server" />
        <input type="radio" id="MoveArea_0" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="text" id="InCompanyName" runat="server" />
        <input type="hidden" id="InCompanyId" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="InHouseName" runat="server" />
        <input type="hidden" id="InHouseId" runat="server" />
        <asp:Label ID="lbl_StoreHouseId" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <input type="text" id="InDeptCheckName" runat="server" />
        <input type="hidden" id="InDeptCheckAccount" runat="server" />
        <div id="requiredStar2" runat="server"></div>
        <asp:Label ID="lbl_InReason" runat="server" />
        <asp:TextBox ID="InReason" runat="server" />
        <asp:Label ID="Label11" runat="server" />
        <input type="text" id="SubmitDate" runat="server" />
        <asp:Label ID="lbl_InOutStockDate" runat="server" />
        <input type="text" id="InOutStockDate" runat="server" />
        <asp:Label ID="lbl_ApplyUser" runat="server" />
        <input type="text" id="ApplyUserName" runat="server" />
        <input type="hidden" id="ApplyUserAccount" runat="server" />
        <asp:Label ID="lbl_BusType" runat="server" />
        <select id="BusType" runat="server"></select>
        <asp:Label ID="Label10" runat="server" />
        <input type="text" id="InDeptAssetManager" runat="server" />
        <input type="hidden" id="InDeptAssetManagerAccount" runat="server" />
        <div id="btnGrid" runat="server"></div>
        <div id="RowOper" runat="server"></div>
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
    </form>
</body>
</html>
