<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairConstructionAddTop.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairConstructionAddTop" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtParentAncestorName" runat="server" />
        <input type="hidden" id="hidParentID" runat="server" />
        <input type="text" id="txtCode" runat="server" />
        <input type="text" id="txtConstructionName" runat="server" />
        <input type="text" id="txtOrderID" runat="server" />
        <input type="checkbox" id="chkIsClose" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
