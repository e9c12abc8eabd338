<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MeetingHotelNumber.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.MeetingHotelNumber" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
    </form>
</body>
</html>
