<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServicesRollbackList.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServicesRollbackList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="text" id="hdnPrecinctNames" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="hidden" id="hdnCustomerRoomID" runat="server" />
        <input type="text" id="txtServiceTypeName" runat="server" />
        <input type="hidden" id="hidServiceTypeID" runat="server" />
        <select id="Sources" runat="server"></select>
    </form>
</body>
</html>
