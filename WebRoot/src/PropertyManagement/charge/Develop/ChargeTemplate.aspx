<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ChargeTemplate.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.ChargeTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Button ID="btnDownload" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <input type="hidden" id="hidChargeID" runat="server" />
        <input type="hidden" id="hidDevelopType" runat="server" />
    </form>
</body>
</html>
