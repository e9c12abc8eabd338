<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ThirdPartyInfoAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.ThirdParty.ThirdPartyInfoAudit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <textarea id="remark" runat="server"></textarea>
        <a id="btnAdd" runat="server"></a>
        <a id="btnBack" runat="server"></a>
    </form>
</body>
</html>
