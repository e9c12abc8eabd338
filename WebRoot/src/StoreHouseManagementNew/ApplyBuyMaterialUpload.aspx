<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ApplyBuyMaterialUpload.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.ApplyBuyMaterialUpload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="dataHolder" runat="server" />
    </form>
</body>
</html>
