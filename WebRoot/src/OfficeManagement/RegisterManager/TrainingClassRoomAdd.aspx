<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingClassRoomAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingClassRoomAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtTrainingClassName" runat="server" />
        <input type="hidden" id="hidTrainingClassID" runat="server" />
        <input type="text" id="txtClassRoomName" runat="server" />
        <input type="text" id="txtCooperatePartner" runat="server" />
        <input type="text" id="txtAMSignInTime" runat="server" />
        <input type="text" id="txtAMSignOffTime" runat="server" />
        <input type="text" id="txtPMSignInTime" runat="server" />
        <input type="text" id="txtPMSignOffTime" runat="server" />
        <input type="text" id="txtNightSignInTime" runat="server" />
        <input type="text" id="txtNightSignOffTime" runat="server" />
        <input type="text" id="txtClassRoomPlace" runat="server" />
    </form>
</body>
</html>
