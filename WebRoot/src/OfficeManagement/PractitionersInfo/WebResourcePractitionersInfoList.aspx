<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebResourcePractitionersInfoList.aspx.cs" Inherits="WebRoot.OfficeManagement.PractitionersInfo.WebResourcePractitionersInfoList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="Button3" runat="server" />
    </form>
</body>
</html>
