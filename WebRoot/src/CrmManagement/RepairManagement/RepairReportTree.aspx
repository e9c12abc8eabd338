<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairReportTree.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairReportTree" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rptTree" runat="server" />
    </form>
</body>
</html>
