<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ModifyPassword.aspx.cs" Inherits="WebRoot.RetrievePassword.ModifyPassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>找回密码</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="MsgPanel" runat="server">
            <asp:Label ID="msg" runat="server" />
        </asp:Panel>
        <input type="button" id="btnSub" runat="server" value="提交" />
        <input type="button" id="btnClose" runat="server" value="关闭" />
    </form>
</body>
</html>
