<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageSend_New.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.MessageSend_New" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnMsgAdd" runat="server" />
        <input type="button" id="btnSubmit" runat="server" />
        <input type="button" id="btnSaveDraft" runat="server" />
        <input type="button" id="btnSync" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <div id="spanMessageGroupType" runat="server"></div>
        <asp:RadioButtonList ID="rdoWorkFlowType" runat="server" />
        <input type="text" id="txtMsgCode" runat="server" />
        <select id="sltMsgTemplete" runat="server"></select>
        <div id="spanMsgTemplete" runat="server"></div>
        <input type="hidden" id="hidTempletType" runat="server" />
        <textarea id="txtContent" runat="server"></textarea>
        <input type="text" id="txtMessageGroupSendTime" runat="server" />
        <asp:CheckBoxList ID="chkCustomerType" runat="server">
            <asp:ListItem Value="2" />
            <asp:ListItem Value="8" />
        </asp:CheckBoxList>
        <asp:CheckBoxList ID="chkCustomerTag" runat="server" />
        <input type="text" id="txtParkChargeDateBegin" runat="server" />
        <input type="text" id="txtParkChargeDateEnd" runat="server" />
        <asp:CheckBoxList ID="chkPackageKind" runat="server" />
        <asp:CheckBoxList ID="chkProfession" runat="server" />
        <input type="text" id="txtShouldChargeDateBegin" runat="server" />
        <input type="text" id="txtShouldChargeDateEnd" runat="server" />
        <input type="text" id="txtCalcBegin" runat="server" />
        <input type="text" id="txtCalcEnd" runat="server" />
        <cc1:ObtelixComboBox ID="cboChargeSubject" runat="server" />
        <input type="text" id="txtChargeSumBegin" runat="server" />
        <input type="text" id="txtChargeSumEnd" runat="server" />
        <asp:RadioButtonList ID="rdoDelaySum" runat="server" />
        <textarea id="txtHouseName" runat="server"></textarea>
        <input type="hidden" id="hidHouseID" runat="server" />
        <asp:RadioButtonList ID="rdoControlNum" runat="server">
            <asp:ListItem Value="0" />
            <asp:ListItem Value="1" />
        </asp:RadioButtonList>
        <input type="text" id="remark" runat="server" />
    </form>
</body>
</html>
