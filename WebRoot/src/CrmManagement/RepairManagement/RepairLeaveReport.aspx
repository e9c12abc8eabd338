<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairLeaveReport.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairLeaveReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form2" runat="server">
        <input type="hidden" id="ReportMenuID" runat="server" />
        <input type="hidden" id="DB" runat="server" />
        <select id="cboDB" runat="server"></select>
        <input type="hidden" id="PrecinctIDs" runat="server" />
        <input type="text" id="BatchYearMonthF" runat="server" />
        <input type="text" id="BatchYearMonthT" runat="server" />
        <input type="text" id="BatchMonthF" runat="server" />
        <input type="text" id="BatchMonthT" runat="server" />
        <input type="text" id="StatDateF" runat="server" />
        <input type="text" id="StatDateT" runat="server" />
    </form>
</body>
</html>
