<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ThirdPartyBusinessAuditList.aspx.cs" Inherits="WebRoot.OfficeManagement.ThirdParty.ThirdPartyBusinessAuditList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
    </form>
</body>
</html>
