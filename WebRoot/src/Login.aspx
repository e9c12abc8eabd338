<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="WebRoot.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>登录</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            帐号：<asp:TextBox ID="txtAccount" runat="server" />
            密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
            <a href="RetrievePassword/ModifyPassword.aspx">忘记密码</a>
        </div>
        <asp:Label ID="lblMsg" runat="server" />
    </form>
</body>
</html>
