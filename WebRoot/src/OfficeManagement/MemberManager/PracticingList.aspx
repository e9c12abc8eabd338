<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PracticingList.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.PracticingList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
    </form>
</body>
</html>
