<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="phoneberHD.aspx.cs" Inherits="WebRoot.PropertyManagement.CallCenter.HollyCRM.phoneBar.phoneberHD" %>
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
