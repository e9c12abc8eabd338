<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FeedbackAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.FeedbackAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Repeater ID="rptFeedback" runat="server"><ItemTemplate><div><%# Eval("FeedbackTitle") %></div><div><%# Eval("FeedbackContent") %></div><div><%# Eval("ReplyTitle") %></div><div><%# Eval("ReplyContent") %></div></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
