<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="InterfaceRepushList.aspx.cs" Inherits="WebRoot.StoreHouseManagement.InterfaceRepushList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <input type="button" id="btnAddGroup" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <asp:Label ID="CheckSchemeLab" runat="server" />
        <asp:Label ID="flowBeginDateLab" runat="server" />
        <asp:TextBox ID="BeginDate" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <asp:TextBox ID="EndDate" runat="server" />
        <asp:DropDownList ID="IsSuccess" runat="server" />
        <asp:RadioButtonList ID="BillType" runat="server" />
        <asp:RadioButtonList ID="InterfaceType" runat="server" />
    </form>
</body>
</html>
