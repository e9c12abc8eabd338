<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetInOutLog.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.AssetInOutLog" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
    </form>
</body>
</html>
