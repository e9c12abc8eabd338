<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MaterialClassCheckBox.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.Common.ShowSelect.MaterialClassCheckBox" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:PlaceHolder ID="jsPc" runat="server" />
        <asp:ListBox ID="lstSUser" runat="server" />
    </form>
</body>
</html>
