<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingTermStudent.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.TrainingTermStudent" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermSel.ascx" TagPrefix="uc1" TagName="CategoryTermSel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc1:CategoryTermSel ID="CategoryTermSel1" runat="server" />
    </form>
</body>
</html>
