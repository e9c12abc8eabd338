<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterPaymentDetail.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterPaymentDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnClose" runat="server" />
        <asp:FormView ID="fvMemberC" runat="server" />
    </form>
</body>
</html>
