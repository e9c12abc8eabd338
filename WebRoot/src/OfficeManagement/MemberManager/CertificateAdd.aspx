<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CertificateAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.CertificateAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidId" runat="server" />
        <asp:Repeater ID="certificateTypeRepeater" runat="server" />
        <asp:Panel ID="HZModle2" runat="server" />
        <input type="text" id="CertificateName" runat="server" />
        <input type="text" id="certificateNo" runat="server" />
        <input type="text" id="ownerName" runat="server" />
        <input type="text" id="companyName" runat="server" />
        <asp:Panel ID="HZModle1" runat="server" />
        <input type="text" id="OwnerCertificateNO" runat="server" />
        <input type="text" id="PostTitle" runat="server" />
        <input type="text" id="MobilePhone" runat="server" />
        <input type="text" id="TrainName" runat="server" />
        <input type="text" id="CertificateLevel" runat="server" />
        <input type="text" id="CertificateValidBeginDate" runat="server" />
        <input type="text" id="CertificateValidEndDate" runat="server" />
        <input type="hidden" id="HeadFileID" runat="server" />
        <input type="hidden" id="CertFileID" runat="server" />
    </form>
</body>
</html>
