<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_Permanent_ResidenceFamilyMemberTM.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_Permanent_ResidenceFamilyMemberTM" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:ObtelixComboBox ID="HouseKind" runat="server" />
        <select id="IsCz" runat="server"></select>
        <cc1:ObtelixComboBox ID="HouseType" runat="server" />
    </form>
</body>
</html>
