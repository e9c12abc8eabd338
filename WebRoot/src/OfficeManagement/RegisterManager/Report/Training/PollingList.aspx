<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PollingList.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.Training.PollingList" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermSelStuSel.ascx" TagPrefix="uc1" TagName="CategoryTermSelStuSel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc1:CategoryTermSelStuSel ID="CTS1" runat="server" />
    </form>
</body>
</html>
