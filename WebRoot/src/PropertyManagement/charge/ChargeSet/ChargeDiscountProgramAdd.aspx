<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeDiscountProgramAdd.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeDiscountProgramAdd" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnsave" runat="server" />
        <asp:TextBox ID="ActivityTimes" runat="server" />
        <asp:DropDownList ID="IsWork" runat="server" />
        <asp:DropDownList ID="IsTb" runat="server" />
        <input type="text" id="ActivityStartDate" runat="server" />
        <input type="text" id="ActivityEndDate" runat="server" />
        <cc1:ObtelixComboBox ID="ChargeID" runat="server" />
    </form>
</body>
</html>
