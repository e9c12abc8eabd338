<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceFeedback.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceFeedback" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="ID" runat="server" />
        <div id="pnFeedBack" runat="server"></div>
        <asp:RadioButtonList ID="RblMode" runat="server" />
        <input type="text" id="txtFeedBackUserName" runat="server" />
        <input type="hidden" id="hidFeedBackUserID" runat="server" />
        <input type="text" id="txtBackDate" runat="server" />
        <select id="BackResultValue" runat="server"></select>
        <textarea id="txtInvalidReason" runat="server"></textarea>
        <asp:RadioButtonList ID="RblAudiTimeliness" runat="server" />
        <asp:RadioButtonList ID="Satisfaction" runat="server" />
        <asp:RadioButtonList ID="SrQuality" runat="server" />
        <textarea id="txtAudiCustomerIdea" runat="server"></textarea>
        <a id="btnAdd" runat="server"></a>
        <a id="btnBack" runat="server"></a>
    </form>
</body>
</html>
