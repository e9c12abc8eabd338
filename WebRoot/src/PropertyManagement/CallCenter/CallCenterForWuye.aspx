<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CallCenterForWuye.aspx.cs" Inherits="webroot.PropertyManagement.CallCenter.CallCenterForWuye" %>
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
