<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingStudentSum.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.TrainingStudentSum" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <select id="sltCategory" runat="server"></select>
    </form>
</body>
</html>
