<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberIndex" %>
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
