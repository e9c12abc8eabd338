<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportEquipServicesCount.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ReportEquipServicesCount" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <asp:TextBox ID="txtServiceTypeID" runat="server" />
        <input type="hidden" id="hidServiceTypeID" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtCreateDateBegin" runat="server" />
        <asp:TextBox ID="txtCreateDateEnd" runat="server" />
        <asp:TextBox ID="txtEndDateBegin" runat="server" />
        <asp:TextBox ID="txtEndDateEnd" runat="server" />
    </form>
</body>
</html>
