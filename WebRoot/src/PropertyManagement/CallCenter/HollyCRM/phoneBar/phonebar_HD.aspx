<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="phonebar_HD.aspx.cs" Inherits="WebRoot.PropertyManagement.CallCenter.HollyCRM.phoneBar.phonebar_HD" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <select id="txtLable" runat="server"></select>
        <input type="hidden" id="phoneLable" runat="server" />
    </form>
</body>
</html>
