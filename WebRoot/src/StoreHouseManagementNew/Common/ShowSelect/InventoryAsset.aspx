<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InventoryAsset.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.InventoryAsset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="Action" runat="server" />
        <input type="button" id="btnSave" runat="server" />
        <input type="hidden" id="hidAssetId" runat="server" />
        <input type="hidden" id="hidAccountPrice" runat="server" />
        <input type="hidden" id="hidIsAddRow" runat="server" />
        <input type="hidden" id="hidAssetStatusName" runat="server" />
        <input type="text" id="txtInventoryDate" runat="server" />
        <input type="text" id="txtAccountAmount" runat="server" />
        <input type="text" id="txtActualAmount" runat="server" />
        <input type="text" id="txtInventroyResult" runat="server" />
        <input type="text" id="txtDiffAmount" runat="server" />
        <input type="text" id="txtAccountPrice" runat="server" />
        <textarea id="txtDiffReason" runat="server"></textarea>
        <input type="text" id="UsePlace" runat="server" />
        <textarea id="txtRemark" runat="server"></textarea>
    </form>
</body>
</html>
