<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingCoursePrint.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.TrainingCoursePrint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Literal ID="litContent" runat="server" />
    </form>
</body>
</html>
