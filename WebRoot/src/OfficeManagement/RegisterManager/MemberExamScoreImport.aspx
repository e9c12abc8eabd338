<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberExamScoreImport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberExamScoreImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="dataHolder" runat="server" />
    </form>
</body>
</html>
