<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingTeacherAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Course.TrainingTeacherAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtTeacherName" runat="server" />
        <select id="sltSex" runat="server"></select>
        <input type="text" id="txtCardNo" runat="server" />
        <asp:DropDownList ID="selJobTitle" runat="server" />
        <input type="text" id="txtOtherJob" runat="server" />
        <textarea id="txtSummary" runat="server"></textarea>
        <input type="text" id="txtWorkDept" runat="server" />
        <input type="text" id="txtShortWorkDept" runat="server" />
        <input type="text" id="txtMobilePhone" runat="server" />
        <input type="text" id="txtPhone" runat="server" />
        <input type="text" id="txtBirthDate" runat="server" />
        <input type="text" id="txtBankCardNo" runat="server" />
        <input type="hidden" id="FileID" runat="server" />
        <input type="file" id="File1" runat="server" />
        <input type="file" id="File2" runat="server" />
        <asp:Panel ID="affixLab" runat="server" />
        <div id="divFileList"><%= GetEditFileList1(attFileId) %></div>
        <asp:Label ID="Label8" runat="server" />
        <input type="file" id="File3" runat="server" />
        <input type="file" id="File4" runat="server" />
    </form>
</body>
</html>
