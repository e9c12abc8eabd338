<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.PractitionersInfo.ActivityAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtYear" runat="server" />
        <asp:Literal ID="litClassType" runat="server" />
        <asp:Literal ID="litMemberType" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <input type="text" id="txtTitle" runat="server" />
        <input type="text" id="txtPublicDate" runat="server" />
        <input type="text" id="txtStartDate" runat="server" />
        <input type="text" id="txtLimitDay" runat="server" />
    </form>
</body>
</html>
