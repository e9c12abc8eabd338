<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResultAdd.aspx.cs" Inherits="webroot.CheckHouseManagement.Check.ResultAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnAdd" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCheckResultID" runat="server" />
        <input type="text" id="txtRoomName" runat="server" />
        <input type="hidden" id="hidRoomID" runat="server" />
        <input type="text" id="txtPlanName" runat="server" />
        <input type="hidden" id="hidPlanID" runat="server" />
        <input type="hidden" id="hidCheckTemplate" runat="server" />
        <input type="text" id="txtClassName" runat="server" />
        <input type="hidden" id="hidClassID" runat="server" />
        <asp:RadioButtonList ID="rblResult" runat="server" />
        <input type="text" id="txtResult" runat="server" />
    </form>
</body>
</html>
