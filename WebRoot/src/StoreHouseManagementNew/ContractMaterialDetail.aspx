<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ContractMaterialDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.ContractMaterialDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lbl_ContractCode" runat="server" />
        <input type="text" id="ContractCode" runat="server" />
        <asp:Label ID="lbl_ContractBeginDate" runat="server" />
        <input type="text" id="ContractBeginDate" runat="server" />
        <asp:Label ID="lbl_ContractEndDate" runat="server" />
        <input type="text" id="ContractEndDate" runat="server" />
        <asp:Label ID="lbl_DepartmentID" runat="server" />
        <input type="text" id="DepartmentName" runat="server" />
        <input type="hidden" id="hidDepartmentID" runat="server" />
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <asp:Label ID="lbl_House" runat="server" />
        <input type="text" id="HouseNames" runat="server" />
        <input type="hidden" id="hidHouseId" runat="server" />
        <asp:Label ID="lbl_Supplier" runat="server" />
        <input type="text" id="Supplier" runat="server" />
        <asp:Label ID="lbl_SupplierContactPerson" runat="server" />
        <input type="text" id="SupplierContactPerson" runat="server" />
        <asp:Label ID="lbl_SupplierContact" runat="server" />
        <input type="text" id="SupplierContact" runat="server" />
        <input type="radio" id="IsAreaGroup_0" runat="server" />
        <input type="radio" id="IsAreaGroup_1" runat="server" />
        <a id="btnGridAdd" runat="server"></a>
        <a id="btnGridStop" runat="server"></a>
        <a id="btnGridDel" runat="server"></a>
        <a id="btnExcelIN" runat="server"></a>
        <a id="btnGridSearch" runat="server"></a>
    </form>
</body>
</html>
