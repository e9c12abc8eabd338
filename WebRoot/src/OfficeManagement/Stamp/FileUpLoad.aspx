<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="FileUpLoad.aspx.cs" Inherits="WebRoot.OfficeManagement.Stamp.FileUpLoad" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="jsHolder" runat="server" />
    </form>
</body>
</html>
