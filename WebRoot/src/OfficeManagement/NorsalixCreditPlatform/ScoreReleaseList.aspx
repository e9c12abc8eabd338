<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ScoreReleaseList.aspx.cs" Inherits="WebRoot.OfficeManagement.NorsalixCreditPlatform.ScoreReleaseList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnPush" runat="server" />
    </form>
</body>
</html>
