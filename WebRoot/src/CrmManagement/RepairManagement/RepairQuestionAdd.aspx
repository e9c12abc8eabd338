<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairQuestionAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairQuestionAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAdd" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnDelete" runat="server" />
        <input type="button" id="btnQuestionUpload" runat="server" />
        <input type="text" id="txtParentAncestorName" runat="server" />
        <input type="hidden" id="hidParentID" runat="server" />
        <input type="text" id="txtOrderID" runat="server" />
        <input type="text" id="txtQuestionName" runat="server" />
        <input type="text" id="txtQuestionTab" runat="server" />
        <input type="text" id="txtQuestionType" runat="server" />
        <input type="text" id="txtMaterialType" runat="server" />
        <input type="text" id="txtQuestionReason" runat="server" />
        <input type="text" id="txtQuestionExtent" runat="server" />
        <input type="text" id="txtResponsibleUnit" runat="server" />
        <input type="text" id="txtApplicationScope" runat="server" />
    </form>
</body>
</html>
