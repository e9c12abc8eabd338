<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberExamScoreAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberExamScoreAdd" %>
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
        <input type="hidden" id="hidMemberId" runat="server" />
        <input type="text" id="txtMembers" runat="server" />
        <img id="imgStudent" runat="server" alt="" />
        <input type="text" id="txtExamName" runat="server" />
        <input type="text" id="txtExamScore" runat="server" />
        <input type="text" id="txtExamDate" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
