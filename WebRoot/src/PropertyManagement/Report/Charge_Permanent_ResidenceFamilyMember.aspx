<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_Permanent_ResidenceFamilyMember.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Charge_Permanent_ResidenceFamilyMember" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <cc1:NewseeComboBox ID="HouseKind" runat="server" />
        <select id="IsCz" runat="server"></select>
        <cc1:NewseeComboBox ID="HouseType" runat="server" />
    </form>
</body>
</html>
