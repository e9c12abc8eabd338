<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairVisaIndex.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairVisaIndex" %>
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
