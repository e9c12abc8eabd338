<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairAdd.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form2" runat="server">
        <input type="button" id="btnModify" runat="server" />
        <input type="button" id="btnCancel" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnDiscard" runat="server" />
        <input type="button" id="btnAudit" runat="server" />
        <input type="button" id="btnToService" runat="server" />
        <input type="button" id="btnPrint" runat="server" />
        <input type="button" id="btnCallLog" runat="server" />
        <input type="button" id="btnRet" runat="server" />
        <input type="text" id="txtPrecinctName" runat="server" />
        <input type="hidden" id="hidPrecinctID" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <input type="text" id="txtCustomerRoomName" runat="server" />
        <input type="hidden" id="hidCustomerRoomID" runat="server" />
        <input type="hidden" id="Flag" runat="server" />
        <input type="text" id="txtCustomerName" runat="server" />
        <input type="hidden" id="hidCustomerID" runat="server" />
        <input type="text" id="txtContactName" runat="server" />
        <input type="text" id="txtContactPhone" runat="server" />
        <input type="text" id="txtServicesID" runat="server" />
        <input type="text" id="txtContractMoveInDate" runat="server" />
        <input type="text" id="txtNoticeMoveInDate" runat="server" />
        <input type="text" id="txtDeliverDate" runat="server" />
        <input type="text" id="txtUpdateUserName" runat="server" />
        <input type="text" id="txtReceptionUserName" runat="server" />
        <input type="hidden" id="hidReceptionUserID" runat="server" />
        <input type="radio" id="rdoServiceKind0" runat="server" />
        <input type="radio" id="rdoServiceKind1" runat="server" />
        <input type="radio" id="rdoIsBreak0" runat="server" />
        <input type="radio" id="rdoIsBreak1" runat="server" />
        <input type="text" id="txtArriveDate" runat="server" />
        <input type="text" id="txtReceptionDate" runat="server" />
        <input type="radio" id="rdoState1" runat="server" />
        <input type="radio" id="rdoState2" runat="server" />
        <input type="text" id="txtAccomplishTime" runat="server" />
        <input type="radio" id="rdoMakeUpStatus0" runat="server" />
        <input type="radio" id="rdoMakeUpStatus1" runat="server" />
        <input type="text" id="txtMakeUpDate" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
        <input type="text" id="txtBackDate" runat="server" />
    </form>
</body>
</html>
