<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeDiscountProgramEdit.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeDiscountProgramEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnsave" runat="server" />
        <select id="drpActivityName" runat="server"></select>
        <asp:TextBox ID="ActivityTimes" runat="server" />
        <asp:DropDownList ID="IsWork" runat="server" />
        <textarea id="textActivityRemark" runat="server"></textarea>
        <input type="text" id="ActivityStartDate" runat="server" />
        <input type="text" id="ActivityEndDate" runat="server" />
        <input type="text" id="restTimes" runat="server" />
    </form>
</body>
</html>
