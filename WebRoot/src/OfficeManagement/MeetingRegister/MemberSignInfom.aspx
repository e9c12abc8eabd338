<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberSignInfom.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.MemberSignInfom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <select id="training" runat="server"></select>
    </form>
</body>
</html>
