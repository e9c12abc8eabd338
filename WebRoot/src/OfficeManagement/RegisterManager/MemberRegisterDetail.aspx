<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterDetail.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnPrint" runat="server" />
        <asp:FormView ID="fvMemberC" runat="server" />
    </form>
</body>
</html>
