<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="NcReturnLogList.aspx.cs" Inherits="WebRoot.StoreHouseManagement.Dialog.NcReturnLogList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="paramForm" runat="server">
    </form>
</body>
</html>
