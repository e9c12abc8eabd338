<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaidServiceWorkSheetPrint.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.PaidServiceWorkSheetPrint" %>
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
