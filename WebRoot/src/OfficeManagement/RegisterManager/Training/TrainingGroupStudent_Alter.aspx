<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupStudent_Alter.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupStudent_AlterLoad" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
        <select id="sltTerm" runat="server"></select>
        <asp:Label ID="lblTermName" runat="server" />
    </form>
</body>
</html>
