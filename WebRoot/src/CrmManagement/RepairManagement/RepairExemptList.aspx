<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairExemptList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairExemptList" %>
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
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="hidden" id="hidPrecinctID" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="hidden" id="hidCustomerRoomID" runat="server" />
    </form>
</body>
</html>
