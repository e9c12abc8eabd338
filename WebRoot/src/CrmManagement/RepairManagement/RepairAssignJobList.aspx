<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairAssignJobList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairAssignJobList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="text" id="txtServicesID" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <asp:TextBox ID="ResName" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <input type="hidden" id="Flag" runat="server" />
    </form>
</body>
</html>
