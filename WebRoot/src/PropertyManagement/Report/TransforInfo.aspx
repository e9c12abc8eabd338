<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TransforInfo.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.TransforInfo" %>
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
        <cc1:ObtelixComboBox ID="Precincts" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
