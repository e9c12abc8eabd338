<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceTelephoneReport.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.Reports.ServiceTelephoneReportList" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnBack" runat="server" />
        <asp:Label ID="DepartmentLab" runat="server" />
        <cc1:ObtelixComboBox ID="txtDepartments" runat="server" />
        <asp:Label ID="PrecinctLab" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="Filiation" runat="server" />
    </form>
</body>
</html>
