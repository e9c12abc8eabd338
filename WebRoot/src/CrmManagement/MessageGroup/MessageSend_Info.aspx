<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MessageSend_Info.aspx.cs" Inherits="WebRoot.CrmManagement.MessageGroup.MessageSend_Info" %>
<%@ Register TagPrefix="cc1" Namespace="Obtelix.Web.Control" Assembly="Obtelix.Web.Control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="spanMessageGroupType" runat="server"></div>
        <asp:RadioButtonList ID="rdoWorkFlowType" runat="server" />
        <input type="text" id="txtMsgCode" runat="server" />
        <div id="spanMsgTemplete" runat="server"></div>
        <input type="hidden" id="hidTempletType" runat="server" />
        <textarea id="txtContent" runat="server"></textarea>
        <input type="text" id="txtMessageGroupSendTime" runat="server" />
        <asp:CheckBoxList ID="chkCustomerType" runat="server" />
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
        <asp:RadioButtonList ID="rdoControlNum" runat="server" />
        <input type="text" id="remark" runat="server" />
    </form>
</body>
</html>
