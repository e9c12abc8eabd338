<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TrainingGroupStudentSignDates.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.Training.TrainingGroupStudentSignDates" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtSignDate1" runat="server" />
        <input type="text" id="txtSignDate2" runat="server" />
        <input type="text" id="txtSignDate3" runat="server" />
        <input type="text" id="txtSignDate4" runat="server" />
        <input type="text" id="txtSignDate5" runat="server" />
        <input type="text" id="txtSignDate6" runat="server" />
        <input type="text" id="txtSignDate7" runat="server" />
    </form>
</body>
</html>
