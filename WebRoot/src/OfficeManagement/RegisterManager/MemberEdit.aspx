<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.MemberEdit" %>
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
        <input type="text" id="RegisterID" runat="server" />
        <input type="text" id="PassWord" runat="server" />
        <input type="text" id="MemberName" runat="server" />
        <select id="QualificationLevel" runat="server"></select>
        <div id="company" runat="server"></div>
        <input type="text" id="MemberID" runat="server" />
        <select id="IsMember" runat="server"></select>
        <input type="text" id="LinkMan" runat="server" />
        <div id="person" runat="server"></div>
        <input type="text" id="CardID" runat="server" />
        <input type="radio" id="Sex1" runat="server" />
        <input type="radio" id="Sex2" runat="server" />
        <select id="sltEthnic" runat="server"></select>
        <input type="text" id="BirthDay" runat="server" />
        <select id="Education" runat="server"></select>
        <select id="Major" runat="server"></select>
        <input type="text" id="OtherMajor" runat="server" />
        <input type="text" id="txtJobTitleYears" runat="server" />
        <select id="WorkDateYear" runat="server"></select>
        <select id="WorkDateMonth" runat="server"></select>
        <input type="text" id="WorkCompany" runat="server" />
        <input type="text" id="txtWorkDept" runat="server" />
        <select id="JobTitle" runat="server"></select>
        <input type="text" id="OtherJobTitle" runat="server" />
        <input type="text" id="txtPostName" runat="server" />
        <input type="text" id="Mobile" runat="server" />
        <input type="text" id="Phone" runat="server" />
        <input type="text" id="Fax" runat="server" />
        <input type="text" id="Address" runat="server" />
        <input type="text" id="PostCode" runat="server" />
        <input type="text" id="Email" runat="server" />
    </form>
</body>
</html>
