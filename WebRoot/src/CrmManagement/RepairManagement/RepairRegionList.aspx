<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairRegionList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairRegionList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnUpLoad" runat="server" />
        <input type="button" id="btnSync" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="hidden" id="hidPrecinctID" runat="server" />
        <input type="text" id="txtRegionName" runat="server" />
        <input type="text" id="txtWYName" runat="server" />
    </form>
</body>
</html>
