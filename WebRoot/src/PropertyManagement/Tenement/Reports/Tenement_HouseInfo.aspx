<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="Tenement_HouseInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Tenement.Reports.Tenement_HouseInfo" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:ObtelixComboBox ID="Precincts" runat="server" />
    </form>
</body>
</html>
