<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PublishEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RoutinelyManager.News.PublishEdit" %>
<%@ Register TagPrefix="cc1" Namespace="Newsee.Web.Control" Assembly="Newsee.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <table><tr id="bb" runat="server"><td></td></tr></table>
        <input type="button" id="btnRead" runat="server" />
        <input type="button" id="btnSave" runat="server" onserverclick="save_ServerClick" />
        <input type="button" id="btnBack" runat="server" />
        <asp:Label ID="titleLab" runat="server" />
        <asp:TextBox ID="title" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredTitle" runat="server" ControlToValidate="title" />
        <asp:Label ID="Label4" runat="server" />
        <input type="text" id="hidfontcolor" runat="server" />
        <select id="fontsize" runat="server"></select>
        <asp:Label ID="Label5" runat="server" />
        <asp:TextBox ID="keyWords" runat="server" />
        <div id="spn_Scroll" runat="server"></div>
        <input type="checkbox" id="IsScroll" runat="server" />
        <div id="SpnScrollDays" runat="server"></div>
        <asp:TextBox ID="txtScrollDays" runat="server" />
        <input type="checkbox" id="IsHomeText" runat="server" />
        <div id="spn_HomePic" runat="server"></div>
        <input type="checkbox" id="IsHomePic" runat="server" />
        <input type="checkbox" id="IsMobileHomePic" runat="server" />
        <div id="spn_Bar" runat="server"></div>
        <input type="checkbox" id="IsBar" runat="server" />
        <div id="spn_Top" runat="server"></div>
        <input type="checkbox" id="TopPoint" runat="server" />
        <div id="spnTopDays" runat="server"></div>
        <asp:TextBox ID="txtTopDays" runat="server" />
        <div id="spn_BoldRed" runat="server"></div>
        <input type="checkbox" id="IsBoldRed" runat="server" />
        <div id="spn_New" runat="server"></div>
        <input type="checkbox" id="IsNew" runat="server" />
        <div id="spnIsNewDate" runat="server"></div>
        <asp:TextBox ID="txtNewLastDays" runat="server" />
        <input type="checkbox" id="IsUseURL" runat="server" />
        <asp:TextBox ID="txtURL" runat="server" />
        <input type="checkbox" id="IsMessageSend" runat="server" />
        <textarea id="MessageContent" runat="server"></textarea>
        <asp:Label ID="Label2" runat="server" />
        <asp:TextBox ID="txtRange" runat="server" />
        <input type="hidden" id="txtRangeID" runat="server" />
        <asp:TextBox ID="txtResourceKind" runat="server" />
        <input type="hidden" id="txtResourceKindID" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtResourceKind" />
        <input type="radio" id="IsRelease_0" name="IsRelease" value="0" runat="server" />
        <input type="radio" id="IsRelease_1" name="IsRelease" value="1" runat="server" />
        <table><tr id="ShowPrecinctID" runat="server"><td></td></tr></table>
        <cc1:NewseeComboBox ID="Precincts" runat="server" />
        <table><tr id="ShowLine" runat="server"><td></td></tr></table>
        <asp:TextBox ID="fromBy" runat="server" />
        <input type="checkbox" id="IsNoComment" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:TextBox ID="shedule" runat="server" />
        <asp:TextBox ID="txtPublicDate" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator11" runat="server" ControlToValidate="txtPublicDate" />
        <asp:Label ID="lblStartDate" runat="server" />
        <asp:TextBox ID="txtStartDate" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator1" runat="server" ControlToValidate="txtStartDate" />
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtValidDays" runat="server" />
        <asp:RequiredFieldValidator ID="Requiredfieldvalidator2" runat="server" ControlToValidate="txtValidDays" />
        <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="txtValidDays" Operator="DataTypeCheck" />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtValidDays" Type="Integer" MinimumValue="0" MaximumValue="2147483647" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Panel ID="affixLab" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <input type="hidden" id="hidFileID" runat="server" />
        <div id="BtnUpLoad" runat="server"></div>
        <asp:Panel ID="Panel1" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <input type="hidden" id="imgFileID" runat="server" />
        <div id="BtnUpLoadForImg" runat="server"></div>
        <asp:Panel ID="Panel2" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <input type="hidden" id="mobileFileID" runat="server" />
        <div id="BtnUpLoadForMobile" runat="server"></div>
        <input type="radio" id="Type_0" name="PowerType" value="0" runat="server" />
        <input type="radio" id="Type_1" name="PowerType" value="1" runat="server" />
        <input type="radio" id="Type_2" name="PowerType" value="2" runat="server" />
        <input type="radio" id="Type_3" name="PowerType" value="3" runat="server" />
        <input type="radio" id="Type_8" name="PowerType" value="8" runat="server" />
        <input type="radio" id="Type_51" name="PowerType" value="51" runat="server" />
        <textarea id="PowerUser" runat="server"></textarea>
        <input type="hidden" id="iJobLevel" runat="server" />
        <input type="hidden" id="iJobLevelName" runat="server" />
        <input type="hidden" id="iUserName" runat="server" />
        <input type="hidden" id="iUserID" runat="server" />
        <input type="hidden" id="iDepartmentName" runat="server" />
        <input type="hidden" id="iDepartmentID" runat="server" />
        <input type="hidden" id="iRoleName" runat="server" />
        <input type="hidden" id="iRoleID" runat="server" />
        <input type="hidden" id="iTrainClassName" runat="server" />
        <input type="hidden" id="iTrainClassID" runat="server" />
        <input type="checkbox" id="IsDownFile" runat="server" />
        <asp:Panel ID="VueEditFlag" runat="server" />
        <asp:HiddenField ID="ContentJson" runat="server" />
        <asp:Panel ID="CKEditFlag" runat="server" />
        <textarea id="InfoContent" runat="server"></textarea>
        <textarea id="Summary" runat="server"></textarea>
        <asp:PlaceHolder ID="pHolder" runat="server" />
    </form>
</body>
</html>
