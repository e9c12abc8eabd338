<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberExamSummary.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberExamSummary" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="hidden" id="hidTrainClassID" runat="server" />
        <input type="text" id="txtTrainingClassName" runat="server" />
    </form>
</body>
</html>
