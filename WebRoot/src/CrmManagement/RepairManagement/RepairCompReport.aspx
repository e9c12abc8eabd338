<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RepairCompReport.aspx.cs" Inherits="WebRoot.CrmManagement.RepairManagement.RepairCompReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form2" runat="server">
        <input type="hidden" id="DB" runat="server" />
        <select id="cboDB" runat="server"></select>
        <input type="hidden" id="PrecinctIDs" runat="server" />
        <input type="text" id="txtStatBegin" runat="server" />
        <input type="text" id="txtStatEnd" runat="server" />
    </form>
</body>
</html>
