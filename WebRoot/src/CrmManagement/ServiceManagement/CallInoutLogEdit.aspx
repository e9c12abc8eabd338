<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CallInoutLogEdit.aspx.cs" Inherits="WebRoot.CrmManagement.ServiceManagement.CallInoutLogEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="CallId" runat="server" />
        <input type="hidden" id="CallGuid" runat="server" />
    </form>
</body>
</html>
