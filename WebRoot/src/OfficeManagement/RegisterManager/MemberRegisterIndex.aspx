<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnChange" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <asp:Literal ID="litTrainingClassType" runat="server" />
        <asp:Literal ID="litBookWay" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
    </form>
</body>
</html>
