<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SensitiveKeyWordEdit.aspx.cs" Inherits="WebRoot.CrmManagement.MemberManagement.InformManagement.InformExecute.SensitiveKeyWordEdit" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnClose" runat="server" />
        <asp:Label ID="lbl_KeyWord" runat="server" />
        <input type="text" id="KeyWord" runat="server" />
    </form>
</body>
</html>
