<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterHotelReportTrain.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.Report.MemberRegisterHotelReportTrain" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnPrint" runat="server" />
        <select id="sContent" runat="server"></select>
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <asp:PlaceHolder ID="MemberRegisterStatus" runat="server" />
    </form>
</body>
</html>
