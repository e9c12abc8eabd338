<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChargeObject.aspx.cs" Inherits="WebRoot.publicInfo.OfficeManagement.ShowSelect.ChargeObject" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
        <select id="ChargeStandardID" runat="server"></select>
    </form>
</body>
</html>
