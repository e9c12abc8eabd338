<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupStudentAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupStudentAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="Button1" runat="server" />
    </form>
</body>
</html>
