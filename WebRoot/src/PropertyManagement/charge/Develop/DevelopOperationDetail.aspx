<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DevelopOperationDetail.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.DevelopOperationDetail" %>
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
