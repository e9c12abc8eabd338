<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberClassPermitAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberClassPermitAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <input type="hidden" id="hidTrainClassID" runat="server" />
        <input type="text" id="txtTrainingClassName" runat="server" />
        <img id="imgClass" runat="server" alt="" />
        <select id="sltClassRoom" runat="server"></select>
        <textarea id="txtMembers" runat="server"></textarea>
        <input type="hidden" id="hidMemberId" runat="server" />
        <img id="imgStudent" runat="server" alt="" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
