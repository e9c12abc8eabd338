<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PartyAMaterialDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.PartyAMaterialDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lbl_SAPCode" runat="server" />
        <input type="text" id="SAPCode" runat="server" />
        <asp:Label ID="lbl_MaterialCode" runat="server" />
        <input type="text" id="MaterialCode" runat="server" />
        <asp:Label ID="lbl_SupplierCode" runat="server" />
        <input type="text" id="SupplierCode" runat="server" />
        <asp:Label ID="lbl_Supplier" runat="server" />
        <input type="text" id="Supplier" runat="server" />
        <asp:Label ID="lbl_SupplierVersion" runat="server" />
        <input type="text" id="SupplierVersion" runat="server" />
        <asp:Label ID="lbl_SupplyCycle" runat="server" />
        <input type="text" id="SupplyCycle" runat="server" />
        <asp:Label ID="lbl_UsePlace" runat="server" />
        <input type="text" id="UsePlace" runat="server" />
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <asp:Label ID="lbl_StoreHouseTypeId" runat="server" />
        <asp:DropDownList ID="dMaterialType" runat="server" />
        <asp:Label ID="lbl_Unit" runat="server" />
        <input type="text" id="Unit" runat="server" />
        <asp:Label ID="lbl_Price" runat="server" />
        <input type="text" id="Price" runat="server" />
        <asp:Label ID="lbl_UnitConvertRate" runat="server" />
        <input type="text" id="UnitConvertRate" runat="server" />
        <asp:Label ID="lbl_MaterialCatagory" runat="server" />
        <input type="text" id="MaterialCatagory" runat="server" />
        <asp:Label ID="lbl_Brand" runat="server" />
        <input type="text" id="Brand" runat="server" />
        <asp:Label ID="lbl_Spec" runat="server" />
        <input type="text" id="Spec" runat="server" />
        <asp:Label ID="lbl_Model" runat="server" />
        <input type="text" id="Model" runat="server" />
        <asp:Label ID="lbl_ColorNo" runat="server" />
        <input type="text" id="ColorNo" runat="server" />
    </form>
</body>
</html>
