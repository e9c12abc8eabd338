<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupList" %>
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
        <input type="button" id="Button5" runat="server" />
        <input type="button" id="Button4" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <select id="sltTrainingCate" runat="server"></select>
    </form>
</body>
</html>
