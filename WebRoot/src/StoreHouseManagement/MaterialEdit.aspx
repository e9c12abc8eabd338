<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialEdit.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialEditEnterprise" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="MaterialCode" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="MaterialCode" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:TextBox ID="NCCode" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:TextBox ID="MaterialName" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="MaterialName" />
        <asp:Label ID="Label21" runat="server" />
        <input type="text" id="txtMaterialClassName" runat="server" />
        <input type="text" id="txtMaterialClassID" runat="server" />
        <asp:CompareValidator ID="Comparevalidator1" runat="server" ControlToValidate="txtMaterialClassID" Operator="DataTypeCheck" />
        <asp:DropDownList ID="txtMaterialType" runat="server" />
        <asp:DropDownList ID="dMaterialAttributeList" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="Spec" runat="server" />
        <asp:TextBox ID="Model" runat="server" />
        <asp:TextBox ID="txtBrand" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:TextBox ID="MaterialBarCode" runat="server" />
        <select id="IsDisable" runat="server"></select>
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="dAssistUnit" runat="server" />
        <asp:TextBox ID="AssistToMain" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:TextBox ID="Package" runat="server" />
        <asp:CompareValidator ID="CompareValidator4" runat="server" ControlToValidate="Package" Operator="DataTypeCheck" />
        <asp:Label ID="Label9" runat="server" />
        <asp:TextBox ID="MinOrder" runat="server" />
        <asp:CompareValidator ID="CompareValidator5" runat="server" ControlToValidate="MinOrder" Operator="DataTypeCheck" />
        <asp:Label ID="Label3" runat="server" />
        <asp:DropDownList ID="CostArithmetic" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="RefPrice" runat="server" />
        <asp:CompareValidator ID="COMPAREVALIDATOR2" runat="server" ControlToValidate="RefPrice" Operator="DataTypeCheck" />
        <asp:TextBox ID="AmountLow" runat="server" />
        <asp:CompareValidator ID="CompareValidator3" runat="server" ControlToValidate="AmountLow" Operator="DataTypeCheck" />
        <asp:TextBox ID="AmountHigh" runat="server" />
        <asp:CompareValidator ID="CompareValidator6" runat="server" ControlToValidate="AmountHigh" Operator="DataTypeCheck" />
        <asp:TextBox ID="Remark" runat="server" />
        <a id="btnAdd" runat="server"></a>
        <a id="btnDel" runat="server"></a>
    </form>
</body>
</html>
