<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebResourceActivityAdd_Garveria.aspx.cs" Inherits="WebRoot.OfficeManagement.ActivityRegister.WebResourceActivityAdd_Garveria" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnPass" runat="server" />
        <input type="button" id="btnNoPass" runat="server" />
        <input type="button" id="btnPassEnd" runat="server" />
        <input type="button" id="btnNoPassEnd" runat="server" />
        <input type="button" id="btnCancel" runat="server" />
        <input type="button" id="btnCancelEnd" runat="server" />
        <asp:Label ID="lblTitle" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <input type="text" id="txtCreateDate" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <input type="text" id="txtstatus" runat="server" />
        <input type="text" id="txtCheckerDate" runat="server" />
        <input type="text" id="txtCheckerUserName" runat="server" />
        <input type="hidden" id="hidCheckerUserID" runat="server" />
        <textarea id="txtAuditRemark" runat="server"></textarea>
    </form>
</body>
</html>
