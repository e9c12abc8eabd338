<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenerateExcelFile_TL.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeRemittingBank.GenerateExcelFile_TL" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
