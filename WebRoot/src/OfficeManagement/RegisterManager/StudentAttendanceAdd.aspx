<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StudentAttendanceAdd.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.StudentAttendanceAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtMemberName" runat="server" />
        <input type="hidden" id="hidMemberClassPermitID" runat="server" />
        <input type="text" id="txtStudentID" runat="server" />
        <input type="text" id="txtTrainingClassName" runat="server" />
        <input type="text" id="txtTrainingClassRommName" runat="server" />
        <input type="text" id="txtSignDate" runat="server" />
        <div id="lblClassRoomSignInDate" runat="server"></div>
        <input type="text" id="txtSignInTime" runat="server" />
        <input type="radio" id="rdoSignInStatus_1" runat="server" />
        <input type="radio" id="rdoSignInStatus_2" runat="server" />
        <input type="radio" id="rdoSignInStatus_3" runat="server" />
    </form>
</body>
</html>
