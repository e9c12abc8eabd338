<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WhActivityIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityRegister.WhActivityIndex" %>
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
