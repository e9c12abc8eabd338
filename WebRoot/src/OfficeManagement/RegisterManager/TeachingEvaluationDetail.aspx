<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TeachingEvaluationDetail.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TeachingEvaluationDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rptTeachingEval" runat="server"><ItemTemplate><div id="<%# Eval("ID") %>"><%# Eval("QuestionName") %></div></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
