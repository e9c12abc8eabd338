<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingEvalAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingEvalAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <asp:Repeater ID="rptTerm" runat="server" />
    </form>
</body>
</html>
