<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterAudit_norsalix.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberRegisterAudit_norsalix" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnPass" runat="server" />
        <input type="button" id="btnNoPass" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="btnClose" runat="server" />
        <div id="lblContent" runat="server"></div>
        <asp:FormView ID="fvMember" runat="server" />
        <asp:FormView ID="fvMemberC" runat="server" />
        <asp:Literal ID="litAuditInfo" runat="server" />
        <select id="selHotel"><%= HotelHtml %></select>
        <asp:Literal ID="litAgency" runat="server" />
        <input type="text" id="txtRegisterID" runat="server" />
        <input type="text" id="ContactName" runat="server" />
        <input type="text" id="ContactMobile" runat="server" />
        <input type="text" id="CerMailAddr" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
        <textarea id="txtRemarkForAdmin" runat="server"></textarea>
        <table><tr id="hotelInfo" runat="server"><td></td></tr></table>
    </form>
</body>
</html>
