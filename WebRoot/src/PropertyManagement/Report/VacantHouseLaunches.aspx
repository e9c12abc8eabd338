<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="VacantHouseLaunches.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.VacantHouseLaunches" %>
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
