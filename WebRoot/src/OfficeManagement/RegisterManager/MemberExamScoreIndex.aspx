<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberExamScoreIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberExamScoreIndex" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnQuery" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnImport" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="hidden" id="hidTrainClassID" runat="server" />
    </form>
</body>
</html>
