<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeBankWaterBill2.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.ChargeBankWaterBill2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <div id="HouseID" runat="server"></div>
        <input type="hidden" id="hidHouseID" runat="server" />
        <input type="text" id="BillBeginDate" runat="server" />
        <input type="text" id="BillEndDate" runat="server" />
        <input type="text" id="BeginBillNum" runat="server" />
        <input type="text" id="EndBillNum" runat="server" />
        <input type="checkbox" id="IsBillClaim_0" runat="server" />
        <input type="checkbox" id="IsBillClaim_1" runat="server" />
        <select id="BillType" runat="server"></select>
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <input type="text" id="BeginAmount" runat="server" />
        <input type="text" id="EndAmount" runat="server" />
        <input type="checkbox" id="IsClaim_0" runat="server" />
        <input type="checkbox" id="IsClaim_1" runat="server" />
    </form>
</body>
</html>
