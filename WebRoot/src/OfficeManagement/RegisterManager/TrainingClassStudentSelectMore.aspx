<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingClassStudentSelectMore.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingClassStudentSelectMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:TextBox ID="txtMemberName" runat="server" />
        <asp:ListBox ID="lstAllUser" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
        <asp:TextBox ID="tmpValue" runat="server" />
        <asp:TextBox ID="frmName" runat="server" />
        <asp:LinkButton ID="LinkButtonHidden" runat="server" />
    </form>
</body>
</html>
