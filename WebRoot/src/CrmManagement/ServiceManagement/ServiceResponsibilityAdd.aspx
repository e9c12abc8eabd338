<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceResponsibilityAdd.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceResponsibilityAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myFrom" runat="server">
        <asp:TextBox ID="TypeName" runat="server" />
        <asp:CompareValidator ID="Comparevalidator1" runat="server" ControlToValidate="TypeName" Operator="DataTypeCheck" />
        <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" />
        <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
        <asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" />
        <asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" />
        <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Label ID="departmentNameLab" runat="server" />
        <asp:TextBox ID="ServiceRspnName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredfieldepartmentName" runat="server" ControlToValidate="ServiceRspnName" />
        <asp:Label ID="ServiceRspnNoLab" runat="server" />
        <asp:TextBox ID="ServiceRspnNo" runat="server" />
        <asp:Label ID="OrderIDLab" runat="server" />
        <asp:TextBox ID="OrderID" runat="server" />
        <asp:CompareValidator ID="cvrOrderID" runat="server" ControlToValidate="OrderID" Operator="DataTypeCheck" />
        <asp:RadioButtonList ID="Isdel" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="0" Selected="True">否</asp:ListItem>
            <asp:ListItem Value="1">是</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Label ID="remarkLab" runat="server" />
        <asp:TextBox ID="Remark" runat="server" />
    </form>
</body>
</html>
