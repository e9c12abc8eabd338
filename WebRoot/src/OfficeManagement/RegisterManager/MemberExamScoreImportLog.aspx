<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberExamScoreImportLog.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberExamScoreImportLog" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="BeginDate" runat="server" />
        <asp:TextBox ID="EndDate" runat="server" />
    </form>
</body>
</html>
