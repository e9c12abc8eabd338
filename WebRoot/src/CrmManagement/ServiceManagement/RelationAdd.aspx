<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RelationAdd.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.RelationAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="CompanyId" runat="server" />
        <input type="hidden" id="UserName" runat="server" />
        <input type="hidden" id="operator" runat="server" />
        <input type="hidden" id="LogID" runat="server" />
        <input type="hidden" id="businessno" runat="server" />
        <input type="hidden" id="CallsheetId" runat="server" />
        <input type="hidden" id="Currphone" runat="server" />
        <input type="hidden" id="CallerTypeLable" runat="server" />
        <input type="hidden" id="ServiceID" runat="server" />
        <input type="hidden" id="CustomerID" runat="server" />
        <input type="hidden" id="Flag" runat="server" />
        <input type="hidden" id="From" runat="server" />
        <input type="hidden" id="action" runat="server" />
        <input type="hidden" id="ids" runat="server" />
        <input type="hidden" id="RelationType" runat="server" />
        <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
        <asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" />
        <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
        <input type="button" id="btnBackHd" runat="server" />
        <asp:TextBox ID="txtPhoneNumber" runat="server" />
        <div id="btnCall" runat="server"></div>
        <input type="hidden" id="hdnCallGuid" runat="server" />
        <asp:TextBox ID="txtWorkTimeDay" runat="server" />
        <asp:TextBox ID="txtWorkTimeHr" runat="server" />
        <asp:TextBox ID="txtWorkTimeMt" runat="server" />
        <asp:RadioButtonList ID="rblIsContact" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="rblIsContact" />
        <asp:RadioButtonList ID="rblLinkType" runat="server" />
        <asp:TextBox ID="txtUserID" runat="server" />
        <input type="hidden" id="hidUserID" runat="server" />
        <input type="hidden" id="FileID" runat="server" />
        <input type="hidden" id="FileName" runat="server" />
        <asp:TextBox ID="txtLinkContent" runat="server" />
        <asp:TextBox ID="txtCustomerIdea" runat="server" />
        <input type="button" id="Button1" runat="server" />
    </form>
</body>
</html>
