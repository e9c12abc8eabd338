<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="QuestionNaireAdd.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.QuestionNaireAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <select id="sltSurveyPlan" runat="server"></select>
        <input type="text" id="PrecinctName" runat="server" />
        <input type="hidden" id="PrecinctID" runat="server" />
        <input type="text" id="CustomerRoomName" runat="server" />
        <input type="hidden" id="CustomerRoomID" runat="server" />
        <input type="text" id="CustomerName" runat="server" />
        <input type="text" id="LinkPhone" runat="server" />
        <input type="text" id="UserName" runat="server" />
        <input type="text" id="Time" runat="server" />
        <a id="btnAdd" runat="server"></a>
        <a id="btnBack" runat="server"></a>
    </form>
</body>
</html>
