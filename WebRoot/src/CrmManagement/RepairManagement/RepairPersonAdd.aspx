<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairPersonAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairPersonAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="hdnPrecinctIDs" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="text" id="txtName" runat="server" />
        <input type="text" id="txtIDCardNum" runat="server" />
        <input type="text" id="txtEMSAccount" runat="server" />
        <input type="radio" id="RepairJob_1" runat="server" />
        <input type="radio" id="RepairJob_2" runat="server" />
        <input type="radio" id="RepairJob_3" runat="server" />
    </form>
</body>
</html>
