<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CompanyMemberRepresentAuditList.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.CompanyMemberRepresentAuditList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <asp:Literal ID="MemberTypeList" runat="server" />
    </form>
</body>
</html>
