<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairConstructionAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairConstructionAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="hidden" id="hidPrecinctID" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="text" id="txtParentAncestorName" runat="server" />
        <input type="hidden" id="hidParentID" runat="server" />
        <input type="text" id="txtCode" runat="server" />
        <input type="text" id="txtConstructionName" runat="server" />
        <input type="text" id="txtPhoneNum" runat="server" />
        <input type="text" id="txtOrderID" runat="server" />
        <input type="checkbox" id="chkIsClose" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
