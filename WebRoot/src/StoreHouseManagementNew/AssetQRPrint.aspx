<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetQRPrint.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.AssetQRPrint" %>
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
