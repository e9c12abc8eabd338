<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="NCProjectMono.aspx.cs" Inherits="WebRoot.publicInfo.OfficeManagement.ShowSelect.NCProjectMono" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
