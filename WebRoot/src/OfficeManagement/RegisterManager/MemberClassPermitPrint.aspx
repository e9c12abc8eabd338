<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberClassPermitPrint.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberClassPermitPrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rptPermit" runat="server" />
    </form>
</body>
</html>
