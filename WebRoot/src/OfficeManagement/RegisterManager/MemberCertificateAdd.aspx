<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberCertificateAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberCertificateAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <textarea id="txtMembers" runat="server"></textarea>
        <input type="hidden" id="hidMemberId" runat="server" />
        <img id="imgClass" runat="server" alt="" />
        <input type="text" id="txtCertificateName" runat="server" />
        <input type="text" id="txtCertificateId" runat="server" />
        <select id="sltCertificateType" runat="server"></select>
        <input type="text" id="txtCertifyingAuthority" runat="server" />
        <input type="text" id="txtEffectBeginDate" runat="server" />
        <input type="text" id="txtEffectEndDate" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
