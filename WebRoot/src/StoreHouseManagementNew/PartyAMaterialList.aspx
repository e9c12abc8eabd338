<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PartyAMaterialList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.PartyAMaterialList" %>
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
        <input type="button" id="btnExcelIn" runat="server" />
        <input type="button" id="btnExcelInFull" runat="server" />
        <input type="button" id="btnExcelOut" runat="server" />
        <div id="Excel" runat="server"></div>
        <asp:Label ID="lbl_SAPCode" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
    </form>
</body>
</html>
