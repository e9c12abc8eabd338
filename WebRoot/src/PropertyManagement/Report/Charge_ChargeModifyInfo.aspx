<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_ChargeModifyInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_ChargeModifyInfo" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <div id="UserName" runat="server"></div>
        <input type="hidden" id="UserID" runat="server" />
    </form>
</body>
</html>
