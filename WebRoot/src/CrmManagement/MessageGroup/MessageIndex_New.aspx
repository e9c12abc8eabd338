<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageIndex_New.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.MessageIndex_New" %>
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
