<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialList.aspx.cs" Inherits="WebRoot.StoreHouseManagement.MaterialListEnterprise" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAddGroup" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <input type="button" id="btnCheck" runat="server" />
        <input type="button" id="btnUnCheck" runat="server" />
        <input type="button" id="btnQrGenerate" runat="server" />
        <input type="button" id="btnQrGenerateAll" runat="server" />
        <input type="button" id="btnQrPrint" runat="server" />
        <input type="button" id="btnQrPringAll" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="departmentIdLab" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="flowBeginDateLab" runat="server" />
        <asp:TextBox ID="BeginDate" runat="server" />
        <asp:TextBox ID="EndDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
