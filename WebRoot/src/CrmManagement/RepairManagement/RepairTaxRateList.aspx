<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairTaxRateList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairTaxRateList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <input type="checkbox" id="chkIsClose" runat="server" />
        <input type="text" id="txtCreateUserName" runat="server" />
        <input type="text" id="txtUpdateUserName" runat="server" />
    </form>
</body>
</html>
