<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FileUpload.aspx.cs" Inherits="WebRoot.PropertyManagement.charge.Develop.FileUpload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="OFileID" runat="server" />
    </form>
</body>
</html>
