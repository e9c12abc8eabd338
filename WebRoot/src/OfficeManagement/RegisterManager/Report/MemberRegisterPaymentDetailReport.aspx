<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterPaymentDetailReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberRegisterPaymentDetailReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="text" id="RegisterID" runat="server" />
        <input type="text" id="BeginOccurDate" runat="server" />
        <input type="text" id="EndOccurDate" runat="server" />
        <asp:PlaceHolder ID="SquareTypeHolder" runat="server" />
        <input type="text" id="UserName" runat="server" />
    </form>
</body>
</html>
