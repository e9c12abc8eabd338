<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupStudent.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupStudent" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="Button3" runat="server" />
        <input type="button" id="Button4" runat="server" />
        <input type="button" id="Button5" runat="server" />
        <input type="button" id="Button6" runat="server" />
        <input type="button" id="Button7" runat="server" />
        <input type="button" id="Button8" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <asp:Repeater ID="rptGroup" runat="server" />
    </form>
</body>
</html>
