<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CertificateIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.CertificateIndex" %>
<%@ Register Src="~/OfficeManagement/RegisterManager/UserControl/CategoryTermStuNo.ascx" TagPrefix="uc1" TagName="CategoryTermStuNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="button" id="btnCreate" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="btnUpdateDate" runat="server" />
        <input type="button" id="Button2" runat="server" />
        <input type="button" id="btnShow" runat="server" />
        <input type="button" id="btnUnShow" runat="server" />
        <uc1:CategoryTermStuNo ID="CT1" runat="server" />
    </form>
</body>
</html>
