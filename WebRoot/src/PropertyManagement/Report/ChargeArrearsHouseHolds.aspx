<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeArrearsHouseHolds.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ChargeArrearsHouseHolds" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:ObtelixComboBox ID="Precincts" runat="server" />
        <cc1:ObtelixComboBox ID="HouseKind" runat="server" />
    </form>
</body>
</html>
