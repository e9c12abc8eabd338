<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterIndex_bellato.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityRegister.RegisterIndex_bellato" %>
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
