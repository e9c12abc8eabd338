<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ServiceRelationAdd.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.ServiceRelationAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="txtRelationUserName" runat="server" />
        <input type="hidden" id="hidRelationUserID" runat="server" />
        <input type="text" id="txtHouseName" runat="server" />
        <input type="text" id="txtHouseID" runat="server" />
        <select id="txtRelation" runat="server"></select>
    </form>
</body>
</html>
