<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairAssignJobCheckIndex.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairAssignJobCheckIndex" %>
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
