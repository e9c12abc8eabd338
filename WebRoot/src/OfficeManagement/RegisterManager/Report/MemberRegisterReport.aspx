<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterReport.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Report.MemberRegisterReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="text" id="BeginDate" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="btnPrint2" runat="server" />
        <input type="text" id="Content" runat="server" />
        <input type="text" id="EntAddress" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <asp:PlaceHolder ID="MemberRegisterStatus" runat="server" />
        <input type="hidden" id="TrainingClassID" runat="server" />
        <asp:TextBox ID="TrainingClassName" runat="server" />
    </form>
</body>
</html>
