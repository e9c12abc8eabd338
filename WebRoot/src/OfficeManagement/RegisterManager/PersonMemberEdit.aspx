<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PersonMemberEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.PersonMemberEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myFrom" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <input type="radio" id="MemberType_2" runat="server" />
        <input type="radio" id="MemberType_1" runat="server" />
        <input type="text" id="MemberID" runat="server" />
        <input type="text" id="RegisterID" runat="server" />
        <input type="text" id="PassWord" runat="server" />
        <input type="text" id="MemberName" runat="server" />
        <input type="text" id="WorkCompanyID" runat="server" />
        <input type="text" id="WorkCompany" runat="server" />
        <select id="IsExpert" runat="server"></select>
        <input type="text" id="ExpertListName" runat="server" />
        <input type="hidden" id="ExpertList" runat="server" />
        <input type="text" id="CardID" runat="server" />
        <input type="radio" id="Sex1" runat="server" />
        <input type="radio" id="Sex2" runat="server" />
        <input type="text" id="txtWorkDept" runat="server" />
        <select id="JobTitle" runat="server"></select>
        <input type="text" id="OtherJobTitle" runat="server" />
        <input type="text" id="Mobile" runat="server" />
        <input type="text" id="Address" runat="server" />
        <input type="text" id="Email" runat="server" />
    </form>
</body>
</html>
