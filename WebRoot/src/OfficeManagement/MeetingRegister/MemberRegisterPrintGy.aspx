<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MemberRegisterPrintGy.aspx.cs" Inherits="WebRoot.OfficeManagement.MeetingRegister.MemberRegisterPrintGy" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div><%= Title %></div>
        <div><%= MemberName %></div>
        <div><%= StudyPlace %></div>
        <div><%= TrainingEndDateContent %></div>
        <div><%= StudyLink %></div>
        <div><%= HotelName %> <%= Location %></div>
        <% if (dtTrainStudent != null) foreach (System.Data.DataRow row in dtTrainStudent.Rows) { %>
        <div><%= row["MemberName"] %> <img src="QCodeImg/<%= row["QRCodeImageName2"] %>" alt="" /></div>
        <% } %>
    </form>
</body>
</html>
