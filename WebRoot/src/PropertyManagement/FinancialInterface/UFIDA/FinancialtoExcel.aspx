<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FinancialtoExcel.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.UFIDA.FinancialtoExcel" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
