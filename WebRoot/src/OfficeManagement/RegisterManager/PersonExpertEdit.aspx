<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PersonExpertEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.RegisterManager.PersonExpertEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myFrom" runat="server">
        <input type="button" id="btnSave" runat="server" />
        <input type="button" id="btnBack" runat="server" />
        <input type="hidden" id="ExpertID" runat="server" />
        <input type="text" id="ExpertName" runat="server" />
        <input type="text" id="RightListName" runat="server" />
        <input type="hidden" id="RightList" runat="server" />
    </form>
</body>
</html>
