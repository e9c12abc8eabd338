<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.StudentEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="txtUserName" runat="server" />
        <input type="text" id="txtPassword" runat="server" />
        <input type="hidden" id="hidId" runat="server" />
        <input type="text" id="txtName" runat="server" />
        <input type="text" id="txtCardID" runat="server" />
        <input type="text" id="txtBirthday" runat="server" />
        <asp:DropDownList ID="selSex" runat="server" />
        <input type="hidden" id="hidCate" runat="server" />
        <select id="sltEthnic" runat="server"></select>
        <asp:DropDownList ID="selEducation" runat="server" />
        <input type="text" id="txtMobile" runat="server" />
        <input type="text" id="txtPhoner" runat="server" />
        <input type="text" id="txtFax" runat="server" />
        <input type="text" id="txtEmail" runat="server" />
        <input type="text" id="txtCompany" runat="server" />
        <input type="text" id="txtEntAddress" runat="server" />
        <input type="text" id="txtAddress" runat="server" />
        <input type="text" id="txtPostCode" runat="server" />
        <select id="sltQualificationLevel" runat="server"></select>
        <input type="text" id="txtWorkDept" runat="server" />
        <asp:DropDownList ID="selJobTitle" runat="server" />
        <input type="text" id="txtOtherJob" runat="server" />
        <input type="text" id="txtPostName" runat="server" />
        <input type="text" id="txtJobTitleYears" runat="server" />
    </form>
</body>
</html>
