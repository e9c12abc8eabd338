<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairExamineSet.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairExamineSet" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="radio" id="rdoReportMenu1" runat="server" />
        <input type="radio" id="rdoReportMenu2" runat="server" />
        <input type="radio" id="rdoReportMenu3" runat="server" />
        <input type="text" id="HistoryRepairDay" runat="server" />
        <input type="text" id="DayCoefficient" runat="server" />
        <input type="text" id="MaxDay" runat="server" />
        <input type="text" id="OneMonthCoefficient" runat="server" />
        <input type="text" id="TwoMonthCoefficient" runat="server" />
        <input type="text" id="ThreeMonthCoefficient" runat="server" />
        <input type="text" id="FourMonthCoefficient" runat="server" />
        <input type="text" id="FiveMonthCoefficient" runat="server" />
        <input type="text" id="SixMonthCoefficient" runat="server" />
        <input type="text" id="SevenMonthCoefficient" runat="server" />
        <input type="text" id="EightMonthCoefficient" runat="server" />
        <input type="text" id="NineMonthCoefficient" runat="server" />
        <input type="text" id="TenMonthCoefficient" runat="server" />
        <input type="text" id="ElevenMonthCoefficient" runat="server" />
        <input type="text" id="TwelveMonthCoefficient" runat="server" />
        <input type="text" id="ThirteenUpMonthCoefficient" runat="server" />
    </form>
</body>
</html>
