<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
        <select id="sltTerm" runat="server"></select>
    </form>
</body>
</html>
