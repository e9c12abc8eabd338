<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SensitiveWordsManage.aspx.cs" Inherits="WebRoot.CrmManagement.MemberManagement.InformManagement.InformExecute.SensitiveWordsManage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnDel" runat="server" />
        <asp:Label ID="lbl_KeyWord" runat="server" />
        <input type="text" id="KeyWord" runat="server" />
        <asp:Label ID="lbl_Creator" runat="server" />
        <input type="text" id="Creator" runat="server" />
        <asp:Label ID="Label1" runat="server" />
    </form>
</body>
</html>
