<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeReminderAppDialog.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeReminder.ChargeReminderAppDialog" %>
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
