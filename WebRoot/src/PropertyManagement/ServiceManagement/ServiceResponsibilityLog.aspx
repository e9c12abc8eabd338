<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ServiceResponsibilityLog.aspx.cs" Inherits="WebRoot.PropertyManagement.ServiceManagement.ServiceResponsibilityLog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="flowBeginDateLab" runat="server" />
        <asp:TextBox ID="BeginDate" runat="server" />
        <asp:TextBox ID="EndDate" runat="server" />
    </form>
</body>
</html>
