<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeTrustPayBankList.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeRemittingBank.ChargeTrustPayBankList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="hidden" id="minDate" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <input type="hidden" id="Hidden1" runat="server" />
        <input type="text" id="BeginUpdateDate" runat="server" />
        <input type="text" id="EndUpdateDate" runat="server" />
        <input type="text" id="SettleDate" runat="server" />
    </form>
</body>
</html>
