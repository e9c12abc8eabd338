<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterUploadLog.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterUploadLog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="BeginDate" runat="server" />
        <asp:TextBox ID="EndDate" runat="server" />
    </form>
</body>
</html>
