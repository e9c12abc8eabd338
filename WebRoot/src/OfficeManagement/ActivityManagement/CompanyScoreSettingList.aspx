<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyScoreSettingList.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityManagement.CompanyScoreSettingList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
    </form>
</body>
</html>
