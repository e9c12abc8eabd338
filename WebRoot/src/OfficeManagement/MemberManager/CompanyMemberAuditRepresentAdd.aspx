<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyMemberAuditRepresentAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.CompanyMemberAuditRepresentAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnPass" runat="server" />
        <input type="button" id="btnNoPass" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <input type="hidden" id="hidStatusID" runat="server" />
        <asp:Label ID="lblCompanyName" runat="server" />
        <input type="text" id="txtSubmitDate" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <input type="text" id="txtstatus" runat="server" />
        <input type="text" id="txtCheckerUserName" runat="server" />
        <input type="hidden" id="hidCheckerUserID" runat="server" />
        <input type="text" id="txtCheckerDate" runat="server" />
        <textarea id="txtAuditRemark" runat="server"></textarea>
    </form>
</body>
</html>
