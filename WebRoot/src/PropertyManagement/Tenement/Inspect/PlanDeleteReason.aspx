<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PlanDeleteReason.aspx.cs" Inherits="webroot.PropertyManagement.Tenement.Inspect.PlanDeleteReason" %>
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
