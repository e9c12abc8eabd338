<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MarketReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MarketReport" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermSel.ascx" TagPrefix="uc1" TagName="CategoryTermSel" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc1:CategoryTermSel ID="CTS1" runat="server" />
    </form>
</body>
</html>
