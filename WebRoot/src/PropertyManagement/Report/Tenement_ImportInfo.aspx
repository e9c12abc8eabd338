<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Tenement_ImportInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.Tenement_ImportInfo" %>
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
        <cc1:NewseeComboBox ID="HouseType" runat="server" />
        <cc1:NewseeComboBox ID="Precincts" runat="server" />
    </form>
</body>
</html>
