<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssetInfoEdit.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.AssetInfoEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="Action" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="text" id="MaterialName" runat="server" />
        <input type="hidden" id="RKDetailId" runat="server" />
        <input type="text" id="MaterialCode" runat="server" />
        <input type="text" id="AssetCode" runat="server" />
        <input type="text" id="NCCode" runat="server" />
        <input type="text" id="UsePlace" runat="server" />
    </form>
</body>
</html>
