<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairRegionAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairRegionAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="text" id="txtRegionName" runat="server" />
        <input type="text" id="txtWYName" runat="server" />
    </form>
</body>
</html>
