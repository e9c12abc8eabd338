<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ReceiptProcess.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.ReceiptProcess" %>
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
