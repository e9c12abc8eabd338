<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairOtherAssignJobAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairOtherAssignJobAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAddRow" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <select id="sMsgTempleteType_tempkeyid" runat="server"></select>
    </form>
</body>
</html>
