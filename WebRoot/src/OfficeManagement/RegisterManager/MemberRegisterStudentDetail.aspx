<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterStudentDetail.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterStudentDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:FormView ID="fvMemberC" runat="server" />
    </form>
</body>
</html>
