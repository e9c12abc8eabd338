<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialList.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.MaterialList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <input type="button" id="btnExcel" runat="server" />
        <div id="Excel" runat="server"></div>
        <asp:Label ID="lbl_MaterialCode" runat="server" />
        <asp:Label ID="lbl_MaterialName" runat="server" />
        <asp:Label ID="lbl_Create" runat="server" />
    </form>
</body>
</html>
