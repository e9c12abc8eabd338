<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCheckDateAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCheckDateAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnCancel" runat="server" />
    </form>
</body>
</html>
