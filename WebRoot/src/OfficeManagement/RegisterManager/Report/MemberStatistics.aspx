<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberStatistics.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberStatistics" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="Button3" runat="server" />
        <asp:Literal ID="litEducation" runat="server" />
        <asp:Literal ID="litJobTitle" runat="server" />
        <asp:Literal ID="litMajor" runat="server" />
    </form>
</body>
</html>
