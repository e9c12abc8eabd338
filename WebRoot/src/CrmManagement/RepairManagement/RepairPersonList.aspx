<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairPersonList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairPersonList" %>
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
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <input type="text" id="txtName" runat="server" />
        <input type="text" id="txtEMSAccount" runat="server" />
    </form>
</body>
</html>
