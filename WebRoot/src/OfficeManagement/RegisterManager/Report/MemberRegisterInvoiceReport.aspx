<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterInvoiceReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberRegisterInvoiceReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnPrint" runat="server" />
        <input type="text" id="Content" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <asp:PlaceHolder ID="MemberRegisterStatus" runat="server" />
        <input type="text" id="FeeBeginDate" runat="server" />
        <input type="text" id="FeeEndDate" runat="server" />
    </form>
</body>
</html>
