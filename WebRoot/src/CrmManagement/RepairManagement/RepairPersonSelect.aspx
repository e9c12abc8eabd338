<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairPersonSelect.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairPersonSelect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
