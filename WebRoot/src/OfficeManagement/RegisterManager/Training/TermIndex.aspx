<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TermIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TermIndex" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
