<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GetFileResponse.aspx.cs" Inherits="WebRoot.PropertyManagement.Report.GetFileResponse" %>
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
