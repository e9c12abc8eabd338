<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingNoticeAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.TrainingNoticeAdd" %>
<%@ Register TagPrefix="cc1" Namespace="FredCK.FCKeditorV2" Assembly="FredCK.FCKeditorV2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtTrainingClassRoomName" runat="server" />
        <input type="hidden" id="hidTrainingClassRoomId" runat="server" />
        <input type="hidden" id="hidOrgTrainingClassRoomId" runat="server" />
        <input type="text" id="txtNoticeTitle" runat="server" />
        <input type="text" id="txtPubDate" runat="server" />
        <input type="text" id="txtLimitDay" runat="server" />
        <input type="hidden" id="Content" runat="server" />
        <cc1:FCKeditor ID="txtNoticeContent" runat="server" />
    </form>
</body>
</html>
