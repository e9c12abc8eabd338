<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCheckDateIndex.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCheckDateIndex" %>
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
