<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="BillType3.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargePay.BillType3" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <select id="Remark" runat="server"></select>
    </form>
</body>
</html>
