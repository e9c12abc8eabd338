<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ProjectAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.CreditManager.ProjectAudit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <input type="hidden" id="hidApplyGood" runat="server" />
    </form>
</body>
</html>
