<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterScanPayment.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterScanPayment" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnClose" runat="server" />
        <asp:PlaceHolder ID="SquareTypeHolder" runat="server" />
        <input type="text" id="BillNo" runat="server" />
        <input type="text" id="OccurDate" runat="server" />
        <input type="text" id="UserName" runat="server" />
        <input type="text" id="BookBalance" runat="server" />
        <input type="text" id="Remark" runat="server" />
    </form>
</body>
</html>
