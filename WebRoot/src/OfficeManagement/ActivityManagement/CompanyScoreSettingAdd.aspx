<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyScoreSettingAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityManagement.CompanyScoreSettingAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:TextBox ID="BasicInfoColumn" runat="server" />
        <asp:TextBox ID="BasicInfoColumnName" runat="server" />
        <asp:TextBox ID="ScoreRule" runat="server" />
    </form>
</body>
</html>
