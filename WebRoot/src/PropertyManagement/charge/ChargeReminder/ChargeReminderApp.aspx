<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeReminderApp.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.ChargeReminder.ChargeReminderApp" %>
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
