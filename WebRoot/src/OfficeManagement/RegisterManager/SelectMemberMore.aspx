<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectMemberMore.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.SelectMemberMore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="text" id="MemberName" runat="server" />
        <input type="text" id="BeginDate" runat="server" />
        <input type="text" id="EndDate" runat="server" />
        <input type="text" id="OlderFrom" runat="server" />
        <input type="text" id="OlderTo" runat="server" />
        <asp:PlaceHolder ID="EducationHolder" runat="server" />
        <asp:PlaceHolder ID="MajorHolder" runat="server" />
        <asp:PlaceHolder ID="JobTitleHolder" runat="server" />
        <input type="text" id="BeginWorkDateFrom" runat="server" />
        <input type="text" id="BeginWorkDateTo" runat="server" />
        <asp:PlaceHolder ID="QualificationLevelHolder" runat="server" />
        <asp:PlaceHolder ID="MemberRegisterStatus" runat="server" />
        <asp:TextBox ID="TrainingClassName" runat="server" />
        <input type="hidden" id="TrainingClassID" runat="server" />
    </form>
</body>
</html>
