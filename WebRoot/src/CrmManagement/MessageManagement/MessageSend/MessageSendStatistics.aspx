<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageSendStatistics.aspx.cs" Inherits="WebRoot.CrmManagement.MessageManagement.MessageSend.MessageSendStatistics" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnExcelExport" runat="server" />
        <cc1:NewseeComboBox ID="cboMessageGroupKind" runat="server" />
        <input type="text" id="txtHouseName" runat="server" />
        <input type="hidden" id="hidHouseID" runat="server" />
        <asp:CheckBoxList ID="chkSendStatus" runat="server" />
        <input type="text" id="txtOperatorName" runat="server" />
        <select id="sltDQCompany" runat="server"></select>
        <asp:CheckBoxList ID="chkArriveStatus" runat="server" />
    </form>
</body>
</html>
