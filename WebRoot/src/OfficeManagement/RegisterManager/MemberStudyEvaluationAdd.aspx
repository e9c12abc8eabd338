<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberStudyEvaluationAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberStudyEvaluationAdd" %>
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
        <input type="text" id="txtStudyTimes" runat="server" />
        <input type="radio" id="rdIsExamYes" runat="server" />
        <input type="radio" id="rdIsExamNo" runat="server" />
        <textarea id="txtStudyEvaluation" runat="server"></textarea>
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
