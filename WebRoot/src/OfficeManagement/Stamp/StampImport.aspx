<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StampImport.aspx.cs" Inherits="WebRoot.OfficeManagement.Stamp.StampImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="myForm" runat="server">
        <input type="button" id="btnImport" runat="server" />
    </form>
</body>
</html>
