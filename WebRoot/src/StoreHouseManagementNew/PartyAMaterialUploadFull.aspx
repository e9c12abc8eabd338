<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PartyAMaterialUploadFull.aspx.cs" Inherits="WebRoot.StoreHouseManagementNew.PartyAMaterialUploadFull" %>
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
