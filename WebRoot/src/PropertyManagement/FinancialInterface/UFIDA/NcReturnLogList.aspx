<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NcReturnLogList.aspx.cs" Inherits="WebRoot.PropertyManagement.FinancialInterface.UFIDA.NcReturnLogList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
    </form>
</body>
</html>
