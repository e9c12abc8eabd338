<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberDirectoryIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.MemberDirectoryIndex" %>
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
