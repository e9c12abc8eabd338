<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageSend_Detail_Generate_Park.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.MessageSend_Detail_Generate_Park" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnGenerate" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <textarea id="txtHouseName" runat="server"></textarea>
        <input type="hidden" id="hidHouseID" runat="server" />
        <input type="text" id="txtParkChargeDateBegin" runat="server" />
        <input type="text" id="txtParkChargeDateEnd" runat="server" />
        <input type="text" id="txtBeginSendDate" runat="server" />
        <input type="text" id="txtEndSendDate" runat="server" />
        <input type="text" id="txtAllHouseName" runat="server" />
    </form>
</body>
</html>
