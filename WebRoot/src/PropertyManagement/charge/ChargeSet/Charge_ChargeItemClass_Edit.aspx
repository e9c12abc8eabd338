<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Charge_ChargeItemClass_Edit.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeSet.ChargeItemClassEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
        <asp:TextBox ID="txt_parentID" runat="server" />
        <input type="hidden" id="hd_id" runat="server" />
        <input type="hidden" id="hd_parentid" runat="server" />
        <asp:TextBox ID="txt_ClassName" runat="server" />
        <asp:TextBox ID="txt_code" runat="server" />
        <input type="text" id="txt_order" runat="server" />
        <asp:TextBox ID="txt_Remark" runat="server" />
        <div><%= Message %></div>
    </form>
</body>
</html>
