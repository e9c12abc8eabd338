<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="MaterialScrapDisposalBillDetail.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Report.MaterialScrapDisposalBillDetail" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <cc1:NewseeComboBox ID="Precincts" runat="server" />
        <asp:CheckBoxList ID="StoreHouseType" runat="server" />
        <asp:CheckBoxList ID="HandleType" runat="server" />
        <input type="text" id="StartDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
    </form>
</body>
</html>
