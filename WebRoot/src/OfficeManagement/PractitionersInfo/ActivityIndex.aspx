<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ActivityIndex.aspx.cs" Inherits="WebRoot.OfficeManagement.PractitionersInfo.ActivityIndex" %>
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
