<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialAdd.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.MaterialAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Label ID="lbl_MaterialCode" runat="server" />
        <input type="text" id="MaterialCode" runat="server" />
        <asp:Label ID="lbl_MaterialName" runat="server" />
        <input type="text" id="MaterialName" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <input type="text" id="MaterialClassName" runat="server" />
        <input type="text" id="hidMaterialClassID" runat="server" />
        <asp:DropDownList ID="dMaterialAttributeList" runat="server" />
        <input type="hidden" id="Unit" value="<%= Unit %>" />
        <input type="text" id="UnitName" value="<%= UnitName %>" />
        <input type="radio" id="rd_IsDisable0" runat="server" />
        <input type="radio" id="rd_IsDisable1" runat="server" />
        <asp:Label ID="lbl_Remark" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
        <asp:Label ID="lbl_MinOrder" runat="server" />
        <input type="text" id="MinOrder" runat="server" />
        <asp:Label ID="lbl_RefPrice" runat="server" />
        <input type="text" id="RefPrice" runat="server" />
        <asp:Label ID="lbl_AmountLow" runat="server" />
        <input type="text" id="AmountLow" runat="server" />
        <asp:Label ID="lbl_AmountHigh" runat="server" />
        <input type="text" id="AmountHigh" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
    </form>
</body>
</html>
