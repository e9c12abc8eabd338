<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CategoryAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.CategoryAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="txtID" runat="server" />
        <input type="text" id="txtTrainingCode" runat="server" />
        <input type="text" id="txtTrainingName" runat="server" />
        <input type="text" id="txtTrainingFullName" runat="server" />
        <input type="text" id="txtTrainingEnterprise" runat="server" />
        <input type="text" id="txtCertificatelength" runat="server" />
        <input type="text" id="txtCertificatePrefix" runat="server" />
        <input type="text" id="txtCertificateName" runat="server" />
        <input type="text" id="txtCertificateNameSecond" runat="server" />
        <input type="text" id="txtFileCard" runat="server" />
        <input type="text" id="txtTeacher" runat="server" />
        <input type="text" id="txtTeacherID" runat="server" />
        <input type="text" id="txtAMSignInTime" runat="server" />
        <input type="text" id="txtAMSignOffTime" runat="server" />
        <input type="text" id="txtPMSignInTime" runat="server" />
        <input type="text" id="txtPMSignOffTime" runat="server" />
        <input type="text" id="txtNightSignInTime" runat="server" />
        <input type="text" id="txtNightSignOffTime" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
    </form>
</body>
</html>
