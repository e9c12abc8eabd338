<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CreditInfoPreAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.NorsalixCreditPlatform.CreditInfoPreAudit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidBusinessLicense" runat="server" />
        <asp:FileUpload ID="BusinessLicense" runat="server" />
        <input type="button" id="btnPass" runat="server" />
        <input type="button" id="btnNoPass" runat="server" />
    </form>
</body>
</html>
