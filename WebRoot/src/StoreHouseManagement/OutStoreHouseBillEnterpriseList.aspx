<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OutStoreHouseBillEnterpriseList.aspx.cs" Inherits="WebRoot.StoreHouseManagement.OutStoreHouseBillEnterpriseList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <input type="button" id="btnExcelBillOut" runat="server" />
        <input type="button" id="btnExcelOut" runat="server" />
        <div id="Excel" runat="server"></div>
        <asp:Label ID="lbl_BillNo" runat="server" />
        <asp:Label ID="lbl_RepairNo" runat="server" />
        <input type="hidden" id="DrawUserID" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="lbl_CheckStatus" runat="server" />
        <asp:Label ID="lbl_BusType" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="txtDepartmentName" runat="server" />
        <input type="hidden" id="hidDepartmentID" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="lbl_ApplyBuyDate" runat="server" />
    </form>
</body>
</html>
