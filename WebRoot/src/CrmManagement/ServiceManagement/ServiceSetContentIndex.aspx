<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceSetContentIndex.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceSetContentIndex" %>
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
