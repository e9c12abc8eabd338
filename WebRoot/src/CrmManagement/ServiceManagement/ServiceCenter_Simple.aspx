<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceCenter_Simple.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceCenter_Simple" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="IsButton" runat="server" />
        <input type="hidden" id="hdnServiceTypeIDs" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="RelevanceCar" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="btnExcel" runat="server" />
        <input type="button" id="btnRoomExcel" runat="server" />
        <input type="button" id="btnTransferbatch" runat="server" />
        <input type="button" id="btnSearch" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="text" id="txtServiceTypeName" runat="server" />
        <input type="hidden" id="hdnServiceTypeID" runat="server" />
        <asp:CheckBoxList ID="CblSite" runat="server" />
        <div id="liBack" runat="server"></div>
        <div id="liCancel" runat="server"></div>
    </form>
</body>
</html>
