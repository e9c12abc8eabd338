<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="MaterialInventoryDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Report.MaterialInventoryDetail" %>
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
        <asp:CheckBoxList ID="StoreHouseType" runat="server" />
        <input type="text" id="StartDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
