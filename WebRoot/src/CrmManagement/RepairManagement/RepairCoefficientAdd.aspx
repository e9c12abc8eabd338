<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCoefficientAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCoefficientAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtDaysFromContract" runat="server" />
        <input type="text" id="txtCoefficient" runat="server" />
        <input type="text" id="txtHouseCountRate" runat="server" />
    </form>
</body>
</html>
