<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageSendCollect.aspx.cs" Inherits="WebRoot.CrmManagement.MessageManagement.MessageReport.MessageSendCollect" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="MessageGroupKinds" runat="server" />
        <cc1:ObtelixComboBox ID="cboMessageGroupKind" runat="server" />
        <input type="hidden" id="HouseIDs" runat="server" />
        <input type="hidden" id="Precincts" runat="server" />
        <cc1:ObtelixComboBox ID="cboPrecinct" runat="server" />
        <input type="text" id="txtBeginSendDate" runat="server" />
        <input type="text" id="txtEndSendDate" runat="server" />
        <input type="text" id="txtOperatorName" runat="server" />
        <input type="hidden" id="hidOperatorID" runat="server" />
    </form>
</body>
</html>
