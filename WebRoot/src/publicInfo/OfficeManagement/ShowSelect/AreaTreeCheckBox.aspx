<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaTreeCheckBox.aspx.cs" Inherits="WebRoot.publicInfo.OfficeManagement.ShowSelect.AreaTreeCheckBox" %>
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
