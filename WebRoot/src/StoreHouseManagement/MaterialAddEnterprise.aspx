<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialAddEnterprise.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialAddEnterprise" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="NCCode" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:TextBox ID="NCCode" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="NCCode" />
        <asp:CompareValidator ID="Comparevalidator1" runat="server" ControlToValidate="NCCode" Operator="DataTypeCheck" />
        <asp:DropDownList ID="dMaterialAttributeList" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <select id="IsDisable" runat="server"></select>
        <asp:DropDownList ID="dAssistUnit" runat="server" />
        <asp:TextBox ID="AssistToMain" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:CompareValidator ID="CompareValidator4" runat="server" ControlToValidate="AssistToMain" Operator="DataTypeCheck" />
        <asp:Label ID="Label9" runat="server" />
        <asp:CompareValidator ID="CompareValidator5" runat="server" ControlToValidate="AssistToMain" Operator="DataTypeCheck" />
        <asp:DropDownList ID="CostArithmetic" runat="server" />
        <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="CostArithmetic" Operator="DataTypeCheck" />
        <table><tr id="tr_AmountLowL" runat="server"><td></td></tr></table>
        <table><tr id="tr_AmountLow" runat="server"><td></td></tr></table>
        <asp:CompareValidator ID="CompareValidator3" runat="server" ControlToValidate="CostArithmetic" Operator="DataTypeCheck" />
        <table><tr id="tr_AmountHighL" runat="server"><td></td></tr></table>
        <table><tr id="tr_AmountHigh" runat="server"><td></td></tr></table>
        <asp:CompareValidator ID="CompareValidator6" runat="server" ControlToValidate="CostArithmetic" Operator="DataTypeCheck" />
        <a id="btnAdd" runat="server"></a>
        <a id="btnDel" runat="server"></a>
        <input type="button" id="btnSave" runat="server" />
        <asp:TextBox ID="MaterialCode" runat="server" />
        <asp:TextBox ID="MaterialName" runat="server" />
        <input type="text" id="txtMaterialClassName" runat="server" />
        <input type="text" id="txtMaterialClassID" runat="server" />
        <asp:DropDownList ID="txtMaterialType" runat="server" />
        <asp:TextBox ID="Spec" runat="server" />
        <asp:TextBox ID="Model" runat="server" />
        <asp:TextBox ID="txtBrand" runat="server" />
        <asp:TextBox ID="MaterialBarCode" runat="server" />
        <asp:TextBox ID="Package" runat="server" />
        <asp:TextBox ID="MinOrder" runat="server" />
        <asp:TextBox ID="RefPrice" runat="server" />
        <asp:TextBox ID="AmountLow" runat="server" />
        <asp:TextBox ID="AmountHigh" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
    </form>
</body>
</html>
