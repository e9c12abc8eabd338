<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CityAuditEdit.aspx.cs" Inherits="WebRoot.OfficeManagement.StarRating.CityAuditEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnSave" runat="server" />
    </form>
</body>
</html>
