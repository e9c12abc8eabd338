<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterPaymentConfirm.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterPaymentConfirm" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="PaidBalance" runat="server" />
        <asp:Label ID="BookBalance" runat="server" />
        <asp:Label ID="SquareTypeName" runat="server" />
        <asp:Label ID="BillInfo" runat="server" />
        <asp:Label ID="OperatorDate" runat="server" />
        <div id="iShouldBalance" runat="server"></div>
        <input type="text" id="iAutualBalance" runat="server" />
        <div id="iBackBalance" runat="server"></div>
    </form>
</body>
</html>
