<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCoefficientList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCoefficientList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
    </form>
</body>
</html>
