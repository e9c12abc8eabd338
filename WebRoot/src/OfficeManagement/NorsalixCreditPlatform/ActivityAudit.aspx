<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityAudit.aspx.cs" Inherits="WebRoot.OfficeManagement.NorsalixCreditPlatform.ActivityAudit" %>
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
        <input type="hidden" id="hidCompanyOperatingYearFile" runat="server" />
        <input type="hidden" id="hidCommunityGovernanceFile" runat="server" />
        <input type="hidden" id="hidPartyOrganizationFile" runat="server" />
        <input type="hidden" id="hidPublicityFile" runat="server" />
        <asp:PlaceHolder ID="WorkPH" runat="server" />
        <asp:PlaceHolder ID="AwardPH" runat="server" />
        <asp:PlaceHolder ID="BadPH" runat="server" />
        <input type="button" id="btnPass" runat="server" />
    </form>
</body>
</html>
