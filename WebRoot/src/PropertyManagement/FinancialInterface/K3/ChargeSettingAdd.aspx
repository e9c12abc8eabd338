<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeSettingAdd.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.K3.ChargeSettingAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="txt_id" runat="server" />
        <asp:TextBox ID="txt_name" runat="server" />
        <asp:DropDownList ID="IsDevelopCharge" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
        <asp:TextBox ID="txt_YSSubjectCode" runat="server" />
        <asp:TextBox ID="txt_YSSubjectName" runat="server" />
        <asp:TextBox ID="txt_DevelopDebitCode" runat="server" />
        <asp:TextBox ID="txt_DevelopDebitName" runat="server" />
        <asp:TextBox ID="txt_YSSZSubjectCode" runat="server" />
        <asp:TextBox ID="txt_YSSZSubjectName" runat="server" />
        <div><%= chargeType %></div>
        <div><%= Message %></div>
    </form>
</body>
</html>
