<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SR_ServiceTypeReport_ELRALOR.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.SR_ServiceTypeReport_ELRALOR" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <input type="text" id="HouseName" runat="server" />
        <asp:TextBox ID="txtServiceTypeID" runat="server" />
        <input type="hidden" id="hidServiceTypeID" runat="server" />
        <table><tr><td id="tdIsDimension" runat="server"></td></tr></table>
        <asp:TextBox ID="txtBindDate" runat="server" />
    </form>
</body>
</html>
