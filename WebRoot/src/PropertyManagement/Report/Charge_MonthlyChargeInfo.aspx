<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_MonthlyChargeInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_MonthlyChargeInfo" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <asp:PlaceHolder ID="SquareTypeHolder" runat="server" />
    </form>
</body>
</html>
