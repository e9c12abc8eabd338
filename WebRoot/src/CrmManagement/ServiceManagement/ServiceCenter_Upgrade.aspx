<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceCenter_Upgrade.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceCenter_Upgrade" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnExecl" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="hidden" id="hdnCustomerRoomID" runat="server" />
        <select id="txtServiceState" runat="server"></select>
        <input type="text" id="txtServiceTypeName" runat="server" />
        <input type="hidden" id="hdnServiceTypeID" runat="server" />
        <select id="ddlSource" runat="server"></select>
    </form>
</body>
</html>
