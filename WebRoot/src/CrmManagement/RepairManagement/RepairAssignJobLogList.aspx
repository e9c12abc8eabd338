<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairAssignJobLogList.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairAssignJobLogList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSearch" runat="server" />
        <input type="hidden" id="PrecinctFlag" runat="server" />
        <asp:TextBox ID="hdnPrecinctNames" runat="server" />
        <asp:TextBox ID="ResName" runat="server" />
        <input type="hidden" id="HouseID" runat="server" />
        <input type="hidden" id="Flag" runat="server" />
        <input type="text" id="txtQuestionName" runat="server" />
    </form>
</body>
</html>
