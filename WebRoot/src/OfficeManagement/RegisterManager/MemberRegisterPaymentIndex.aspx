<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterPaymentIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterPaymentIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btn" runat="server" />
        <asp:Literal ID="litTrainingClassType" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
    </form>
</body>
</html>
