<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_Permanent_Residence.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_Permanent_Residence" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:TextBox ID="AttendDepartmentID" runat="server" />
        <asp:TextBox ID="AttendDepartmentName" runat="server" />
        <asp:PlaceHolder ID="HouseKindHolder" runat="server" />
        <asp:PlaceHolder ID="HouseTypeHolder" runat="server" />
        <select id="CustomerType" runat="server"></select>
        <select id="RentCustomerType" runat="server"></select>
    </form>
</body>
</html>
