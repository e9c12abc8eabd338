<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompensationManageList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.CompensationManageList" %>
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
        <input type="text" id="CompanyName" runat="server" />
        <input type="hidden" id="hidCompanyId" runat="server" />
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <input type="text" id="DepartmentName" runat="server" />
        <input type="hidden" id="hidDepartmentID" runat="server" />
        <input type="hidden" id="hidApplyUserID" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="dStoreHouseType" runat="server" />
        <input type="text" id="CompensatorDeptName" runat="server" />
        <input type="hidden" id="hidCompensatorDeptID" runat="server" />
        <input type="hidden" id="hidCompensatorUserID" runat="server" />
    </form>
</body>
</html>
