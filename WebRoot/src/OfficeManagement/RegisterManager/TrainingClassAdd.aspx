<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingClassAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingClassAdd" %>
<%@ Register TagPrefix="cc1" Namespace="FredCK.FCKeditorV2" Assembly="FredCK.FCKeditorV2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <asp:HiddenField ID="hidID" runat="server" />
        <asp:HiddenField ID="hidResourceId" runat="server" />
        <asp:Label ID="titleLab" runat="server" />
        <asp:TextBox ID="txtTitle" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="txtFromBy" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <input type="file" id="File1" runat="server" />
        <input type="file" id="File2" runat="server" />
        <input type="text" id="txtPublicDate" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator11" runat="server" ControlToValidate="txtPublicDate" />
        <asp:Label ID="lblStartDate" runat="server" />
        <input type="text" id="txtStartDate" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="txtStartDate" />
        <input type="text" id="txtCourseStartDate" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtValidDays" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="txtValidDays" />
        <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="txtValidDays" Operator="DataTypeCheck" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="hidden" id="Content" runat="server" />
        <cc1:FCKeditor ID="FCKeditor1" runat="server" />
        <asp:PlaceHolder ID="pHolder" runat="server" />
    </form>
</body>
</html>
