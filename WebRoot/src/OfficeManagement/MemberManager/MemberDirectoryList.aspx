<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberDirectoryList.aspx.cs" Inherits="WebRoot.OfficeManagement.MemberManager.MemberDirectoryList" %>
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
        <asp:Literal ID="MemberTypeList" runat="server" />
    </form>
</body>
</html>
