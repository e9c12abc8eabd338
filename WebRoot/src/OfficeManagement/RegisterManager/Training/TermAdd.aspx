<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TermAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TermAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="txtNo" runat="server" />
        <input type="text" id="txtName" runat="server" />
        <input type="text" id="txtShortName" runat="server" />
        <asp:DropDownList ID="selCategory" runat="server" />
        <input type="hidden" id="hidCate" runat="server" />
        <input type="hidden" id="hidTrainClassID" runat="server" />
        <input type="text" id="txtTrainingClassName" runat="server" />
        <img id="imgClass" runat="server" alt="" />
        <asp:DropDownList ID="selExams" runat="server" />
        <input type="hidden" id="hidTestPaperID" runat="server" />
        <input type="text" id="txtTestPaperName" runat="server" />
        <img id="img1" runat="server" alt="" />
        <input type="text" id="txtYear" runat="server" />
        <input type="text" id="txtBeginDate" runat="server" />
        <input type="text" id="txtEndDate" runat="server" />
        <input type="text" id="txtCloseDate" runat="server" />
        <input type="hidden" id="txtID" runat="server" />
        <input type="text" id="txtNameFront" runat="server" />
    </form>
</body>
</html>
