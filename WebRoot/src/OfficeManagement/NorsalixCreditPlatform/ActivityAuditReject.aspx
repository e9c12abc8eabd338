<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityAuditReject.aspx.cs" Inherits="WebRoot.OfficeManagement.NorsalixCreditPlatform.ActivityAuditReject" %>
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
