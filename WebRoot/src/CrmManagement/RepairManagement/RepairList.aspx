<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairList" %>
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
        <input type="button" id="btnMergePrint" runat="server" />
        <input type="button" id="btnUpLoad" runat="server" />
        <input type="button" id="btnIsBreakUpload" runat="server" />
        <input type="button" id="btnRepairUpload" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnRelevanceCar" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <asp:TextBox ID="ResName" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <input type="hidden" id="Flag" runat="server" />
    </form>
</body>
</html>
